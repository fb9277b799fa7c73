// Stand-in for Unity physics: box colliders and the CharacterController as boxes; raycasts, overlaps, moves.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public struct LayerMask
    {
        public int value { get; set; }
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    /// <summary>
    /// Carries only collider and normal. Unity's RaycastHit also reports point and distance, which
    /// Raycast here computes as t but does not keep.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public static class Physics
    {
        public const int AllLayers = -1;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default;
            var dir = ray.direction.normalized;
            var found = false;
            foreach (var c in Collider.Query(layerMask, queryTriggerInteraction))
            {
                if (c.Intersect(ray.origin, dir, out var t, out var n) && t <= maxDistance)
                {
                    maxDistance = t;
                    hitInfo = new RaycastHit { collider = c, normal = n };
                    found = true;
                }
            }
            return found;
        }

        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = new List<Collider>();
            foreach (var c in Collider.Query(layerMask, queryTriggerInteraction))
            {
                if (c.DistanceToSegment(point0, point1) <= radius)
                {
                    hits.Add(c);
                }
            }
            return hits.ToArray();
        }
    }

    public abstract class Collider : Component
    {
        private static readonly List<Collider> _all = new();

        // AddComponent runs the constructor, so every collider joins the registry; destroyed ones are pruned.
        protected Collider() => _all.Add(this);

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // The collider as an oriented box: world centre, half size, rotation.
        internal abstract void GetBox(out Vector3 center, out Vector3 half, out Quaternion rotation);

        internal static List<Collider> Query(int mask, QueryTriggerInteraction qti)
        {
            _all.RemoveAll(c => c == null);
            return _all.FindAll(c => c.enabled && c.gameObject.activeInHierarchy && ((1 << c.gameObject.layer) & mask) != 0
                && !(c.isTrigger && qti == QueryTriggerInteraction.Ignore));
        }

        internal static Vector3 Extents(Vector3 h, Quaternion r)
        {
            Vector3 a = r * new Vector3(h.x, 0, 0), b = r * new Vector3(0, h.y, 0), c = r * new Vector3(0, 0, h.z);
            return new Vector3(Math.Abs(a.x) + Math.Abs(b.x) + Math.Abs(c.x), Math.Abs(a.y) + Math.Abs(b.y) + Math.Abs(c.y),
                Math.Abs(a.z) + Math.Abs(b.z) + Math.Abs(c.z));
        }

        // Slab test in box space; a ray starting inside the box does not hit it (as in Unity).
        internal bool Intersect(Vector3 origin, Vector3 dir, out float dist, out Vector3 normal)
        {
            GetBox(out var c, out var h, out var r);
            var inv = Quaternion.Inverse(r);
            Vector3 o = inv * (origin - c), d = inv * dir;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity, sign = 0;
            var axis = -1;
            dist = 0;
            normal = Vector3.zero;
            for (var i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < -h[i] || o[i] > h[i]) return false;
                    continue;
                }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i], s = -1;
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                    s = 1;
                }
                if (t1 > tMin)
                {
                    tMin = t1;
                    axis = i;
                    sign = s;
                }
                tMax = Math.Min(tMax, t2);
            }
            if (axis < 0 || tMin < 0 || tMin > tMax) return false;
            dist = tMin;
            normal = r * new Vector3(axis == 0 ? sign : 0, axis == 1 ? sign : 0, axis == 2 ? sign : 0);
            return true;
        }

        // Distance from the box to a segment; distance along the segment is convex, so a ternary search finds it.
        internal float DistanceToSegment(Vector3 a, Vector3 b)
        {
            GetBox(out var c, out var h, out var r);
            var inv = Quaternion.Inverse(r);
            Vector3 la = inv * (a - c), lb = inv * (b - c);
            float Dist(float t)
            {
                var p = la + (lb - la) * t;
                var q = new Vector3(Math.Clamp(p.x, -h.x, h.x), Math.Clamp(p.y, -h.y, h.y), Math.Clamp(p.z, -h.z, h.z));
                return (p - q).magnitude;
            }
            float lo = 0, hi = 1;
            for (var i = 0; i < 40; i++)
            {
                float m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
                if (Dist(m1) < Dist(m2)) hi = m2;
                else lo = m1;
            }
            return Dist((lo + hi) / 2);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override void GetBox(out Vector3 c, out Vector3 half, out Quaternion rotation)
        {
            var s = transform.lossyScale;
            c = transform.TransformPoint(center);
            half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
            rotation = transform.rotation;
        }
    }

    // An upright box of radius and height; Move slides it axis by axis against box colliders' world boxes.
    public class CharacterController : Collider
    {
        private const float Skin = 1e-4f;

        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        internal override void GetBox(out Vector3 c, out Vector3 half, out Quaternion rotation)
        {
            c = transform.position + center;
            half = new Vector3(radius, Math.Max(height / 2, radius), radius);
            rotation = Quaternion.identity;
        }

        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled || !gameObject.activeInHierarchy) return CollisionFlags.None;
            var boxes = new List<(Vector3 min, Vector3 max)>();
            foreach (var col in Query(Physics.AllLayers, QueryTriggerInteraction.Ignore))
            {
                // Only box colliders block the move, and other character controllers are skipped.
                // In Unity, a controller also collides with other controllers.
                if (col is BoxCollider)
                {
                    col.GetBox(out var bc, out var bh, out var br);
                    // A rotated box blocks as its world-axis-aligned bounding box, so it can stop
                    // the controller short of its real faces. Unity collides with the true shape.
                    var e = Extents(bh, br);
                    boxes.Add((bc - e, bc + e));
                }
            }
            GetBox(out var start, out var h, out _);
            var p = start;
            var flags = CollisionFlags.None;
            // No step offset or slope limit applies here, so any box edge in the way stops motion
            // along that axis. Unity's controller climbs steps up to its stepOffset and walks up
            // slopes within slopeLimit.
            for (var axis = 0; axis < 3; axis++)
            {
                var move = motion[axis];
                if (move == 0) continue;
                foreach (var (min, max) in boxes)
                {
                    var across = true;
                    for (var k = 0; k < 3; k++)
                    {
                        if (k != axis && (p[k] + h[k] <= min[k] + Skin || p[k] - h[k] >= max[k] - Skin)) across = false;
                    }
                    if (!across) continue;
                    if (move > 0 && p[axis] + h[axis] <= min[axis] + Skin)
                        move = Math.Min(move, Math.Max(0, min[axis] - p[axis] - h[axis]));
                    else if (move < 0 && p[axis] - h[axis] >= max[axis] - Skin)
                        move = Math.Max(move, Math.Min(0, max[axis] - p[axis] + h[axis]));
                }
                if (move != motion[axis])
                    flags |= axis != 1 ? CollisionFlags.Sides : motion.y < 0 ? CollisionFlags.Below : CollisionFlags.Above;
                p[axis] += move;
            }
            var delta = p - start;
            transform.position += delta;
            isGrounded = (flags & CollisionFlags.Below) != 0;
            velocity = Time.deltaTime > 0 ? delta / Time.deltaTime : Vector3.zero;
            return flags;
        }
    }
}
