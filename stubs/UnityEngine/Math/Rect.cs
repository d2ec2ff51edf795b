// Stand-in for Unity's UnityEngine.Rect (not Unity's code): a real rectangle (x, y, width, height).
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Rect : IEquatable<Rect>
    {
        private float _x;
        private float _y;
        private float _width;
        private float _height;

        public Rect(float x, float y, float width, float height)
        {
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }

        public float x { get { return _x; } set { _x = value; } }
        public float y { get { return _y; } set { _y = value; } }
        public float width { get { return _width; } set { _width = value; } }
        public float height { get { return _height; } set { _height = value; } }

        public Vector2 size
        {
            get { return new Vector2(_width, _height); }
            set { _width = value.x; _height = value.y; }
        }

        public Vector2 center
        {
            get { return new Vector2(_x + _width / 2f, _y + _height / 2f); }
            set { _x = value.x - _width / 2f; _y = value.y - _height / 2f; }
        }

        public Vector2 min
        {
            get { return new Vector2(xMin, yMin); }
        }

        public float xMin
        {
            // With a negative width this gives the smaller edge, and xMax the larger one, where
            // Unity's xMin is always x and its xMax is always x + width; Contains therefore
            // accepts points inside such a rect, which Unity's one-argument Contains rejects.
            get { return Math.Min(_x, _x + _width); }
            set { float oldXMax = xMax; _x = value; _width = oldXMax - _x; }
        }

        public float yMin
        {
            get { return Math.Min(_y, _y + _height); }
            set { float oldYMax = yMax; _y = value; _height = oldYMax - _y; }
        }

        public float xMax
        {
            get { return Math.Max(_x, _x + _width); }
            set { _width = value - _x; }
        }

        public float yMax
        {
            get { return Math.Max(_y, _y + _height); }
            set { _height = value - _y; }
        }

        // Unity's old names for the edges (y grows downward in GUI space, so top is yMin).
        public float left { get { return _x; } }
        public float right { get { return _x + _width; } }
        public float top { get { return _y; } }
        public float bottom { get { return _y + _height; } }

        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public bool Contains(Vector3 point)
        {
            return Contains(new Vector2(point.x, point.y));
        }

        public static bool operator ==(Rect lhs, Rect rhs)
        {
            return lhs._x == rhs._x && lhs._y == rhs._y && lhs._width == rhs._width && lhs._height == rhs._height;
        }

        public static bool operator !=(Rect lhs, Rect rhs)
        {
            return !(lhs == rhs);
        }

        public bool Equals(Rect other)
        {
            return this == other;
        }

        public override bool Equals(object other)
        {
            return other is Rect && Equals((Rect)other);
        }

        public override int GetHashCode()
        {
            return _x.GetHashCode() ^ (_width.GetHashCode() << 2) ^ (_y.GetHashCode() >> 2) ^ (_height.GetHashCode() >> 1);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", _x, _y, _width, _height);
        }
    }
}
