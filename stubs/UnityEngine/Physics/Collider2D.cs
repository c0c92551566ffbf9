// Stand-in for UnityEngine.Collider2D, BoxCollider2D and CircleCollider2D (Unity engine): axis-aligned shapes in world space.
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }

        public Vector2 offset { get; set; }

        // The body this collider moves with: one on its own GameObject or a parent.
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        // The collider's world-space shape: centre at the transformed offset, extents scaled by lossyScale (rotation ignored).
        internal abstract Shape2D WorldShape();
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1f, 1f);

        internal override Shape2D WorldShape()
        {
            var scale = transform.lossyScale;
            var half = new Vector2(Mathf.Abs(size.x * scale.x) * 0.5f, Mathf.Abs(size.y * scale.y) * 0.5f);
            return new Shape2D(transform.TransformPoint(offset), half, 0f, false);
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Shape2D WorldShape()
        {
            var scale = transform.lossyScale;
            float r = Mathf.Abs(radius) * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            return new Shape2D(transform.TransformPoint(offset), new Vector2(r, r), r, true);
        }
    }

    // A box (half extents) or a circle (radius; half holds its bounding box) in world space.
    internal readonly struct Shape2D
    {
        public readonly Vector2 center;
        public readonly Vector2 half;
        public readonly float radius;
        public readonly bool circle;

        public Shape2D(Vector2 center, Vector2 half, float radius, bool circle)
        {
            this.center = center;
            this.half = half;
            this.radius = radius;
            this.circle = circle;
        }

        // The point of this shape's bounding box nearest to p.
        public Vector2 Closest(Vector2 p) => new Vector2(
            Mathf.Clamp(p.x, center.x - half.x, center.x + half.x),
            Mathf.Clamp(p.y, center.y - half.y, center.y + half.y));

        public bool Contains(Vector2 p) => circle
            ? (p - center).magnitude <= radius
            : Mathf.Abs(p.x - center.x) <= half.x && Mathf.Abs(p.y - center.y) <= half.y;
    }
}
