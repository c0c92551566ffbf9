/*
 * Turns a player's kick input into an impulse on the ball. SetIsKicking opens a kick window that
 * FixedUpdate closes after MaxWaitForKickTimer, and SetIsCharging builds a charge value.
 * TriggerHit runs on trigger enter and stay and kicks a Baseball-tagged collider when the window
 * is open, the player is not blocking and the grace timer has run out. The impulse is applied at
 * end of frame, scaled by the charge, which then resets; stay contacts can also escort the ball at
 * the player's horizontal speed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Serialization;

public class BaseballHit : MonoBehaviour
{
    public bool AutoKick;
    public float BaseballHitParticleBaseSize = 2f;
    public ParticleSystem BaseballHitParticle;
    public float EscortForce = 1f;

    /// <summary>
    /// Fuerza de patada
    /// </summary>
    public float HitForce = 10f;
    public float HitGraceTime = 0.5f;

    /// <summary>
    /// Tiempo que se esta presionando el controlador para patear la pelota
    /// </summary>
    [FormerlySerializedAs("MaxBlockingTimer")]
    public float MaxChargingTimer = 3;
    public float MaxWaitForKickTimer = 0.5f;
    [FormerlySerializedAs("KickIndicator")]
    public KickIndicator ChargeIndicator;
    private float chargingTimer;
    private float hitGraceTimer;
    private bool isBlocking;
    private bool isCharging;
    public AudioSource KickAudioSource;
    public PlayerLogic PlayerLogic;

    public TargetIndicator TargetIndicator;
    private bool waitForKick = false;
    private float waitForKickTimer;

    private void Start()
    {
        hitGraceTimer = 0f;
    }

    private void Hit(Rigidbody2D ballBody, Vector2 direction)
    {
        StartCoroutine(DoHit(ballBody, direction));
    }

    private IEnumerator DoHit(Rigidbody2D ballBody, Vector2 direction)
    {
        yield return new WaitForEndOfFrame();

        StatManager.Instance.AddToCountStat("STAT_COUNT_KICKS", 1);

        // Mega Kick
        if (chargingTimer > 0)
            StatManager.Instance.AddToCountStat("STAT_COUNT_MEGAKICKS", 1);

        // Force is HitForce * (charge + 1), so with HitForce 10 no charge gives 10 and a full
        // charge of 3 gives 40; the charge resets only after it is read here.
        ballBody.AddForce(direction * (HitForce * (chargingTimer + 1)), ForceMode2D.Impulse);

        chargingTimer = 0;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        TriggerHit(other);
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        TriggerHit(other);
        TriggerEscort(other);
    }

    private void TriggerEscort(Collider2D other)
    {
        if (!PlayerLogic.CanEscort()) return;

        if (!other.CompareTag("Baseball")) return;

        // The Baseball component is searched from the collider's parent downward.
        var ball = other.transform.parent.GetComponentInChildren<Baseball>();

        var direction = PlayerLogic.IsFacingLeft() ? Vector2.left : Vector2.right;

        Escort(ball.Body, direction);
    }

    private void Escort(Rigidbody2D ballBody, Vector2 direction)
    {
        // Only horizontal velocity is taken from the player; the ball keeps its own vertical
        // speed.
        ballBody.velocity = new Vector2(PlayerLogic.GetVelocity().x, ballBody.velocity.y);
    }

    private void TriggerHit(Collider2D other)
    {
        if (hitGraceTimer > 0f) return;
        if (!waitForKick) return;
        if (isBlocking) return;

        if (!other.CompareTag("Baseball")) return;

        waitForKick = true;
        waitForKickTimer = 0;

        var ballScript = other.transform.GetComponentInParent<Baseball>();
        PlayerLogic.Kick(chargingTimer, ballScript.KnockBackFactor);
        ballScript.IsKicked(PlayerLogic, chargingTimer);

        var direction = TargetIndicator.KickDirection;
        var playerDirection = PlayerLogic.IsFacingLeft() ? Vector2.left : Vector2.right;
        playerDirection.y = 1;
        // Component-wise multiplying by (±1, 1) mirrors the aim when facing left, so (0.7, 0.7)
        // becomes (-0.7, 0.7).
        direction *= playerDirection;

        Hit(ballScript.Body, direction);
        // Grace time keeps OnTriggerStay2D from kicking again on every physics step while the ball
        // stays inside the trigger.
        hitGraceTimer = HitGraceTime;
    }

    private float Normalize(float value, float min, float max)
    {
        return (value - min) / (max - min);
    }

    private void FixedUpdate()
    {
        hitGraceTimer -= Time.fixedDeltaTime;

        // Charge rises by 4 per second and drains by 8 per second, so with MaxChargingTimer 3 a
        // full charge takes 0.75s and empties in 0.375s.
        if(isCharging)
            chargingTimer += Time.fixedDeltaTime * 4;
        else
            chargingTimer -= Time.fixedDeltaTime * 8;
        chargingTimer = Mathf.Clamp(chargingTimer, 0, MaxChargingTimer);
        ChargeIndicator.UpdatePercentFilled((chargingTimer / MaxChargingTimer) * 100);
        
        if (waitForKick)
            waitForKickTimer += Time.fixedDeltaTime;
        else
            waitForKickTimer = 0;

        // A kick press is honored only for MaxWaitForKickTimer seconds after it opens; AutoKick
        // reopens the window every step.
        if (waitForKickTimer >= MaxWaitForKickTimer) {
            waitForKick = false;
            waitForKickTimer = 0;
        }

        if (AutoKick)
            waitForKick = true;

    }

    public void SetIsKicking(bool isKicking)
    {
        waitForKick = isKicking;
        if (AutoKick) waitForKick = true;
    }

    public void SetIsBlocking(bool isBlocking)
    {
        this.isBlocking = isBlocking;
    }

    public void KickImpactAnimationEvent(float lastChargeFactor)
    {
        // Particle scale is half the given factor but never below 1.5, so 2 gives 1.5 and 6 gives
        // 3; the kick sound is not restarted while it plays.
        lastChargeFactor = Mathf.Max(1.5f, lastChargeFactor / 2);
        var main = BaseballHitParticle.main;
        main.startSize = BaseballHitParticleBaseSize * lastChargeFactor;
        BaseballHitParticle.Play();
        if (!KickAudioSource.isPlaying)
            KickAudioSource.Play();
    }

    public void SetIsCharging(bool isCharging)
    {
        this.isCharging = isCharging;
    }
}
