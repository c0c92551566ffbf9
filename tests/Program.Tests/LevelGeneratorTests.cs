/*
 * Tests of the generated level scene: each test starts the generator scene on the fresh engine
 * GameTest builds, places prefabs taken from the generator's LevelData at chosen world points,
 * steps the engine frame by frame and checks positions, player state, events and counts.
 * StartLevel builds a private row of bricks far to the left and moves the player spawner onto it,
 * so enemies, spikes, traps and webs can be tried next to a known player spot. Teleport and
 * PlayerAtEntrance move or wait for the player. Tests that end with an empty Engine.Exceptions
 * also require that no step threw.
 */
using System;
using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;
using RoomType = LevelGenerator.RoomType;

namespace Program.Tests
{
    public class LevelGeneratorTests : GameTest
    {
        /// <summary>
        /// The y given to the spawner and to teleported players on the StartLevel platform, whose
        /// bricks are placed at y -30.
        /// </summary>
        private const float Ground = -29.3f;

        /// <summary>
        /// Looked up again on each read; index 0 takes the first LevelGenerator found.
        /// </summary>
        private static LevelGenerator Generator => Object.FindObjectsOfType<LevelGenerator>()[0];

        /// <summary>
        /// Source of every tile, enemy, rock, treasure and web prefab placed below; GetTilePrefab
        /// takes a layout char, such as '1' for a brick.
        /// </summary>
        private static LevelData Data => Generator.levelData;

        // The scene with its first level and its player, once the tutorial warm-up has respawned it. With a platform,
        // the spawner is moved before the player comes, onto a row of bricks far from the level (tops at y -30), out of
        // reach of the level's enemies.
        private static PlayerLogic StartLevel(bool platform = true)
        {
            StartScene(Scenes.Generator);
            if (platform)
            {
                // Bricks at every whole x from -60 to -40, 21 in all, so x -55 has floor on both
                // sides.
                for (var x = -60; x <= -40; x++)
                {
                    Place(Data.GetTilePrefab('1'), x, -30f);
                }

                // Set before the 60 frames below, so the player appears at (-55, Ground), not at
                // the level's entrance.
                Object.FindObjectsOfType<PlayerObjectSpawner>()[0].transform.position = new Vector3(-55f, Ground, 0f);
            }

            // Sixty frames of 1/60 second each, one simulated second.
            Steps(60);
            // Single also fails the test if no player or more than one exists.
            return Object.FindObjectsOfType<PlayerLogic>().Single();
        }

        /// <summary>
        /// Places the clone at z 0 with no rotation and returns it, so tests can keep, check or
        /// destroy it.
        /// </summary>
        private static GameObject Place(GameObject prefab, float x, float y) =>
            Object.Instantiate(prefab, new Vector3(x, y, 0f), Quaternion.identity);

        /// <summary>
        /// Moves the player, runs the PenetrationPreventor's Reset and steps ten frames, so callers
        /// read the state after the move has settled.
        /// </summary>
        private static void Teleport(Component player, float x, float y)
        {
            player.transform.position = new Vector3(x, y, 0f);
            player.GetComponent<PenetrationPreventor>().Reset();
            Steps(10);
        }

        // The spawner brings the player in a moment after a level is generated, on its entrance's start tile.
        private static PlayerLogic PlayerAtEntrance()
        {
            // Fails the test if no player appears within 60 frames.
            StepUntil(() => Object.FindObjectsOfType<PlayerLogic>().Length > 0, 60);
            var player = Object.FindObjectsOfType<PlayerLogic>().Single();
            // The entrance is the one start position whose IsGoal is false; Single fails if there
            // are zero or several.
            var entrance = Generator.GetComponentsInChildren<PlayerStartPosition>().Single(p => !p.IsGoal());
            Assert.Equal(entrance.transform.position, player.transform.position);
            return player;
        }

        /// <summary>
        /// Unity names an instantiated copy after its prefab with "(Clone)" appended, so this
        /// counts the child copies of a prefab named Boundary.
        /// </summary>
        private static int Boundaries(LevelGenerator generator) =>
            generator.GetComponentsInChildren<Transform>().Count(t => t.name == "Boundary(Clone)");

        [Fact]
        public void LevelFollowsItsRoomPathAndLayoutsAndRRegeneratesItWithAPlayerAtItsEntrance()
        {
            StartScene(Scenes.Generator);
            var generator = Generator;
            // A 4 by 4 grid of RoomType indexed [x, y]; a cell equal to 0 has no room on the path.
            var path = generator.roomPath;
            var cells = from x in Enumerable.Range(0, 4) from y in Enumerable.Range(0, 4) select (x, y, type: path[x, y]);
            // The path starts in row 3, where rooms are highest (room (x, y) is placed at y * 8),
            // and ends in row 0.
            Assert.Equal(3, cells.Single(c => c.type is RoomType.ENTRANCE or RoomType.ENTRANCE_OPEN).y);
            Assert.Equal(0, cells.Single(c => c.type is RoomType.EXIT or RoomType.EXIT_OPEN).y);
            for (var y = 0; y < 4; y++)
            {
                // Sideways moves leave one unbroken run per row; each row above the last is left down once, into a
                // room open above.
                var row = Enumerable.Range(0, 4).Where(x => path[x, y] != 0).ToList();
                // A gapless run has as many cells as its span: cells 1, 2, 3 give 3 - 1 + 1 = 3,
                // while cells 0 and 2 give 3 against a count of 2.
                Assert.Equal(row.Last() - row.First() + 1, row.Count);
                if (y > 0)
                {
                    // Exactly one cell of each lower-numbered row's parent row is a way down, and
                    // the room below it must be open above.
                    var drop = row.Single(x => path[x, y] is RoomType.DROP or RoomType.OPEN_BOTH or RoomType.ENTRANCE_OPEN);
                    Assert.Contains(path[drop, y - 1], new[] { RoomType.OPEN_ABOVE, RoomType.OPEN_BOTH, RoomType.EXIT_OPEN });
                }
            }

            // Every cell holds a Tile of its layout char, at its place; '5' marks where a nested room was merged.
            var tiles = new Tile[40, 32];
            // Rooms are 10 tiles wide and 8 high, so the 4 by 4 rooms fill the 40 by 32 grid.
            for (var x = 0; x < 4; x++)
            {
                for (var y = 0; y < 4; y++)
                {
                    var room = generator.levelObjects[x, y];
                    Assert.Equal(path[x, y], room.roomType);
                    for (var sx = 0; sx < 10; sx++)
                    {
                        for (var sy = 0; sy < 8; sy++)
                        {
                            // roomTiles holds rows of 11 chars (10 tiles and one more), top row
                            // first, so tile (sx, sy) counted from the bottom is at (7 - sy) * 11
                            // + sx; sx 2, sy 0 reads index 79.
                            var c = room.roomTiles[(7 - sy) * 11 + sx];
                            var tile = tiles[x * 10 + sx, y * 8 + sy] = room.GetTileData()[sx, sy];
                            // '5' cells are left empty in the room's own tile data; every other
                            // cell's TileType and type both equal its layout char.
                            Assert.True(c == '5' ? tile == null : tile.TileType == c && (char)tile.type == c);
                            // Room (x, y) lies at (10x, 8y), so each tile sits on its whole-number
                            // grid cell.
                            Assert.True(tile == null || tile.transform.position == new Vector3(x * 10 + sx, y * 8 + sy, 0f));
                        }
                    }
                }
            }

            // Cells outside the grid or without a tile count as not solid.
            bool Solid(int x, int y) => x >= 0 && y >= 0 && x < 40 && y < 32 && tiles[x, y] != null && tiles[x, y].IsSolid();
            var webs = 0;
            for (var x = 0; x < 40; x++)
            {
                for (var y = 0; y < 32; y++)
                {
                    var tile = tiles[x, y];
                    if (tile != null && tile.type == TileType.BRICK)
                    {
                        var brickAbove = y < 31 && tiles[x, y + 1] != null && tiles[x, y + 1].type == TileType.BRICK;
                        // A brick with no brick directly above shows sprite type1; any brick under
                        // another brick shows a different sprite.
                        Assert.Equal(!brickAbove, tile.GetComponent<SpriteRenderer>().sprite == tile.type1);
                    }

                    var expected = 0;
                    // Only background cells standing on something solid can hold webs, at most
                    // two: one for solid one or two cells above plus solid diagonally above left
                    // or right, one for solid on both sides. Background at (5, 5) with solid (5,
                    // 4), (5, 6), (6, 6), (4, 5) and (6, 5) expects 2.
                    if (tile != null && tile.type == TileType.BACKGROUND && Solid(x, y - 1))
                    {
                        expected += (Solid(x, y + 1) || Solid(x, y + 2)) && (Solid(x + 1, y + 1) || Solid(x - 1, y + 1)) ? 1 : 0;
                        expected += Solid(x - 1, y) && Solid(x + 1, y) ? 1 : 0;
                    }

                    Assert.Equal(expected, tile == null ? 0 : tile.GetComponentsInChildren<SpiderWeb>().Length);
                    webs += expected;
                }
            }

            Assert.True(webs > 0);

            // Treasures lie on floor cells ('0' over '1') of rooms other than the plain entrance.
            var treasures = generator.GetComponentsInChildren<Treasure>();
            Assert.NotEmpty(treasures);
            foreach (var treasure in treasures)
            {
                var room = treasure.transform.parent.GetComponent<Room>();
                var at = treasure.transform.localPosition;
                Assert.NotEqual(RoomType.ENTRANCE, room.roomType);
                // Each layout row has width + 1 chars; with height 8 and width 10, a treasure at
                // local (4, 2) reads index 5 * 11 + 4 = 59 for its own cell and 70 for the cell
                // below.
                int x = (int)at.x, y = (int)at.y, row = room.width + 1;
                Assert.Equal("01", "" + room.roomTiles[(room.height - 1 - y) * row + x] + room.roomTiles[(room.height - y) * row + x]);
            }

            // The count is checked again after the level is made anew.
            Assert.Equal(20, Boundaries(generator));

            // R, once the tutorial warm-up has brought the player: the new level's entrance gets a new player.
            Steps(60);
            var first = generator.levelObjects[0, 0];
            var player = Object.FindObjectsOfType<PlayerLogic>().Single();
            // R held one frame and released one frame: within that time the old room and the
            // player are destroyed, which Unity's == null reports as true.
            Press(KeyCode.R, 1, 1);
            Assert.True(first == null && player == null);
            Assert.NotNull(generator.levelObjects[0, 0]);
            Assert.Equal(20, Boundaries(generator));
            PlayerAtEntrance();
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void NestedRoomMergesTwoRowsLowerAndRocksGetOneScaleInRange()
        {
            StartScene(Scenes.Generator);
            // The one prefab under Resources/Rooms/3 whose layout has a '5' char.
            var prefab = Resources.LoadAll<GameObject>("Rooms/3").Single(r => r.GetComponent<Room>().roomTiles.Contains('5'));
            var room = Place(prefab, -100f, -100f).GetComponent<Room>();
            room.GenerateRoom(RoomType.OPEN_ABOVE);
            var nested = room.GetComponentsInChildren<Room>().Single(r => r != room);
            // Its '5' is at (3, 3): the nested 3 by 2 room lies at (3, 1).
            Assert.Equal(new Vector3(-97f, -99f, 0f), nested.transform.position);
            for (var x = 0; x < 3; x++)
            {
                for (var y = 0; y < 2; y++)
                {
                    // The parent shares the nested room's Tile objects: nested (x, y) is parent (3
                    // + x, 1 + y).
                    Assert.Same(nested.GetTileData()[x, y], room.GetTileData()[3 + x, 1 + y]);
                    // Nested rows are 4 chars for 3 tiles, 2 rows high; nested (0, 0) is index 4
                    // and matches parent index 6 * 11 + 3 = 69.
                    Assert.Equal(nested.roomTiles[(1 - y) * 4 + x], room.roomTiles[(6 - y) * 11 + 3 + x]);
                }
            }

            // Three rocks, each uniformly scaled in x and y between 0.4 and 0.8 with z left at 1,
            // and not all three the same.
            var scales = Enumerable.Range(0, 3).Select(_ => Place(Data.RockPrefab, 0f, -100f).transform.localScale).ToList();
            Assert.All(scales, s => Assert.True(s.x == s.y && s.x >= 0.4f && s.x <= 0.8f && s.z == 1f));
            Assert.True(scales.Distinct().Count() > 1);
        }

        [Fact]
        public void SnakeTurnsAtWallsAndLedges()
        {
            // Floor bricks from -56 to -52 at y -30, a wall brick at (-56, -29) and the snake
            // between them.
            StartScene(Scenes.Generator);
            for (var x = -56; x <= -52; x++)
            {
                Place(Data.GetTilePrefab('1'), x, -30f);
            }

            Place(Data.GetTilePrefab('1'), -56f, -29f);
            var snake = Place(Data.FloorEnemyPrefab, -54f, -29.5f).transform;
            var turns = new System.Collections.Generic.List<float>();
            // Tracks the sign of the snake's localScale.x; each flip records the snake's x.
            var facing = -1f;
            for (var i = 0; i < 300; i++)
            {
                Steps(1);
                if (Mathf.Sign(snake.localScale.x) != facing)
                {
                    facing = -facing;
                    turns.Add(snake.position.x);
                }
            }

            // First at the wall (its face at -55.5), then at the ledge (the floor ends at -51.5), and never off it.
            Assert.True(turns.Count >= 2);
            Assert.InRange(turns[0], -55.1f, -54.8f);
            Assert.InRange(turns[1], -52.2f, -51.9f);
            // The snake is still at floor height after 300 frames.
            Assert.InRange(snake.position.y, -29.6f, -29.5f);
        }

        [Fact]
        public void SpiderHangsUntilWokenThenJumpsAtAPlayerInItsAttackRadius()
        {
            var player = StartLevel();
            // A brick above the spider, which is placed hanging below it.
            Place(Data.GetTilePrefab('1'), -51f, -25f);
            var spider = Place(Data.CeilingEnemyPrefab, -51f, -26.5f).transform;
            float Top()
            {
                var top = float.MinValue;
                for (var i = 0; i < 40; i++)
                {
                    Steps(1);
                    top = Mathf.Max(top, spider.position.y);
                }

                return top;
            }

            // With the player at x -55, four units away, the spider does not move at all.
            Steps(40);
            Assert.Equal(new Vector3(-51f, -26.5f, 0f), spider.position);
            Teleport(player, -52.5f, Ground);
            // The spider must reach the floor within 60 frames once the player is 1.5 units from
            // it.
            StepUntil(() => spider.position.y < -29.4f, 60);
            // Top samples the highest y over the next 40 frames: the spider leaps back up above
            // -28.5.
            Assert.True(Top() > -28.5f);
            Assert.True(spider.position.x < -51.5f);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void SpikesKillOnlyAFastVerticalEntry()
        {
            var player = StartLevel();
            // A spike tile on the platform, two units right of the player.
            Place(Data.GetTilePrefab('2'), -53f, -29f);
            // Walking across the spike for 80 frames leaves the player alive.
            Press(KeyCode.D, 80, 1);
            Assert.True(player.transform.position.x > -52f);
            Assert.Equal(PlayerLogic.PlayerState.ALIVE, player.state);

            // Dropped from seven units above the spike, the player dies within 60 frames.
            Teleport(player, -53f, -22f);
            Steps(60);
            Assert.Equal(PlayerLogic.PlayerState.DEAD, player.state);
        }

        [Fact]
        public void TrapFiresOnceWhenItsRayMeetsThePlayerAndATurnedTrapShootsTheOtherWay()
        {
            StartLevel();
            // The wall three units right of the trap stands between it and the player at -55.
            var trap = Place(Data.GetTilePrefab('3'), -59f, -29f);
            var wall = Place(Data.GetTilePrefab('1'), -56f, -29f);
            Steps(30);
            Assert.Empty(trap.GetComponentsInChildren<PickUpable>());

            Object.Destroy(wall);
            Steps(60);
            // Arrows are PickUpable children of the trap; the one arrow has flown right past x
            // -58.
            var arrow = Assert.Single(trap.GetComponentsInChildren<PickUpable>());
            Assert.True(arrow.transform.position.x > -58f);
            Steps(60);
            // Sixty more frames with the player still in line fire no second arrow.
            Assert.Single(trap.GetComponentsInChildren<PickUpable>());

            // A trap with a wall in front turns round, then sees and shoots the player behind it.
            var turned = Place(Data.GetTilePrefab('3'), -51f, -29f);
            // The wall right of the new trap makes it turn to face the player on its left.
            Place(Data.GetTilePrefab('1'), -50f, -29f);
            Steps(60);
            Assert.Equal(-1f, turned.transform.localScale.x);
            Assert.True(Assert.Single(turned.GetComponentsInChildren<PickUpable>()).transform.position.x < -52f);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void TreasurePaysOnceRocksAreCarriedAndThrownBombsAreTakenAndDropped()
        {
            var player = StartLevel();
            var variables = player.GetComponent<PlayerVariables>();
            int scoreUpdates = 0, bombUpdates = 0;
            Action scored = () => scoreUpdates++, bombed = () => bombUpdates++;
            // The events are static, so the handlers are removed in finally, or they would count
            // in later tests.
            GameEventManager.ScoreDidUpdate += scored;
            GameEventManager.BombAmountDidUpdate += bombed;
            try
            {
                var treasure = Place(Data.TreasurePrefab, -55f, -29f);
                Steps(5);
                // A treasure at the player's spot is taken within five frames: 500 in Treasures
                // and one score event; Unity's == null then reports it destroyed.
                Assert.Equal((500, 1), (variables.Treasures, scoreUpdates));
                Assert.True(treasure == null);

                var rock = Place(Data.RockPrefab, -54.5f, -29.5f).GetComponent<PickUpable>();
                var body = rock.GetComponent<Rigidbody2D>();
                Steps(2);
                // The rock half a unit right of the player shows its highlight once within reach.
                Assert.True(rock.Highlight.activeSelf);
                Press(KeyCode.C, 1, 1);
                Assert.Same(rock, player.carryingItem);
                Assert.Same(player.transform, rock.transform.parent);
                Steps(2);
                // While carried, the highlight is off and the rock's body is out of the physics
                // simulation.
                Assert.False(rock.Highlight.activeSelf || body.simulated);
                Press(KeyCode.C, 1, 1);
                Assert.Null(rock.transform.parent);
                Assert.True(body.simulated);
                // Thrown at (15, 4), then one physics step.
                Assert.Equal(15f, body.velocity.x);
                Assert.InRange(body.velocity.y, 3.5f, 4f);

                // B takes a bomb into the hands: the bomb count reads 4 after one bomb event.
                Press(KeyCode.B, 1, 1);
                var bomb = player.carryingItem;
                Assert.Equal((4, 1), (variables.Bombs, bombUpdates));
                Assert.Same(player.transform, bomb.transform.parent);
                // A second B drops the carried bomb back into physics without changing the bomb
                // count or raising another event.
                Press(KeyCode.B, 1, 1);
                Assert.True(player.carryingItem == null && bomb.transform.parent == null);
                Assert.True(bomb.GetComponent<Rigidbody2D>().simulated);
                Assert.Equal((4, 1), (variables.Bombs, bombUpdates));
            }
            finally
            {
                GameEventManager.ScoreDidUpdate -= scored;
                GameEventManager.BombAmountDidUpdate -= bombed;
            }
        }

        [Fact]
        public void AnEnemyHurtsThePlayerOnce()
        {
            var player = StartLevel();
            var healthUpdates = 0;
            Action hurt = () => healthUpdates++;
            GameEventManager.HealthDidUpdate += hurt;
            try
            {
                // A snake placed on the player's own spot.
                Place(Data.FloorEnemyPrefab, -55f, -29.5f);
                Steps(10);
                Assert.Equal((2, 1), (player.GetComponent<PlayerVariables>().Health, healthUpdates));
                Steps(30);
                // Thirty more frames in contact take no more health: the hit lands once.
                Assert.Equal((2, 1), (player.GetComponent<PlayerVariables>().Health, healthUpdates));
            }
            finally
            {
                GameEventManager.HealthDidUpdate -= hurt;
            }
        }

        [Fact]
        public void WebSlowsThePlayerAndTearsUnderMovement()
        {
            var player = StartLevel();
            var x = player.transform.position.x;
            Press(KeyCode.D, 30, 1);
            var plain = player.transform.position.x - x;

            // Six webs at x -50 to -45; the player walks from the first of them.
            var webs = Enumerable.Range(-50, 6).Select(w => Place(Data.WebPrefab, w, -29f)).ToList();
            Teleport(player, -50f, Ground);
            x = player.transform.position.x;
            Press(KeyCode.D, 30, 1);
            // Within the webs the same 30 frames of D cover at least 0.1 and at most 60% of the
            // open-floor distance.
            Assert.InRange(player.transform.position.x - x, 0.1f, plain * 0.6f);

            // Jumping on the spot keeps it moving in one web until the web tears.
            Teleport(player, -47f, Ground);
            for (var i = 0; i < 8; i++)
            {
                Press(KeyCode.Space, 1, 1);
                Steps(40);
            }

            // The web the player jumped in is gone; webs[0], at x -50, is untouched.
            Assert.True(webs[3] == null);
            Assert.True(webs[0] != null);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void ExitTileEndsTheLevelAndTheNextStartsAtItsEntranceWithItsTrapsFacingAsPlaced()
        {
            // Without the platform the player starts at the spawner's place in the level.
            var player = StartLevel(false);
            var generator = Generator;
            // Not every level has a trap: levels follow one another until five traps have been seen.
            for (var traps = 0; traps < 5;)
            {
                var first = generator.levelObjects[0, 0];
                var goal = generator.GetComponentsInChildren<PlayerStartPosition>().Single(p => p.IsGoal()).transform.position;
                // Within Teleport's ten frames, touching the goal ends the level: the player and
                // the old rooms are destroyed.
                Teleport(player, goal.x, goal.y);
                Assert.True(player == null && first == null);

                player = PlayerAtEntrance();
                var placed = generator.GetComponentsInChildren<Trap>();
                // Every trap of the new level keeps a localScale.x of 1.
                Assert.All(placed, trap => Assert.Equal(1f, trap.transform.localScale.x));
                traps += placed.Length;
            }

            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void GroundedPlayerPressingUpInTheEntranceDoorLoadsTheMainMenu()
        {
            // The scene's door is on the player spawner, so it stands where the player spawns.
            var player = StartLevel();
            // The door is at the spawner, at x -55; the player is lifted 1.5 above Ground.
            player.transform.position = new Vector3(-55f, Ground + 1.5f, 0f);
            Steps(5);
            // Pressed five frames after the lift, W leaves the scene as it is.
            Press(KeyCode.W, 3, 1);
            Assert.Equal(Scenes.Generator, SceneManager.GetActiveScene().name);

            Steps(60);
            // After 60 more frames the player has had time to fall back to the ground, and the
            // same press loads the main menu.
            Press(KeyCode.W, 3, 1);
            Assert.Equal(Scenes.First, SceneManager.GetActiveScene().name);
        }
    }
}
