// Stand-in for the Windows Phone runtime (Silverlight's System.Windows): only what findthepairs uses, no drawing, no layout.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Xml.Linq;

namespace System.Windows
{
    /// <summary>
    /// Elements only hold what is set on them, and Application.LoadComponent fills them from
    /// embedded XAML by reflection. FindName sees only the x:Name values that this build recorded
    /// on the root it was given, unlike Silverlight's name scopes.
    /// </summary>
    public class DependencyObject
    {
    }

    public class UIElement : DependencyObject
    {
        public double Opacity { get; set; } = 1;
    }

    public class FrameworkElement : UIElement
    {
        internal readonly Dictionary<string, object> names = new Dictionary<string, object>();

        public string Name { get; set; }
        public List<object> Resources { get; } = new List<object>();

        public object FindName(string name)
        {
            return names.TryGetValue(name, out var found) ? found : null;
        }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled)
        {
            ExceptionObject = ex;
            Handled = handled;
        }

        public Exception ExceptionObject { get; }
        public bool Handled { get; set; }
    }

    public struct Point
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }

    public class PropertyPath
    {
        public PropertyPath(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Application
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        // The CLR namespaces behind XAML's default namespace, for the tags that findthepairs' XAML uses.
        private static readonly string[] Presentation = { "System.Windows", "System.Windows.Controls", "System.Windows.Media.Animation" };

        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }
        public UIElement RootVisual { get; set; }
        public SilverlightHost Host { get; } = new SilverlightHost();
        public List<object> ApplicationLifetimeObjects { get; } = new List<object>();
        public List<object> Resources { get; } = new List<object>();

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        // Raises UnhandledException; true when a handler marked it handled.
        internal bool Handles(Exception ex)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(ex, false);
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }

        // Builds the XAML embedded as "/assembly;component/file.xaml" onto component.
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var parts = resourceLocator.OriginalString.TrimStart('/').Split(";component/");
            using (var xaml = Assembly.Load(parts[0]).GetManifestResourceStream(parts[1]))
            {
                Build(component, XElement.Load(xaml), component);
            }
        }

        /// <summary>
        /// Attributes in other XML namespaces (except x:Name) and any value starting with a brace
        /// are skipped, where Silverlight's parser would apply markup extensions. An event
        /// attribute binds to the method of that name on root.
        /// </summary>
        private static void Build(object target, XElement element, object root)
        {
            var type = target.GetType();
            foreach (var attribute in element.Attributes())
            {
                var evt = type.GetEvent(attribute.Name.LocalName);
                var property = type.GetProperty(attribute.Name.LocalName);
                if (attribute.Name == X + "Name")
                {
                    ((FrameworkElement)root).names[attribute.Value] = target;
                    property = type.GetProperty("Name");
                }
                else if (attribute.Name.Namespace != XNamespace.None || attribute.Value.StartsWith("{"))
                    continue;
                if (evt != null)
                    evt.AddEventHandler(target, Delegate.CreateDelegate(evt.EventHandlerType, root, attribute.Value));
                else if (property != null)
                    property.SetValue(target, Convert.ChangeType(attribute.Value, property.PropertyType));
            }
            foreach (var child in element.Elements())
            {
                var dot = child.Name.LocalName.Split('.');
                if (dot.Length == 2)
                {
                    if (type.GetProperty(dot[1])?.GetValue(target) is IList collection)
                        foreach (var item in child.Elements())
                            collection.Add(Create(item, root));
                }
                else if (target is Panel panel)
                    panel.Children.Add((UIElement)Create(child, root));
                else
                    type.GetProperty("Content").SetValue(target, Create(child, root));
            }
        }

        private static object Create(XElement element, object root)
        {
            var ns = element.Name.NamespaceName;
            var namespaces = ns.StartsWith("clr-namespace:") ? new[] { ns.Split(':', ';')[1] } : Presentation;
            // Types are sought only in this stub's assembly, and any assembly= part of a
            // clr-namespace is ignored, unlike Silverlight. First throws when no namespace has the
            // type.
            var type = namespaces.Select(n => typeof(Application).Assembly.GetType(n + "." + element.Name.LocalName)).First(t => t != null);
            var created = Activator.CreateInstance(type);
            Build(created, element, root);
            return created;
        }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
    }

    public class NavigationFailedEventArgs : EventArgs
    {
    }
}
