// The level-generator scene (the older platformer): generator, room and tile prefabs, enemies, items and a player.
using System;
using Prime31;
using UnityEngine;

namespace Example
{
    public static partial class Scenes
    {
        // Not "Level..." nor "TargetPractice...": MatchLogic reads a stage number after a '_' in those.
        public const string Generator = "Generator";

        // Layout chars: 0 background, 1 brick, 4 block, 9 start or exit, 2 spikes, 3 trap, 5 a nested room.
        private const string TileChars = "0149235";

        // Room layouts per RoomType folder (Rooms/0 .. Rooms/8), 10 by 8, top row first. The sides stay open so
        // neighbouring rooms of the path join; DROP and OPEN_BOTH have a hole below, OPEN_ABOVE, OPEN_BOTH and
        // EXIT_OPEN one above, at the same columns. Each entrance has a pocket in its ceiling, where a web goes; the
        // plain entrance also has a low roof right of the start with a brick hanging from its middle, so a web goes
        // on each side of that brick, where the player walks (it fits under the roof, not under the brick).
        private static readonly string[][] RoomLayouts =
        {
            new[] { "1111111111", "1111111111", "1100000011", "1100000011", "1104110011", "1100000011", "1111111111", "1111111111" },
            new[] { "1111111111", "0000000000", "0000000000", "0000000000", "0001111000", "0000000000", "0000000000", "1111111111" },
            new[] { "1111111111", "0000000000", "0000000000", "0001111000", "0000000000", "0000000000", "0000300220", "1111111111" },
            new[] { "1111111111", "0000000000", "0001011000", "0001111000", "0000000000", "0000000000", "0000000000", "1111000111" },
            new[] { "1111000111", "0000000000", "0000000000", "0000000000", "0005000000", "0010000100", "0000000000", "1111111111" },
            new[] { "1111000111", "0000000000", "0000000000", "0110000110", "0000000000", "0000000000", "0000000000", "1111000111" },
            new[] { "1101111111", "1111111111", "0000000000", "0000000000", "0000001110", "0000000100", "0000900000", "1111111111" },
            new[] { "1101111111", "1111111111", "0000000000", "0000000000", "0000000000", "0000000000", "0900000000", "1111000111" },
            new[] { "1111111111", "0000000000", "0000000000", "0000000000", "0000000000", "0000000000", "0000900000", "1111111111" },
            new[] { "1111000111", "0000000000", "0000000000", "0000000000", "0000000000", "0000000000", "0000090000", "1111111111" },
        };

        // The folder of each layout above: NORMAL has two, the plain one and one with a trap and spikes.
        private static readonly int[] RoomFolders = { 0, 1, 1, 2, 3, 4, 5, 6, 7, 8 };

        private static GameObject generatorStartTile;

        private static void RegisterLevelGenerator()
        {
            var levelData = BuildLevelData();
            for (var i = 0; i < RoomLayouts.Length; i++)
            {
                Engine.RegisterResource("Rooms/" + RoomFolders[i] + "/Room" + i, RoomPrefab("Room" + i, levelData, RoomLayouts[i]));
            }

            Engine.RegisterScene(Generator, () => BuildGenerator(levelData));
        }

        private static void BuildGenerator(LevelData levelData)
        {
            KeptServices();

            var generator = new GameObject("LevelGenerator").AddComponent<LevelGenerator>();
            generator.levelData = levelData;
            generator.cursorPrefab = Engine.CreatePrefab("Cursor", _ => { });
            generator.boundaryPrefab = Engine.CreatePrefab("Boundary", boundary =>
            {
                boundary.layer = LayerMask.NameToLayer("Floor");
                var box = boundary.AddComponent<BoxCollider2D>();
                box.size = generator.size;
                box.offset = generator.size * 0.5f - new Vector2(0.5f, 1f);
            });

            var gameLogic = new GameObject("GameLogic").AddComponent<GameLogic>();
            gameLogic.levelGenerator = generator;
            // The start tiles report a goal to this scene's GameLogic (a reference the inspector sets).
            generatorStartTile.GetComponent<PlayerStartPosition>().gameLogic = gameLogic;

            BuildGeneratorPlayer(gameLogic);
        }

        private static LevelData BuildLevelData()
        {
            var floor = LayerMask.NameToLayer("Floor");
            var player = LayerMask.GetMask("Player");
            var effect = Engine.CreatePrefab("Effect", _ => { });
            LevelData data = null;
            Engine.CreatePrefab("LevelData", root =>
            {
                data = root.AddComponent<LevelData>();
                data.TileChars = TileChars;
                var nested = RoomPrefab("NestedRoom", data, new[] { "040", "111" });
                nested.GetComponent<Room>().width = 3;
                nested.GetComponent<Room>().height = 2;
                generatorStartTile = TilePrefab("StartEnd", false, tile =>
                {
                    tile.AddComponent<PlayerStartPosition>();
                    TileBox(tile, new Vector2(1f, 1f), true);
                });
                data.TilePrefabs = new[]
                {
                    TilePrefab("Background", false, null),
                    TilePrefab("Brick", true, null),
                    TilePrefab("Block", true, null),
                    generatorStartTile,
                    TilePrefab("Spikes", false, tile =>
                    {
                        tile.AddComponent<Spikes>().deadlyVelocity = new Vector2(0f, 8f);
                        TileBox(tile, new Vector2(1f, 0.5f), true);
                    }),
                    TilePrefab("Trap", true, tile =>
                    {
                        var trap = tile.AddComponent<Trap>();
                        var shoot = Part(tile, "ShootPosition", new Vector3(0.6f, -0.5f));
                        trap.projectileShootPosition = shoot.transform;
                        trap.raycast = shoot.AddComponent<RaycastTarget>();
                        trap.raycast.length = 8f;
                        trap.triggerMask = player;
                        trap.obstacleMask = player | (1 << floor);
                        trap.projectileForce = 10f;
                        trap.projectileDelaySeconds = 0.2f;
                        trap.projectilePrefab = Item("Arrow", new Vector2(0.5f, 0.1f));
                    }),
                    nested,
                };

                data.TreasurePrefab = Engine.CreatePrefab("Treasure", treasure =>
                {
                    treasure.AddComponent<Treasure>().treasureCollectEffect = effect;
                    TileBox(treasure, new Vector2(0.5f, 0.5f), true);
                });
                data.TreasureChance = 10;
                data.RockPrefab = Item("Rock", new Vector2(1f, 1f));
                var scale = data.RockPrefab.AddComponent<RandomScale>();
                scale.min = 0.4f;
                scale.max = 0.8f;
                data.RockChance = 5;
                data.FloorEnemyPrefab = EnemyPrefab<Snake>("Snake", effect, snake =>
                {
                    snake.cornerDetector = Part(snake.gameObject, "CornerDetector", new Vector3(0.55f, 0f)).transform;
                    snake.runSpeed = 2f;
                    // Walking left at the start, so facing left: the corner probe looks where it goes.
                    snake.scale = new Vector3(-1f, 1f, 1f);
                });
                data.FloorEnemyChance = 1;
                data.CeilingEnemyPrefab = EnemyPrefab<Spider>("Spider", effect, spider =>
                {
                    Collider<BoxCollider2D>(Part(spider.gameObject, "AwakeRadius", Vector3.zero, "EnemyAwakeRadius"), true).size = new Vector2(6f, 6f);
                    Collider<BoxCollider2D>(Part(spider.gameObject, "AttackRadius", Vector3.zero, "EnemyAttackRadius"), true).size = new Vector2(4f, 4f);
                    spider.jumpHeight = 2f;
                    spider.runSpeed = 3f;
                });
                data.CeilingEnemyChance = 3;
                data.WebPrefab = Engine.CreatePrefab("Web", web =>
                {
                    web.AddComponent<SpriteRenderer>().sprite = Placeholders.Sprite("Web");
                    web.AddComponent<SpiderWeb>();
                    TileBox(web, new Vector2(1f, 1f), true);
                });
            });
            return data;
        }

        private static GameObject RoomPrefab(string name, LevelData levelData, string[] rows) =>
            Engine.CreatePrefab(name, root =>
            {
                var room = root.AddComponent<Room>();
                room.levelData = levelData;
                room.roomTiles = string.Join("\n", rows) + "\n";
            });

        // A tile: a Tile with its sprite and the sprite of its variation; solid tiles are Floor boxes.
        private static GameObject TilePrefab(string name, bool solid, Action<GameObject> build) =>
            Engine.CreatePrefab(name, tile =>
            {
                tile.AddComponent<SpriteRenderer>().sprite = Placeholders.Sprite(name);
                tile.AddComponent<Tile>().type1 = Placeholders.Sprite(name + "Top");
                if (solid)
                {
                    tile.layer = LayerMask.NameToLayer("Floor");
                    TileBox(tile, new Vector2(1f, 1f), false);
                }

                build?.Invoke(tile);
            });

        // Something to pick up and throw: a falling body with a box.
        private static GameObject Item(string name, Vector2 size) =>
            Engine.CreatePrefab(name, item =>
            {
                item.AddComponent<Rigidbody2D>();
                item.AddComponent<BoxCollider2D>().size = size;
                var pickUpable = item.AddComponent<PickUpable>();
                pickUpable.Highlight = Part(item, "Highlight", Vector3.zero);
                pickUpable.Highlight.SetActive(false);
            });

        // An enemy: moved by a CharacterController2D over Floor, its box hurts the player.
        private static GameObject EnemyPrefab<T>(string name, GameObject deathPrefab, Action<T> build) where T : Enemy =>
            Engine.CreatePrefab(name, enemy =>
            {
                enemy.layer = LayerMask.NameToLayer("EnemyDamageArea");
                Collider<BoxCollider2D>(enemy, true).size = new Vector2(0.9f, 0.9f);
                enemy.AddComponent<CharacterController2D>().platformMask = LayerMask.GetMask("Floor");
                enemy.AddComponent<Animator>();
                var logic = enemy.AddComponent<T>();
                logic.deathPrefab = deathPrefab;
                build(logic);
            });

        // A box standing on the floor of the cell: a tile's pivot is the top centre of its cell, so the player
        // spawned at a start tile stands clear of the floor below it.
        private static BoxCollider2D TileBox(GameObject owner, Vector2 size, bool trigger)
        {
            var box = Collider<BoxCollider2D>(owner, trigger);
            box.size = size;
            box.offset = new Vector2(0f, size.y * 0.5f - 1f);
            return box;
        }

        // The match's player, brought to each level's entrance by its spawner: PlayerLogic reads a MatchLogic (here a
        // tutorial one, whose controls are always on), the in-game UI's win menu, and a free pointer under a camera.
        private static void BuildGeneratorPlayer(GameLogic gameLogic)
        {
            new GameObject("MatchLogic").AddComponent<MatchLogic>().IsTutorialMatch = true;
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            BuildIngameUi();
            var player = PlayerPrefab();
            player.GetComponent<PlayerLogic>().bombPrefab = Item("Bomb", new Vector2(0.5f, 0.5f));
            PlayerSpawner(UI_SelectTeamMenu.PlayerTeam.TeamRed, Vector3.zero, player);
            gameLogic.playerSpawner = UnityEngine.Object.FindObjectsOfType<PlayerObjectSpawner>()[0];
            // A door back to the main menu, on the spawner: it stands at each level's entrance.
            var door = Part(gameLogic.playerSpawner.gameObject, "Door", Vector3.zero);
            door.tag = "Door";
            Collider<BoxCollider2D>(door, true).size = new Vector2(1f, 2f);
            door.AddComponent<InvisibleDoor>().scene = First;
            PlayerPointers(1);
        }
    }
}
