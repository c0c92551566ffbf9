using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using State = MatchLogic.MatchState;

namespace Program.Tests
{
    public class MatchTests : GameTest
    {
        private static MatchLogic Match => MatchLogic.Instance;

        private static UI_HUD Hud => UI_Ingame.Instance.Hud;

        private static string Status => Hud.RoundStatusWidget.Text.text;

        // Steps frames until the condition holds; fails when it never does.
        private static void StepUntil(Func<bool> condition, int maxFrames = 3000, float deltaTime = Frame)
        {
            for (var i = 0; !condition(); i++)
            {
                Assert.True(i < maxFrames, "condition not reached");
                Engine.Step(deltaTime);
            }
        }

        [Fact]
        public void WarmupCountsDownThenTheRoundRunsOutBackToWarmup()
        {
            StartScene("Level_1");
            Assert.Equal(State.Initializing, Match.GetState());

            var texts = new List<string>();
            StepUntil(() =>
            {
                if (texts.LastOrDefault() != Status)
                {
                    texts.Add(Status);
                    Assert.True(Status == "" || Hud.RoundStatusWidget.AudioSource.isPlaying);
                }

                return Match.GetState() == State.StartRound;
            });
            Assert.Equal(new[] { "5", "4", "3", "2", "1", "GO!" }, texts.Skip(1).ToArray());

            Steps(60);
            Assert.StartsWith("00:28:", Hud.TimerText.text);
            StepUntil(() => Match.GetState() != State.StartRound, 2000, 0.1f);
            Assert.Equal(State.RoundEndTime, Match.GetState());
            Assert.Equal("<color=red>00:00:00</color>", Hud.TimerText.text);
            Assert.Equal("TIME'S UP!", Status);
            StepUntil(() => Match.GetState() == State.Warmup, 200);
            Assert.Equal("00:30:00", Hud.TimerText.text);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
