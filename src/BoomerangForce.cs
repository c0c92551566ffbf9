/*
 * Pushes the body upward, scaled by frame time, while its speed is at least 10 units per second.
 */
using UnityEngine;

public class BoomerangForce : MonoBehaviour
{
    public Rigidbody2D Body;

    public float BoomerangForceAmount;

    private void LateUpdate()
    {
        if (Body.velocity.magnitude >= 10)
            Body.AddForce(Vector2.up * (Time.deltaTime * BoomerangForceAmount));
    }
}
