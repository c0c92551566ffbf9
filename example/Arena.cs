// What stands in every match scene's arena: the player and ball spawners with their prefabs, floor, walls, level
// limits, goals (versus) or targets (target practice), and one off-screen pointer per player.
using Prime31;
using UltimateReplay;
using UnityEngine;
using UnityEngine.UI;
using Team = UI_SelectTeamMenu.PlayerTeam;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Spawners, ball prefabs, level geometry and pointers are all built here; PlayerPointers
        /// at the end makes as many pointers as spawners were placed, so the two counts stay equal.
        /// </summary>
        private static void BuildArena(bool targetPractice)
        {
            // As many spawners a team as the team menu has slots (one in target practice): red, blue, red, blue by
            // priority, so each team's first slot goes to its first spawner.
            var prefabs = new[] { PlayerPrefab(), PlayerPrefab(true) };
            // Target practice places only i = 0: one red spawner at x = -6 with priority 0 and the
            // right-facing prefab.
            var spawners = targetPractice ? 1 : 4;
            for (var i = 0; i < spawners; i++)
            {
                var red = i % 2 == 0;
                // x is ±(6 - 3·(i/2)) with integer division, so i = 0 gives red at -6, i = 1 blue
                // at 6, i = 2 red at -3 and i = 3 blue at 3. Blue spawners take prefabs[1], whose
                // players turn left on start, toward the middle. All spawners stand at y -2, above
                // the floor's top at -4.5.
                PlayerSpawner(red ? Team.TeamRed : Team.TeamBlue, new Vector3((red ? -1f : 1f) * (6f - 3f * (i / 2)), -2f, 0f), prefabs[i % 2], i);
            }

            // Six prefabs, indexed by kind 0..5 as BallPrefab builds them. The spawner receives
            // the whole array.
            var balls = new GameObject[6];
            for (var kind = 0; kind < balls.Length; kind++)
            {
                // Each call registers a separate prefab named "Ball" + kind.
                balls[kind] = BallPrefab(kind);
            }

            var ballSpawner = new GameObject("BallSpawner").AddComponent<BallObjectSpawner>();
            // Above the middle of the floor, between the two teams' spawners.
            ballSpawner.transform.position = new Vector3(0f, 1f, 0f);
            ballSpawner.BallPrefabs = balls;

            // The floor leaves a pit over the level limits between the red spawns and the left goal.
            Box("Floor", "Floor", new Vector3(-13.75f, -5f, 0f), new Vector2(4.5f, 1f), false);
            // This box spans x -9 to 16 and the left one spans -16 to -11.5. That leaves a pit
            // from -11.5 to -9, and both tops are at y -4.5.
            Box("Floor", "Floor", new Vector3(3.5f, -5f, 0f), new Vector2(25f, 1f), false);
            // Spans x 8 to 11, with its top at y -3, 1.5 above the floor's top. It is on the layer
            // the player's controller uses as its one-way mask.
            Box("OneWayPlatform", "OneWayPlatform", new Vector3(9.5f, -3.25f, 0f), new Vector2(3f, 0.5f), false);
            // Both walls are 1 wide and span y -5 to 15, closing the sides from x -16 to -15 and
            // 15 to 16.
            Box("WallLeft", "Floor", new Vector3(-15.5f, 5f, 0f), new Vector2(1f, 20f), false);
            Box("WallRight", "Floor", new Vector3(15.5f, 5f, 0f), new Vector2(1f, 20f), false);
            // A trigger spanning x -40 to 40 and y -14 to -10, well below the floor. Only what
            // falls through the pit reaches it.
            Box("LevelLimits", "LevelLimits", new Vector3(0f, -12f, 0f), new Vector2(80f, 4f), true);
            if (targetPractice)
            {
                // Three targets, one per position. Each is a 1 x 1 trigger.
                foreach (var position in new[] { new Vector3(10f, -3f, 0f), new Vector3(-10f, 2f, 0f), new Vector3(4f, 6f, 0f) })
                {
                    Box("Target", "Default", position, new Vector2(1f, 1f), true).AddComponent<Target>();
                }
            }
            else
            {
                // Each goal counts for the team that attacks it: red scores on the right, blue on the left.
                Box("GoalRed", "Default", new Vector3(14f, -3f, 0f), new Vector2(2f, 3f), true).AddComponent<Goal>().PlayerTeam = Team.TeamRed;
                // Spans x -15 to -13 and y -4.5 to -1.5, so it sits on the short left floor.
                // GoalRed mirrors it on the right.
                Box("GoalBlue", "Default", new Vector3(-14f, -3f, 0f), new Vector2(2f, 3f), true).AddComponent<Goal>().PlayerTeam = Team.TeamBlue;
            }

            // One pointer per spawner: four in versus, one in target practice.
            PlayerPointers(spawners);
        }

        // The player as the game's prefab has it; the level-generator scene walks it too.
        internal static GameObject PlayerPrefab(bool turnToLeftOnStart = false) => Engine.CreatePrefab("Player", root =>
        {
            // The Floor mask serves as the controller's platforms, the solid mask of the
            // penetration preventor and the wall-climb mask.
            var floor = LayerMask.GetMask("Floor");
            root.tag = "Player";
            root.layer = LayerMask.NameToLayer("Player");
            // The scale multiplies every local size and offset below by 5. The 0.16 x 0.24 box
            // becomes 0.8 x 1.2 in the world, with its top 0.6 above the pivot.
            root.transform.localScale = new Vector3(5f, 5f, 2f);
            // With a kinematic body, gravity and collisions do not move it. CharacterController2D
            // does, against the masks set below.
            root.AddComponent<Rigidbody2D>().isKinematic = true;
            root.AddComponent<BoxCollider2D>().size = new Vector2(0.16f, 0.24f);
            var controller = root.AddComponent<CharacterController2D>();
            controller.platformMask = floor;
            controller.oneWayPlatformMask = LayerMask.GetMask("OneWayPlatform");
            // The Kick trigger plays a 0.5-second clip that calls KickImpactAnimationEvent at 0.2
            // seconds.
            BindClip(root.AddComponent<Animator>(), "Kick", "player_kick", "KickImpactAnimationEvent");
            root.AddComponent<PlayerVariables>();
            root.AddComponent<PenetrationPreventor>().SolidMask = floor;
            root.AddComponent<ReplayObject>();

            var player = root.AddComponent<PlayerLogic>();
            player.TurnToLeftOnStart = turnToLeftOnStart;
            player.sprite = root.AddComponent<SpriteRenderer>();
            player.sprite.sprite = Placeholders.Sprite("human1_0");
            player.ReskinAnimation = root.AddComponent<ReskinAnimation>();
            // Two placeholder sprites per team, named indicator_red_0 and indicator_red_1, and so
            // on.
            player.IndicatorsRed = Blanks("indicator_red_", 2);
            player.IndicatorsBlue = Blanks("indicator_blue_", 2);
            // At local y 0.2, above the body's top at 0.12, so the indicator floats over the head.
            // The hat at 0.14 sits just on it.
            player.PlayerIndicatorImage = Part(root, "Indicator", new Vector3(0f, 0.2f, 0f)).AddComponent<SpriteRenderer>();
            player.HatSpriteRenderer = Part(root, "Hat", new Vector3(0f, 0.14f, 0f)).AddComponent<SpriteRenderer>();
            player.JumpAudioSource = Source(root, "Jump");
            player.DoubleJumpAudioSource = Source(root, "DoubleJump");
            player.LandingAudioSource = Source(root, "Landing");
            player.ChargeAudioSource = Source(root, "Charge");
            player.ChargeUpAudioSource = Source(root, "ChargeUp");
            player.HitOpponentHeadAudioSource = Source(root, "HitHead");
            player.Steps = new[] { Source(root, "Step") };
            player.StepSoundDelay = 0.3f;
            // Sits behind the player along z, at -1 local (-2 in the world).
            player.OffscreenCamera = Part(root, "OffscreenCamera", new Vector3(0f, 0f, -1f)).AddComponent<Camera>();
            player.WallClimbRaycastPosition = Part(root, "WallClimbRay", new Vector3(0f, 0.1f, 0f)).transform;
            player.wallClimbMask = floor;
            // Half the body's width: a wall grab leaves the player at the wall's face.
            player.WallClimbDistance = 0.4f;
            // Both curves go from their value at time 0 to their value at 0.5. Acceleration
            // damping rises from 0.1 to 0.3, and deceleration damping falls from 0.9 to 0.7.
            player.groundAccelerationDamp = new AnimationCurve(new Keyframe(0f, 0.1f), new Keyframe(0.5f, 0.3f));
            player.groundDecelerationDamp = new AnimationCurve(new Keyframe(0f, 0.9f), new Keyframe(0.5f, 0.7f));
            // A one-second timer that is not continuous.
            player.damageImmunityTimer = new Timer { value = 1f, continuous = false };
            // 0.1 forward and 0.1 up in local space, 0.5 each in the world.
            player.throwPosition = Part(root, "Throw", new Vector3(0.1f, 0.1f, 0f)).transform;
            player.GroundImpactParticle = Particles(root, "GroundImpact");
            player.GroundHitParticle = Particles(root, "GroundHit");
            player.DoubleJumpParticle = Particles(root, "DoubleJump");
            player.JumpGroundParticle = Particles(root, "JumpGround");
            player.OutOfBoundsParticle = Particles(root, "OutOfBounds");
            player.WallClimbParticle = Particles(root, "WallClimb");
            player.WallJumpParticle = Particles(root, "WallJump");

            // The kick trigger reaches 0.1 past the body's face: even the slowest kick (10 a second sideways) takes the
            // ball out of it in one physics step, before the kicker's recoil could escort the ball back.
            var hit = Part(root, "BallHit", new Vector3(0.05f, 0f, 0f), "Ignore Raycast");
            // Centred at local x 0.05, the trigger spans 0 to 0.1 locally, or 0 to 0.5 in the
            // world. Its layer, Ignore Raycast, keeps it out of raycasts that use the default
            // mask.
            Collider<BoxCollider2D>(hit, true).size = new Vector2(0.1f, 0.24f);
            // The BaseballHit is stored on the player and kept locally. It is given the player
            // back in the next line.
            var ballHit = player.BallHit = hit.AddComponent<BaseballHit>();
            ballHit.PlayerLogic = player;
            ballHit.BaseballHitParticle = hit.AddComponent<ParticleSystem>();
            ballHit.KickAudioSource = Source(hit, "Kick");
            // The gauge is a child of the kick trigger, so it moves with it.
            var gauge = Part(hit, "KickIndicator", Vector3.zero);
            ballHit.ChargeIndicator = gauge.AddComponent<KickIndicator>();
            ballHit.ChargeIndicator.Animator = gauge.AddComponent<Animator>();
            ballHit.ChargeIndicator.Image = gauge.AddComponent<Image>();
            ballHit.ChargeIndicator.PowerColorings = Blanks("power_", 3);
            var aim = Part(root, "TargetIndicator", Vector3.zero);
            aim.AddComponent<Animator>();
            // One TargetIndicator is shared by the player and its BaseballHit.
            player.TargetIndicator = ballHit.TargetIndicator = aim.AddComponent<TargetIndicator>();
            player.TargetIndicator.ChangeAngleHeldDelay = 0.25f;
            player.TargetIndicator.WidgetMaxShowTime = 1f;

            // The head: a trigger that others stomp and a solid circle that heads the ball.
            var head = Part(Part(root, "Head", Vector3.zero), "HeadCollider", new Vector3(0f, 0.1f, 0f), "EnemyHead");
            // Spans local y 0.07 to 0.13, so it overlaps the body's top at 0.12 and sticks out
            // just above it.
            Collider<BoxCollider2D>(head, true).size = new Vector2(0.14f, 0.06f);
            // The solid circle shares the trigger's object and centre, so the top of the head is
            // both stompable and solid.
            Collider<CircleCollider2D>(head, false).radius = 0.06f;
            var header = head.AddComponent<HeadHit>();
            header.AutoKick = true;
            header.BaseballHitParticle = head.AddComponent<ParticleSystem>();

            player.PlayerHitEachOtherCollider = Part(root, "HitEachOther", Vector3.zero);
            // A trigger the same size as the body. It sits on its own child so it can be told
            // apart from the body's solid box.
            Collider<BoxCollider2D>(player.PlayerHitEachOtherCollider, true).size = new Vector2(0.16f, 0.24f);
        });

        // Ball kinds by BallOption: 0 Soccer, 1 Baseball, 2..4 unnamed (boomerang, facing, looking along), 5 Pumpkin.
        private static GameObject BallPrefab(int kind) => Engine.CreatePrefab("Ball" + kind, root =>
        {
            // Tag and layer are set on the root only. Children do not inherit the tag, so the kick
            // collider sets its own.
            root.tag = "Baseball";
            root.layer = LayerMask.NameToLayer("Baseball");
            // A dynamic body, since isKinematic is left at its default. MaxSpeed and the
            // kind-specific components below receive this same body.
            var body = root.AddComponent<Rigidbody2D>();
            Collider<CircleCollider2D>(root, false).radius = 0.3f;
            var ball = root.AddComponent<Baseball>();
            ball.Trail = root.AddComponent<TrailRenderer>();
            ball.ScaleByVelocity = root.AddComponent<ScaleByVelocity>();
            ball.GroundHitParticle = Particles(root, "GroundHit");
            root.AddComponent<PenetrationPreventor>().SolidMask = LayerMask.GetMask("Floor");
            root.AddComponent<MaxSpeed>().Body = body;
            root.AddComponent<ReplayObject>();

            var kick = Part(root, "KickCollider", Vector3.zero);
            kick.tag = "Baseball";
            // A trigger 0.05 larger than the solid 0.3 circle, so it is met just before the ball
            // itself is touched.
            Collider<CircleCollider2D>(kick, true).radius = 0.35f;

            var hand = Part(root, "MasterHand", Vector3.zero);
            ball.MasterHandAnimator = hand.AddComponent<Animator>();
            // The DropBall trigger plays a clip that calls EnableBallAnimationEvent at 0.2
            // seconds. MasterHand is given the ball as its parent.
            BindClip(ball.MasterHandAnimator, "DropBall", "MasterHand_DropBall", "EnableBallAnimationEvent");
            hand.AddComponent<MasterHand>().BallParent = ball;

            var look = Part(root, "Sprite", Vector3.zero);
            look.AddComponent<SpriteRenderer>().sprite = Placeholders.Sprite("ball_" + kind);
            // Only kinds 2, 3 and 4 get a velocity-driven extra. Kinds 0, 1 and 5 differ only by
            // sprite.
            if (kind == 2)
            {
                var boomerang = root.AddComponent<BoomerangForce>();
                boomerang.Body = body;
                // A lift of about half the gravity while fast (250 × the fixed step of 0.02): a charged kick tops out
                // under the walls' tops and falls back.
                boomerang.BoomerangForceAmount = 250f;
            }
            else if (kind == 3)
            {
                root.AddComponent<FaceVelocity>();
            }
            else if (kind == 4)
            {
                // Unlike kind 3's FaceVelocity on the root, this goes on the Sprite child. That
                // child has no body of its own, so it receives the ball's body directly.
                look.AddComponent<LookAlongVelocity>().rigidbody = body;
            }
        });

        private static void PlayerSpawner(Team team, Vector3 position, GameObject prefab, int priority = 0)
        {
            // The enum value names the object, so a red spawner is called "TeamRedSpawner".
            var go = new GameObject(team + "Spawner");
            go.transform.position = position;
            // Binds the respawn clip, which calls RespawnObjectAnimationEvent 0.2 seconds into its
            // 0.5 seconds.
            BindClip(go.AddComponent<Animator>(), "Default", "PlayerSpawner_Respawn", "RespawnObjectAnimationEvent");
            var spawner = go.AddComponent<PlayerObjectSpawner>();
            spawner.PlayerTeam = team;
            // Arena passes the loop index, so red spawners get priorities 0 and 2 and blue get 1
            // and 3. The level-generator player takes the default 0.
            spawner.SpawnPriorityFromSpawnerTile = priority;
            spawner.ResetableObjectPrefab = prefab;
            // The hat floats one unit above the spawner.
            spawner.HatSpriteRenderer = Part(go, "Hat", Vector3.up).AddComponent<SpriteRenderer>();
            // Hat 0 is no hat, as on the team menu.
            spawner.HatSprites = Blanks("hat_", 8);
            // Blanks returns hat_0 to hat_7. Slot 0 is then cleared, leaving seven visible hats.
            spawner.HatSprites[0] = null;
        }

        // Pointers on a canvas that the main camera carries: the viewport they project into moves with it.
        private static void PlayerPointers(int count)
        {
            // This needs a camera tagged MainCamera to exist already, because Camera.main is null
            // otherwise and the parenting throws. The generator scene creates its camera before
            // calling this.
            var canvas = new GameObject("PointerCanvas", typeof(RectTransform));
            canvas.transform.SetParent(Camera.main.transform, false);
            var canvasRect = (RectTransform)canvas.transform;
            // A 640 x 360 canvas size, the rectangle every pointer receives as its Canvas.
            canvasRect.sizeDelta = new Vector2(640f, 360f);
            for (var i = 0; i < count; i++)
            {
                var go = new GameObject("PlayerPointer", typeof(RectTransform));
                go.transform.SetParent(canvas.transform, false);
                var pointer = go.AddComponent<PlayerPointer>();
                pointer.RectTransform = (RectTransform)go.transform;
                pointer.Canvas = canvasRect;
                pointer.RawImage = go.AddComponent<RawImage>();
                pointer.VisibilityObject = Part(go, "Visible", Vector3.zero);
                // The pointer starts hidden. Its two arrows are children of this object, so they
                // hide and show with it.
                pointer.VisibilityObject.SetActive(false);
                pointer.LeftArrow = Part(pointer.VisibilityObject, "LeftArrow", Vector3.zero);
                pointer.RightArrow = Part(pointer.VisibilityObject, "RightArrow", Vector3.zero);
            }
        }

        /// <summary>
        /// Returns the object so callers can add a Target or Goal to it in the same expression.
        /// </summary>
        private static GameObject Box(string name, string layer, Vector3 position, Vector2 size, bool trigger)
        {
            var go = new GameObject(name) { layer = LayerMask.NameToLayer(layer) };
            go.transform.position = position;
            Collider<BoxCollider2D>(go, trigger).size = size;
            return go;
        }

        private static GameObject Part(GameObject parent, string name, Vector3 localPosition, string layer = "Default")
        {
            // Passing typeof(Transform) makes this a plain scene part rather than a UI
            // RectTransform. The position is local, so the parent's scale applies to it.
            var go = Ui(name, parent.transform, localPosition, typeof(Transform)).gameObject;
            go.layer = LayerMask.NameToLayer(layer);
            return go;
        }

        /// <summary>
        /// Adds the collider and sets whether it is a trigger. Returning the typed collider lets
        /// callers set its size or radius inline.
        /// </summary>
        private static T Collider<T>(GameObject go, bool trigger) where T : Collider2D
        {
            var collider = go.AddComponent<T>();
            collider.isTrigger = trigger;
            return collider;
        }

        private static AudioSource Source(GameObject go, string clip)
        {
            var source = go.AddComponent<AudioSource>();
            // Each source gets a silent placeholder clip named after its sound.
            source.clip = Placeholders.Silence(clip);
            return source;
        }

        private static ReplayedParticleSystem Particles(GameObject parent, string name)
        {
            // The ParticleSystem and its ReplayedParticleSystem wrapper share one child, named
            // name + "Particles".
            var go = Part(parent, name + "Particles", Vector3.zero);
            go.AddComponent<ParticleSystem>();
            return go.AddComponent<ReplayedParticleSystem>();
        }

        private static Sprite[] Blanks(string prefix, int count)
        {
            var sprites = new Sprite[count];
            for (var i = 0; i < count; i++)
            {
                // Names run from prefix + 0 to prefix + (count - 1); for example, Blanks("power_",
                // 3) gives power_0, power_1 and power_2.
                sprites[i] = Placeholders.Sprite(prefix + i);
            }

            return sprites;
        }

        // As the animator controller would: the trigger (null: the entry state) plays a short clip whose one event, if any,
        // calls the method.
        private static void BindClip(Animator animator, string trigger, string clipName, string animationEvent = null, float eventTime = 0.2f)
        {
            // Every bound clip lasts 0.5 seconds. The default event time of 0.2 falls inside it.
            var clip = new AnimationClip { name = clipName, length = 0.5f };
            if (animationEvent != null)
            {
                clip.AddEvent(new AnimationEvent { functionName = animationEvent, time = eventTime });
            }

            // The clip is handed to the animator under the trigger name.
            animator.HostBindClip(trigger, clip);
        }
    }
}
