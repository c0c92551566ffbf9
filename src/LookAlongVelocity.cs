/*
 * Rotates this transform so its up axis follows the rigidbody's velocity, clearing spin, and
 * leaves rotation unchanged below minVelocity.
 */
using UnityEngine;

public class LookAlongVelocity : MonoBehaviour
{
    public float minVelocity = 0.01f;
    public Rigidbody2D rigidbody;

    private void Update()
    {
        if (rigidbody == null) return;

        if (rigidbody.velocity.magnitude < minVelocity) return;

        rigidbody.angularVelocity = 0;

        var euler = transform.eulerAngles;
        var degrees = Vector2.SignedAngle(Vector2.up, rigidbody.velocity);
        euler.z = degrees;
        transform.eulerAngles = euler;
    }
}
