// Stand-in for the Windows Phone runtime (Silverlight's controls): only what findthepairs uses, no drawing, no layout.
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace System.Windows.Controls
{
    /// <summary>
    /// Children is a plain List here, unlike Silverlight's UIElementCollection.
    /// </summary>
    public class Panel : FrameworkElement
    {
        public List<UIElement> Children { get; } = new List<UIElement>();
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class ContentControl : FrameworkElement
    {
        public object Content { get; set; }
    }

    public class Button : ContentControl
    {
        public bool IsEnabled { get; set; } = true;
        public object CommandParameter { get; set; }

        public event EventHandler<RoutedEventArgs> Click;

        internal void OnClick()
        {
            Click?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }

    public class Image : FrameworkElement
    {
        public BitmapImage Source { get; set; }
    }
}
