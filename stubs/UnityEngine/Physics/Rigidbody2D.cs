// Stand-in for UnityEngine.Rigidbody2D and ForceMode2D (Unity engine): a body that Physics2D.HostSimulate moves.
namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse,
    }

    public sealed class Rigidbody2D : Component
    {
        private Vector2 pendingForce;
        private float pendingTorque;

        public Vector2 velocity { get; set; }

        // Degrees per second, as in Unity.
        public float angularVelocity { get; set; }

        public bool isKinematic { get; set; }

        public bool simulated { get; set; } = true;

        public float gravityScale { get; set; } = 1f;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        // The z angle of the transform, in degrees.
        public float rotation
        {
            get => transform.eulerAngles.z;
            set
            {
                var euler = transform.eulerAngles;
                transform.rotation = Quaternion.Euler(euler.x, euler.y, value);
            }
        }

        // Force: applied over the next physics step; Impulse: changes the velocity now.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
                velocity += force;
            else
                pendingForce += force;
        }

        // Applied over the next physics step; every body has mass and inertia 1.
        public void AddTorque(float torque) => pendingTorque += torque;

        internal bool IsDynamic => simulated && !isKinematic;

        internal void Integrate(float dt)
        {
            if (IsDynamic)
            {
                velocity += (Physics2D.gravity * gravityScale + pendingForce) * dt;
                angularVelocity += pendingTorque * Mathf.Rad2Deg * dt;
                position += velocity * dt;
                if (angularVelocity != 0f)
                    rotation += angularVelocity * dt;
            }
            pendingForce = Vector2.zero;
            pendingTorque = 0f;
        }
    }
}
