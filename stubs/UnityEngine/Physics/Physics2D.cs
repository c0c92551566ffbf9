// Stand-in for UnityEngine.Physics2D (Unity engine): queries against collider shapes and a small step that moves bodies and reports contacts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        private sealed class Contact
        {
            public Collider2D a, b;
            public bool trigger;
        }

        // Per layer, the layers whose collisions with it are ignored.
        private static readonly int[] ignoredLayers = new int[32];
        // The overlapping pairs of the last step, keyed by the instance ids of the two colliders.
        private static Dictionary<(int, int), Contact> contacts = new Dictionary<(int, int), Contact>();

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                ignoredLayers[layer1] |= 1 << layer2;
                ignoredLayers[layer2] |= 1 << layer1;
            }
            else
            {
                ignoredLayers[layer1] &= ~(1 << layer2);
                ignoredLayers[layer2] &= ~(1 << layer1);
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => (ignoredLayers[layer1] & (1 << layer2)) != 0;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1) =>
            Cast(origin, 0f, direction, distance, layerMask).FirstOrDefault();

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity) =>
            Cast(origin, radius, direction, distance, -1).ToArray();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) =>
            Cast(point, radius, Vector2.zero, 0f, -1).Select(hit => hit.collider).ToArray();

        // While set, queries use these colliders and shapes instead of finding them again (see Snapshot).
        private static Dictionary<Collider2D, Shape2D> snapshot;

        // For a mover's burst of rays (CharacterController2D.move): nothing else moves meanwhile, so one look at the
        // colliders serves them all. Ends with EndSnapshot.
        internal static void Snapshot() =>
            snapshot = Object.FindObjectsOfType<Collider2D>().ToDictionary(c => c, c => c.WorldShape());

        internal static void EndSnapshot() => snapshot = null;

        // Colliders that take part: enabled, on active objects, and not on a body whose simulation is off.
        private static bool Live(Collider2D collider, out Rigidbody2D body)
        {
            body = collider.enabled ? collider.attachedRigidbody : null;
            return collider.enabled && (body == null || body.simulated);
        }

        // A circle of the given radius (0: a ray) swept from origin; hits nearest first. Triggers are hit too, as queriesHitTriggers is on by default.
        private static IEnumerable<RaycastHit2D> Cast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            var dir = direction.magnitude > 0f ? direction / direction.magnitude : Vector2.zero;
            var hits = new List<RaycastHit2D>();
            foreach (var collider in snapshot?.Keys ?? (IEnumerable<Collider2D>)Object.FindObjectsOfType<Collider2D>())
            {
                if (!collider.enabled || (layerMask & (1 << collider.gameObject.layer)) == 0)
                    continue;
                var shape = snapshot != null ? snapshot[collider] : collider.WorldShape();
                var grown = new Shape2D(shape.center, shape.half + new Vector2(radius, radius), shape.radius + radius, shape.circle);
                if (grown.Contains(origin))
                {
                    if (Live(collider, out _))
                        hits.Add(new RaycastHit2D(collider, shape.Closest(origin), -dir, 0f));
                    continue;
                }
                if (dir == Vector2.zero || !RayEntry(grown, origin, dir, out float t, out var normal) || t > distance || !Live(collider, out _))
                    continue;
                var centre = origin + dir * t;
                hits.Add(new RaycastHit2D(collider, centre - normal * radius, normal, t));
            }
            return hits.OrderBy(hit => hit.distance);
        }

        // Where a ray from outside the shape first enters it, with the surface normal there.
        private static bool RayEntry(Shape2D shape, Vector2 origin, Vector2 dir, out float t, out Vector2 normal)
        {
            t = 0f;
            normal = Vector2.zero;
            var to = origin - shape.center;
            if (shape.circle)
            {
                float b = to.x * dir.x + to.y * dir.y;
                float c = to.x * to.x + to.y * to.y - shape.radius * shape.radius;
                float disc = b * b - c;
                if (disc < 0f || -b - Mathf.Sqrt(disc) < 0f)
                    return false;
                t = -b - Mathf.Sqrt(disc);
                normal = (to + dir * t) / shape.radius;
                return true;
            }
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? to.x : to.y, d = axis == 0 ? dir.x : dir.y, h = axis == 0 ? shape.half.x : shape.half.y;
                if (d == 0f)
                {
                    if (Mathf.Abs(o) > h)
                        return false;
                    continue;
                }
                float t1 = (-h - o) / d, t2 = (h - o) / d;
                float near = Mathf.Min(t1, t2), far = Mathf.Max(t1, t2);
                if (near > enter)
                {
                    enter = near;
                    normal = axis == 0 ? new Vector2(-Mathf.Sign(d), 0f) : new Vector2(0f, -Mathf.Sign(d));
                }
                exit = Mathf.Min(exit, far);
            }
            t = enter;
            return enter <= exit && enter >= 0f;
        }

        private static bool Overlaps(Shape2D a, Shape2D b)
        {
            if (a.circle && b.circle)
                return (a.center - b.center).magnitude < a.radius + b.radius;
            if (a.circle || b.circle)
            {
                var circle = a.circle ? a : b;
                var box = a.circle ? b : a;
                return (box.Closest(circle.center) - circle.center).magnitude < circle.radius;
            }
            return Mathf.Abs(a.center.x - b.center.x) < a.half.x + b.half.x
                && Mathf.Abs(a.center.y - b.center.y) < a.half.y + b.half.y;
        }

        // Runs once per fixed step: moves dynamic bodies, then reports and resolves overlapping pairs.
        internal static void HostSimulate(float deltaTime)
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
                body.Integrate(deltaTime);

            var colliders = new List<(Collider2D collider, Rigidbody2D body)>();
            foreach (var collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (Live(collider, out var body))
                    colliders.Add((collider, body));
            }
            var current = new Dictionary<(int, int), Contact>();
            var messages = new List<(Collider2D to, string name, object arg)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                // A contact needs a body: each pair is taken from the side of its first collider that has one.
                var (a, bodyA) = colliders[i];
                if (bodyA == null)
                    continue;
                for (int j = 0; j < colliders.Count; j++)
                {
                    var (b, bodyB) = colliders[j];
                    // Colliders of one body never touch each other; pairs of two bodies are taken once.
                    if (ReferenceEquals(bodyB, bodyA) || bodyB is not null && j < i)
                        continue;
                    if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer))
                        continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynamicA = bodyA.IsDynamic, dynamicB = bodyB is not null && bodyB.IsDynamic;
                    // As in Unity, solid contacts need a dynamic body.
                    if (!trigger && !dynamicA && !dynamicB)
                        continue;
                    Shape2D shapeA = a.WorldShape(), shapeB = b.WorldShape();
                    if (!Overlaps(shapeA, shapeB))
                        continue;

                    var key = a.GetInstanceID() < b.GetInstanceID() ? (a.GetInstanceID(), b.GetInstanceID()) : (b.GetInstanceID(), a.GetInstanceID());
                    bool entered = !contacts.ContainsKey(key);
                    current[key] = new Contact { a = a, b = b, trigger = trigger };
                    if (trigger)
                    {
                        string name = entered ? "OnTriggerEnter2D" : "OnTriggerStay2D";
                        messages.Add((a, name, b));
                        messages.Add((b, name, a));
                        continue;
                    }

                    // One contact point for both: the middle of where the two bounding boxes overlap.
                    var point = (shapeB.Closest(shapeA.Closest(shapeB.center)) + shapeA.Closest(shapeB.Closest(shapeA.center))) * 0.5f;
                    var normal = Separate(shapeA, shapeB, bodyA, bodyB, dynamicA, dynamicB);
                    if (entered)
                    {
                        messages.Add((a, "OnCollisionEnter2D", new Collision2D(b, new ContactPoint2D(point, normal))));
                        messages.Add((b, "OnCollisionEnter2D", new Collision2D(a, new ContactPoint2D(point, -normal))));
                    }
                }
            }

            foreach (var pair in contacts)
            {
                if (pair.Value.trigger && !current.ContainsKey(pair.Key))
                {
                    messages.Add((pair.Value.a, "OnTriggerExit2D", pair.Value.b));
                    messages.Add((pair.Value.b, "OnTriggerExit2D", pair.Value.a));
                }
            }
            contacts = current;

            foreach (var (to, name, arg) in messages)
                Send(to, name, arg);
        }

        // Pushes the dynamic body (or both, half each) out along the axis of least overlap and removes its velocity into the
        // surface. Returns the normal pointing from b towards a.
        private static Vector2 Separate(Shape2D a, Shape2D b, Rigidbody2D bodyA, Rigidbody2D bodyB, bool dynamicA, bool dynamicB)
        {
            var d = a.center - b.center;
            float overlapX = a.half.x + b.half.x - Mathf.Abs(d.x);
            float overlapY = a.half.y + b.half.y - Mathf.Abs(d.y);
            var normal = overlapX < overlapY ? new Vector2(d.x < 0f ? -1f : 1f, 0f) : new Vector2(0f, d.y < 0f ? -1f : 1f);
            float depth = Mathf.Max(0f, Mathf.Min(overlapX, overlapY));
            float share = dynamicA && dynamicB ? 0.5f : 1f;
            if (dynamicA)
                Push(bodyA, normal, depth * share);
            if (dynamicB)
                Push(bodyB, -normal, depth * share);
            return normal;
        }

        private static void Push(Rigidbody2D body, Vector2 normal, float depth)
        {
            body.position += normal * depth;
            float into = body.velocity.x * normal.x + body.velocity.y * normal.y;
            if (into < 0f)
                body.velocity -= normal * into;
        }

        // Unity sends contact messages to the collider's GameObject and to its body's GameObject when that is another one.
        private static void Send(Collider2D to, string name, object arg)
        {
            if (!to || !to.gameObject.activeInHierarchy)
                return;
            to.gameObject.SendMessage(name, arg);
            var body = to.attachedRigidbody;
            if (body != null && body.gameObject != to.gameObject)
                body.gameObject.SendMessage(name, arg);
        }

        internal static void HostReset()
        {
            System.Array.Clear(ignoredLayers, 0, ignoredLayers.Length);
            contacts = new Dictionary<(int, int), Contact>();
            gravity = new Vector2(0f, -9.81f);
        }
    }
}
