using Rewired;
using UnityEngine;
using System.Collections;
using System.Linq;
using UnityEngine.SceneManagement;

/// <summary>
/// _controller, TurnToLeftOnStart, turnedToLeftOnStart and inWeb are not declared in this class and
/// come from BaseCharacterLogic.
/// </summary>
public class PlayerLogic : BaseCharacterLogic
{
    [HideInInspector]
    public int RewiredPlayerId { get; set; }
    /// <summary>
    /// Cast to int to build the sprite sheet name, so team value 1 selects the "human1" sheet.
    /// </summary>
    [HideInInspector]
    public UI_SelectTeamMenu.PlayerTeam PlayerTeam { get; set; }

    /// <summary>
    /// Copied into HatSpriteRenderer by InitializeRewiredAndSprites; setting it later has no effect
    /// on the hat.
    /// </summary>
    [HideInInspector]
    public Sprite HatSprite { get; set; }

    [Space(10)]
    [Header("Indicator Images")]
    public Sprite[] IndicatorsBlue;
    public Sprite[] IndicatorsRed;
    public SpriteRenderer PlayerIndicatorImage;

    /// <summary>
    /// gravity is added to _velocity.y every frame, scaled by deltaTime. Entering WALL_CLIMBING
    /// divides it by 1.5 and each way out multiplies it by 1.5 again, so it must be changed only
    /// through those paths.
    /// </summary>
    [Space(10)]
    [Header("Movement")]
    public float gravity = -30f;

    /// <summary>
    /// The final speed is clamped to plus or minus RunSpeedCharging, so runSpeed or
    /// RunSpeedBlocking set above that value are capped.
    /// </summary>
    public float runSpeed = 5;
    public float RunSpeedCharging = 5.5f;
    public float RunSpeedBlocking = 3f;
    /// <summary>
    /// Seconds during which holding jump keeps upward velocity at jumpHeight. Releasing the button
    /// sets jumpHoldTime to this maximum, so a hold cannot resume until the next jump resets it to
    /// 0.
    /// </summary>
    public float MaxJumpHoldTime = 0.2f;

    /// <summary>
    /// Multiplied by chargeFactor and knockbackFactor in DoFreezeKick, with the sign opposite to
    /// the facing direction.
    /// </summary>
    public float KickKnockback = 1.5f;

    /// <summary>
    /// Starting magnitude of pendingSlideTackle, which then decays by 10 per second.
    /// </summary>
    public float SlideTackleVelocityBoost = 7f;
    /// <summary>
    /// Length of the rays that look for a wall to cling to.
    /// </summary>
    public float WallClimbDetectDistance = 0.6f;
    /// <summary>
    /// Horizontal gap kept between the player's x position and the wall hit point while clinging.
    /// </summary>
    public float WallClimbDistance = 0.25f;
    /// <summary>
    /// Starting magnitude of pendingWallJump, which decays by 15 per second and is added to the
    /// horizontal velocity.
    /// </summary>
    public float WallJumpVelocityBoost = 10f;

    public float inAirDamping = 5f;
    /// <summary>
    /// Used directly as upward velocity, not as a height; a boosted jump multiplies it by 1.75, so
    /// 6.75 becomes 11.8125.
    /// </summary>
    public float jumpHeight = 6.75f;
    /// <summary>
    /// Airborne time that must pass before a jump press outside the coyote window is accepted as a
    /// double jump.
    /// </summary>
    public float DoubleJumpDelay = 0.2f;

    /// <summary>
    /// Facing is stored in the sign of scale.x (negative means left); Update writes it to
    /// localScale each frame and Flip negates it.
    /// </summary>
    public Vector3 scale = new Vector3(5, 5, 2);
    /// <summary>
    /// Seconds spent in PASSED_OUT before Update calls SetAlive.
    /// </summary>
    public float PassedOutTime = 2.0f;

    [Space(10)]
    [Header("Player Objects and Prefabs")]
    public GameObject bombPrefab;
    public ReskinAnimation ReskinAnimation;
    public BaseballHit BallHit;
    public GameObject PlayerHitEachOtherCollider;
    public TargetIndicator TargetIndicator;
    public SpriteRenderer HatSpriteRenderer;

    [Space(10)]
    [Header("SFX")]
    public AudioSource JumpAudioSource;
    public AudioSource DoubleJumpAudioSource;
    public AudioSource LandingAudioSource;
    public AudioSource ChargeAudioSource;
    public AudioSource ChargeUpAudioSource;
    public AudioSource HitOpponentHeadAudioSource;

    /// <summary>
    /// One clip is picked at random per moving frame, and StepSoundDelay sets the minimum number of
    /// seconds between two steps.
    /// </summary>
    public AudioSource[] Steps;
    public float StepSoundDelay;

    /// <summary>
    /// Renders into the 256x256 texture created in Awake, which OnEnable hands to the claimed
    /// PlayerPointer.
    /// </summary>
    public Camera OffscreenCamera;
    
    private RenderTexture offscreenRenderTexture;

    private UI_SelectTeamMenu.PlayerSlot playerSlot;
    
    /// <summary>
    /// up, down, left, right, jump and jumpHold are set from input and cleared at the end of every
    /// Update. forceJump triggers a jump on its own, whatever the grounded or coyote checks say.
    /// chargePrevented cancels charging after a three-second hold and stays set until the button is
    /// released.
    /// </summary>
    private bool up, down, left, right, jump, jumpHold, charge, chargeUp, chargePrevented, forceJump;
    /// <summary>
    /// Makes the next jump use 1.75 times jumpHeight; it is cleared when that jump happens.
    /// </summary>
    private bool boostedJump;
    /// <summary>
    /// Set when a jump is taken outside the coyote window, and cleared on landing.
    /// </summary>
    private bool hasDoubleJumped;
    private bool slideTackling;
    private bool targetUp, targetDown;
    /// <summary>
    /// Last frame's left and right flags, used to see which direction was pressed most recently.
    /// </summary>
    private bool prevLeft, prevRight, prevJump;
    private bool hasJumped;
    private float jumpHoldTime;
    private float chargeHoldTime, chargeUpTime;
    /// <summary>
    /// Each pending value is a signed horizontal velocity override that decays toward zero. Input
    /// is ignored while knockback or slide tackle is outside plus or minus 0.1 of zero, or while
    /// the wall-jump value is 7 or more in magnitude.
    /// </summary>
    private float pendingSlideTackle;
    private float pendingKnockback; // pending kick
    private float pendingWallJump;

    /// <summary>
    /// Added to in FixedUpdate, then reported and reset in OnDisable.
    /// </summary>
    private float distanceWalked, distanceJumped, distanceFall;

    /// <summary>
    /// Decides which way to move when both directions are held; the previous value lets Update see
    /// a change of direction and reset the acceleration timers.
    /// </summary>
    private DirectionPriority directionPriority, prevDirectionPriority;

    /// <summary>
    /// Horizontal speed carried from frame to frame and blended through the two damping curves.
    /// </summary>
    private float speed;
    /// <summary>
    /// Both timers are the curve inputs. They restart at 0 on each direction change;
    /// accelerationTime grows only while moving, and decelerationTime grows every frame.
    /// </summary>
    private float accelerationTime;
    private float decelerationTime;
    /// <summary>
    /// Counts down every frame that is not frozen; a step sound may play only once it reaches 0 or
    /// below.
    /// </summary>
    private float stepSoundDelayTime;
    /// <summary>
    /// Set by the freeze coroutines; Update returns at once while it is true, so stateTime and the
    /// other timers do not advance.
    /// </summary>
    private bool isFreezing;

    [Space(10)]
    public Transform WallClimbRaycastPosition;
    /// <summary>
    /// Layers the wall-cling rays can hit.
    /// </summary>
    public LayerMask wallClimbMask;

    /// <summary>
    /// Evaluated at accelerationTime and used to scale the target speed the player is heading
    /// toward.
    /// </summary>
    public AnimationCurve groundAccelerationDamp;
    /// <summary>
    /// Evaluated at decelerationTime and used to scale the speed carried from the previous frame.
    /// </summary>
    public AnimationCurve groundDecelerationDamp;

    /// <summary>
    /// While the timer runs, TakeDamage returns at once, the sprite blinks and the object uses the
    /// "Player Immune" layer; SetPassedOut calls its Reset.
    /// </summary>
    [Tooltip("How long the player stays immune after taking damage")]
    public Timer damageImmunityTimer;    // after taking damage

    /// <summary>
    /// Set to -1, 0 or 1 from the chosen direction; its absolute value feeds the animator's Speed
    /// parameter.
    /// </summary>
    private float normalizedHorizontalSpeed;
    private Animator _animator;
    private RaycastHit2D _lastControllerColliderHit;
    /// <summary>
    /// Velocity passed to move each frame, scaled by deltaTime, and then replaced with the velocity
    /// the controller reports, so collisions carry over into the next frame.
    /// </summary>
    private Vector3 _velocity;
    /// <summary>
    /// Read from the Block button on every ALIVE frame. It stops the player from turning and
    /// selects RunSpeedBlocking.
    /// </summary>
    private bool blocking;

    private GunInventory gunInventory;

    public SpriteRenderer sprite;
    public Transform throwPosition;

    /// <summary>
    /// Selects which branch of Update runs; change it through the Set* methods, which also reset
    /// stateTime and gravity where needed.
    /// </summary>
    [HideInInspector]
    public PlayerState state;

    private PlayerVariables playerVariables;

    public ReplayedParticleSystem GroundImpactParticle;
    public ReplayedParticleSystem GroundHitParticle;
    public ReplayedParticleSystem DoubleJumpParticle;
    public ReplayedParticleSystem JumpGroundParticle;
    public ReplayedParticleSystem OutOfBoundsParticle;
    public ReplayedParticleSystem WallClimbParticle;
    public ReplayedParticleSystem WallJumpParticle;

    private float stateTime;
    /// <summary>
    /// Refilled to 0.15 s on every grounded frame and counted down in the air; a jump pressed while
    /// it is positive is a normal jump, otherwise it counts as the double jump.
    /// </summary>
    private float coyoteTime;
    /// <summary>
    /// Refilled to DoubleJumpDelay on every grounded frame and counted down in the air.
    /// </summary>
    private float doubleJumpDelayTime;
    
    private int movementFingerId = -1;
    
    private Rewired.Player rewiredPlayer;
    private PlayerPointer playerPointer;
    private bool onScreenLeft, onScreenRight;
    private float touchTimer;

    public PickUpable carryingItem;

    /// <summary>
    /// LADDERING and PASSED_OUT both reach the last branch of Update's state chain, which sets
    /// horizontal intent to zero.
    /// </summary>
    public enum PlayerState
    {
        ALIVE,
        LADDERING,
        WALL_CLIMBING,
        PASSED_OUT,
        DEAD,
        OUT_OF_BOUNDS,
        RESPAWNING
    }

    /// <summary>
    /// Which of the two horizontal directions currently wins; None means neither is held.
    /// </summary>
    enum DirectionPriority
    {
        None,
        Left,
        Right
    }

    /// <summary>
    /// Time the hand ray has missed the wall (0.1 s is allowed), and time spent holding away from
    /// the wall (0.3 s lets go).
    /// </summary>
    private float wallClimbCoyoteTimer;
    private float wallClimbDropDownTimer;
    /// <summary>
    /// detachedFromGroundPosition is recorded on the frame the controller leaves the ground.
    /// </summary>
    private Vector2 detachedFromGroundPosition, touchedGroundPosition;
    /// <summary>
    /// Position at the previous FixedUpdate, used to measure the distance moved in each physics
    /// step.
    /// </summary>
    private Vector3 lastFramePos;

    /// <summary>
    /// Stored by DoFreezeKick and passed on by KickImpactAnimationEvent.
    /// </summary>
    private float lastChargeFactor;

    /// <summary>
    /// Groups the four arguments of TakeDamage into one value, because SendMessage passes only a
    /// single parameter.
    /// </summary>
    public struct DamageValues
    {
        public Vector3 DamageDir;
        public int Damage;
        public bool PassOut;
        public bool FreezeFrame;
    }

    /// <summary>
    /// Caches the components, subscribes to the controller's events, starts the player in ALIVE
    /// with immunity finished, and creates the offscreen render texture before OnEnable needs it.
    /// </summary>
    private void Awake()
    {
        _controller = GetComponent<Prime31.CharacterController2D>();
        _animator = GetComponent<Animator>();
        playerVariables = GetComponent<PlayerVariables>();

        // listen to some events for illustration purposes
        _controller.onControllerCollidedEvent += onControllerCollider;
        _controller.onTriggerEnterEvent += onTriggerEnterEvent;
        _controller.onTriggerExitEvent += onTriggerExitEvent;
        gunInventory = GetComponent<GunInventory>();

        // Marks the controller as touching ground before its first move.
        _controller.collisionState.below = true;

        SetAlive();

        forceJump = false;
        boostedJump = false;

        // Finishes the immunity timer so a newly spawned player neither blinks nor ignores damage.
        damageImmunityTimer.SetIsFinished();

        // 256x256 with a 24-bit depth buffer, no mipmaps and point filtering; OnDestroy releases
        // and destroys it.
        offscreenRenderTexture = new RenderTexture(256, 256, 24, RenderTextureFormat.Default);
        offscreenRenderTexture.useMipMap = false;
        offscreenRenderTexture.filterMode = FilterMode.Point;
        OffscreenCamera.targetTexture = offscreenRenderTexture;
    }
    
    /// <summary>
    /// Searches the active scene's root objects, including inactive children, and takes the first
    /// PlayerPointer that is not yet initialized, so each player claims its own pointer in the
    /// order the players are enabled.
    /// </summary>
    private void OnEnable()
    {
        // Get the player pointer for specific player logic.
        var playersPointers = SceneManager.GetActiveScene().GetRootGameObjects()
        .SelectMany(g => g.GetComponentsInChildren<PlayerPointer>(true)).ToList();
        playerPointer = playersPointers.First(p => !p.Initialized);
        playerPointer?.Initialize(this, offscreenRenderTexture);
    }

    /// <summary>
    /// Reports the distances and then zeroes them so a later disable does not report them twice;
    /// de-initializing the pointer frees it for another player's OnEnable.
    /// </summary>
    private void OnDisable()
    {
        SingletonBehaviour<StatManager>.Instance.AddToDistanceStat("STAT_DISTANCE_WALK", distanceWalked);
        SingletonBehaviour<StatManager>.Instance.AddToDistanceStat("STAT_DISTANCE_JUMP", distanceJumped);
        SingletonBehaviour<StatManager>.Instance.AddToDistanceStat("STAT_DISTANCE_DROP", distanceFall);
        distanceWalked = 0;
        distanceJumped = 0;
        distanceFall = 0;

        playerPointer.DeInitialize();
        playerPointer = null;
    }

    /// <summary>
    /// The texture is detached from the camera before it is released and destroyed.
    /// </summary>
    private void OnDestroy()
    {
        OffscreenCamera.targetTexture = null;
        offscreenRenderTexture.Release();
        Destroy(offscreenRenderTexture);
        offscreenRenderTexture = null;
    }

    /// <summary>
    /// Call once the public properties are set: it chooses the sprite sheet, binds the Rewired
    /// player, sets the collision layer and the hat, and makes the facing match TurnToLeftOnStart.
    /// </summary>
    public void InitializeRewiredAndSprites()
    {
        var specialization = string.Empty;
        if (SingletonBehaviour<HolidayEventManager>.Instance.IsHalloween())
        {
            specialization = "_skeleton";
        }
        // For example, team 2 during Halloween gives "human2_skeleton", and team 0 otherwise gives
        // "human0".
        this.ReskinAnimation.SetSpriteSheetname($"human{(int)PlayerTeam}{specialization}");

        rewiredPlayer = Rewired.ReInput.players.GetPlayer(RewiredPlayerId);
        _controller.RewiredPlayerId = rewiredPlayer.id;
        // The layer name uses a 1-based number, so Rewired id 0 gives "Player_1".
        PlayerHitEachOtherCollider.layer = LayerMask.NameToLayer($"Player_{rewiredPlayer.id + 1}");
        HatSpriteRenderer.sprite = HatSprite;

        // Same as TurnToLeftOnStart != IsFacingLeft(): flip when the wanted facing and the current
        // facing disagree.
        if ((TurnToLeftOnStart && !IsFacingLeft()) || (!TurnToLeftOnStart && IsFacingLeft()))
        {
            Flip();
        }
    }

    void onControllerCollider(RaycastHit2D hit)
    {
        // bail out on plain old ground hits cause they arent very interesting
        if (hit.normal.y == 1f)
            return;
    }


    void onTriggerEnterEvent(Collider2D col)
    {
    }


    void onTriggerExitEvent(Collider2D col)
    {
    }


    /// <summary>
    /// One call either throws what is carried or picks up one nearby item, never both.
    /// </summary>
    public void PickUpAndThrowObjects()
    {
        if(carryingItem)
        {
            // Thrown 15 sideways and 4 up, mirrored to -15 when facing left, starting from
            // throwPosition.
            Vector2 dir = new Vector2(15, 4f);
            if (IsFacingLeft()) dir.x *= -1;
            carryingItem.transform.position = throwPosition.position;
            carryingItem.Throw(dir);
            carryingItem = null;
            return;
        }


        // Takes the first collider within radius 1 that has a PickUpable, so when several are
        // close the order returned by the overlap query decides.
        Collider2D[] objects = Physics2D.OverlapCircleAll(transform.position, 1f);
        foreach (var item in objects)
        {
            PickUpable pickUpable = item.gameObject.GetComponent<PickUpable>();
            if(pickUpable)
            {
                carryingItem = pickUpable;
                pickUpable.PickUp(transform);
                break;
            }
        }
    }

    /// <summary>
    /// Full hands drop the carried item instead of spawning a bomb; empty hands with no bombs do
    /// nothing.
    /// </summary>
    public void TakeBomb()
    {
        if (carryingItem)
        {
            carryingItem.Dropped();
            carryingItem = null;
        }
        else if(playerVariables.Bombs > 0)
        {
            // The bomb is spawned as a child of the player and held at once, and then one bomb is
            // taken off the count.
            GameObject bomb = Instantiate(bombPrefab, transform);
            bomb.GetComponent<PickUpable>().PickUp(transform);
            carryingItem = bomb.GetComponent<PickUpable>();

            playerVariables.Bombs -= 1;

            GameEventManager.BombAmountDidUpdateEvent();
        }

    }

    /// <summary>
    /// Each physics step's distance is filed as walked when grounded, jumped when rising faster
    /// than 0.01, or fallen when sinking faster than 0.01; nearly zero vertical speed in the air
    /// counts toward none of them.
    /// </summary>
    void FixedUpdate()
    {
        if (state == PlayerState.RESPAWNING) return;

        var position = transform.position;
        var distance = Vector3.Distance(lastFramePos, position);

        // Nothing here runs while RESPAWNING because of the early return above.
        if (IsGrounded())
        {
            distanceWalked += distance;

        }
        else if (_velocity.y > 0.01f)
        {
            distanceJumped += distance;
        }
        else if (_velocity.y < -0.01f)
        {
            distanceFall += distance;
        }

        lastFramePos = position;
    }

    /// <summary>
    /// Runs in a fixed order: state timeouts, input, the state branch, landing, dust, speed
    /// blending, gravity, the pending overrides, the move, animator values, clearing of the
    /// per-frame flags, and then the immunity blink.
    /// </summary>
    void Update()
    {
        if (isFreezing)
            return;

        // stateTime advances before the RESPAWNING check but after the freeze check, so the
        // time-outs pause during freeze frames.
        stateTime += Time.deltaTime;
        stepSoundDelayTime -= Time.deltaTime;

        if (state == PlayerState.RESPAWNING)
            return;

        // After recovering, the player continues through the rest of this frame as ALIVE.
        if (state == PlayerState.PASSED_OUT && stateTime > PassedOutTime)
        {
            SetAlive();
        }

        // Waits two seconds out of bounds; Respawn switches the state to RESPAWNING, so this
        // branch leads to only one respawn.
        if (state == PlayerState.OUT_OF_BOUNDS)
        {
            if (stateTime >= 2.0f)
            {
                Respawn();
            }
            return;
        }

        if (state == PlayerState.DEAD)
        {
            return;
        }

        // Only while the hands are empty, the first PickUpable within radius 1 is highlighted.
        if (!carryingItem)
        {
            Collider2D[] objects = Physics2D.OverlapCircleAll(transform.position, 1f);
            foreach (var item in objects)
            {
                PickUpable pickUpable = item.gameObject.GetComponent<PickUpable>();
                if (pickUpable)
                {
                    pickUpable.HighlightOn();
                    break;
                }
            }
        }

        // Applied every frame so the sign change made by Flip takes effect.
        transform.localScale = scale;

        var isMoving = false;
        // Input is read only when the match allows control, the player is not passed out, and the
        // overrides are small. With the default wall-jump boost of 10 decaying at 15 per second,
        // input comes back after about (10 - 7) / 15 = 0.2 s.
        if (SingletonBehaviour<MatchLogic>.Instance.IsControlsEnabled() && state != PlayerState.PASSED_OUT && Approximately(pendingKnockback, 0f) && Approximately(pendingSlideTackle, 0.0f) &&
         Mathf.Abs(pendingWallJump) < 7f)
        {
            var horizontal = rewiredPlayer.GetAxis((int)ButtonsMap.Axis2D.Horizontal);
            var vertical = rewiredPlayer.GetAxis((int)ButtonsMap.Axis2D.Vertical);

            // A dead zone of 0.1 on both axes; these flags are only set to true here and are
            // cleared at the end of Update.
            if (horizontal > 0.1)
            {
                right = true;
            }

            if (horizontal < -0.1)
            {
                left = true;
            }

            if (vertical > 0.1)
            {
                up = true;
            }

            if (vertical < -0.1)
            {
                down = true;
            }

            // The most recently pressed direction wins. Holding left and then pressing right gives
            // a frame where both are held and prevRight is false, which switches priority to
            // Right. If both are pressed from None on the same frame, Left wins.
            if (left && !right)
            {
                directionPriority = DirectionPriority.Left;
            }
            else if (right && !left)
            {
                directionPriority = DirectionPriority.Right;
            }
            else if (left && right && directionPriority == DirectionPriority.None)
            {
                directionPriority = DirectionPriority.Left;
            }
            else if (directionPriority == DirectionPriority.Left && (left && right) && !prevRight)
            {
                directionPriority = DirectionPriority.Right;
            }
            else if (directionPriority == DirectionPriority.Right && (right && left) && !prevLeft)
            {
                directionPriority = DirectionPriority.Left;
            }

            if (!left && !right)
            {
                directionPriority = DirectionPriority.None;
            }

            isMoving = directionPriority != DirectionPriority.None;

            // A change of direction restarts both curves. Moving makes both timers grow; standing
            // still grows only deceleration and holds acceleration at 0.
            if (prevDirectionPriority != directionPriority)
            {
                accelerationTime = 0;
                decelerationTime = 0;
            }
            else if (isMoving)
            {
                accelerationTime += Time.deltaTime;
                decelerationTime += Time.deltaTime;
            }
            else
            {
                decelerationTime += Time.deltaTime;
                accelerationTime = 0;
            }

            targetUp = rewiredPlayer.GetButton((int)ButtonsMap.Button.TargetUp);
            targetDown = rewiredPlayer.GetButton((int)ButtonsMap.Button.TargetDown);
            TargetIndicator.ChangeAngle(targetUp, targetDown);

            // jump is true only on the press frame, while jumpHold stays true for as long as the
            // button is held.
            jump = rewiredPlayer.GetButtonDown((int)ButtonsMap.Button.Jump);
            jumpHold = rewiredPlayer.GetButton((int)ButtonsMap.Button.Jump);
            if (jumpHold)
            {
                jumpHoldTime += Time.deltaTime;
            }
            else
            {
                jumpHoldTime = MaxJumpHoldTime;
            }

            // While charge is held, the charge-up sound is cut and the looping charge sound plays
            // unless charging has been cancelled.
            charge = rewiredPlayer.GetButton((int)ButtonsMap.Button.Charge);
            if (charge)
            {
                chargeHoldTime += Time.deltaTime;
                if (ChargeUpAudioSource.isPlaying) ChargeUpAudioSource.Stop();
                if (!ChargeAudioSource.isPlaying && !chargePrevented) ChargeAudioSource.Play();
            }
            else
            {
                ChargeAudioSource.Stop();
            }

            // On release the hold time resets, and the release sound plays only if charging was
            // not cancelled.
            chargeUp = rewiredPlayer.GetButtonUp((int)ButtonsMap.Button.Charge);
            if (chargeUp)
            {
                chargeHoldTime = 0;
                if (!chargePrevented) ChargeUpAudioSource.PlayOneShot(ChargeUpAudioSource.clip);
            }

            // After three seconds of holding, the charge is cancelled with a sound. It stays
            // cancelled until the release frame, whose release sound was already skipped above
            // because the flag was still set.
            if(chargeHoldTime >= 3f && !chargePrevented)
            {
                chargePrevented = true; 
                ChargeUpAudioSource.PlayOneShot(ChargeUpAudioSource.clip);
            }

            if(chargePrevented)
            {
                charge = false;
                if(chargeUp)
                {
                    chargePrevented = false;
                }
            }
        }
        else
        {
            // Without control, horizontal intent and charging are cleared so the player slows down
            // and does not charge.
            right = false;
            left = false;
            directionPriority = DirectionPriority.None;
            charge = false;
            chargeHoldTime = 0;
        }


        // Happens only once: the player starts by walking left for a single frame.
        if (!turnedToLeftOnStart && TurnToLeftOnStart)
        {
            turnedToLeftOnStart = true;
            left = true;
            isMoving = true;
            directionPriority = DirectionPriority.Left;
        }

        if (state == PlayerState.ALIVE)
        {
            // The grounded flag is passed to the animator before this frame's move.
            _animator.SetBool("IsGrounded", _controller.isGrounded);

            slideTackling = false;

            // The Block button is read outside the input gate, so it is read even while other
            // input is ignored.
            blocking = rewiredPlayer.GetButton((int)ButtonsMap.Button.Block);

            if (_controller.isGrounded)
            {
                // Pressing up on the ground looks for a "Door" trigger within radius 1 and loads
                // the scene named on its InvisibleDoor; a cast with zero direction works as an
                // overlap test.
                if (up)
                {
                    var results = Physics2D.CircleCastAll(transform.position, 1.0f, Vector2.zero);
                    foreach(var result in results)
                    {
                        if(result.collider.isTrigger && result.collider.CompareTag("Door"))
                        {
                            SceneManager.LoadScene(result.collider.gameObject.GetComponent<InvisibleDoor>().scene);
                            break;
                        }
                    }
                }

                // Touching ground cancels vertical speed and refills the coyote window and the
                // double-jump delay.
                _velocity.y = 0;
                coyoteTime = .15f;
                doubleJumpDelayTime = DoubleJumpDelay;
            }
            else
            {
                coyoteTime -= Time.deltaTime;
                doubleJumpDelayTime -= Time.deltaTime;
            }

            if (directionPriority == DirectionPriority.Left)
            {
                normalizedHorizontalSpeed = -1;

                // Blocking keeps the current facing, so the player can back away while still
                // facing forward.
                if (scale.x > 0 && !blocking)
                {
                    Flip();
                }
            }
            else if (directionPriority == DirectionPriority.Right)
            {
                normalizedHorizontalSpeed = 1;

                if (scale.x < 0 && !blocking)
                {
                    Flip();
                }
            }

            _animator.SetBool("SlideTackling", slideTackling);
            if (slideTackling)
            {
                pendingSlideTackle = IsFacingLeft() ? -SlideTackleVelocityBoost : SlideTackleVelocityBoost;
            }

            // A jump happens when one is forced, or when jump is pressed while grounded, inside
            // the coyote window, or before the double jump is used and after its delay. For
            // example, after stepping off a ledge a press at 0.1 s is a normal jump, and a press
            // at 0.3 s with a DoubleJumpDelay of 0.2 is the double jump.
            if (forceJump || ((_controller.isGrounded || coyoteTime > 0 || (!hasDoubleJumped && doubleJumpDelayTime <= 0)) && jump))
            {
                if (!slideTackling)
                {
                    // A press outside the coyote window uses up the double jump; forced jumps
                    // never do.
                    if (!forceJump && coyoteTime <= 0)
                    {
                        hasDoubleJumped = true;
                        DoubleJumpParticle.PlayWithReplay(DoubleJumpParticle.transform.position);
                    }

                    var boost = 1.75f;

                    _velocity.y = boostedJump ? jumpHeight * boost : jumpHeight;
                    _animator.SetTrigger("Jump");
                    jump = false;
                    jumpHold = false;
                    forceJump = false;
                    boostedJump = false;
                    jumpHoldTime = 0;
                    // The jump uses up the coyote window, so a second press is a double jump.
                    coyoteTime = 0;

                    if (IsGrounded()) GroundImpactParticle.PlayWithReplay(GroundImpactParticle.transform.position);
                    JumpGroundParticle.PlayWithReplay(JumpAudioSource.transform.position);

                    if (hasDoubleJumped)
                    {
                        _animator.Play("player_jump_up", -1, 0f);
                        if (!DoubleJumpAudioSource.isPlaying) DoubleJumpAudioSource.Play();
                    }
                    else
                    {
                        if (!JumpAudioSource.isPlaying) JumpAudioSource.Play();
                    }
                }
            }
            else if (jumpHold && jumpHoldTime < MaxJumpHoldTime)
            {
                if (!slideTackling)
                {
                    // While jump is held within MaxJumpHoldTime, upward speed stays at jumpHeight,
                    // so longer presses go higher.
                    _velocity.y = jumpHeight;
                }
            }
            else
            {
                jump = false;
                jumpHold = false;
            }

            // Releasing charge starts the kick on BallHit; blocking and charging are passed on
            // every ALIVE frame.
            if (chargeUp)
            {
                BallHit.SetIsKicking(true);
            }

            BallHit.SetIsBlocking(blocking);
            BallHit.SetIsCharging(charge);
            _animator.SetBool("Blocking", blocking);

            // Checks for a wall only while pressing a direction or moving from a wall jump, when
            // airborne and not rising faster than 1. The rays point left only when left is held,
            // and right otherwise.
            if ((left || right || !Approximately(pendingWallJump, 0f)) && !_controller.isGrounded && _velocity.y <= 1f)
            {
                var clungToWall = true;
                var wallPos = 0f;
                // Six rays, 0.2 apart, span 1 unit down from the raycast point; all six must hit,
                // so a ledge edge or a short wall does not count. wallPos keeps the hit point of
                // the lowest ray.
                for (var i = 0; i < 6; i += 1)
                {
                    var pos = WallClimbRaycastPosition.position - new Vector3(0, (0.2f * i), 0);
                    var hit = Physics2D.Raycast(pos, left ? Vector2.left : Vector2.right, WallClimbDetectDistance, wallClimbMask);
                    Debug.DrawRay(pos, (left ? Vector2.left : Vector2.right) * WallClimbDetectDistance, Color.yellow);

                    wallPos = hit.point.x;
                    if (!hit)
                    {
                        clungToWall = false;
                    }
                }

                // Floor within 2 units below stops clinging, so walls just above the ground cannot
                // be grabbed.
                var groundHit = Physics2D.Raycast(WallClimbRaycastPosition.position, Vector2.down, 2f, LayerMask.GetMask("Floor"));
                if (clungToWall && !groundHit)
                {
                    // Clinging cancels any wall-jump momentum and all velocity.
                    pendingWallJump = 0;
                    SetWallClimbing();

                    normalizedHorizontalSpeed = 0;
                    _velocity.Set(0, 0, 0);
                    // Wall climbing uses two thirds of the player's gravity, -20 for the normal -30;
                    // every way out of the wall state gives the whole back.
                    gravity /= 1.5f;
                    // Moves the player so the wall sits WallClimbDistance away. For example,
                    // facing right with the player at x 10.0 and the wall at 10.5, handDist is
                    // 0.5, moveTo is 0.5 - 0.25 = 0.25, and the player ends up at 10.25.
                    var pos = transform.position;
                    var handDist = wallPos - pos.x;
                    float moveTo = 0;

                    if (!Mathf.Approximately(Mathf.Abs(handDist), WallClimbDistance))
                    {
                        moveTo = handDist + (IsFacingLeft() ? WallClimbDistance : -WallClimbDistance);
                    }

                    transform.position = new Vector3(pos.x + moveTo, pos.y, pos.z);
                    _animator.SetBool("WallClimb", true);
                }
            }
        }
        else if (state == PlayerState.WALL_CLIMBING)
        {
            // While clinging, a single ray in the facing direction checks whether the wall is
            // still there.
            var hit = Physics2D.Raycast(WallClimbRaycastPosition.position, IsFacingLeft() ? Vector2.left : Vector2.right, WallClimbDetectDistance, wallClimbMask);
            Debug.DrawRay(WallClimbRaycastPosition.position, (IsFacingLeft() ? Vector2.left : Vector2.right) * WallClimbDetectDistance, Color.white);

            // If the wall is lost, the player may keep clinging for up to 0.1 s.
            if (!hit)
            {
                wallClimbCoyoteTimer += Time.deltaTime;
            }
            else
            {
                wallClimbCoyoteTimer = 0;
            }

            // Holding the direction away from the wall for 0.3 s lets go.
            if ((IsFacingLeft() && right) || (!IsFacingLeft() && left))
            {
                wallClimbDropDownTimer += Time.deltaTime;
            }
            else
            {
                wallClimbDropDownTimer = 0;
            }

            // The player stays on the wall while it is detected or still within the tolerance, the
            // drop timer is under 0.3 and the player is not grounded. Jump turns away from the
            // wall first, so pendingWallJump and the forced, boosted jump push away from it.
            if ((hit || wallClimbCoyoteTimer < 0.1f) && wallClimbDropDownTimer < 0.3f && !_controller.isGrounded)
            {
                Debug.DrawRay(transform.position, _velocity, Color.cyan);
                if (jump)
                {
                    Flip();
                    SetAlive();
                    gravity *= 1.5f;
                    _animator.SetBool("WallClimb", false);

                    WallJumpParticle.PlayWithReplay(WallJumpParticle.transform.position);
                    pendingWallJump = IsFacingLeft() ? -WallJumpVelocityBoost : WallJumpVelocityBoost;
                    Jump(true, true);
                }
            }
            else
            {
                // Dropping off turns the player away from the wall and gives the full gravity
                // back.
                Flip();
                SetAlive();
                gravity *= 1.5f;
                _animator.SetBool("WallClimb", false);
            }
        }
        else
        {
            // In LADDERING and PASSED_OUT the player has no horizontal intent.
            normalizedHorizontalSpeed = 0;
        }

        // This runs in ALIVE, WALL_CLIMBING, LADDERING and PASSED_OUT, so touching down sets any
        // of these to ALIVE and restores the double jump.
        if (_controller.collisionState.becameGroundedThisFrame)
        {
            SetAlive();

            // Falling faster than 7 at touchdown plays the hard landing, and falling faster than
            // 0.1 plays the normal one.
            if (_controller.velocity.y < -7f)
            {
                _animator.SetTrigger("GroundedHard");
            }
            else if (_controller.velocity.y < -0.1f)
            {
                _animator.SetTrigger("GroundedNormal");
            }

            GroundImpactParticle.PlayWithReplay(GroundImpactParticle.transform.position);

            hasDoubleJumped = false;

            if (!LandingAudioSource.isPlaying) LandingAudioSource.Play();
        }

        // Records the point where the player left the ground.
        if (_controller.collisionState.wasGroundedLastFrame && !_controller.isGrounded)
        {
            // Function only run if player leaves ground
            detachedFromGroundPosition.Set(transform.position.x, transform.position.y);
        }

        // =====Running and walking dust start=====
        if (_controller.isGrounded && (_velocity.x > 0.1f || _velocity.x < -0.1f))
        {
            // Only grounded animations
            if (GroundHitParticle.IsStopped())
            {
                GroundHitParticle.PlayWithReplay(GroundHitParticle.transform.position);
            }
        }
        else if (state == PlayerState.WALL_CLIMBING && (_velocity.y > 0.1f || _velocity.y < -0.1f))
        {
            // Only wall climbing animations
            if (GroundHitParticle.IsPlaying())
                GroundHitParticle.StopWithReplay();
            // Wall dust plays only while sliding up or down the wall, and ground dust is stopped
            // first.
            if (WallClimbParticle.IsStopped())
            {
                WallClimbParticle.PlayWithReplay(WallClimbParticle.transform.position);
            }
        }
        else
        {
            // DIDN'T MOVE
            if (GroundHitParticle.IsPlaying())
                GroundHitParticle.StopWithReplay();
            if (WallClimbParticle.IsPlaying())
                WallClimbParticle.StopWithReplay();
        }
        // =====Running and walking dust end=====


        var currentSpeed = speed;
        // The new speed is the target plus the damped carried speed. For example, with runSpeed 5,
        // an acceleration curve value of 0.5, a carried speed of 2 and a deceleration curve value
        // of 0.8, the result is 2.5 + 1.6 = 4.1. Blocking takes precedence over charging.
        if (isMoving)
        {
            var moveToWhichSpeed = charge ? RunSpeedCharging : runSpeed;
            moveToWhichSpeed = blocking ? RunSpeedBlocking : moveToWhichSpeed;
            var targetSpeed = normalizedHorizontalSpeed * moveToWhichSpeed;
            targetSpeed *= groundAccelerationDamp.Evaluate(accelerationTime);
            currentSpeed *= groundDecelerationDamp.Evaluate(decelerationTime);
            speed = currentSpeed + targetSpeed;

            // The clip is picked before the checks; it plays only with no side contact, no landing
            // sound playing, nearly zero vertical speed, the cooldown elapsed and the clip idle.
            var sound = CydeVik.Utils.Utils.GetRandom(Steps);
            if (!_controller.collisionState.left && !_controller.collisionState.right 
                        && !LandingAudioSource.isPlaying // Step sounds don't play while landing
                        && Mathf.Abs(_velocity.y) <= 0.1f && stepSoundDelayTime <= 0 && !sound.isPlaying)
            {
                stepSoundDelayTime = StepSoundDelay;
                sound.Play();
            }
        }
        else
        {
            // With no direction held, the carried speed decays through the deceleration curve.
            normalizedHorizontalSpeed = 0;
            speed = currentSpeed;
            speed *= groundDecelerationDamp.Evaluate(decelerationTime);
        }

        // Applies after both branches, so charging speed is the highest possible speed.
        speed = Mathf.Clamp(speed, -RunSpeedCharging, RunSpeedCharging);
        // Halves the speed after the clamp. inWeb is reset at the end of Update, so it must be set
        // true again every frame to keep slowing the player.
        if (inWeb)
        {
            speed *= 0.5f;
        }

        _velocity.x = speed;

        // apply gravity before moving
        _velocity.y += gravity * Time.deltaTime;

        // Holding down on the ground triples this frame's gravity step, which is all of
        // _velocity.y because grounded frames set it to 0, and drops through one-way platforms for
        // this frame.
        if (_controller.isGrounded)
        {
            if (down)
            {
                _velocity.y *= 3f;
                _controller.ignoreOneWayPlatformsThisFrame = true;
            }
        }

        // Slide tackle replaces horizontal velocity and moves 10 per second toward zero; the decay
        // stops once the value is within 0.1 of zero.
        if (!Approximately(pendingSlideTackle, 0))
        {
            _velocity.x = pendingSlideTackle;
            if (pendingSlideTackle > 0) pendingSlideTackle -= Time.deltaTime * 10;
            else if (pendingSlideTackle < 0) pendingSlideTackle += Time.deltaTime * 10;
        }

        // Wall-jump boost adds to the input speed and moves 15 per second toward zero; it also
        // keeps jumpHoldTime at its maximum so holding jump cannot lengthen the wall jump.
        if (!Approximately(pendingWallJump, 0))
        {
            jumpHoldTime = MaxJumpHoldTime;
            _velocity.x += pendingWallJump;
            if (pendingWallJump > 0) pendingWallJump -= Time.deltaTime * 15;
            else if (pendingWallJump < 0) pendingWallJump += Time.deltaTime * 15;
        }

        // Applied last, so kick knockback overrides both input and slide tackle on the x axis.
        if (!Approximately(pendingKnockback, 0))
        {
            _velocity.x = pendingKnockback;
            if (pendingKnockback > 0) pendingKnockback -= Time.deltaTime * 10;
            else if (pendingKnockback < 0) pendingKnockback += Time.deltaTime * 10;
        }

        // Move the thing.
        _controller.move(_velocity * Time.deltaTime);
        // Reading the controller's velocity back lets walls and floors clip the velocity for the
        // next frame.
        _velocity = _controller.velocity;

        // Pressing into an obstacle reports Speed 0 so the run animation does not play against a
        // wall.
        var actualSpeed = Mathf.Abs(normalizedHorizontalSpeed);
        if (_controller.collisionState.left || _controller.collisionState.right) // collide with obstacle
            actualSpeed = 0;
        _animator.SetFloat("Speed", actualSpeed);
        _animator.SetFloat("VerticalSpeed", _velocity.y);
        prevLeft = left;
        prevRight = right;
        prevDirectionPriority = directionPriority;
        // Clears the per-frame input flags so nothing carries into the next frame unless set
        // again.
        up = down = left = right = jump = jumpHold = false;

        // While passed out, the immunity timer does not advance and the sprite and layer stay as
        // they are.
        if (state == PlayerState.PASSED_OUT) return;

        damageImmunityTimer.Update();
        if (damageImmunityTimer.IsRunning())
        {
            var timer = damageImmunityTimer.GetTimer();
            // progress runs from 0 to 1 over the timer, and sin(progress * 30) makes alpha swing
            // around 0.5 about 4.8 times over the immunity period.
            var alphaOffset = Mathf.Sin(Mathf.InverseLerp(0, damageImmunityTimer.value, timer) * 30);
            sprite.color = new Color(1f, 1f, 1f, 0.5f + alphaOffset);
            gameObject.layer = LayerMask.NameToLayer("Player Immune");
        }
        else
        {
            sprite.color = Color.white;
            gameObject.layer = LayerMask.NameToLayer("Player");
        }

        // Cleared every frame, so a web slowdown lasts only while something sets it again.
        inWeb = false;
    }

    /// <summary>
    /// Finds the spawner that owns this object and asks it to respawn; if none matches, the state
    /// stays RESPAWNING.
    /// </summary>
    void Respawn()
    {
        state = PlayerState.RESPAWNING;
        foreach (var characterSpawner in FindObjectsOfType<ResetableObjectSpawner>())
        {
            if (characterSpawner.SpawnedObjectInstance == gameObject)
            {
                characterSpawner.RespawnObject();
                return;
            }
        }
    }

    /// <summary>
    /// Treats values within 0.1 of each other (the bounds themselves excluded) as equal, so 0.05
    /// and 0 match but 0.1 and 0 do not; this is much looser than Mathf.Approximately.
    /// </summary>
    bool Approximately(float a, float b)
    {
        if (a < b + 0.1f && a > b - 0.1f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Facing comes from the sign of scale.x, not of the transform's scale.
    /// </summary>
    public bool IsFacingLeft()
    {
        return scale.x < 0;
    }

    /// <summary>
    /// The wall nudge runs before the flip so it uses the old facing direction; the indicator's
    /// local x scale is negated separately.
    /// </summary>
    void Flip()
    {
        NudgePlayerAwayFromWall();
        scale = new Vector3(-scale.x, scale.y, scale.z);

        // Flip indicator
        var indicatorTransform = PlayerIndicatorImage.transform;
        var indicatorScale = indicatorTransform.localScale;
        indicatorTransform.localScale = new Vector3(-indicatorScale.x, indicatorScale.y, indicatorScale.z);
    }

    /// <summary>
    /// If a Floor collider lies within 0.5 in the facing direction, the player is moved 0.1 away
    /// from it before turning.
    /// </summary>
    private void NudgePlayerAwayFromWall()
    {
        var wallHit = Physics2D.Raycast(transform.position, IsFacingLeft() ? Vector2.left : Vector2.right, .5f, LayerMask.GetMask("Floor"));
        if (wallHit)
        {
            var nudgeBackAmount = IsFacingLeft() ? 0.1f : -0.1f;
            transform.position += new Vector3(nudgeBackAmount, 0f, 0f);
        }
    }

    /// <summary>
    /// Queues a jump for the next ALIVE frame; with forceJump it happens without the grounded,
    /// coyote or double-jump checks.
    /// </summary>
    public void Jump(bool forceJump, bool boostedJump = false)
    {
        jump = true;
        this.forceJump = forceJump;
        this.boostedJump = boostedJump;
    }

    /// <summary>
    /// Changes only the state, stateTime and the animator trigger, and leaves gravity as it is.
    /// </summary>
    public void SetAlive()
    {
        state = PlayerState.ALIVE;
        stateTime = 0;
        _animator.SetTrigger("Alive");
    }

    /// <summary>
    /// The wall-climb gravity is restored here because the DEAD branch of Update returns early and
    /// never runs the wall-exit code.
    /// </summary>
    public void SetDead()
    {
        if (state == PlayerState.WALL_CLIMBING) gravity *= 1.5f;
        state = PlayerState.DEAD;
        _animator.SetTrigger("Dead");
        stateTime = 0;
    }

    /// <summary>
    /// Calling it twice has no extra effect. Leaving the wall restores gravity, and the immunity
    /// timer is reset for use after recovery.
    /// </summary>
    public void SetPassedOut()
    {
        if (state == PlayerState.PASSED_OUT) return;
        if (state == PlayerState.WALL_CLIMBING) gravity *= 1.5f;

        state = PlayerState.PASSED_OUT;
        _animator.SetTrigger("PassedOut");
        stateTime = 0;

        damageImmunityTimer.Reset();

        GroundHitParticle.StopWithReplay();
    }

    public void SetLaddering()
    {
        state = PlayerState.LADDERING;
        stateTime = 0;
    }

    public void SetWallClimbing()
    {
        state = PlayerState.WALL_CLIMBING;
        stateTime = 0;
    }

    /// <summary>
    /// Ignored when dead or immune. For example, Health 3 hit by 1 becomes 2 and the player passes
    /// out, with the Damaged trigger only if passOut is false; Health 1 hit by 1 becomes 0 and the
    /// player dies.
    /// </summary>
    public override void TakeDamage(Vector3 damageDir, int damage, bool passOut, bool freezeFrame)
    {
        if (state == PlayerState.DEAD || damageImmunityTimer.IsRunning()) return;

        var hp = playerVariables.Health;
        hp -= damage;

        // Any hit the player survives causes a pass-out, whatever passOut says; passOut only
        // chooses which animation trigger fires.
        if (hp >= 1)
        {
            SetPassedOut();
        }

        // The impulse is damage * direction * 20, so damage 1 in direction (1, 0) adds 20 to x
        // velocity and 0-damage hits add nothing.
        _velocity += damage * damageDir * 20;
        playerVariables.Health = hp;

        if (hp < 1) SetDead();
        else if (!passOut) _animator.SetTrigger("Damaged");

        GameEventManager.HealthDidUpdateEvent();

        if (freezeFrame)
        {
            StartCoroutine(FreezeDamage(.1f));
        }
    }

    /// <summary>
    /// Stops Update, physics and animation for freezeTime seconds; the zero-time Update applies the
    /// trigger just set before the animator is paused.
    /// </summary>
    private IEnumerator FreezeDamage(float freezeTime)
    {
        _animator.Update(0);

        isFreezing = true;
        _controller.rigidBody2D.simulated = false;
        _animator.enabled = false;
        yield return new WaitForSeconds(freezeTime);
        _controller.rigidBody2D.simulated = true;
        _animator.enabled = true;
        isFreezing = false;
    }

    public PlayerVariables GetPlayerVariables()
    {
        return playerVariables;
    }

    /// <summary>
    /// Entry point for SendMessage, which can pass only this single struct.
    /// </summary>
    public void TakeDamageWithValues(DamageValues damageValues)
    {
        TakeDamage(damageValues.DamageDir, damageValues.Damage, damageValues.PassOut, damageValues.FreezeFrame);
    }

    /// <summary>
    /// One point of damage with no forced pass-out or freeze; a hit the player survives still
    /// passes them out.
    /// </summary>
    public void TakeDamage(Vector3 damageDir)
    {
        TakeDamage(damageDir, 1, false, false);
    }


    /// <summary>
    /// here we dont use our normal onTrigger* / enterEvent call chain. The logic is pretty simple so we handle it here.
    /// </summary>
    /// <param name="collider">Collider.</param>
    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Each branch matches the other collider's layer by name.
        if (collider.gameObject.layer == LayerMask.NameToLayer("LevelLimits"))
        {
            OutOfBounds();
        }
        else if (collider.gameObject.layer == LayerMask.NameToLayer("EnemyHead"))
        {
            // The head collider's grandparent is taken to be the other player.
            var enemyLogic = collider.transform.parent.parent.GetComponent<PlayerLogic>();
            if (enemyLogic.damageImmunityTimer.IsRunning()) return;
            // A stomp counts only while falling faster than 0.1 and when jump was not pressed this
            // frame.
            if (jump || _velocity.y >= -0.1f)
            {
                return;
            }

            SingletonBehaviour<CameraManager>.Instance.ScreenShake(.2f, .2f, CameraManager.ScreenShakeType.Vertical);
            SetVibration(0, 0.2f, 0.2f);

            // Freezes briefly and then bounces off the head with a forced, boosted jump.
            FreezeJump();

            var data = new DamageValues
            {
                DamageDir = Vector3.zero,
                Damage = 0,
                PassOut = true,
                FreezeFrame = true,
            };

            // Zero damage with PassOut: the opponent's health stays the same, but they pass out
            // and freeze.
            enemyLogic.SendMessage("TakeDamageWithValues", data);
            enemyLogic.SetVibration(0, 1f, 0.4f);

            SingletonBehaviour<StatManager>.Instance.AddToCountStat("STAT_COUNT_STUNS", 1);

            if (!HitOpponentHeadAudioSource.isPlaying) HitOpponentHeadAudioSource.Play();
        }
        else if (collider.gameObject.layer == LayerMask.NameToLayer("EnemyDamageArea"))
        {
            // Points from the damage area toward this player; the Vector2 cast sets z to 0.
            var dir = (Vector2)(transform.position - collider.gameObject.transform.position);
            TakeDamage(dir);
        }
        else if (collider.gameObject.layer == LayerMask.NameToLayer("EnemyAwakeRadius"))
        {
            // Wakes the enemy that owns this radius.
            collider.gameObject.transform.parent.SendMessage("SetAlive");
        }
    }

    /// <summary>
    /// Runs every physics step while inside an enemy's attack radius and makes its Spider jump.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.gameObject.layer == LayerMask.NameToLayer("EnemyAttackRadius"))
        {
            var dir = (Vector2)(transform.position - collider.gameObject.transform.position);
            // left stays true when the player is left of or level with the spider, and becomes
            // false when the player is to its right.
            var left = true;
            if (dir.x > 0)
            {
                left = false;
            }
            collider.gameObject.transform.parent.GetComponent<Spider>().Jump(left);
        }
    }

    /// <summary>
    /// Turns off physics and camera tracking; Update then waits two seconds in OUT_OF_BOUNDS before
    /// respawning.
    /// </summary>
    void OutOfBounds()
    {
        if (state == PlayerState.WALL_CLIMBING) gravity *= 1.5f;
        state = PlayerState.OUT_OF_BOUNDS;
        stateTime = 0;
        _controller.rigidBody2D.simulated = false;
        SingletonBehaviour<AudioManager>.Instance.PlaySFX(SingletonBehaviour<AudioManager>.Instance.OutOfBounds, false);

        SingletonBehaviour<CameraManager>.Instance.RemoveFromAllTargets(transform, _controller.rigidBody2D);
        SingletonBehaviour<CameraManager>.Instance.ScreenShake(.3f, .2f, CameraManager.ScreenShakeType.Vertical);
        SetVibration(0, 1f, 0.8f);

        OutOfBoundsParticle.PlayWithReplay(OutOfBoundsParticle.transform.position);

        SingletonBehaviour<StatManager>.Instance.AddToCountStat("STAT_COUNT_FALLS", 1);
    }

    public bool IsAlive()
    {
        return state == PlayerState.ALIVE;
    }

    /// <summary>
    /// True only when the player is grounded and moving horizontally at 0.1 or more.
    /// </summary>
    public bool CanEscort()
    {
        return Mathf.Abs(_velocity.x) >= 0.1f && _controller.isGrounded;
    }

    public void Kick(float chargeTimer, float knockbackFactor)
    {
        if (ChargeAudioSource.isPlaying) ChargeAudioSource.Stop();

        // A charge timer of 1 gives a factor of 2, which means a 0.1 s freeze and knockback of
        // KickKnockback * 2 * knockbackFactor.
        float chargeFactor = chargeTimer + 1;

        FreezeKick(0.05f * chargeFactor, chargeFactor, knockbackFactor);
    }

    private void FreezeKick(float freezeTime, float chargeFactor, float knockbackFactor)
    {
        StartCoroutine(DoFreezeKick(freezeTime, chargeFactor, knockbackFactor));
    }

    /// <summary>
    /// The animator keeps running during this freeze, unlike the other freezes, so the kick
    /// animation plays.
    /// </summary>
    private IEnumerator DoFreezeKick(float freezeTime, float chargeFactor, float knockbackFactor)
    {
        lastChargeFactor = chargeFactor;

        isFreezing = true;
        // Knockback is set before the freeze, but Update skips while frozen, so it takes effect
        // when the freeze ends; its sign points away from the facing direction.
        pendingKnockback = (IsFacingLeft() ? KickKnockback : -KickKnockback) * chargeFactor * knockbackFactor;
        _controller.rigidBody2D.simulated = false;
        _animator.SetTrigger("Kick");
        yield return new WaitForSeconds(freezeTime);
        _controller.rigidBody2D.simulated = true;
        isFreezing = false;

        SingletonBehaviour<CameraManager>.Instance.ScreenShake(0.05f * chargeFactor, 0.025f * chargeFactor, CameraManager.ScreenShakeType.Both);

        // The fallbacks apply only when chargeFactor is near 0: below 0.4 in magnitude for the
        // large motor and below about 0.67 for the small motor.
        var largeMotorLevel = 0.25f * chargeFactor;
        if(Approximately(largeMotorLevel, 0f)) // In this case, only very precise kick gives 0 kickFactor.
        {
            largeMotorLevel = 0.25f;
        }

        var smallMotorLevel = 0.15f * chargeFactor;
        if (Approximately(smallMotorLevel, 0f))
        {
            smallMotorLevel = 0.3f;
        }
        SetVibration(0, largeMotorLevel, smallMotorLevel);
    }

    private void FreezeJump()
    {
        StartCoroutine(DoFreezeJump(0.05f));
    }

    /// <summary>
    /// Freeze for 0.05 s and then queue a forced, boosted jump.
    /// </summary>
    private IEnumerator DoFreezeJump(float freezeTime)
    {
        isFreezing = true;
        _controller.rigidBody2D.simulated = false;
        _animator.enabled = false;
        yield return new WaitForSeconds(freezeTime);
        _controller.rigidBody2D.simulated = true;
        _animator.enabled = true;
        isFreezing = false;
        // Called after isFreezing is cleared, so the next Update frame performs the jump.
        Jump(true, true);
    }

    /// <summary>
    /// Passes on the charge factor saved by the most recent kick.
    /// </summary>
    public void KickImpactAnimationEvent()
    {
        BallHit.KickImpactAnimationEvent(lastChargeFactor);
    }


    public bool IsGrounded()
    {
        return _controller.isGrounded;
    }

    // Player pointer method.
    public bool IsVisibleByCamera()
    {
        // playerPointer is null between OnDisable and the next OnEnable.
        return playerPointer.IsVisible();
    }

    /// <summary>
    /// Does nothing until InitializeRewiredAndSprites has assigned rewiredPlayer.
    /// </summary>
    public void SetVibration(int motorIndex, float motorLevel, float duration)
    {
        if(rewiredPlayer != null)
        {
            rewiredPlayer.SetVibration(motorIndex, motorLevel, duration);
        }
    }
}
