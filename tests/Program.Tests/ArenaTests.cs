/*
 * xUnit facts that run the Level_1 scene one step at a time and check movement, kicks, stuns,
 * respawns, ball modifiers, scoring and pointers. Most facts go through StartRound, whose optional
 * callback edits MatchSettings before the match starts, and UseBall adds a wait for the dropped
 * ball. Facts advance time with Steps and StepUntil and give input with Input.HostSetKey and
 * Press, so the checked values depend on these step counts. Every fact ends by asserting that
 * Engine.Exceptions is empty.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using State = MatchLogic.MatchState;
using Team = UI_SelectTeamMenu.PlayerTeam;

namespace Program.Tests
{
    /// <summary>
    /// Players, ball and goals in the Level_1 scene as the start builds it.
    /// </summary>
    public class ArenaTests : GameTest
    {
        private static MatchSettings Settings => MatchSettingsCache.Instance.MatchSettings;

        /// <summary>
        /// Searched anew on each use, so the count grows as players spawn, and sorted by
        /// RewiredPlayerId, so Players[0] is the player with the lowest id.
        /// </summary>
        private static PlayerLogic[] Players => UnityEngine.Object.FindObjectsOfType<PlayerLogic>().OrderBy(p => p.RewiredPlayerId).ToArray();

        /// <summary>
        /// Single throws unless exactly one Baseball exists, so the three-ball fact calls
        /// FindObjectsOfType itself; finding it on each use also picks up a respawned ball.
        /// </summary>
        private static Baseball Ball => UnityEngine.Object.FindObjectsOfType<Baseball>().Single();

        private static Vector2 Velocity(PlayerLogic player) => player.GetVelocity();

        // Starts Level_1 with the settings changed before the players spawn and steps until the round is live.
        private static void StartRound(Action<MatchSettings> settings = null)
        {
            // The choices are made in the menu, before the match loads.
            StartMatch("Level_1", settings);
            // Players.Length > 0 is needed because All is true on an empty array, which would end
            // the wait before anyone has spawned.
            StepUntil(() => MatchLogic.Instance.GetState() == State.StartRound && Players.Length > 0 && Players.All(p => p.IsGrounded()));
        }

        /// <summary>
        /// The velocity defaults to zero, so a placed object starts at rest unless one is passed.
        /// </summary>
        private static void Place(Component component, float x, float y, Vector2 velocity = default)
        {
            component.transform.position = new Vector3(x, y, 0f);
            component.GetComponent<Rigidbody2D>().velocity = velocity;
        }

        // The ball is chosen in the menu; the round starts with it dropped.
        private static void UseBall(BallOption option)
        {
            StartRound(settings => settings.BallOption = option);
            StepUntil(() => !Ball.Body.isKinematic);
        }

        // Over the left wall and down into the level limits: a move straight through the floor is undone by PenetrationPreventor.
        private static void ThrowOut(Component component)
        {
            // A ball at (3, -4) goes to (3, 20), then (-20, 20), then (-20, -12); each Place also
            // zeroes its velocity, and two steps pass at each stop.
            foreach (var (x, y) in new[] { (component.transform.position.x, 20f), (-20f, 20f), (-20f, -12f) })
            {
                Place(component, x, y);
                Steps(2);
            }
        }

        [Fact]
        public void PlayersSpawnOneAfterAnotherOnTheirTeamsWithHatsAndIndicators()
        {
            // Uses the scene's own settings, without StartRound's callback, and watches the spawn
            // from the start: a lone red player first, then a second.
            StartScene("Level_1");
            StepUntil(() => Players.Length > 0);
            Assert.Equal(Team.TeamRed, Players.Single().PlayerTeam);
            StepUntil(() => Players.Length == 2, 30);

            Steps(1);
            foreach (var player in Players)
            {
                // Id 0 must be red and id 1 blue; for example id 1 needs IndicatorsBlue[1], sprite
                // human2_0 and the Player_2 layer on its hit collider.
                var red = player.RewiredPlayerId == 0;
                Assert.Equal(red ? Team.TeamRed : Team.TeamBlue, player.PlayerTeam);
                Assert.Null(player.HatSpriteRenderer.sprite);
                Assert.Same((red ? player.IndicatorsRed : player.IndicatorsBlue)[player.RewiredPlayerId], player.PlayerIndicatorImage.sprite);
                Assert.Equal(red ? "human1_0" : "human2_0", player.sprite.sprite.name);
                Assert.Equal(LayerMask.NameToLayer(red ? "Player_1" : "Player_2"), player.PlayerHitEachOtherCollider.layer);
            }

            // The master hand holds the ball through the countdown and drops it at "GO!".
            var widget = UI_Ingame.Instance.Hud.RoundStatusWidget;
            var status = widget.Text;
            // The ball stays kinematic while the countdown reads 1, and the step it turns dynamic
            // must already show GO!
            StepUntil(() => status.text == "1");
            Assert.True(Ball.Body.isKinematic);
            StepUntil(() => !Ball.Body.isKinematic);
            Assert.Equal("GO!", status.text);
            // The countdown has no second line.
            Assert.False(widget.AdditionalText.gameObject.activeSelf);
            // Read on the step StepUntil stops, so the ball is still at its drop point of (0, 1,
            // 0).
            Assert.Equal(new Vector3(0f, 1f, 0f), Ball.transform.position);

            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TwoPlayersOfOneTeamSpawnByTheSpawnersPrioritiesAndTheOtherTeamsSpawnersStayEmpty()
        {
            StartScene("Level_1");
            // Both slots are red and added in reverse id order: id 1 with hat 3 first, then id 0
            // with hat 0.
            Settings.PlayerSlots.Add(new UI_SelectTeamMenu.PlayerSlot { PlayerTeam = Team.TeamRed, RewiredPlayerId = 1, SelectedHatIndex = 3 });
            Settings.PlayerSlots.Add(new UI_SelectTeamMenu.PlayerSlot { PlayerTeam = Team.TeamRed, RewiredPlayerId = 0, SelectedHatIndex = 0 });
            Steps(300);

            // Players is sorted by id, so second is id 0, the slot added second, and first is id
            // 1, the slot added first.
            var (second, first) = (Players[0], Players[1]);
            Assert.All(Players, player => Assert.Equal(Team.TeamRed, player.PlayerTeam));
            // The third argument is decimal places: -6.04 rounds to -6.0 and passes, -6.06 rounds
            // to -6.1 and fails.
            Assert.Equal(-6f, first.transform.position.x, 1);
            Assert.Equal(-3f, second.transform.position.x, 1);
            Assert.Equal("hat_3", first.HatSpriteRenderer.sprite.name);
            Assert.Null(second.HatSpriteRenderer.sprite);
            Assert.Same(first.IndicatorsRed[1], first.PlayerIndicatorImage.sprite);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void RunningAcceleratesByTheCurvesTurnsBlockingSlowsAndDistanceIsCounted()
        {
            StartRound();
            var player = Players[0];
            Input.HostSetKey(KeyCode.D, true);
            Steps(1);
            var first = Velocity(player).x;
            Steps(5);
            var later = Velocity(player).x;
            Steps(60);
            // The first sample lies in [0.1, 1] and the second at least 0.5 above it, so speed
            // builds over frames; after 66 steps it equals runSpeed to one decimal.
            Assert.InRange(first, 0.1f, 1f);
            Assert.InRange(later, first + 0.5f, 4.5f);
            Assert.Equal(player.runSpeed, Velocity(player).x, 1);

            // Turning restarts both curves: the old speed fades while the new direction builds up.
            Input.HostSetKey(KeyCode.D, false);
            Input.HostSetKey(KeyCode.A, true);
            // One step after the switch the player faces left while the x velocity is still 3 to
            // 4.5 to the right.
            Steps(1);
            Assert.True(player.IsFacingLeft());
            Assert.InRange(Velocity(player).x, 3f, 4.5f);
            Steps(60);
            Assert.Equal(-player.runSpeed, Velocity(player).x, 1);
            // With G held as well, the leftward speed settles at RunSpeedBlocking within 60 steps.
            Input.HostSetKey(KeyCode.G, true);
            Steps(60);
            Assert.Equal(-player.RunSpeedBlocking, Velocity(player).x, 1);
            Input.HostSetKey(KeyCode.A, false);
            Input.HostSetKey(KeyCode.G, false);

            // The walk distance is read only after the player object is deactivated, and must no
            // longer be 0.00km.
            player.gameObject.SetActive(false);
            Assert.NotEqual("0.00km", StatManager.Instance.GetDistanceStat("STAT_DISTANCE_WALK"));
            Assert.Empty(Engine.Exceptions);
        }

        // Highest point reached within the given frames.
        private static float Apex(PlayerLogic player, int frames)
        {
            var top = player.transform.position.y;
            for (var i = 0; i < frames; i++)
            {
                Steps(1);
                top = Mathf.Max(top, player.transform.position.y);
            }

            return top;
        }

        [Fact]
        public void JumpHeightVariesCoyoteJumpCountsAsGroundJumpOneDoubleJumpAndSDropsThroughAOneWayFloor()
        {
            StartRound();
            var player = Players[0];
            var ground = player.transform.position.y;
            // Tap: Space for one step, then 60 sampled steps; held: Space down for all 60.
            Input.HostSetKey(KeyCode.Space, true);
            Steps(1);
            Input.HostSetKey(KeyCode.Space, false);
            var tap = Apex(player, 60) - ground;
            Input.HostSetKey(KeyCode.Space, true);
            var held = Apex(player, 60) - ground;
            Input.HostSetKey(KeyCode.Space, false);
            // A tap must rise at least 0.3 and stay at least 0.5 below the held jump.
            Assert.InRange(tap, 0.3f, held - 0.5f);
            // Later checks read the jump sound, so the wait also lets the previous sound finish.
            StepUntil(() => player.IsGrounded() && !player.JumpAudioSource.isPlaying);

            // A second press just after a ground jump is no second ground jump: the player goes no higher than a tap.
            Steps(1);
            Press(KeyCode.Space, 1, 1);
            Press(KeyCode.Space, 1, 0);
            Assert.InRange(Apex(player, 60) - ground, tap - 0.05f, tap + 0.05f);
            StepUntil(() => player.IsGrounded() && !player.JumpAudioSource.isPlaying);

            // Just after leaving the ground a jump is still a ground jump, so a double jump remains.
            player.transform.position += new Vector3(0f, 3f, 0f);
            Steps(3);
            Press(KeyCode.Space, 1, 1);
            Assert.True(Velocity(player).y > 0f);
            Assert.True(player.JumpAudioSource.isPlaying);
            Assert.False(player.DoubleJumpAudioSource.isPlaying);
            Steps(20);
            // Twenty steps later the second press must give an upward speed above 5 and the
            // double-jump sound.
            Press(KeyCode.Space, 1, 1);
            Assert.True(Velocity(player).y > 5f);
            Assert.True(player.DoubleJumpAudioSource.isPlaying);
            Steps(10);
            Press(KeyCode.Space, 1, 1);
            Assert.True(Velocity(player).y < 5f);

            // A one-way floor holds a player who lands on it; S drops through it.
            player.transform.position = new Vector3(9.5f, -1f, 0f);
            Steps(60);
            Assert.Equal(-2.4f, player.transform.position.y, 1);
            // Player 1's down key (the down arrow) leaves player 0 on the floor.
            Press(KeyCode.DownArrow, 1, 60);
            Assert.Equal(-2.4f, player.transform.position.y, 1);
            // After S the rest height falls to -3.9, 1.5 lower.
            Press(KeyCode.S, 1, 1);
            Steps(60);
            Assert.Equal(-3.9f, player.transform.position.y, 1);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void WallGrabLowersTheGravityAndAWallJumpOrAStunGivesItBack()
        {
            // On the wall two thirds of the player's gravity, here the modifier's half: -10 for -15.
            StartRound(settings => settings.GravityScale = GravityScale.Half);
            var player = Players[0];
            player.transform.position = new Vector3(14f, 3f, 0f);
            Input.HostSetKey(KeyCode.D, true);
            StepUntil(() => player.state == PlayerLogic.PlayerState.WALL_CLIMBING, 60);
            Assert.Equal(-10f, player.gravity);
            // The body (half width 0.4) touches the wall's face.
            Assert.Equal(14.6f, player.transform.position.x, 2);

            // Within five steps of the jump the player must be ALIVE, back at -15 gravity, facing
            // left and moving up-left faster than 5 on each axis.
            Press(KeyCode.Space, 1, 1);
            Input.HostSetKey(KeyCode.D, false);
            Steps(5);
            Assert.Equal(PlayerLogic.PlayerState.ALIVE, player.state);
            Assert.Equal(-15f, player.gravity);
            Assert.True(player.IsFacingLeft());
            Assert.True(Velocity(player).x < -5f && Velocity(player).y > 5f);

            // Stunned on the wall by a stomp.
            player.transform.position = new Vector3(14f, 3f, 0f);
            Input.HostSetKey(KeyCode.D, true);
            StepUntil(() => player.state == PlayerLogic.PlayerState.WALL_CLIMBING, 60);
            Input.HostSetKey(KeyCode.D, false);
            // Player 1 is put 2.5 above the climber to stomp it; once PASSED_OUT, gravity is back
            // at -15 too.
            Players[1].transform.position = player.transform.position + new Vector3(0f, 2.5f, 0f);
            StepUntil(() => player.state == PlayerLogic.PlayerState.PASSED_OUT, 60);
            Assert.Equal(-15f, player.gravity);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ChargeCancelsAfterThreeSecondsAndAKickSendsTheBallByChargeAlongTheIndicator()
        {
            StartRound();
            var player = Players[0];
            var gauge = player.BallHit.ChargeIndicator.Image;
            // F held: the gauge is past 0.4 after 60 steps and empty after 230, the charge
            // cancelled although F is still down.
            Input.HostSetKey(KeyCode.F, true);
            Steps(60);
            Assert.True(gauge.fillAmount > 0.4f);
            Steps(170);
            Assert.Equal(0f, gauge.fillAmount);
            Input.HostSetKey(KeyCode.F, false);
            Steps(40);
            // Waits for the ball to rest below y -4 with no vertical speed, so the kicks start
            // from a still ball.
            StepUntil(() => Ball.transform.position.y < -4f && Ball.Body.velocity.y == 0f);

            // Ball at (0, -4.2), kicker 0.8 to its left at (-0.8, -3.9), 30 steps to settle, then
            // F pressed with chargeFrames; returns the velocity on the first step the simulated
            // ball moves faster than 1.
            Vector2 Kick(int chargeFrames)
            {
                Place(Ball, 0f, -4.2f);
                player.transform.position = new Vector3(-0.8f, -3.9f, 0f);
                Steps(30);
                Press(KeyCode.F, chargeFrames, 1);
                StepUntil(() => Ball.Body.simulated && Ball.Body.velocity.magnitude > 1f, 30);
                var velocity = Ball.Body.velocity;
                // The kicker's recoil does not reach the ball: it has left the kick trigger.
                Steps(10);
                Assert.Equal(velocity.x, Ball.Body.velocity.x, 1);
                return velocity;
            }

            var tap = Kick(1);
            // A one-step tap leaves at a 0.75 slope, about 37 degrees, at a speed of 11 to 13, and
            // credits the kicker as last toucher.
            Assert.Equal(0.75f, tap.y / tap.x, 1);
            Assert.InRange(tap.magnitude, 11f, 13f);
            Assert.Same(player, Ball.LastTouchedPlayer);

            Steps(30);
            // After an R press, 30 charge steps give slope 1 (45 degrees) and speed 20; the kick
            // stat then reads 2.
            Press(KeyCode.R, 1, 1);
            var charged = Kick(30);
            Assert.Equal(1f, charged.y / charged.x, 1);
            Assert.Equal(20f, charged.magnitude, 1);
            Assert.Equal("2", StatManager.Instance.GetCountStat("STAT_COUNT_KICKS"));
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void AHeadStompStunsAndAHeaderPushesTheBallAway()
        {
            StartRound();
            var (stomper, stomped) = (Players[0], Players[1]);
            // Player 0 set 2.5 above player 1: one stun is counted, and 130 steps later the
            // stunned player is ALIVE again.
            stomper.transform.position = stomped.transform.position + new Vector3(0f, 2.5f, 0f);
            StepUntil(() => stomped.state == PlayerLogic.PlayerState.PASSED_OUT, 60);
            Assert.Equal("1", StatManager.Instance.GetCountStat("STAT_COUNT_STUNS"));
            Steps(130);
            Assert.Equal(PlayerLogic.PlayerState.ALIVE, stomped.state);

            // The ball is dropped from y 0 at that player's x; the header must send it up faster
            // than 5, over 0.8 above the player, and credit them.
            Place(Ball, stomped.transform.position.x, 0f);
            StepUntil(() => Ball.Body.velocity.y > 5f, 90);
            Assert.True(Ball.transform.position.y > stomped.transform.position.y + 0.8f);
            Assert.Same(stomped, Ball.LastTouchedPlayer);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void APitRespawnsAPlayerWhoFallsInAfterTwoSecondsAndTheBallAtOnce()
        {
            StartRound();
            var player = Players[0];
            // Holding A walks player 0 into the pit; one fall is counted and the player is still
            // out 110 steps later, then back at (-6, -2, 0).
            Input.HostSetKey(KeyCode.A, true);
            StepUntil(() => player.state == PlayerLogic.PlayerState.OUT_OF_BOUNDS, 120);
            Input.HostSetKey(KeyCode.A, false);
            Assert.Equal("1", StatManager.Instance.GetCountStat("STAT_COUNT_FALLS"));
            Steps(110);
            Assert.Equal(PlayerLogic.PlayerState.OUT_OF_BOUNDS, player.state);
            StepUntil(() => player.state == PlayerLogic.PlayerState.ALIVE, 60);
            Assert.Equal(new Vector3(-6f, -2f, 0f), player.transform.position);

            // A low kick to the left rolls the ball into the pit.
            StepUntil(() => player.IsGrounded());
            // A one-step A press turns the player left, the ball is put 0.8 to the left on the
            // floor, then V and F are pressed.
            Press(KeyCode.A, 1, 1);
            Place(Ball, player.transform.position.x - 0.8f, -4.2f);
            Press(KeyCode.V, 1, 1);
            Press(KeyCode.F, 1, 1);
            // The ball respawns kinematic at (0, 1, 0) and then falls below y 0.
            StepUntil(() => Ball.Body.isKinematic, 180);
            Assert.Equal(new Vector3(0f, 1f, 0f), Ball.transform.position);
            StepUntil(() => Ball.transform.position.y < 0f, 60);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ModifiersMakeTheBallBiggerHeavierAndMore()
        {
            StartRound(settings =>
            {
                settings.BallSize = BallSize.Thrice;
                settings.GravityScale = GravityScale.Twice;
                settings.NumberOfBalls = NumberOfBalls.Three;
                settings.RoundLengthInSeconds = 1;
            });
            // The same in every round: the spawners respawn their instances at each warm-up.
            for (var round = 0; round < 3; round++)
            {
                Steps(30);
                var balls = UnityEngine.Object.FindObjectsOfType<Baseball>();
                Assert.Equal(3, balls.Length);
                // Thrice size gives local scale 2 and twice gravity gives gravityScale 2 on each
                // ball and player gravity -60, four times the -15 of the half setting.
                Assert.All(balls, ball => Assert.Equal(new Vector3(2f, 2f, 2f), ball.transform.localScale));
                Assert.All(balls, ball => Assert.Equal(2f, ball.Body.gravityScale));
                Assert.Equal(-60f, Players[0].gravity);
                StepUntil(() => MatchLogic.Instance.GetState() == State.Warmup);
                StepUntil(() => MatchLogic.Instance.GetState() == State.StartRound);
            }

            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void RandomBallPicksOnceAndRandomEachRoundPicksOnEveryRespawn()
        {
            UseBall(BallOption.Random);
            var picked = Ball.name;
            for (var i = 0; i < 3; i++)
            {
                ThrowOut(Ball);
                Assert.Equal(picked, Ball.name);
            }

            UseBall(BallOption.RandomEachRound);
            var names = Enumerable.Range(0, 5).Select(i =>
            {
                ThrowOut(Ball);
                return Ball.name;
            }).ToList();
            // Fair picks: any five in a row hold at least three kinds.
            Assert.True(names.Distinct().Count() >= 3);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void BallSpeedAndSpinAreCappedBoomerangsLiftAndSpritesTurnAlongTheVelocity()
        {
            UseBall((BallOption)2);
            // Velocity (30, 40), speed 50, and spin -5000 are set; two steps later speed is cut to
            // 19.5 to 20, the direction kept (30/40 = 0.75), and spin to -1200.
            Ball.IsKicked(Players[0], 0f);
            Steps(10);
            Place(Ball, 0f, 4f, new Vector2(30f, 40f));
            Ball.Body.angularVelocity = -5000f;
            Steps(2);
            Assert.InRange(Ball.Body.velocity.magnitude, 19.5f, 20f);
            Assert.Equal(0.75f, Ball.Body.velocity.x / Ball.Body.velocity.y, 1);
            Assert.Equal(-1200f, Ball.Body.angularVelocity);
            // Fast, a boomerang falls at about half the gravity, so a kick comes back; slow, at the whole.
            Place(Ball, -5f, 4f, new Vector2(12f, 0f));
            Steps(10);
            // Launched at 12 and then at 6, ten steps each: the faster ball's downward speed must
            // be half the slower one's.
            var fast = Ball.Body.velocity.y;
            Place(Ball, -5f, 4f, new Vector2(6f, 0f));
            Steps(10);
            Assert.Equal(0.5f, fast / Ball.Body.velocity.y, 1);

            // Options 3 and 4, after one step flying right at 8: the sprite's z angle within 3
            // degrees of 180 and 270 respectively.
            foreach (var (kind, expected) in new[] { (3, 180f), (4, 270f) })
            {
                UseBall((BallOption)kind);
                Ball.IsKicked(Players[0], 0f);
                Steps(10);
                Place(Ball, -5f, 4f, new Vector2(8f, 0f));
                Steps(1);
                Assert.InRange(Ball.GetComponentInChildren<SpriteRenderer>().transform.eulerAngles.z, expected - 3f, expected + 3f);
            }

            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ABallInAGoalScoresForItsTeamWithTheLastToucherAndOwnGoals()
        {
            StartRound();
            var blue = Players[1];
            // Dropped on player 1 so blue is the last toucher, then put at (14, -3): two steps
            // later the state is RoundEndScore.
            Place(Ball, blue.transform.position.x, -2f);
            StepUntil(() => Ball.LastTouchedPlayer == blue, 60);
            var scores = UI_Ingame.Instance.Hud.PlayerScoresRed;
            Assert.All(scores.ScoreImages, i => Assert.Equal(scores.EmptySprite, i.sprite));
            Place(Ball, 14f, -3f);
            Steps(2);
            Assert.Equal(State.RoundEndScore, MatchLogic.Instance.GetState());
            // One more mark shows the scored sprite after each goal.
            Assert.Single(scores.ScoreImages, i => i.sprite == scores.ScoredSprite);
            var status = UI_Ingame.Instance.Hud.RoundStatusWidget;
            // Red is credited with the goal and the second line names P2 for the own goal.
            Assert.Contains("Red</color> GOAL!", status.Text.text);
            Assert.Contains("P2</color> OWN GOAL!", status.AdditionalText.text);
            Assert.True(Playing(AudioManager.Instance.Goal.Clip.name) > 0);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void APointerShowsAPlayerFartherThanElevenUnitsFromTheCamera()
        {
            StartRound();
            // Only initialized pointers are checked; all must show with players at x -14 and 14,
            // and none once player 1 is moved to x 0.
            var pointers = UnityEngine.Object.FindObjectsOfType<PlayerPointer>().Where(pointer => pointer.Initialized).ToArray();
            Players[0].transform.position = new Vector3(-14f, -3.9f, 0f);
            Players[1].transform.position = new Vector3(14f, -3.9f, 0f);
            Steps(120);
            Assert.All(pointers, pointer => Assert.True(pointer.IsVisible()));
            Players[1].transform.position = new Vector3(0f, -3.9f, 0f);
            Steps(120);
            Assert.DoesNotContain(pointers, pointer => pointer.IsVisible());
            Assert.Empty(Engine.Exceptions);
        }
    }
}
