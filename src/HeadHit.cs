/*
 * Knocks the ball straight away from the head when a Baseball-tagged body collides while kicking
 * is enabled, playing a particle burst; a grace timer keeps one contact from hitting repeatedly.
 */
using UnityEngine;

public class HeadHit : MonoBehaviour
{
    public bool AutoKick;
    public ParticleSystem BaseballHitParticle;

    /// <summary>
    /// Fuerza de patada
    /// </summary>
    public float HitForce = 10f;

    public float HitGraceTime = 0.5f;
    private float hitGraceTimer;
    private bool isKicking;

    private void Start()
    {
        hitGraceTimer = 0f;
    }

    private void Hit(Rigidbody2D ballBody, Vector2 direction)
    {
        ballBody.AddForce(direction * HitForce, ForceMode2D.Impulse);
        BaseballHitParticle.Play();
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        TriggerHit(other);
    }

    private void TriggerHit(Collision2D other)
    {
        if (hitGraceTimer > 0f) return;

        if (!isKicking) return;

        if (!other.gameObject.CompareTag("Baseball")) return;


        var ballBody = other.gameObject.GetComponent<Rigidbody2D>();

        var headPosition = transform.position;
        var direction = ballBody.position - new Vector2(headPosition.x, headPosition.y);
        var distance = direction.magnitude;
        // Dividing by the distance gives a unit vector, so the impulse size is always HitForce; a
        // ball 2 units directly above gets (0, 1) * HitForce.
        var directionNormalized = direction / distance;

        Hit(ballBody, directionNormalized);
        hitGraceTimer = HitGraceTime;
    }

    private float Normalize(float value, float min, float max)
    {
        return (value - min) / (max - min);
    }

    private void FixedUpdate()
    {
        // The grace timer counts down every physics step, and hits are allowed again once it
        // reaches zero or below.
        hitGraceTimer -= Time.fixedDeltaTime;
        if (AutoKick)
            isKicking = true;
    }

    public void SetIsKicking(bool isKicking)
    {
        this.isKicking = isKicking;
        if (AutoKick) this.isKicking = true;
    }
}
