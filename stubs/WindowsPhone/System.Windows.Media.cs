// Stand-in for the Windows Phone runtime (Silverlight's media and animation types): they hold what is set on them; nothing is drawn or animated.
using System;
using System.Collections.Generic;

namespace System.Windows.Media
{
    /// <summary>
    /// ScaleTransform derives directly from DependencyObject here, not from Transform as in
    /// Silverlight, and keeps only ScaleX.
    /// </summary>
    public class ScaleTransform : DependencyObject
    {
        public double ScaleX { get; set; } = 1;
    }
}

namespace System.Windows.Media.Imaging
{
    // The picture is not loaded: UriSource names the file in the app's folder.
    public class BitmapImage
    {
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; }
    }
}

namespace System.Windows.Media.Animation
{
    public struct KeyTime
    {
        public TimeSpan TimeSpan { get; private set; }

        public static KeyTime FromTimeSpan(TimeSpan timeSpan)
        {
            return new KeyTime { TimeSpan = timeSpan };
        }

        public static implicit operator KeyTime(TimeSpan timeSpan)
        {
            return FromTimeSpan(timeSpan);
        }
    }

    public class KeySpline
    {
        public Point ControlPoint1 { get; set; }
        public Point ControlPoint2 { get; set; }
    }

    public class DoubleKeyFrame
    {
        public double Value { get; set; }
        public KeyTime KeyTime { get; set; }
    }

    public class DiscreteDoubleKeyFrame : DoubleKeyFrame
    {
    }

    public class SplineDoubleKeyFrame : DoubleKeyFrame
    {
        public KeySpline KeySpline { get; set; }
    }

    public class Timeline
    {
        public DependencyObject Target { get; internal set; }
        public PropertyPath TargetProperty { get; internal set; }
    }

    public class DoubleAnimationUsingKeyFrames : Timeline
    {
        public List<DoubleKeyFrame> KeyFrames { get; } = new List<DoubleKeyFrame>();
    }

    public class Storyboard : Timeline
    {
        public List<Timeline> Children { get; } = new List<Timeline>();

        /// <summary>
        /// SetTarget and SetTargetProperty store onto Target and TargetProperty on the timeline,
        /// properties Silverlight's Timeline lacks, so tests can read them back.
        /// </summary>
        public static void SetTarget(Timeline timeline, DependencyObject target)
        {
            timeline.Target = target;
        }

        public static void SetTargetProperty(Timeline timeline, PropertyPath path)
        {
            timeline.TargetProperty = path;
        }
    }
}
