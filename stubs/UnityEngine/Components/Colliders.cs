// Stand-in for Unity's colliders and Physics2D (not Unity's code): colliders keep their shape and
// flags; there is no physics engine (no forces, no collision messages). Physics2D's overlap queries test
// the 2D bounds of the enabled colliders on active objects, and each physics step sends the trigger
// messages (Physics2D.Step).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    // A body that moves its colliders (on its object and below it): a trigger message to one of them goes
    // to the body's object too. No forces.
    public class Rigidbody2D : Component
    {
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        // The Rigidbody2D on its object or the nearest parent's.
        internal Rigidbody2D body
        {
            get
            {
                for (Transform t = transform; t != null; t = t._parent)
                {
                    Component found = t._gameObject._components.Find(c => c is Rigidbody2D && !c._destroyed);
                    if (found != null)
                    {
                        return (Rigidbody2D)found;
                    }
                }
                return null;
            }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(offset), Vector3.zero); }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(size, transform.lossyScale);
                return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(s.x), Math.Abs(s.y), 0f));
            }
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        private Vector2[] _points = new Vector2[0];

        public Vector2[] points
        {
            get { return (Vector2[])_points.Clone(); }
            set { _points = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        // The box around the points, placed by the transform.
        public override Bounds bounds
        {
            get
            {
                if (_points.Length == 0)
                {
                    return new Bounds(transform.TransformPoint(offset), Vector3.zero);
                }
                Bounds b = new Bounds(transform.TransformPoint(_points[0] + offset), Vector3.zero);
                foreach (Vector2 p in _points)
                {
                    b.Encapsulate(transform.TransformPoint(p + offset));
                }
                return b;
            }
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        // The pairs of colliders that overlapped at the last step, by their instance ids.
        private static Dictionary<(int, int), Collider2D[]> _contacts = new Dictionary<(int, int), Collider2D[]>();

        // One physics step's trigger messages, as Unity sends them: between enabled colliders on active
        // objects, one of them a trigger and one moved by a body (not both by the same), OnTriggerEnter2D
        // when their bounds begin to overlap and OnTriggerExit2D when they part or one of them is gone, to
        // the behaviours on each collider's object and on its body's object, with the other collider.
        internal static void Step()
        {
            List<Collider2D> live = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (c.enabled)
                {
                    live.Add(c);
                }
            }
            Rigidbody2D[] bodies = live.ConvertAll(c => c.body).ToArray();
            Bounds[] bounds = live.ConvertAll(c => c.bounds).ToArray();
            Dictionary<(int, int), Collider2D[]> now = new Dictionary<(int, int), Collider2D[]>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    if ((live[i].isTrigger || live[j].isTrigger) && (bodies[i] != null || bodies[j] != null) && (object)bodies[i] != bodies[j]
                        && Overlap(bounds[i], bounds[j]))
                    {
                        now[Key(live[i], live[j])] = new[] { live[i], live[j] };
                    }
                }
            }
            Dictionary<(int, int), Collider2D[]> before = _contacts;
            _contacts = now;
            foreach (KeyValuePair<(int, int), Collider2D[]> pair in before)
            {
                if (!now.ContainsKey(pair.Key))
                {
                    Send("OnTriggerExit2D", pair.Value[0], pair.Value[1]);
                }
            }
            foreach (KeyValuePair<(int, int), Collider2D[]> pair in now)
            {
                if (!before.ContainsKey(pair.Key))
                {
                    Send("OnTriggerEnter2D", pair.Value[0], pair.Value[1]);
                }
            }
        }

        // A collider disabled or destroyed leaves its contacts at once, still whole (the others get OnTriggerExit2D);
        // enabled again, it meets them anew at the next step.
        internal static void Disabled(Collider2D collider)
        {
            foreach (KeyValuePair<(int, int), Collider2D[]> pair in new List<KeyValuePair<(int, int), Collider2D[]>>(_contacts))
            {
                if ((object)pair.Value[0] == collider || (object)pair.Value[1] == collider)
                {
                    _contacts.Remove(pair.Key);
                    Send("OnTriggerExit2D", pair.Value[0], pair.Value[1]);
                }
            }
        }

        internal static void Clear()
        {
            _contacts = new Dictionary<(int, int), Collider2D[]>();
        }

        private static (int, int) Key(Collider2D a, Collider2D b)
        {
            int x = a.GetInstanceID();
            int y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }

        private static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
        }

        private static void Send(string message, Collider2D a, Collider2D b)
        {
            Tell(message, a, b);
            Tell(message, b, a);
        }

        // To the behaviours (enabled or not, as Unity does) on the collider's object and its body's, when active.
        private static void Tell(string message, Collider2D to, Collider2D other)
        {
            if (to._destroyed || !to.gameObject.activeInHierarchy)
            {
                return;
            }
            Rigidbody2D body = to.body;
            foreach (GameObject go in body == null || body.gameObject == to.gameObject ? new[] { to.gameObject } : new[] { to.gameObject, body.gameObject })
            {
                foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
                {
                    System.Reflection.MethodInfo m = b._destroyed ? null : Engine.FindMethod(b.GetType(), message, 1);
                    if (m != null && m.GetParameters().Length == 1)
                    {
                        Engine.Call(b, m, new object[] { other });
                    }
                }
            }
        }

        private static List<Collider2D> LiveColliders(int layerMask)
        {
            List<Collider2D> result = new List<Collider2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (c.isActiveAndEnabled && (layerMask & (1 << c.gameObject.layer)) != 0)
                {
                    result.Add(c);
                }
            }
            return result;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            List<Collider2D> hits = new List<Collider2D>();
            foreach (Collider2D c in LiveColliders(DefaultRaycastLayers))
            {
                Bounds b = c.bounds;
                float dx = point.x - Mathf.Clamp(point.x, b.min.x, b.max.x);
                float dy = point.y - Mathf.Clamp(point.y, b.min.y, b.max.y);
                if (dx * dx + dy * dy <= radius * radius)
                {
                    hits.Add(c);
                }
            }
            return hits.ToArray();
        }

        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB)
        {
            float minX = Math.Min(pointA.x, pointB.x);
            float maxX = Math.Max(pointA.x, pointB.x);
            float minY = Math.Min(pointA.y, pointB.y);
            float maxY = Math.Max(pointA.y, pointB.y);
            List<Collider2D> hits = new List<Collider2D>();
            foreach (Collider2D c in LiveColliders(DefaultRaycastLayers))
            {
                Bounds b = c.bounds;
                if (b.min.x <= maxX && b.max.x >= minX && b.min.y <= maxY && b.max.y >= minY)
                {
                    hits.Add(c);
                }
            }
            return hits.ToArray();
        }
    }
}
