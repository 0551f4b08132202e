/*
 * Checks the storyboard that FlipStoryboardCreator.Create builds for turning a card from its front
 * to its back. It has a ScaleX track that narrows the card as cos² of an angle rising 4 degrees
 * every 7 ms, and two opacity fades that hand over from the front to the back.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using ScreenFlip;
using Xunit;

namespace findthepairs.Tests
{
    public class ScreenFlipTests
    {
        [Fact]
        public void FlipNarrowsTheCardAndSwapsItsSidesAtNinetyDegrees()
        {
            var front = new UIElement();
            var back = new UIElement();

            FlipStoryboardCreator.Create(front, back, out var sb, out var scale, out var tsLastFrame);

            Assert.Equal(3, sb.Children.Count);
            var scaleX = (DoubleAnimationUsingKeyFrames)sb.Children[0];
            Assert.Same(scale, scaleX.Target);
            Assert.Equal("(ScaleX)", scaleX.TargetProperty.Path);
            Assert.Equal(45, scaleX.KeyFrames.Count);
            for (int i = 0; i < 45; i++)
            {
                // Frame i is at (i+1)*4 degrees. So i = 0 gives 4° at 7 ms with about 0.995, i =
                // 22 gives 92° at 161 ms with about 0.001, and i = 44 gives 180° at 315 ms with 1.
                double cos = Math.Cos((i + 1) * 4 * Math.PI / 180);
                Assert.Equal(cos * cos, scaleX.KeyFrames[i].Value, 9);
                Assert.Equal(TimeSpan.FromMilliseconds((i + 1) * 7), scaleX.KeyFrames[i].KeyTime.TimeSpan);
            }
            Assert.Equal(TimeSpan.FromMilliseconds(315), tsLastFrame);

            AssertFade(sb.Children[1], back, 161, 0, 261, 1);
            AssertFade(sb.Children[2], front, 61, 1, 161, 0);
            // Create leaves the back hidden until its fade runs.
            Assert.Equal(0, back.Opacity);
        }

        private static void AssertFade(Timeline fade, UIElement side, int startMs, double start, int endMs, double end)
        {
            var frames = ((DoubleAnimationUsingKeyFrames)fade).KeyFrames;
            Assert.Same(side, fade.Target);
            Assert.Equal("(UIElement.Opacity)", fade.TargetProperty.Path);
            Assert.Equal(new[] { startMs, endMs }, frames.Select(f => (int)f.KeyTime.TimeSpan.TotalMilliseconds));
            Assert.Equal(new[] { start, end }, frames.Select(f => f.Value));
        }
    }
}
