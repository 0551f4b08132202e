// Stand-in for the Windows Phone runtime (Microsoft.Phone, and the phone that starts the app): no drawing, no layout.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    /// <summary>
    /// This page has no NavigationService and no OnNavigatedTo to override, unlike the
    /// PhoneApplicationPage of Windows Phone.
    /// </summary>
    public class PhoneApplicationPage : ContentControl
    {
    }

    public class PhoneApplicationFrame : ContentControl
    {
        public PhoneApplicationFrame()
        {
            Created = this;
        }

        // The frame that the phone navigates to the app's first page.
        internal static PhoneApplicationFrame Created { get; private set; }

        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        // Shows a new page of the class that the app's .xaml at source names in its x:Class.
        public void Navigate(Uri source)
        {
            var assembly = Application.Current.GetType().Assembly;
            using (var xaml = assembly.GetManifestResourceStream(source.OriginalString.TrimStart('/')))
            {
                if (xaml == null)
                {
                    NavigationFailed?.Invoke(this, new NavigationFailedEventArgs());
                    return;
                }
                Content = Activator.CreateInstance(assembly.GetType((string)XElement.Load(xaml).Attribute(Application.X + "Class")));
            }
            // Both events carry empty arguments here, while on Windows Phone NavigationEventArgs
            // gives the Uri and Content. The page is also shown before Navigate returns, where the
            // phone's frame navigates asynchronously.
            Navigated?.Invoke(this, new NavigationEventArgs());
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode
    {
        Enabled,
        Disabled
    }

    public class LaunchingEventArgs : EventArgs
    {
    }

    public class ActivatedEventArgs : EventArgs
    {
    }

    public class DeactivatedEventArgs : EventArgs
    {
    }

    public class ClosingEventArgs : EventArgs
    {
    }

    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ClosingEventArgs> Closing;
#pragma warning disable CS0067 // the stand-in never sends the app to the background
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
#pragma warning restore CS0067

        internal void OnLaunching()
        {
            Launching?.Invoke(this, new LaunchingEventArgs());
        }

        internal void OnClosing()
        {
            Closing?.Invoke(this, new ClosingEventArgs());
        }
    }
}

namespace Microsoft.Phone
{
    // The phone's part: starts the app, shows its screen as text and takes taps, one button number a line.
    public static class PhoneHost
    {
        // Creates the app, raises Launching and navigates its frame to the page that Properties/WMAppManifest.xml names.
        public static T Launch<T>() where T : Application, new()
        {
            var app = new T();
            PhoneApplicationService.Current.OnLaunching();
            var manifest = XElement.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "WMAppManifest.xml"));
            var page = (string)manifest.Descendants("DefaultTask").First().Attribute("NavigationPage");
            PhoneApplicationFrame.Created.Navigate(new Uri("/" + page, UriKind.Relative));
            return app;
        }

        // A tap on an enabled button raises its Click; an exception from it goes to Application.UnhandledException.
        public static void Tap(Button button)
        {
            try
            {
                if (button.IsEnabled)
                    button.OnClick();
            }
            catch (Exception ex) when (Application.Current.Handles(ex))
            {
            }
        }

        public static void Run<T>() where T : Application, new()
        {
            var app = Launch<T>();
            var buttons = new List<Button>();
            for (var line = ""; line != null; line = Console.ReadLine())
            {
                if (int.TryParse(line, out var number) && number >= 0 && number < buttons.Count)
                    Tap(buttons[number]);
                buttons.Clear();
                Show(app.RootVisual, buttons);
                Console.WriteLine("--");
            }
            PhoneApplicationService.Current.OnClosing();
        }

        // Writes each TextBlock's text and each Button's content, with the number that taps it, in order.
        private static void Show(object element, List<Button> buttons)
        {
            if (element is Button button)
            {
                var content = button.Content is Image image ? Path.GetFileName(image.Source.UriSource.OriginalString) : button.Content;
                Console.WriteLine("[" + buttons.Count + "] " + content + (button.IsEnabled ? "" : " (disabled)"));
                buttons.Add(button);
            }
            else if (element is ContentControl control)
                Show(control.Content, buttons);
            else if (element is Panel panel)
                panel.Children.ForEach(child => Show(child, buttons));
            else if (element is TextBlock text)
                Console.WriteLine(text.Text);
        }
    }
}
