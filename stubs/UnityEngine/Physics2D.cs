// Stand-in for the engine's 2D physics with plain axis-aligned boxes: Rigidbody2D, Collider2D,
// BoxCollider2D, Collision2D, ContactPoint2D, RaycastHit2D and the Physics2D queries. Each step moves
// the bodies by velocity and gravity, pushes a body out of solid colliders that have no body, and
// sends enter and exit messages when colliders start or stop touching (within a small skin). Body
// against body is reported, not pushed. Rotation is ignored.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Runs a small 2D world that is advanced through Step, which rebuilds its list of live
    /// colliders from Engine.objects on each call. The contacts set carries touching pairs from one
    /// step to the next, so a new pair is reported as an enter and a vanished pair as an exit.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;

        /// <summary>
        /// A force over one fixed step, on a mass of 1.
        /// </summary>
        public void AddForce(Vector2 force) => velocity += force * Time.fixedDeltaTime;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody => gameObject.GetComponentInParent<Rigidbody2D>();

        internal virtual Vector2 Size => Vector2.zero;
        internal virtual Vector2 Offset => Vector2.zero;

        internal Vector2 Min => (Vector2)transform.position + Offset - Size / 2;
        internal Vector2 Max => (Vector2)transform.position + Offset + Size / 2;

        internal bool Live => enabledFlag && !destroyed && gameObject.activeInHierarchy;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        internal override Vector2 Size => size;
        internal override Vector2 Offset => offset;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    /// <summary>
    /// The other side of a contact: gameObject and transform are its body's when it has one.
    /// </summary>
    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;

        public GameObject gameObject => collider.attachedRigidbody ? collider.attachedRigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public Collider2D collider;
        public float distance;

        public Transform transform => collider ? collider.transform : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const float skin = 0.01f;

        public static Vector2 gravity = new Vector2(0, -9.81f);

        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        private static List<Collider2D> LiveColliders()
        {
            var list = new List<Collider2D>();
            foreach (GameObject go in Engine.objects)
            {
                foreach (Component c in go.components)
                {
                    if (c is Collider2D collider && collider.Live)
                    {
                        list.Add(collider);
                    }
                }
            }
            return list;
        }

        internal static void Step(float dt)
        {
            List<Collider2D> colliders = LiveColliders();
            var solids = colliders.FindAll(c => !c.isTrigger && c.attachedRigidbody == null);
            foreach (GameObject go in Engine.objects.ToArray())
            {
                Rigidbody2D body = go.GetComponent<Rigidbody2D>();
                if (body == null || !go.activeInHierarchy)
                {
                    continue;
                }
                body.velocity += gravity * body.gravityScale * dt;
                go.transform.position += (Vector3)(body.velocity * dt);
                foreach (Collider2D own in colliders)
                {
                    if (!own.isTrigger && ReferenceEquals(own.attachedRigidbody, body))
                    {
                        foreach (Collider2D solid in solids)
                        {
                            PushOut(body, own, solid);
                        }
                    }
                }
            }
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                    if ((bodyA != null || bodyB != null) && !ReferenceEquals(bodyA, bodyB) && Overlap(a.Min, a.Max, b.Min - Vector2.one * skin, b.Max + Vector2.one * skin))
                    {
                        touching.Add(a.id < b.id ? (a, b) : (b, a));
                    }
                }
            }
            // Only enter and exit are sent, unlike Unity, which also sends OnCollisionStay2D and
            // OnTriggerStay2D on every step that a pair keeps touching.
            foreach ((Collider2D a, Collider2D b) in touching)
            {
                if (!contacts.Contains((a, b)))
                {
                    Report(a, b, "Enter");
                }
            }
            foreach ((Collider2D a, Collider2D b) in contacts)
            {
                if (!touching.Contains((a, b)))
                {
                    Report(a, b, "Exit");
                }
            }
            contacts.Clear();
            contacts.UnionWith(touching);
        }

        private static void PushOut(Rigidbody2D body, Collider2D own, Collider2D solid)
        {
            Vector2 min = own.Min, max = own.Max, sMin = solid.Min, sMax = solid.Max;
            if (!Overlap(min, max, sMin, sMax))
            {
                return;
            }
            float up = sMax.y - min.y, down = max.y - sMin.y, right = sMax.x - min.x, left = max.x - sMin.x;
            float pushY = up < down ? up : -down;
            float pushX = right < left ? right : -left;
            if (Math.Abs(pushY) <= Math.Abs(pushX))
            {
                body.transform.position += new Vector3(0, pushY, 0);
                if (Math.Sign(body.velocity.y) == -Math.Sign(pushY))
                {
                    body.velocity.y = 0;
                }
            }
            else
            {
                body.transform.position += new Vector3(pushX, 0, 0);
                if (Math.Sign(body.velocity.x) == -Math.Sign(pushX))
                {
                    body.velocity.x = 0;
                }
            }
        }

        private static bool Overlap(Vector2 aMin, Vector2 aMax, Vector2 bMin, Vector2 bMax) =>
            aMin.x < bMax.x && bMin.x < aMax.x && aMin.y < bMax.y && bMin.y < aMax.y;

        /// <summary>
        /// Each side hears of the other, on its own object and on its body's object.
        /// </summary>
        private static void Report(Collider2D a, Collider2D b, string phase)
        {
            Vector2 point = (Vector2.Max(a.Min, b.Min) + Vector2.Min(a.Max, b.Max)) / 2;
            bool trigger = a.isTrigger || b.isTrigger;
            foreach ((Collider2D self, Collider2D other) in new[] { (a, b), (b, a) })
            {
                if (self.destroyed || !self.gameObject.activeInHierarchy)
                {
                    continue;
                }
                object argument = trigger ? other : (object)new Collision2D
                {
                    collider = other,
                    contacts = new[] { new ContactPoint2D { point = point } }
                };
                string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
                Engine.SendToObject(self.gameObject, message, argument);
                Rigidbody2D body = self.attachedRigidbody;
                if (body != null && !ReferenceEquals(body.gameObject, self.gameObject))
                {
                    Engine.SendToObject(body.gameObject, message, argument);
                }
            }
        }

        /// <summary>
        /// Sweeps a box along the direction; a distance of 0 is an overlap test. The point is the
        /// spot on the hit collider nearest the box's centre.
        /// </summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D best = default;
            Vector2 dir = direction.normalized;
            foreach (Collider2D c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                // The angle is ignored, so the box is never rotated, unlike Unity.
                float t = Sweep(origin, dir, distance, c.Min - size / 2, c.Max + size / 2);
                if (t >= 0 && (!best || t < best.distance))
                {
                    Vector2 centre = origin + dir * t;
                    best = new RaycastHit2D { collider = c, distance = t, point = Vector2.Max(c.Min, Vector2.Min(c.Max, centre)) };
                }
            }
            return best;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D best = default;
            Vector2 dir = direction.normalized;
            foreach (Collider2D c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                float t = Sweep(origin, dir, distance, c.Min, c.Max);
                if (t >= 0 && (!best || t < best.distance))
                {
                    best = new RaycastHit2D { collider = c, distance = t, point = origin + dir * t };
                }
            }
            return best;
        }

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
        {
            var found = new List<Collider2D>();
            foreach (Collider2D c in LiveColliders())
            {
                // The angle is ignored here as well, unlike Unity, which rotates the box.
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && Overlap(point - size / 2, point + size / 2, c.Min, c.Max))
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// The first distance along the ray inside the box, 0 when it starts inside, -1 for a miss.
        /// </summary>
        private static float Sweep(Vector2 origin, Vector2 dir, float distance, Vector2 min, Vector2 max)
        {
            float enter = 0, exit = distance;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? dir.x : dir.y;
                float lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                if (Math.Abs(d) < 1e-6f)
                {
                    if (o < lo || o > hi)
                    {
                        return -1;
                    }
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            return enter <= exit ? enter : -1;
        }
    }
}
