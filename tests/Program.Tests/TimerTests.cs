/*
 * Tests Timer against the test engine's stepped clock: a continuous timer fires once per period
 * and starts again, a one-shot timer stays finished, and an unscaled timer still runs with time
 * stopped. Each Update call comes after an Engine.Step.
 */
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class TimerTests : GameTest
    {
        [Fact]
        public void ContinuousTimerFiresOnceAValueAndStartsAgain()
        {
            var fired = 0;
            var timer = new Timer { value = 1f };
            timer.SetAction(() => fired++);

            var results = new bool[5];
            for (var i = 0; i < results.Length; i++)
            {
                Engine.Step(0.25f);
                results[i] = timer.Update();
            }

            // With 0.25-second steps the fourth step reaches 1.0, so Update is true only there;
            // the fifth is false because the timer started again.
            Assert.Equal(new[] { false, false, false, true, false }, results);
            Assert.Equal(1, fired);
            Assert.True(timer.IsRunning());
        }

        [Fact]
        public void OneShotTimerStaysFinished()
        {
            var timer = new Timer { value = 0.5f, continuous = false };

            Engine.Step(0.5f);
            Assert.True(timer.Update());
            Engine.Step(0.1f);
            // A one-shot timer keeps returning true after it finishes but no longer runs.
            Assert.True(timer.Update());
            Assert.False(timer.IsRunning());
        }

        [Fact]
        public void UnscaledTimerRunsWhileTimeIsStopped()
        {
            var scaled = new Timer { value = 1f };
            var unscaled = new Timer { value = 1f, useUnscaledTime = true };
            // With timeScale at 0 the scaled timer gets no time from the step, while the unscaled
            // one gets the full second.
            Time.timeScale = 0f;

            Engine.Step(1f);

            Assert.False(scaled.Update());
            Assert.True(unscaled.Update());
        }
    }
}
