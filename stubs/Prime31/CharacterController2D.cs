// Stand-in for Prime31.CharacterController2D (Prime31 CharacterController2D, with the project's RewiredPlayerId):
// moves its transform by ray casts against platformMask and reports collisions.
using System;
using UnityEngine;

namespace Prime31
{
    public class CharacterController2D : MonoBehaviour
    {
        public class CharacterCollisionState2D
        {
            public bool right;
            public bool left;
            public bool below;
            public bool becameGroundedThisFrame;
            public bool wasGroundedLastFrame;

            public void reset()
            {
                right = left = below = becameGroundedThisFrame = false;
            }
        }

        /// <summary>
        /// One fixed count serves every side, whereas the package's controller has separate,
        /// settable horizontal and vertical ray counts.
        /// </summary>
        private const int RaysPerSide = 4;

        public LayerMask platformMask;
        public LayerMask oneWayPlatformMask;
        public float skinWidth = 0.02f;
        public Rigidbody2D rigidBody2D;
        public Vector3 velocity;
        public bool ignoreOneWayPlatformsThisFrame;

        public event Action<RaycastHit2D> onControllerCollidedEvent;
        public event Action<Collider2D> onTriggerEnterEvent;
        public event Action<Collider2D> onTriggerExitEvent;

        // A property, so that each instance keeps its own state (Instantiate copies public fields).
        public CharacterCollisionState2D collisionState { get; } = new CharacterCollisionState2D();

        public int RewiredPlayerId { get; set; }

        public bool isGrounded => collisionState.below;

        private BoxCollider2D boxCollider;

        private void Awake()
        {
            rigidBody2D = GetComponent<Rigidbody2D>();
            boxCollider = GetComponent<BoxCollider2D>();
        }

        private void OnTriggerEnter2D(Collider2D col) => onTriggerEnterEvent?.Invoke(col);

        private void OnTriggerExit2D(Collider2D col) => onTriggerExitEvent?.Invoke(col);

        public void move(Vector3 deltaMovement)
        {
            Physics2D.Snapshot();
            try
            {
                Move(deltaMovement);
            }
            finally
            {
                Physics2D.EndSnapshot();
            }
        }

        private void Move(Vector3 deltaMovement)
        {
            collisionState.wasGroundedLastFrame = collisionState.below;
            collisionState.reset();

            // The collider's box in world space, shrunk by the skin so rays start inside it.
            Vector3 scale = transform.lossyScale;
            Vector2 size = boxCollider != null ? boxCollider.size : new Vector2(1f, 1f);
            Vector2 offset = boxCollider != null ? boxCollider.offset : new Vector2(0f, 0f);
            Vector3 pos = transform.position;
            float cx = pos.x + offset.x * scale.x;
            float cy = pos.y + offset.y * scale.y;
            float hx = Math.Max(Math.Abs(size.x * scale.x) / 2f - skinWidth, 0f);
            float hy = Math.Max(Math.Abs(size.y * scale.y) / 2f - skinWidth, 0f);

            float dx = deltaMovement.x;
            if (dx != 0f)
            {
                float dir = Math.Sign(dx);
                if (Cast(new Vector2(cx + dir * hx, cy - hy), new Vector2(0f, 2f * hy), new Vector2(dir, 0f), Math.Abs(dx) + skinWidth, platformMask, out var hit))
                {
                    dx = dir * Math.Max(hit.distance - skinWidth, 0f);
                    if (dir > 0f) collisionState.right = true;
                    else collisionState.left = true;
                    // The event fires at once and for the nearest hit only, whereas the package's
                    // controller fires it after the move, once for each ray hit it kept.
                    onControllerCollidedEvent?.Invoke(hit);
                }
            }

            float dy = deltaMovement.y;
            if (dy != 0f)
            {
                float dir = Math.Sign(dy);
                int mask = platformMask;
                if (dir < 0f && !ignoreOneWayPlatformsThisFrame)
                    mask |= oneWayPlatformMask;
                if (Cast(new Vector2(cx + dx - hx, cy + dir * hy), new Vector2(2f * hx, 0f), new Vector2(0f, dir), Math.Abs(dy) + skinWidth, mask, out var hit))
                {
                    dy = dir * Math.Max(hit.distance - skinWidth, 0f);
                    // Only a downward hit sets a flag, so this stub has no above flag and no slope
                    // handling, both of which the package's controller has.
                    if (dir < 0f) collisionState.below = true;
                    onControllerCollidedEvent?.Invoke(hit);
                }
            }

            transform.position = new Vector3(pos.x + dx, pos.y + dy, pos.z + deltaMovement.z);
            if (!collisionState.wasGroundedLastFrame && collisionState.below)
                collisionState.becameGroundedThisFrame = true;
            if (Time.deltaTime > 0f)
                velocity = new Vector3(dx, dy, deltaMovement.z) / Time.deltaTime;
            ignoreOneWayPlatformsThisFrame = false;
        }

        // Casts RaysPerSide parallel rays from points spread along an edge; gives the nearest hit on a solid collider
        // in the mask. Triggers and colliders that a ray starts inside do not count.
        private static bool Cast(Vector2 from, Vector2 along, Vector2 direction, float distance, int mask, out RaycastHit2D nearest)
        {
            nearest = default;
            bool found = false;
            for (int i = 0; i < RaysPerSide; i++)
            {
                float f = i / (float)(RaysPerSide - 1);
                var origin = new Vector2(from.x + along.x * f, from.y + along.y * f);
                foreach (var hit in Physics2D.CircleCastAll(origin, 0f, direction, distance))
                {
                    if (hit.distance <= 0f || hit.collider.isTrigger || (mask & (1 << hit.collider.gameObject.layer)) == 0)
                        continue;
                    if (!found || hit.distance < nearest.distance)
                    {
                        nearest = hit;
                        found = true;
                    }
                    break;
                }
            }
            return found;
        }
    }
}
