// Stand-in for Unity's 2D physics: colliders as axis-aligned bounds, trigger messages, raycasts.
// Rigidbody2D only holds its state; nothing is simulated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CollisionDetectionMode2D { Discrete, Continuous }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public struct LayerMask
    {
        public int value;
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        /// <summary>
        /// Every collider is tested as this axis-aligned box, scaled by lossyScale with rotation
        /// ignored, so circles and polygons overlap and take raycasts as their bounding boxes,
        /// unlike Unity, which tests the real rotated shapes.
        /// </summary>
        protected virtual Vector2 LocalSize { get { return Vector2.one; } }
        public Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var size = new Vector3(Mathf.Abs(LocalSize.x * s.x), Mathf.Abs(LocalSize.y * s.y), 0f);
                var center = transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0f);
                return new Bounds(center, size);
            }
        }
        public bool OverlapPoint(Vector2 point)
        {
            var b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        protected override Vector2 LocalSize { get { return size; } }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        protected override Vector2 LocalSize { get { return new Vector2(radius * 2f, radius * 2f); } }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        protected override Vector2 LocalSize
        {
            get { return new Vector2(points.Max(p => p.x) - points.Min(p => p.x), points.Max(p => p.y) - points.Min(p => p.y)); }
        }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic, freezeRotation, fixedAngle, simulated = true;
        public Vector2 velocity;
        public float angularVelocity, gravityScale = 1f, mass = 1f, drag, angularDrag;
        public CollisionDetectionMode2D collisionDetectionMode;
        public RigidbodyType2D bodyType;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public struct RaycastHit
    {
        /// <summary>
        /// Typed as Collider2D in this stub, whereas Unity's RaycastHit.collider is a 3D Collider.
        /// </summary>
        public Collider2D collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~4;

        internal static List<Collider2D> Colliders()
        {
            return Engine.sceneObjects.Where(g => g && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c && c.enabled).ToList();
        }

        internal static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;
        }

        internal static void Step() { Engine.Triggers(Colliders()); }


        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var best = new RaycastHit2D { distance = distance };
            Vector2 dir = direction.normalized;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (Slab(c.bounds, origin, dir, out float t) && t <= best.distance)
                    best = new RaycastHit2D { collider = c, distance = t, point = origin + dir * t };
            }
            return best.collider != null ? best : default(RaycastHit2D);
        }

        // Ray against an axis-aligned box in the XY plane: the entry distance, 0 when the origin is inside.
        static bool Slab(Bounds b, Vector2 o, Vector2 d, out float t)
        {
            float tmin = 0f, tmax = float.MaxValue;
            for (int i = 0; i < 2; i++)
            {
                float oi = i == 0 ? o.x : o.y, di = i == 0 ? d.x : d.y;
                float lo = i == 0 ? b.min.x : b.min.y, hi = i == 0 ? b.max.x : b.max.y;
                if (Mathf.Abs(di) < 1e-8f) { if (oi < lo || oi > hi) { t = 0; return false; } continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                tmin = Mathf.Max(tmin, Mathf.Min(t1, t2));
                tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
            }
            t = tmin;
            return tmin <= tmax;
        }
    }

    // Physics.Raycast along the view axis: the 2D colliders under the point, nearest first.
    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            // Only the sign of direction.z is used and the hits are 2D colliders, unlike Unity,
            // which casts along the whole direction against 3D colliders only.
            var c = Physics2D.Colliders().Where(x => x.OverlapPoint(origin) && (x.transform.position.z - origin.z) * direction.z >= 0f)
                .OrderBy(x => Mathf.Abs(x.transform.position.z - origin.z)).FirstOrDefault();
            if (c == null) return false;
            hit = new RaycastHit { collider = c, point = new Vector3(origin.x, origin.y, c.transform.position.z), distance = Mathf.Abs(c.transform.position.z - origin.z) };
            return true;
        }
    }
}
