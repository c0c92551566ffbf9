using UnityEngine;

/// <summary>
/// Anti-tunnelling guard for fast bodies: when something on SolidMask lies between the position of
/// the last physics step and the current one, the object goes back to the last position and stops.
/// Reset forgets the last position, for teleports such as a respawn.
/// </summary>
public class PenetrationPreventor : MonoBehaviour
{
    public LayerMask SolidMask;

    private Rigidbody2D body;
    private Vector3 previousPosition;
    private bool hasPreviousPosition;

    private void Awake()
    {
        body = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        var currentPosition = transform.position;
        if (hasPreviousPosition)
        {
            Vector2 step = currentPosition - previousPosition;
            var distance = step.magnitude;
            if (distance > 0f && Physics2D.Raycast(previousPosition, step / distance, distance, SolidMask))
            {
                transform.position = previousPosition;
                if (body != null)
                {
                    body.velocity = Vector2.zero;
                }

                return;
            }
        }

        previousPosition = currentPosition;
        hasPreviousPosition = true;
    }

    public void Reset()
    {
        hasPreviousPosition = false;
    }
}
