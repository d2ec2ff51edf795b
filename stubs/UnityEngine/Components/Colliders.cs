// Stand-in for Unity's colliders and Physics2D (not Unity's code): colliders keep their shape and
// flags; there is no physics engine, so no trigger or collision messages are sent. Physics2D's overlap
// queries test the 2D bounds of the enabled colliders on active objects.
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

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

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
