// Stand-in for Unity's UnityEngine.Object (not Unity's code): names, ids, Instantiate, Destroy and
// Unity's "destroyed equals null" comparison.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Counts instance ids upward from one for every object, gives each copy a fresh id, and hands
    /// cloning, destruction and searches to Cloner and Engine.
    /// </summary>
    public class Object
    {
        private static int _nextId = 1;

        private int _id;
        private string _name = "";
        internal bool _destroyed;

        public Object()
        {
            _id = _nextId++;
        }

        public virtual string name
        {
            get { return _name; }
            set { _name = value ?? ""; }
        }

        public int GetInstanceID()
        {
            return _id;
        }

        public override string ToString()
        {
            return _name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if ((object)o == null && other != null)
            {
                return false;
            }
            return Compare(this, o);
        }

        public override int GetHashCode()
        {
            return _id;
        }

        private static bool IsAlive(Object o)
        {
            return (object)o != null && !o._destroyed;
        }

        private static bool Compare(Object x, Object y)
        {
            bool xNull = (object)x == null;
            bool yNull = (object)y == null;
            if (xNull && yNull)
            {
                return true;
            }
            if (yNull)
            {
                return !IsAlive(x);
            }
            if (xNull)
            {
                return !IsAlive(y);
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator ==(Object x, Object y)
        {
            return Compare(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !Compare(x, y);
        }

        public static implicit operator bool(Object o)
        {
            return IsAlive(o);
        }

        // Copies of non-GameObject objects (materials, sprites, ...): a member-wise copy with a new id.
        internal virtual Object CloneObject()
        {
            Object copy = (Object)MemberwiseClone();
            copy._id = _nextId++;
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Clone(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, true, position, rotation);
        }

        // Destroyed at the end of the current frame, as Unity does.
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj))
            {
                return;
            }
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (IsAlive(go))
            {
                // A child object silently marks its root here, whereas Unity warns that
                // DontDestroyOnLoad works only for root objects.
                go.transform.root.gameObject._dontDestroyOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindObjects(type, false))
            {
                return o;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object o in Engine.FindObjects(typeof(T), false))
            {
                result.Add((T)o);
            }
            return result.ToArray();
        }
    }
}
