// Stand-in for the Unity engine: Rigidbody, colliders, collisions and the physics step (boxes as world AABBs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1 }
    public enum CollisionDetectionMode { Discrete = 0 }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 velocity;
        public CollisionDetectionMode collisionDetectionMode;
        [NonSerialized] internal Vector3 mAcceleration;      // from a Force, applied at the next step (the mass is 1)
        [NonSerialized] internal Vector3? mMoveTo;

        /// <summary>
        /// Reads and writes the transform at once, whereas in Unity setting Rigidbody.position
        /// moves the body in the physics world and the transform only follows after the next
        /// simulation step.
        /// </summary>
        public Vector3 position { get => transform.position; set => transform.position = value; }
        /// <summary>Moves the body to the position at the next physics step.</summary>
        public void MovePosition(Vector3 p) { mMoveTo = p; }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            if (mode == ForceMode.Impulse) velocity += force; else mAcceleration += force;
        }

        /// <summary>Simulated on its own: not kinematic and not hung under another body (a piece on the crane's
        /// hook follows its parent).</summary>
        internal bool Simulated => !isKinematic && (transform.parent == null || transform.parent.gameObject.GetComponentInParent<Rigidbody>() == null);
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();
        internal virtual bool WorldBox(out Vector3 min, out Vector3 max) { min = max = Vector3.zero; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center = Vector3.zero;

        /// <summary>The world box that holds the collider (exact when not rotated).</summary>
        internal override bool WorldBox(out Vector3 min, out Vector3 max)
        {
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + Vector3.Scale(size / 2, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                Vector3 w = transform.TransformPoint(corner);
                for (int k = 0; k < 3; k++) { min[k] = Math.Min(min[k], w[k]); max[k] = Math.Max(max[k], w[k]); }
            }
            return true;
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        /// <summary>The other side: its rigidbody's object, or the collider's own if it has none.</summary>
        public GameObject gameObject => collider.attachedRigidbody != null ? collider.attachedRigidbody.gameObject : collider.gameObject;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public static class Physics
    {
        public static readonly Vector3 DefaultGravity = new Vector3(0, -9.81f, 0);
        public static Vector3 gravity = DefaultGravity;
        /// <summary>
        /// This stub stores the value but never reads it, since its contact tests use TouchGap. In
        /// Unity it is the contact offset given to newly created colliders.
        /// </summary>
        public static float defaultContactOffset = 0.01f;
        const float TouchGap = 1e-3f;
        const float Friction = 0.6f;

        static HashSet<(Collider, Collider)> sTouching = new HashSet<(Collider, Collider)>();

        internal static void ResetWorld() { gravity = DefaultGravity; sTouching.Clear(); }

        struct Box { public Collider c; public Rigidbody rb; public Vector3 min, max; }

        static List<Box> Boxes()
        {
            var list = new List<Box>();
            foreach (GameObject go in EngineLoop.SceneObjects(false))
                foreach (Component comp in go.mComponents)
                    if (comp is Collider c && c.enabled && !c.mDestroyed && c.WorldBox(out var min, out var max))
                        list.Add(new Box { c = c, rb = c.attachedRigidbody, min = min, max = max });
            return list;
        }

        /// <summary>One fixed step: moves, gravity and forces, integration, then contacts: a simulated body that
        /// overlaps is pushed out along one axis and loses its velocity into the obstacle;
        /// a new touch sends OnCollisionEnter to both sides once.</summary>
        internal static void Step(float dt)
        {
            var bodies = new List<Rigidbody>();
            foreach (GameObject go in EngineLoop.SceneObjects(false))
                foreach (Component comp in go.mComponents)
                    if (comp is Rigidbody rb && !rb.mDestroyed) bodies.Add(rb);

            foreach (Rigidbody rb in bodies)
            {
                if (rb.mMoveTo.HasValue) { rb.transform.position = rb.mMoveTo.Value; rb.mMoveTo = null; }
            }
            var moving = bodies.FindAll(rb => rb.Simulated);
            var moved = new Dictionary<Rigidbody, Vector3>();
            foreach (Rigidbody rb in moving)
            {
                if (rb.useGravity) rb.velocity += gravity * dt;
                rb.velocity += rb.mAcceleration * dt;
                rb.transform.position += rb.velocity * dt;
                moved[rb] = rb.velocity * dt;
            }
            foreach (Rigidbody rb in bodies) rb.mAcceleration = Vector3.zero;

            List<Box> boxes = Boxes();
            Vector3 down = gravity.normalized;
            moving.Sort((a, b) => Vector3.Dot(b.transform.position, down).CompareTo(Vector3.Dot(a.transform.position, down)));
            var touching = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            var done = new HashSet<Rigidbody>();
            foreach (Rigidbody rb in moving)
            {
                Vector3 step = moved[rb];
                for (int i = 0; i < boxes.Count; i++)
                {
                    if (boxes[i].rb != rb) continue;
                    for (int j = 0; j < boxes.Count; j++)
                    {
                        Box other = boxes[j];
                        if (other.rb == rb || (other.rb != null && other.rb.Simulated && !done.Contains(other.rb))) continue;
                        Box own = boxes[i];
                        if (!Touch(own, other)) continue;
                        Resolve(rb, own, other, ref step, boxes);
                        var key = Pair(own.c, other.c);
                        touching.Add(key);
                        if (!sTouching.Contains(key)) entered.Add(key);
                    }
                }
                done.Add(rb);
            }
            sTouching = touching;
            // Only OnCollisionEnter is sent, unlike Unity, which also sends OnCollisionStay and
            // OnCollisionExit. A pair that keeps touching is reported once and again only after it
            // has been apart for a step.
            foreach (var (a, b) in entered)
            {
                if (a.mDestroyed || b.mDestroyed) continue;
                Notify(a, b);
                Notify(b, a);
            }
        }

        static (Collider, Collider) Pair(Collider a, Collider b) => a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);

        static bool Touch(Box a, Box b)
        {
            for (int k = 0; k < 3; k++)
                if (a.min[k] > b.max[k] + TouchGap || b.min[k] > a.max[k] + TouchGap) return false;
            return true;
        }

        /// <summary>Pushes the body out of the obstacle: along the axis on which it came in this step (the last axis
        /// to start overlapping), or else the axis of least overlap.</summary>
        static void Resolve(Rigidbody rb, Box own, Box other, ref Vector3 moved, List<Box> boxes)
        {
            int axis = -1; float least = float.MaxValue, sign = 0, latest = -1;
            for (int k = 0; k < 3; k++)
            {
                float upDepth = other.max[k] - own.min[k], downDepth = own.max[k] - other.min[k];
                float depth = Math.Min(upDepth, downDepth);
                if (depth <= 0) return;                      // only touching, not overlapping
                if (depth < least && latest < 0) { least = depth; axis = k; sign = upDepth < downDepth ? 1 : -1; }
                float gap = Math.Max(other.min[k] - (own.max[k] - moved[k]), own.min[k] - moved[k] - other.max[k]);
                if (gap >= -1e-4f && Math.Abs(moved[k]) > 1e-6f && gap / Math.Abs(moved[k]) > latest)
                {
                    latest = Math.Max(gap, 0) / Math.Abs(moved[k]); axis = k; sign = moved[k] > 0 ? -1 : 1;
                    least = sign > 0 ? upDepth : downDepth;
                }
            }
            Vector3 push = Vector3.zero;
            push[axis] = sign * least;
            rb.transform.position += push;
            moved += push;
            Vector3 v = rb.velocity;
            if (v[axis] * sign < 0)
            {
                // The velocity into the obstacle is lost; friction takes up to Friction times that from the sliding.
                float lost = Math.Abs(v[axis]);
                v[axis] = 0;
                float slide = v.magnitude;
                rb.velocity = slide <= Friction * lost ? Vector3.zero : v * (1 - Friction * lost / slide);
            }
            for (int i = 0; i < boxes.Count; i++)
                if (boxes[i].rb == rb) { Box b = boxes[i]; b.min += push; b.max += push; boxes[i] = b; }
        }

        /// <summary>OnCollisionEnter reaches the scripts of the collider's object and of its rigidbody's object.</summary>
        static void Notify(Collider self, Collider other)
        {
            var collision = new Collision { collider = other };
            Send(self.gameObject, collision);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject) Send(rb.gameObject, collision);
        }
        static void Send(GameObject go, Collision collision)
        {
            if (go.mDestroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.mComponents.ToArray())
                if (c is MonoBehaviour mb && !mb.mDestroyed) EngineLoop.Message(mb, "OnCollisionEnter", collision, true);
        }

        /// <summary>The nearest collider box on the ray within maxDistance, among the layers in layerMask.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            if (d == Vector3.zero) return false;
            float best = maxDistance; bool found = false;
            foreach (Box b in Boxes())
            {
                if ((layerMask & (1 << b.c.gameObject.layer)) == 0) continue;
                // tMin starts at 0, so a ray whose origin lies inside a box hits that box at the
                // origin. Unity's Physics.Raycast does not detect colliders that contain the ray's
                // origin.
                float tMin = 0, tMax = best;
                bool miss = false;
                for (int k = 0; k < 3 && !miss; k++)
                {
                    if (Math.Abs(d[k]) < 1e-8f) { if (origin[k] < b.min[k] || origin[k] > b.max[k]) miss = true; continue; }
                    float t1 = (b.min[k] - origin[k]) / d[k], t2 = (b.max[k] - origin[k]) / d[k];
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    tMin = Math.Max(tMin, t1);
                    tMax = Math.Min(tMax, t2);
                    if (tMin > tMax) miss = true;
                }
                if (miss || tMin > best) continue;
                hitInfo = new RaycastHit { point = origin + d * tMin, collider = b.c };
                best = tMin; found = true;
            }
            return found;
        }
    }

    /// <summary>A 2D ray result. The stand-in has no 2D colliders, so a 2D ray never hits (converts to false).</summary>
    public struct RaycastHit2D
    {
        public Component collider { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => default;
    }
}
