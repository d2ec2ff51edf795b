// Stands in for CodeStage Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): value wrappers
// with the conversions and operators the scripts use. No encryption: each keeps its plain value.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        /// <summary>
        /// Only the plain value is stored. The toolkit's type keeps it encrypted with a random key,
        /// along with a decoy for its cheating detector, and neither exists here.
        /// </summary>
        private int _value;

        private ObscuredInt(int value)
        {
            _value = value;
        }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value._value; }
        // No encryption here: the "encrypted" value is the value itself.
        public int GetEncrypted() { return _value; }

        public bool Equals(ObscuredInt obj) { return _value == obj._value; }
        public override bool Equals(object obj) { return obj is ObscuredInt && Equals((ObscuredInt)obj); }
        public override int GetHashCode() { return _value.GetHashCode(); }
        public override string ToString() { return _value.ToString(); }
    }

    [Serializable]
    public struct ObscuredLong : IEquatable<ObscuredLong>
    {
        private long _value;

        private ObscuredLong(long value)
        {
            _value = value;
        }

        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
        public static implicit operator long(ObscuredLong value) { return value._value; }

        public bool Equals(ObscuredLong obj) { return _value == obj._value; }
        public override bool Equals(object obj) { return obj is ObscuredLong && Equals((ObscuredLong)obj); }
        public override int GetHashCode() { return _value.GetHashCode(); }
        public override string ToString() { return _value.ToString(); }
    }

    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        private float _value;

        private ObscuredFloat(float value)
        {
            _value = value;
        }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value._value; }

        public bool Equals(ObscuredFloat obj) { return _value.Equals(obj._value); }
        public override bool Equals(object obj) { return obj is ObscuredFloat && Equals((ObscuredFloat)obj); }
        public override int GetHashCode() { return _value.GetHashCode(); }
        public override string ToString() { return _value.ToString(); }
    }

    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        private bool _value;

        private ObscuredBool(bool value)
        {
            _value = value;
        }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value._value; }

        public bool Equals(ObscuredBool obj) { return _value == obj._value; }
        public override bool Equals(object obj) { return obj is ObscuredBool && Equals((ObscuredBool)obj); }
        public override int GetHashCode() { return _value.GetHashCode(); }
        public override string ToString() { return _value.ToString(); }
    }

    [Serializable]
    public struct ObscuredVector2 : IEquatable<ObscuredVector2>
    {
        private Vector2 _value;

        public ObscuredVector2(float x, float y)
        {
            _value = new Vector2(x, y);
        }

        private ObscuredVector2(Vector2 value)
        {
            _value = value;
        }

        public float x
        {
            get { return _value.x; }
            set { _value.x = value; }
        }

        public float y
        {
            get { return _value.y; }
            set { _value.y = value; }
        }

        public static implicit operator ObscuredVector2(Vector2 value) { return new ObscuredVector2(value); }
        public static implicit operator Vector2(ObscuredVector2 value) { return value._value; }
        public static implicit operator Vector3(ObscuredVector2 value) { return value._value; }

        public Vector2 GetDecrypted() { return _value; }

        // The sum of two obscured vectors, and the mixed sums that would be ambiguous without them.
        public static ObscuredVector2 operator +(ObscuredVector2 a, ObscuredVector2 b) { return new ObscuredVector2(a._value + b._value); }
        public static Vector2 operator +(ObscuredVector2 a, Vector2 b) { return a._value + b; }

        public bool Equals(ObscuredVector2 obj) { return _value.Equals(obj._value); }
        public override bool Equals(object obj) { return obj is ObscuredVector2 && Equals((ObscuredVector2)obj); }
        public override int GetHashCode() { return _value.GetHashCode(); }
        public override string ToString() { return _value.ToString(); }
    }
}
