// Stand-in for UnityEngine.Collision2D, ContactPoint2D and RaycastHit2D (Unity engine): what physics reports.
namespace UnityEngine
{
    public class Collision2D
    {
        private readonly ContactPoint2D contact;

        internal Collision2D(Collider2D other, ContactPoint2D contact)
        {
            collider = other;
            this.contact = contact;
        }

        // The other collider; GameObject and Transform are its body's when it has one, as in Unity.
        public Collider2D collider { get; }

        public GameObject gameObject => transform.gameObject;

        public Transform transform => collider.attachedRigidbody != null ? collider.attachedRigidbody.transform : collider.transform;

        // Only one contact is modelled.
        public ContactPoint2D GetContact(int index) =>
            index == 0 ? contact : throw new System.ArgumentOutOfRangeException(nameof(index));
    }

    public struct ContactPoint2D
    {
        internal ContactPoint2D(Vector2 point, Vector2 normal)
        {
            this.point = point;
            this.normal = normal;
        }

        public Vector2 point { get; }

        public Vector2 normal { get; }
    }

    public struct RaycastHit2D
    {
        internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance)
        {
            this.collider = collider;
            this.point = point;
            this.normal = normal;
            this.distance = distance;
        }

        public Collider2D collider { get; }

        public Vector2 point { get; }

        public Vector2 normal { get; }

        public float distance { get; }

        /// <summary>
        /// This gives the collider's own Transform, while Unity gives the attached Rigidbody2D's
        /// Transform when there is one.
        /// </summary>
        public Transform transform => collider != null ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }
}
