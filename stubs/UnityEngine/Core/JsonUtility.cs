// Stand-in for Unity's UnityEngine.JsonUtility (not Unity's code): handed on to System.Text.Json with
// public fields included.
using System;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, which writes only public fields and [SerializeField] fields, these options
    /// also write public properties and ignore [SerializeField].
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };
        private static readonly JsonSerializerOptions PrettyOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? PrettyOptions : Options);
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            return JsonSerializer.Deserialize(json, type, Options);
        }
    }
}
