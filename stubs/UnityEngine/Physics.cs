// Stand-in for the Unity engine's trigger physics: axis-aligned box colliders, OnTriggerEnter/Exit between a trigger and a rigidbody.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField]
        bool m_Enabled = true;
        public bool isTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        internal bool Live
        {
            get { return IsAlive && m_Enabled && gameObject.activeInHierarchy; }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Axis-aligned at the object: the centre in world space, the size scaled by the world scale.
        /// </summary>
        public override Bounds bounds
        {
            get
            {
                // Only the centre is turned by the object's rotation and the size stays on the
                // world axes, unlike Unity, whose bounds enclose the rotated box.
                Vector3 s = Vector3.Scale(transform.lossyScale, size);
                return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;

        public Vector3 position
        {
            get { return transform.position; }
        }

        public void MovePosition(Vector3 position)
        {
            // Moves the transform at once, unlike Unity, which moves the body there during the
            // next physics step.
            transform.position = position;
        }
    }

    public static class Physics
    {
        static readonly Vector3 s_DefaultGravity = new Vector3(0f, -9.81f, 0f);
        static readonly List<Collider> s_Colliders = new List<Collider>();
        static HashSet<(Collider, Collider)> s_Overlaps = new HashSet<(Collider, Collider)>();

        public static Vector3 gravity = s_DefaultGravity;

        internal static void Register(Collider c)
        {
            s_Colliders.Add(c);
        }

        /// <summary>
        /// A pair counts when both are live, one is a trigger and one has a rigidbody. Entering and leaving
        /// overlaps send the messages to both objects; a pair whose collider goes away (also during this step's
        /// messages) ends without a message.
        /// </summary>
        internal static void Step()
        {
            s_Colliders.RemoveAll(c => !c.IsAlive);
            List<Collider> live = s_Colliders.FindAll(c => c.Live);
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider a in live)
            {
                Rigidbody body = a.attachedRigidbody;
                if (body == null)
                    continue;
                Bounds ab = a.bounds;
                foreach (Collider b in live)
                {
                    // Pairs with no trigger are skipped, so solid colliders never collide or send
                    // OnCollision messages here as they would in Unity.
                    if (a == b || (!a.isTrigger && !b.isTrigger) || b.attachedRigidbody == body)
                        continue;
                    if (!ab.Intersects(b.bounds))
                        continue;
                    now.Add(Key(a, b));
                }
            }
            foreach ((Collider a, Collider b) in new List<(Collider, Collider)>(now))
            {
                if (!a.Live || !b.Live)
                    now.Remove((a, b));
                else if (!s_Overlaps.Contains((a, b)))
                    SendBoth(a, b, true);
            }
            foreach ((Collider a, Collider b) in s_Overlaps)
            {
                if (!now.Contains((a, b)) && a.Live && b.Live)
                    SendBoth(a, b, false);
            }
            s_Overlaps = now;
        }

        static (Collider, Collider) Key(Collider a, Collider b)
        {
            return a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
        }

        static void SendBoth(Collider a, Collider b, bool enter)
        {
            Engine.SendTrigger(a.gameObject, b, enter);
            if (b.IsAlive && a.IsAlive)
                Engine.SendTrigger(b.gameObject, a, enter);
        }

        internal static void Reset()
        {
            s_Colliders.Clear();
            s_Overlaps.Clear();
            gravity = s_DefaultGravity;
        }
    }
}
