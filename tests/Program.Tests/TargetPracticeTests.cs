/*
 * Plays the target-practice arena as the menus reach it, moving the ball onto each target by
 * setting its position instead of simulating shots. The first test follows one run from the arena
 * button to the end state, the HUD text, the sounds, the match count, the saved best time and the
 * best time shown back on the button; the second checks that modifier settings chosen before the
 * match do not carry into it.
 */
using System;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using MenuType = UI_Mainmenu.MenuType;
using State = MatchLogic.MatchState;

namespace Program.Tests
{
    /// <summary>
    /// Target practice in the TargetPractice_1 scene as the start builds it.
    /// </summary>
    public class TargetPracticeTests : MenuTest
    {
        /// <summary>
        /// Save key for this arena's best time, read straight from the save store and shown on the
        /// arena button.
        /// </summary>
        private const string BestTime = "STAT_TIME_BEST_TARGETPRACTICE_1";

        private static MatchLogic Match => MatchLogic.Instance;

        [Fact]
        public void TheMatchEndsWithCompleteOnlyWhenTheLastTargetIsHit()
        {
            StartMenu();
            Open(MenuType.SelectArenaMenuTargetPractice);
            Click(Find<UI_LevelButton>("TargetPractice_1"));
            StepUntil(() => SceneManager.GetActiveScene().name == "TargetPractice_1");
            Assert.Single(UnityEngine.Object.FindObjectsOfType<PlayerObjectSpawner>());
            StepUntil(() => Match.GetState() == State.StartRound);
            var hud = UI_Ingame.Instance.Hud;
            Steps(90);
            // Ninety steps after the round starts, the timer text has reached its one-second
            // field.
            Assert.Contains("00:01:", hud.TimerText.text);

            var ball = UnityEngine.Object.FindObjectsOfType<Baseball>().Single();
            var targets = UnityEngine.Object.FindObjectsOfType<Target>();
            Assert.Equal(3, targets.Length);
            // Placing the ball on a target counts as a hit within a few steps.
            ball.transform.position = targets[0].transform.position;
            Steps(3);
            Assert.True(Playing(AudioManager.Instance.TargetHit.Clip.name) > 0);
            ball.transform.position = targets[1].transform.position;
            Steps(60);
            // After two of the three hits, sixty more steps leave the round running.
            Assert.Equal(State.StartRound, Match.GetState());
            Assert.False(targets[2].IsFulfilled());

            ball.transform.position = targets[2].transform.position;
            Steps(3);
            Assert.Equal(State.MatchEnd, Match.GetState());
            var time = Save.GetFloat(BestTime, 0f);
            Steps(20);
            Assert.Equal("COMPLETE!", hud.RoundStatusWidget.Text.text);
            Assert.True(Playing(AudioManager.Instance.TargetComplete.Clip.name) > 0);
            Assert.Equal("1", StatManager.Instance.GetCountStat("STAT_COUNT_MATCHES_TARGETPRACTICE_TOTAL"));
            // The run took about 2.5 to 2.7 seconds from the round start to the last hit.
            Assert.InRange(Save.GetFloat(BestTime, 0f), 2.5f, 2.7f);
            Assert.Equal(0f, time);

            // The arena button shows the best time.
            StartMenu();
            Open(MenuType.SelectArenaMenuTargetPractice);
            Assert.StartsWith("BEST: 02:", Text(Find<UI_LevelButton>("TargetPractice_1")));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TargetPracticeResetsTheModifiers()
        {
            StartMatch("TargetPractice_1", settings =>
            {
                settings.BallSize = BallSize.Thrice;
                settings.GravityScale = GravityScale.Twice;
            });
            // The settings chosen above are back at their defaults once this arena starts.
            Assert.Equal(BallSize.Default, MatchSettingsCache.Instance.MatchSettings.BallSize);
            Assert.Equal(GravityScale.Default, MatchSettingsCache.Instance.MatchSettings.GravityScale);
            StepUntil(() => Match.GetState() == State.StartRound);
            Assert.Equal(Vector3.one, UnityEngine.Object.FindObjectsOfType<Baseball>().Single().transform.localScale);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
