/*
 * Plays matches in the arena scenes and checks how they move through their states. A warmup
 * countdown leads to a live round. A goal brings slow motion, a replay and then warmup again, or
 * the match end with the win menu and a rematch. Pause rules, saved stats, camera following and
 * parallax, the tutorial's start, and the recovery to the modifier time scale after a goal are
 * checked too. Match, Hud, Status and Replaying read the current state through the match and
 * in-game UI singletons. ScoreAndSkip waits for a live round, scores, and skips the replay that
 * follows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UltimateReplay;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using State = MatchLogic.MatchState;
using Team = UI_SelectTeamMenu.PlayerTeam;

namespace Program.Tests
{
    public class MatchTests : GameTest
    {
        private static MatchLogic Match => MatchLogic.Instance;

        private static UI_HUD Hud => UI_Ingame.Instance.Hud;

        /// <summary>
        /// The round status line: countdown numbers, "GO!", goal and time-up messages.
        /// </summary>
        private static string Status => Hud.RoundStatusWidget.Text.text;

        /// <summary>
        /// The replay menu is active exactly while a goal replay plays, so its active state marks
        /// the replay.
        /// </summary>
        private static bool Replaying => UI_Ingame.Instance.ReplayMenu.gameObject.activeSelf;

        // A goal in a live round, its replay skipped with button 11 (Backspace for player 0).
        private static void ScoreAndSkip(Team team, bool ownGoal = false)
        {
            StepUntil(() => Match.GetState() == State.StartRound, 3000, 0.05f);
            // OnScore returns true only when the goal is accepted. The goal test shows it refusing
            // goals before the round and during a goal's slow motion.
            Assert.True(Match.OnScore(team, 0, ownGoal));
            StepUntil(() => Replaying, 3000, 0.05f);
            Press(KeyCode.Backspace, 1, 1);
            // The skip ends the replay at once, so the next goal can follow without waiting the
            // replay out.
            Assert.False(Replaying);
        }

        [Fact]
        public void WarmupCountsDownThenTheRoundRunsOutBackToWarmup()
        {
            StartScene("Level_1");
            Assert.Equal(State.Initializing, Match.GetState());

            var texts = new List<string>();
            StepUntil(() =>
            {
                // Records each new status only once. The first entry, taken before the countdown,
                // is skipped by the check below.
                if (texts.LastOrDefault() != Status)
                {
                    texts.Add(Status);
                    // Every non-empty status line plays the widget's sound as it appears.
                    Assert.True(Status == "" || Hud.RoundStatusWidget.AudioSource.isPlaying);
                }

                return Match.GetState() == State.StartRound;
            });
            Assert.Equal(new[] { "5", "4", "3", "2", "1", "GO!" }, texts.Skip(1).ToArray());

            Steps(60);
            // The timer starts at 30 seconds and counts down. After 60 steps it reads 28 and some
            // hundredths.
            Assert.StartsWith("00:28:", Hud.TimerText.text);
            StepUntil(() => Match.GetState() != State.StartRound, 2000, 0.1f);
            Assert.Equal(State.RoundEndTime, Match.GetState());
            Assert.Equal("<color=red>00:00:00</color>", Hud.TimerText.text);
            Assert.Equal("TIME'S UP!", Status);
            // A round that runs out returns to warmup, and the timer resets to its full 30
            // seconds.
            StepUntil(() => Match.GetState() == State.Warmup, 200);
            Assert.Equal("00:30:00", Hud.TimerText.text);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void GoalReplaysTheLastSevenSecondsWithTheirSoundsThenWarmsUp()
        {
            StartScene("Level_1");
            // No goal counts before the round is live.
            Assert.False(Match.OnScore(Team.TeamRed, 0, false));
            var audio = AudioManager.Instance;
            var ball = new GameObject("Ball").AddComponent<ReplayObject>();
            Match.AddOrRemoveReplayObject(ball);
            StepUntil(() => Match.GetState() == State.StartRound);

            // The ball's x follows the game time: the replay shows where it was.
            audio.PlaySFX(audio.SoccerKick, true);
            StepUntil(() =>
            {
                // The ball's x equals the game time each step, so its replayed x shows which
                // moment the replay is at.
                ball.transform.position = new Vector3(Time.time, 0f, 0f);
                return Hud.TimerText.text.StartsWith("00:22");
            });
            audio.PlaySFX(audio.SoccerBounce, true);
            var dust = new GameObject("Dust").AddComponent<ReplayedParticleSystem>();
            dust.Particles = dust.gameObject.AddComponent<ParticleSystem>();
            dust.transform.SetParent(ball.transform, false);
            dust.PlayWithReplay(new Vector3(7f, 1f, 0f));
            dust.StopWithReplay();
            var goalX = ball.transform.position.x;
            Assert.True(Match.OnScore(Team.TeamRed, 1, false));
            Assert.Equal("<color=#E63333>Red</color> GOAL!", Status);
            Assert.Equal("<color=#E63333>P2</color> SCORED!", Hud.RoundStatusWidget.AdditionalText.text);
            Assert.Equal(0.05f, Time.timeScale);
            // A second goal during the first goal's slow motion is refused.
            Assert.False(Match.OnScore(Team.TeamBlue, 0, false));

            StepUntil(() => Replaying);
            Steps(1);
            // The recording ran 2 s past the goal; playback starts 7 s before its end.
            Assert.Equal(goalX - 5f, ball.transform.position.x, 1);
            Assert.False(Hud.gameObject.activeSelf);
            var replayed = new List<string>();
            StepUntil(() =>
            {
                replayed.AddRange(new[] { audio.SoccerKick, audio.SoccerBounce }.Select(s => s.Clip.name).Where(c => Playing(c) > 0));
                return !Replaying;
            }, 1000);
            // The kick sounded at round start, about 7 to 8 s before the goal and outside the 5 s
            // replay window. Only the bounce falls inside the window and is replayed.
            Assert.Equal(new[] { "SoccerBounce" }, replayed.Distinct());
            Assert.True(dust.IsPlaying());
            Assert.True(Hud.gameObject.activeSelf);
            // After the replay the ball is back at its position at the goal, and the dust the
            // replay restarted keeps playing.
            Assert.Equal(goalX, ball.transform.position.x);
            Steps(2);
            Assert.Equal(State.Warmup, Match.GetState());
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void WinningGoalEndsTheMatchWithReplayBannerAndStats()
        {
            StartScene("Level_1");
            // An own goal credits the other team. The scorer is still named in their own team's
            // colour, here red for P1.
            ScoreAndSkip(Team.TeamBlue, true);
            Assert.Equal("<color=#3366E6>Blue</color> GOAL!", Status);
            Assert.Equal("<color=#E63333>P1</color> OWN GOAL!", Hud.RoundStatusWidget.AdditionalText.text);
            // Red's four goals each go back to warmup without ending the match.
            for (var goal = 1; goal < 5; goal++)
            {
                ScoreAndSkip(Team.TeamRed);
                Assert.Equal(State.Warmup, Match.GetState());
            }

            Assert.False(Hud.PlayerScoresRed.ScoreImages[5].gameObject.activeSelf);
            StepUntil(() => Match.GetState() == State.StartRound, 3000, 0.05f);
            // Red's fifth goal ends the match at once. The match is counted before its replay
            // plays.
            Assert.True(Match.OnScore(Team.TeamRed, 0, false));
            Assert.Equal(State.MatchEnd, Match.GetState());
            Assert.Equal(1, Save.GetInt("STAT_COUNT_MATCHES_VS_TOTAL", 0));
            StepUntil(() => Replaying, 3000, 0.05f);
            StepUntil(() => !Replaying, 3000, 0.05f);

            var winMenu = UI_Ingame.Instance.WinMenu;
            Assert.True(winMenu.gameObject.activeSelf);
            Assert.Equal("<color=#E63333>Red</color>\nWINS!", winMenu.WinnerText.text);
            Assert.Equal(1, Save.GetInt("STAT_COUNT_WINS_RED", 0));
            Assert.False(Match.IsControlsEnabled());
            // After the match, controls are off and Escape no longer pauses.
            Press(KeyCode.Escape, 1, 1);
            Assert.False(Match.Paused);

            // An Unknown winner gives an empty colour and name and counts a tie. It leaves the red
            // win count alone.
            UI_Ingame.Instance.BeginVictorySequence(Team.Unknown);
            Assert.Equal("<color=></color>\nWINS!", winMenu.WinnerText.text);
            Assert.Equal(1, Save.GetInt("STAT_COUNT_TIES", 0));
            Assert.Equal(1, Save.GetInt("STAT_COUNT_WINS_RED", 0));

            // The win menu selects its rematch button first: it loads the level again.
            Press(KeyCode.Space, 1, 1);
            Steps(70);
            Assert.Equal("Level_1", SceneManager.GetActiveScene().name);
            // The rematch loads Level_1 again, so its played count goes from 1 to 2.
            Assert.Equal(2, Save.GetInt("STAT_COUNT_PLAYED_STAGE1", 0));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void PauseOnlyInALiveRoundByItsPlayerFreezesTime()
        {
            StartScene("Level_1");
            // Escape before the round is live does nothing.
            Press(KeyCode.Escape, 1, 1);
            Assert.False(Match.Paused);
            StepUntil(() => Match.GetState() == State.StartRound);

            Press(KeyCode.Escape, 1, 1);
            var pauseMenu = UI_Ingame.Instance.PauseMenu.gameObject;
            Assert.True(Match.Paused && pauseMenu.activeSelf);
            Assert.Equal(0f, Time.timeScale);
            var timer = Hud.TimerText.text;
            // P does not lift a pause begun with Escape, and the frozen timer keeps the same text
            // over 60 steps.
            Press(KeyCode.P, 1, 1);
            Steps(60);
            Assert.True(Match.Paused);
            Assert.Equal(timer, Hud.TimerText.text);
            Press(KeyCode.Escape, 1, 1);
            Assert.False(Match.Paused || pauseMenu.activeSelf);
            Assert.Equal(1f, Time.timeScale);

            // The pause menu selects its resume button first; submitting it resumes.
            Press(KeyCode.P, 1, 1);
            Assert.True(Match.Paused);
            Steps(5);
            Press(KeyCode.Space, 1, 1);
            Assert.False(Match.Paused);

            // A joystick that connects and then disconnects during a live round pauses the match,
            // and so does losing application focus.
            Rewired.ReInput.HostConnectJoystick(5, "Pad", Guid.Empty, 1);
            Steps(1);
            Rewired.ReInput.HostDisconnectJoystick(5);
            Assert.True(Match.Paused);
            Press(KeyCode.Escape, 1, 1);
            Assert.False(Match.Paused);
            Engine.ApplicationFocus(false);
            Assert.True(Match.Paused);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void StagePlayedAndPlayTimeAreCounted()
        {
            StartScene("Level_1");
            Steps(118);
            SceneManager.LoadScene("Level_2");
            Steps(1);
            Assert.Equal(1, Save.GetInt("STAT_COUNT_PLAYED_STAGE1", 0));
            Assert.Equal(1, Save.GetInt("STAT_COUNT_PLAYED_STAGE2", 0));
            // The played time of both scenes adds up to 2 seconds, checked to one decimal place.
            Assert.Equal(2f, Save.GetFloat("STAT_TIME_PLAYED_TOTAL", 0f), 1);
        }

        [Fact]
        public void CameraFollowsItsTargetsWithinItsBoundsLeadsShakesAndSizesByAspect()
        {
            SceneManager.LoadScene("Level_1");
            Steps(1);
            var camera = Camera.main;
            camera.aspect = 4f / 3f;
            Steps(1);
            var cameraManager = CameraManager.Instance;
            // At a 4:3 aspect the camera takes the size kept for that aspect, OrthoSizeCRT.
            Assert.Equal(cameraManager.OrthoSizeCRT, camera.orthographicSize);

            var target = new GameObject("Target").transform;
            target.position = new Vector3(3f, 4f, 0f);
            cameraManager.Targets.Add(target);
            Steps(30);
            // Before the round the camera does not follow the target at (3, 4) but stays at (0,
            // 1).
            Assert.Equal(new Vector3(0f, 1f, -10f), camera.transform.position);
            StepUntil(() => Match.GetState() == State.StartRound);
            // Only this test's targets: the arena's spawners add their players and balls.
            cameraManager.Targets.RemoveAll(t => t != target);
            cameraManager.PredictedTargets.Clear();
            Steps(180);
            Assert.Equal(3f, camera.transform.position.x, 1);
            // In the round only x follows the target, reaching 3, while y stays at 1.
            Assert.Equal(1f, camera.transform.position.y);

            target.position = new Vector3(100f, 4f, 0f);
            Steps(60);
            // A target far right is clamped to the camera's maxX.
            Assert.Equal(cameraManager.maxX, camera.transform.position.x);
            var parallax = UnityEngine.Object.FindObjectsOfType<ParallaxTowardsCamera>().First(p => p.ParallaxFactor == 2f);
            // The layer with factor 2 sits at half the camera's x: maxX / 2.
            Assert.Equal(cameraManager.maxX / 2f, parallax.transform.position.x, 3);
            // Enabled away from the camera, a layer keeps its offset.
            parallax.transform.position = new Vector3(1f, 2f, 10f);
            parallax.gameObject.SetActive(false);
            parallax.gameObject.SetActive(true);
            Steps(1);
            Assert.Equal(1f, parallax.transform.position.x, 3);

            // A mean velocity of 8 leads by one unit.
            var body = new GameObject("Body").AddComponent<Rigidbody2D>();
            body.isKinematic = true;
            body.velocity = new Vector2(8f, 0f);
            cameraManager.PredictedTargets.Add(body);
            target.position = new Vector3(2f, 4f, 0f);
            Steps(300);
            // The target at x 2, plus a one-unit lead from the body's velocity of 8, puts the
            // camera at 3.
            Assert.Equal(3f, camera.transform.position.x, 1);

            cameraManager.ScreenShake(1f, 0.5f, CameraManager.ScreenShakeType.Vertical);
            Steps(1);
            Assert.NotEqual(1f, camera.transform.position.y);
            // A vertical shake moves only y, and x stays at 3.
            Assert.Equal(3f, camera.transform.position.x, 1);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TutorialWarmsUpAtOnceWithControlsOnAndCountsGoalsInAnyState()
        {
            // Entering the tutorial resets the modifiers chosen in the menu.
            StartMatch("HowToPlay", settings => settings.BallSize = BallSize.Twice);
            // The tutorial start sets the ball size back to Default, overriding the Twice chosen
            // before it.
            Assert.Equal(BallSize.Default, MatchSettingsCache.Instance.MatchSettings.BallSize);
            Assert.True(Match.IsControlsEnabled());
            Steps(22);
            // Controls are on from the start. The state is still Initializing at 22 steps and
            // Warmup at 32, with "GO!" shown, and no countdown is checked.
            Assert.Equal(State.Initializing, Match.GetState());
            Steps(10);
            Assert.Equal(State.Warmup, Match.GetState());
            Assert.Equal("GO!", Status);
            Assert.True(Match.OnScore(Team.TeamBlue, 0, false));
            // Goals count in warmup too, even twice in a row.
            Assert.True(Match.OnScore(Team.TeamBlue, 0, false));
            Press(KeyCode.Escape, 1, 1);
            Assert.True(Match.Paused);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void GoalSlowMotionRecoversToTheModifiersTimeScale()
        {
            StartMatch("Level_1", settings => settings.TimeScale = TimeScale.Twice);
            StepUntil(() => Match.GetState() == State.StartRound);
            Assert.True(Match.OnScore(Team.TeamRed, 0, false));
            Assert.Equal(0.05f, Time.timeScale);
            Steps(60);
            // The time scale rises from 0.05 to about 0.55 in 60 steps. By 180 steps it is at 1.5,
            // the value Twice gives here, not at 1.
            Assert.Equal(0.55f, Time.timeScale, 2);
            Steps(120);
            Assert.Equal(1.5f, Time.timeScale);
        }
    }
}
