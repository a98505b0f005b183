// Stand-in for UnityEngine's physics as the 3D minigame uses it: axis-aligned box colliders,
// CharacterController.Move that stops at solid colliders and sends trigger enter/exit, and
// Physics.Raycast against colliders.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        internal virtual Vector3 HalfExtents { get { return Vector3.one * 0.5f; } }
        internal virtual Vector3 Center { get { return Vector3.zero; } }

        // the world box at a position: the local box and its center scaled and turned, as an axis-aligned box
        // (exact for quarter turns, the box around it for other angles)
        internal virtual void Box(Vector3 at, out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.localScale, h = HalfExtents, c = Center;
            Quaternion r = transform.rotation;
            Vector3 x = r * new Vector3(h.x * s.x, 0, 0), y = r * new Vector3(0, h.y * s.y, 0), z = r * new Vector3(0, 0, h.z * s.z);
            var e = new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
            Vector3 mid = at + r * new Vector3(c.x * s.x, c.y * s.y, c.z * s.z);
            min = mid - e;
            max = mid + e;
        }

        internal bool Overlaps(Vector3 at, Collider other)
        {
            Box(at, out Vector3 aMin, out Vector3 aMax);
            other.Box(other.transform.position, out Vector3 bMin, out Vector3 bMax);
            return Overlap(aMin, aMax, bMin, bMax);
        }

        internal bool Live
        {
            get { return enabled && !destroyed && gameObject.activeInHierarchy; }
        }

        internal static bool Overlap(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax)
        {
            return aMin.x < bMax.x && aMax.x > bMin.x && aMin.y < bMax.y && aMax.y > bMin.y && aMin.z < bMax.z && aMax.z > bMin.z;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 HalfExtents { get { return size * 0.5f; } }
        internal override Vector3 Center { get { return center; } }
    }

    public class CharacterController : Collider
    {
        readonly HashSet<Collider> touching = new HashSet<Collider>();
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        internal override Vector3 HalfExtents { get { return new Vector3(radius, height / 2, radius); } }

        // an upright capsule: it does not turn with the transform
        internal override void Box(Vector3 at, out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.localScale, h = HalfExtents;
            var e = new Vector3(h.x * Math.Abs(s.x), h.y * Math.Abs(s.y), h.z * Math.Abs(s.z));
            min = at - e;
            max = at + e;
        }

        static IEnumerable<Collider> Colliders()
        {
            return Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().Where(c => c.Live);
        }

        public CollisionFlags Move(Vector3 motion)
        {
            CollisionFlags flags = CollisionFlags.None;
            List<Collider> solids = Colliders().Where(c => c != this && !c.isTrigger).ToList();
            Vector3 p = transform.position;
            for (int axis = 0; axis < 3; axis++)
            {
                Vector3 step = axis == 0 ? new Vector3(motion.x, 0, 0) : axis == 1 ? new Vector3(0, motion.y, 0) : new Vector3(0, 0, motion.z);
                Vector3 next = p + step;
                // A blocked axis step is dropped whole, so the controller can stop short of a wall
                // by up to that step. Unity's CharacterController instead moves up to contact and
                // slides along the surface, with slope limit, step offset and skin width, none of
                // which apply here.
                if (solids.Any(c => Overlaps(next, c)))
                    flags |= axis == 1 ? (motion.y > 0 ? CollisionFlags.Above : CollisionFlags.Below) : CollisionFlags.Sides;
                else
                    p = next;
            }
            transform.position = p;
            var now = new HashSet<Collider>(Colliders().Where(c => c != this && c.isTrigger && Overlaps(p, c)));
            foreach (Collider c in now.Where(c => !touching.Contains(c)).ToList())
                Trigger(c, "OnTriggerEnter");
            // no exit for a collider destroyed or turned off inside, as in Unity
            foreach (Collider c in touching.Where(c => !now.Contains(c) && c.Live).ToList())
                Trigger(c, "OnTriggerExit");
            touching.Clear();
            touching.UnionWith(now);
            return flags;
        }

        // sent to disabled behaviours too, as in Unity
        void Trigger(Collider other, string message)
        {
            foreach (MonoBehaviour mb in other.gameObject.GetComponents<MonoBehaviour>())
                Send(mb, message, this);
            foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
                Send(mb, message, other);
        }

        static void Send(MonoBehaviour mb, string message, Collider arg)
        {
            if (Messages.Find(mb.GetType(), message, 1) != null)
                Messages.Send(mb, message, arg);
            else
                Messages.Send(mb, message);
        }
    }

    /// <summary>
    /// Only the collider, and through it the transform, is filled here. Unity's RaycastHit also
    /// carries the hit point, normal and distance.
    /// </summary>
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            Vector3 d = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().Where(c => c.Live))
            {
                c.Box(c.transform.position, out Vector3 min, out Vector3 max);
                float t = Enter(origin, d, min, max);
                if (t > 0 && t <= best)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        // distance at which the ray enters the box; -1 when it misses or starts inside
        static float Enter(Vector3 o, Vector3 d, Vector3 min, Vector3 max)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1e-8f)
                {
                    if (oo[i] < lo[i] || oo[i] > hi[i])
                        return -1;
                    continue;
                }
                float a = (lo[i] - oo[i]) / dd[i], b = (hi[i] - oo[i]) / dd[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            return near <= far && near > 0 ? near : -1;
        }
    }
}
