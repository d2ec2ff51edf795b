// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass (not Unity's code). There is no Java:
// Call, CallStatic, Get and GetStatic do nothing and return default values, except that a call asking
// for an AndroidJavaObject gets a blank one (so chained calls stay harmless).
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>
        /// Unity makes the Java object from these; this ignores both.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        private static T Blank<T>(string name)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(name);
            }
            return default(T);
        }

        public void Call(string methodName, params object[] args)
        {
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Blank<T>(methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Blank<T>(fieldName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
