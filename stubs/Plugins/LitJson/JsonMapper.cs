// Stands in for LitJson: JsonMapper, handing the writing and reading to System.Text.Json
// (public fields and properties). The scripts only import the namespace so far.
using System.Text.Json;

namespace LitJson
{
    public static class JsonMapper
    {
        private static readonly JsonSerializerOptions _options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj == null ? typeof(object) : obj.GetType(), _options);
        }

        public static T ToObject<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, _options);
        }
    }
}
