/*
 * Turns the child sprite opposite its direction of travel when faster than minVelocity; when
 * slower it only snaps to 0 or 180 degrees by horizontal direction.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class FaceVelocity : MonoBehaviour
{
    public float minVelocity = 5f;
    private Rigidbody2D rb;
    private SpriteRenderer sr;

    private void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        sr = GetComponentInChildren<SpriteRenderer>();
    }

    private void Update()
    {
        var velocity = rb.velocity.normalized;
        var degAngle = Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg;

        // Moving straight up gives Atan2 90 degrees and a rotation of -90.
        if (rb.velocity.magnitude > minVelocity)
            sr.transform.rotation = Quaternion.AngleAxis(degAngle - 180, Vector3.forward);
        else
            sr.transform.rotation = Quaternion.Euler(0, 0, velocity.x < 0 ? 0 : 180);
    }
}
