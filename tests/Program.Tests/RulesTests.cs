using System.Linq;
using UnityEngine;
using Utils;
using Xunit;

namespace Program.Tests
{
    public class RulesTests : GameTest
    {
        [Fact]
        public void EnumsCycleWithWrapAround()
        {
            Assert.Equal(BallSize.Twice, BallSize.Default.Next());
            Assert.Equal(BallSize.Default, BallSize.Half.Next());
            Assert.Equal(NumberOfBalls.One, NumberOfBalls.Three.Next());
            Assert.Equal(FullScreenMode.Windowed, FullScreenMode.ExclusiveFullScreen.Previous());
            Assert.Equal(FullScreenMode.ExclusiveFullScreen, FullScreenMode.Windowed.Next());
        }

        [Fact]
        public void RoundTimerCountsDownOnlyWhileStartedAndStopsAtTheEnd()
        {
            var timer = new SimpleRoundTimer(SimpleRoundTimer.TimerType.Descending, 3, 0f);
            timer.Update(1f);
            Assert.Equal(3f, timer.GetTimer());

            timer.Start();
            timer.Update(1f);
            timer.Start();
            timer.Update(1f);
            Assert.Equal(1f, timer.GetTimer());
            Assert.False(timer.IsFinished());

            timer.Update(5f);
            Assert.Equal(0f, timer.GetTimer());
            Assert.True(timer.IsFinished());

            timer.Reset();
            timer.Update(1f);
            Assert.Equal(3f, timer.GetTimer());
        }

        [Fact]
        public void AscendingTimerIsCappedAtItsEnd()
        {
            var timer = new SimpleRoundTimer(SimpleRoundTimer.TimerType.Ascending, 0f, 999f);
            timer.Start();
            timer.Update(2.5f);
            Assert.Equal(2.5f, timer.GetTimer());

            timer.Update(1000f);
            Assert.Equal(999f, timer.GetTimer());
            Assert.True(timer.IsFinished());
        }

        [Fact]
        public void FairRandomGivesEveryValueOnceBeforeRepeating()
        {
            var picks = Enumerable.Range(0, 10).Select(_ => FairRandom.Range(10, 15)).ToList();

            Assert.Equal(Enumerable.Range(10, 5), picks.Take(5).OrderBy(p => p));
            Assert.Equal(Enumerable.Range(10, 5), picks.Skip(5).OrderBy(p => p));
        }

        [Fact]
        public void ResolutionIsReadFromItsSavedTextOrTheCurrentScreen()
        {
            var saved = ResolutionUtil.ResolutionFromString("1280x720");
            Assert.Equal((1280, 720), (saved.width, saved.height));

            var fallback = ResolutionUtil.ResolutionFromString(null);
            Assert.Equal((Screen.currentResolution.width, Screen.currentResolution.height), (fallback.width, fallback.height));
        }
    }
}
