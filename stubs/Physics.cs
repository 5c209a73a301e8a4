// A plain stand-in for the Unity engine's physics, which can't run here: rigidbodies that fall and
// are stopped by solid boxes, trigger and collision messages, and raycasts, with only the members
// that the game and the start call. Every collider is a box along the world's axes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Every body here falls and moves the same way: only velocity and AddForce exist, with no
    /// mass, force mode, useGravity, isKinematic or rotation. Unity's Rigidbody has all of these,
    /// and its AddForce divides the force by the mass.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;

        /// <summary>A force over the physics step, on a mass of 1.</summary>
        public void AddForce(Vector3 force) => velocity = velocity + force * Time.fixedDeltaTime;
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;

        internal abstract void Bounds(out Vector3 min, out Vector3 max);

        /// <summary>The rigidbody on this object or the nearest one above it, which the collider belongs to.</summary>
        internal Rigidbody body
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rigidbody = t.GetComponent<Rigidbody>();
                    if (rigidbody) return rigidbody;
                }
                return null;
            }
        }

        /// <summary>The object that gets this collider's collision messages.</summary>
        internal GameObject owner => body ? body.gameObject : gameObject;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The box stays square to the world's axes because the rotation moves its center but not
        /// its faces. In Unity a box collider turns with its object.
        /// </summary>
        internal override void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 middle = transform.TransformPoint(center);
            Vector3 half = Vector3.Scale(transform.lossyScale, size) * 0.5f;
            min = middle - half;
            max = middle + half;
        }
    }

    /// <summary>
    /// Only the other object's transform is filled in. Unity's Collision also carries contacts, the
    /// other collider and the relative velocity.
    /// </summary>
    public class Collision
    {
        public Transform transform { get; internal set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        private static HashSet<(Collider, Collider)> overlapping = new HashSet<(Collider, Collider)>();
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Clear()
        {
            overlapping.Clear();
            touching.Clear();
        }

        private static List<Collider> Active(int layerMask = ~0) => Engine.objects
            .Where(o => o.activeInHierarchy && (layerMask & 1 << o.layer) != 0)
            .SelectMany(o => o.components.OfType<Collider>()).ToList();

        private static bool Overlap(Collider a, Collider b, float margin)
        {
            a.Bounds(out var aMin, out var aMax);
            b.Bounds(out var bMin, out var bMax);
            for (int axis = 0; axis < 3; axis++)
            {
                if (aMin[axis] >= bMax[axis] + margin || aMax[axis] <= bMin[axis] - margin) return false;
            }
            return true;
        }

        internal static void Step()
        {
            var colliders = Active();
            foreach (var rigidbody in Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody>()).Where(r => r))
            {
                Move(rigidbody, colliders);
            }

            var overlapsNow = new HashSet<(Collider, Collider)>();
            var touchesNow = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (a.body == b.body) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (Overlap(a, b, 0f)) overlapsNow.Add((a, b));
                    }
                    else if (Overlap(a, b, 0.01f))
                    {
                        touchesNow.Add((a, b));
                    }
                }
            }

            foreach (var (a, b) in overlapping.Where(p => !overlapsNow.Contains(p) && colliders.Contains(p.Item1) && colliders.Contains(p.Item2)))
            {
                Engine.Send(a.gameObject, "OnTriggerExit", b);
                Engine.Send(b.gameObject, "OnTriggerExit", a);
            }
            foreach (var (a, b) in overlapsNow)
            {
                string message = overlapping.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
                Engine.Send(a.gameObject, message, b);
                Engine.Send(b.gameObject, message, a);
            }
            // Only OnCollisionEnter is sent here. Unity also sends OnCollisionStay while two
            // bodies keep touching and OnCollisionExit when they part.
            foreach (var (a, b) in touchesNow.Where(p => !touching.Contains(p)))
            {
                Engine.Send(a.owner, "OnCollisionEnter", new Collision { transform = b.owner.transform });
                Engine.Send(b.owner, "OnCollisionEnter", new Collision { transform = a.owner.transform });
            }
            overlapping = overlapsNow;
            touching = touchesNow;
        }

        /// <summary>
        /// Gravity, then the move one axis at a time: a solid box that the move runs into puts the body
        /// back against it and stops that part of the velocity.
        /// </summary>
        private static void Move(Rigidbody rigidbody, List<Collider> colliders)
        {
            Vector3 velocity = rigidbody.velocity + gravity * Time.fixedDeltaTime;
            var own = colliders.Where(c => !c.isTrigger && c.body == rigidbody).ToList();
            var others = colliders.Where(c => !c.isTrigger && c.body != rigidbody).ToList();
            for (int axis = 0; axis < 3; axis++)
            {
                float step = velocity[axis] * Time.fixedDeltaTime;
                Shift(rigidbody, axis, step);
                foreach (var c in own)
                {
                    foreach (var other in others.Where(o => Overlap(c, o, -0.0001f)))
                    {
                        c.Bounds(out var min, out var max);
                        other.Bounds(out var otherMin, out var otherMax);
                        float back = step > 0f ? otherMin[axis] - max[axis] : otherMax[axis] - min[axis];
                        // Only an overlap that this move made is undone.
                        if (Math.Abs(back) > Math.Abs(step) + 0.001f) continue;
                        Shift(rigidbody, axis, back);
                        velocity[axis] = 0f;
                    }
                }
            }
            rigidbody.velocity = velocity;
        }

        private static void Shift(Rigidbody rigidbody, int axis, float distance)
        {
            Vector3 position = rigidbody.transform.position;
            position[axis] += distance;
            rigidbody.transform.position = position;
        }

        /// <summary>The nearest active collider on the mask's layers that the ray enters within the distance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float nearest = maxDistance;
            foreach (var c in Active(layerMask))
            {
                c.Bounds(out var min, out var max);
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int axis = 0; axis < 3; axis++)
                {
                    if (direction[axis] == 0f)
                    {
                        if (origin[axis] < min[axis] || origin[axis] > max[axis]) exit = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (min[axis] - origin[axis]) / direction[axis], t2 = (max[axis] - origin[axis]) / direction[axis];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter > 0f && enter <= exit && enter <= nearest)
                {
                    nearest = enter;
                    hitInfo.collider = c;
                }
            }
            return hitInfo.collider != null;
        }
    }
}
