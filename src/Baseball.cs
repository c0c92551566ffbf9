/*
 * Drives a physics ball that stays kinematic until released and is pinned horizontally until a
 * player touches it. Fast collisions play bounce sound and particles. IsKicked zeroes its motion,
 * freezes simulation briefly and restarts stateTime, during which FixedUpdate turns off ball and
 * player collisions. Leaving through a LevelLimits trigger shakes the camera, vibrates players and
 * makes the owning spawner respawn and drop it.
 */
using UnityEngine;

public class Baseball : MonoBehaviour
{
    private static readonly int DropBall = Animator.StringToHash("DropBall");
    public float KnockBackFactor = 1f;
    public Rigidbody2D Body { get; private set; }
    private float ballBounceSoundTime;
    public ReplayedParticleSystem GroundHitParticle;
    private bool hasBeenTouched = false;
    private bool isFreezing = false;
    public Animator MasterHandAnimator;
    internal float originalTrailTime;
    private float stateTime = 0.1f;

    public TrailRenderer Trail;

    public ScaleByVelocity ScaleByVelocity;

    public PlayerLogic LastTouchedPlayer { get; set; }


    private void Awake()
    {
        Body = GetComponent<Rigidbody2D>();
        // Stays kinematic until EnableBallAnimationEvent makes it dynamic, so it does not fall
        // before release.
        Body.isKinematic = true;
        originalTrailTime = Trail.time;
        hasBeenTouched = false;
    }

    private void OnEnable()
    {
        MatchLogic.OnWarmupTimerChange += OnWarmupTimerChange;
        Trail.Clear();
    }

    private void OnDisable()
    {
        MatchLogic.OnWarmupTimerChange -= OnWarmupTimerChange;
    }


    public void FixedUpdate()
    {
        // While frozen the body is not simulated, so timers and trail updates pause too.
        if (isFreezing) return;

        ballBounceSoundTime += Time.fixedDeltaTime;
        stateTime += Time.fixedDeltaTime;
        // Right after a kick stateTime is 0, so for about 0.02s of simulated time the Baseball and
        // Player layers ignore each other, letting the ball leave the kicker; the setting applies
        // to the whole layers.
        if (stateTime <= 0.02f)
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Baseball"), LayerMask.NameToLayer("Player"), true);
        else
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Baseball"), LayerMask.NameToLayer("Player"), false);


        // Below speed 1 the trail time decays toward 0 by a fraction of 4 * fixedDeltaTime each
        // step; faster, it snaps back to its Awake value.
        if (Body.velocity.magnitude <= 1)
            Trail.time = Mathf.Lerp(Trail.time, 0, 4 * Time.fixedDeltaTime);
        else
            Trail.time = originalTrailTime;

        // Until a player touches it, the ball can only move vertically and never rotates.
        if (!hasBeenTouched)
        {
            Body.velocity = new Vector2(0, Body.velocity.y);
            Body.angularVelocity = 0;
            Body.rotation = 0;
        }
    }

    public void OnWarmupTimerChange(int timer)
    {
        if (timer <= 0)
        {
            // The state check avoids re-triggering while the drop already plays; ResetTrigger
            // clears any pending trigger before it is set again.
            if (!MasterHandAnimator.GetCurrentAnimatorStateInfo(0).IsName("MasterHand_DropBall"))
            {
                MasterHandAnimator.ResetTrigger(DropBall);
                MasterHandAnimator.SetTrigger(DropBall);
            }
        }
    }

    public void EnableBallAnimationEvent()
    {
        if (Body.isKinematic)
            Body.isKinematic = false;
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        ScaleByVelocity.SetActive(false, true);

        if (other.transform.CompareTag("Player"))
        {
            hasBeenTouched = true;
            LastTouchedPlayer = other.transform.GetComponent<PlayerLogic>();
        }

        // Effects need speed of at least 2 and more than 0.1s since the last bounce sound, which
        // limits repeats on rolling contacts.
        if (Body.velocity.magnitude >= 2)
            if (ballBounceSoundTime > 0.1f)
            {
                ballBounceSoundTime = 0f;

                AudioManager.Instance.PlaySFX(AudioManager.Instance.SoccerBounce, true);
                var contactPoint = other.GetContact(0).point;
                GroundHitParticle.PlayWithReplay(contactPoint);
            }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.layer == LayerMask.NameToLayer("LevelLimits"))
            OutOfBounds();
    }

    private void OutOfBounds()
    {
        CameraManager.Instance.RemoveFromAllTargets(transform, Body);
        CameraManager.Instance.ScreenShake(
            0.15f,
            0.05f,
            CameraManager.ScreenShakeType.Both,
            true);

        foreach (var player in FindObjectsOfType<PlayerLogic>())
            player.SetVibration(0, 0.3f, 0.3f);

        AudioManager.Instance.PlaySFX(AudioManager.Instance.BallOutOfBounds, true);

        // Only the first spawner whose spawned instance is this ball respawns and drops it.
        var allObjectSpawners = FindObjectsOfType<BallObjectSpawner>();
        foreach (var objectSpawner in allObjectSpawners)
            if (objectSpawner.SpawnedObjectInstance == gameObject)
            {
                objectSpawner.RespawnObject();
                objectSpawner.DropBall();
                return;
            }
    }

    /// <summary>
    /// Stops the ball and freezes it briefly before the kick impulse lands. chargingTimer is the
    /// charge, so charge 0 freezes for 0.05s and charge 3 for 0.2s.
    /// </summary>
    public void IsKicked(PlayerLogic touchedPlayer, float chargingTimer)
    {
        Body.rotation = 0;
        ScaleByVelocity.SetActive(true, true);
        hasBeenTouched = true;
        LastTouchedPlayer = touchedPlayer;
        stateTime = 0;
        Body.velocity = Vector2.zero;
        Body.angularVelocity = 0;
        Freeze(0.05f * (chargingTimer + 1));
    }

    public void Freeze(float freezeTime)
    {
        StartCoroutine(DoFreeze(freezeTime));
    }

    /// <summary>
    /// Turning simulation off holds the body in place; WaitForSeconds counts scaled time.
    /// </summary>
    private System.Collections.IEnumerator DoFreeze(float freezeTime)
    {
        isFreezing = true;
        Body.simulated = false;
        yield return new WaitForSeconds(freezeTime);
        Body.simulated = true;
        isFreezing = false;
    }
}
