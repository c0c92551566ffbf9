using UnityEngine;

/// <summary>
/// Stretches the ball along x and squashes it along y with its speed while active (after a kick);
/// a collision turns it off again.
/// </summary>
public class ScaleByVelocity : MonoBehaviour
{
    private const float StretchPerSpeed = 0.01f;
    private const float MaxStretch = 0.3f;

    private Rigidbody2D body;
    private Vector3 baseScale;
    private bool active;

    private void Awake()
    {
        body = GetComponent<Rigidbody2D>();
        baseScale = transform.localScale;
    }

    /// <summary>
    /// Called after every respawn with the ball's new scale; the scale factor of the ball size is
    /// already part of baseScale.
    /// </summary>
    public void Initialize(Vector3 baseScale, float scaleFactor)
    {
        this.baseScale = baseScale;
        active = false;
        transform.localScale = baseScale;
    }

    /// <summary>
    /// resetScale puts the base scale back at once.
    /// </summary>
    public void SetActive(bool active, bool resetScale)
    {
        this.active = active;
        if (resetScale)
        {
            transform.localScale = baseScale;
        }
    }

    private void LateUpdate()
    {
        if (!active || body == null)
        {
            return;
        }

        var stretch = Mathf.Clamp(body.velocity.magnitude * StretchPerSpeed, 0f, MaxStretch);
        transform.localScale = new Vector3(baseScale.x * (1f + stretch), baseScale.y * (1f - stretch), baseScale.z);
    }
}
