/*
 * Builds a flip animation without starting it. The storyboard squeezes a new ScaleTransform
 * horizontally to zero and back, while the front element fades out and the back element fades in
 * around the midpoint. Create returns the storyboard, the transform it animates and the time of
 * its last frame. VisualizeSide adds each opacity fade, using a spline from DefineKeySpline.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ScreenFlip
{
  public class FlipStoryboardCreator
  {
    public static void Create(UIElement front, UIElement back, out Storyboard sb, out ScaleTransform scale, out TimeSpan tsLastFrame)
    {
      // The angle advances 4 degrees per frame, with one frame every 7 ms.
      double step = 4;
      double valAngle = 0;
      // The loop target is sign * 180. Starting sign at 2 makes it 360, so the first check passes.
      // After that it is 0 while cos is non-negative and 180 once cos turns negative, so the loop
      // stops at 180 degrees: 45 frames, the last at 315 ms.
      double sign = 2;
      sb = new Storyboard();
      scale = new ScaleTransform();
      tsLastFrame = new TimeSpan();

      TimeSpan ts180 = new TimeSpan();
      int i = 1;
      var db = new DoubleAnimationUsingKeyFrames();

      while (valAngle != sign * 180)
      {
        valAngle += step;

        double angle = valAngle * (Math.PI / 180);
        double cos = Math.Cos(angle);
        // fixerVal works out to cos itself, so each value is cos squared: 1 near 0 degrees, 0 at
        // 90, and 1 again at 180.
        double fixerVal = 1 / (1 / cos);

        DiscreteDoubleKeyFrame tmp = new DiscreteDoubleKeyFrame();
        tmp.Value = cos * fixerVal;
        tsLastFrame = TimeSpan.FromMilliseconds(i * 7);
        sign = cos < 0 ? 1 : 0;

        // Marks the first frame past 90 degrees (92 degrees, frame 23, 161 ms) as the midpoint
        // where the sides swap.
        if (sign == 1 && ts180.Ticks == 0)
          ts180 = tsLastFrame;
        tmp.KeyTime = KeyTime.FromTimeSpan(tsLastFrame);

        db.KeyFrames.Add(tmp);
        valAngle %= 360;
        ++i;
      }

      Storyboard.SetTarget(db, scale);
      Storyboard.SetTargetProperty(db, new PropertyPath("(ScaleX)"));
      sb.Children.Add(db);

      // The back fades in from 0 at the midpoint to its current opacity 100 ms later, and the
      // front fades out over the 100 ms before the midpoint. Both offsets use the Milliseconds
      // component of ts180.
      VisualizeSide(sb, ts180, 0, TimeSpan.FromMilliseconds(ts180.Milliseconds + 100), back.Opacity,  back);
      VisualizeSide(sb, TimeSpan.FromMilliseconds(ts180.Milliseconds - 100), front.Opacity, ts180, 0, front);

      // The back's opacity has already been read as its fade-in target, so setting it to 0 keeps
      // the back hidden until the storyboard runs.
      back.Opacity = 0;
    }

    private static void VisualizeSide(Storyboard sb, TimeSpan tsStart, double opacityStart,  TimeSpan tsEnd, double opacityEnd, UIElement side)
    {
      var db = new DoubleAnimationUsingKeyFrames();

      SplineDoubleKeyFrame skf = new SplineDoubleKeyFrame();
      skf.Value = opacityStart;
      skf.KeyTime = tsStart;
      // Control points (0,0) and (1,1) make the fade between the two key frames linear.
      skf.KeySpline = DefineKeySpline(0, 0, 1, 1);
      db.KeyFrames.Add(skf);

      SplineDoubleKeyFrame skf1 = new SplineDoubleKeyFrame();
      skf1.Value = opacityEnd;
      skf1.KeyTime = tsEnd;
      skf1.KeySpline = DefineKeySpline(0, 0, 1, 1);
      db.KeyFrames.Add(skf1);


      Storyboard.SetTarget(db, side);
      Storyboard.SetTargetProperty(db, new PropertyPath("(UIElement.Opacity)"));
      sb.Children.Add(db);
    }
    private static KeySpline DefineKeySpline(double cp1X, double cp1Y, double cp2X, double cp2Y)
    {
      KeySpline ks = new KeySpline();
      ks.ControlPoint1 = new Point(cp1X, cp1Y);
      ks.ControlPoint2 = new Point(cp2X, cp2Y);

      return ks;
    }
  }
}
