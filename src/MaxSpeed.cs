/*
 * Clamps a 2D body on each physics step. A speed above the limit is scaled down to the limit in
 * the same direction, so speed 25 with limit 20 becomes 20. Angular velocity is held to plus or
 * minus MaxAngularVelocityAbs and keeps its sign.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class MaxSpeed : MonoBehaviour
{
    public Rigidbody2D Body;
    [FormerlySerializedAs("maxSpeed")] public float MaxVelocityMagnitude = 20f;
    public float MaxAngularVelocityAbs = 1200f;

    private void FixedUpdate()
    {
        if (Body.velocity.magnitude > MaxVelocityMagnitude)
        {
            Body.velocity = Body.velocity.normalized * MaxVelocityMagnitude;
        }

        if (Mathf.Abs(Body.angularVelocity) > MaxAngularVelocityAbs)
        {
            if (Body.angularVelocity < 0)
            {
                Body.angularVelocity = -MaxAngularVelocityAbs;
            }
            else if (Body.angularVelocity >= 0)
            {
                Body.angularVelocity = MaxAngularVelocityAbs;
            }
        }
    }
}
