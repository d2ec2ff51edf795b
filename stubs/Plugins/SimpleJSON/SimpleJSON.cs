// Stands in for SimpleJSON (Bunny83): JSON.Parse and the JSONNode tree the scripts read
// (indexers, Value, As*, Count, Children, ToString as JSON text). Parsing and writing are handed to
// System.Text.Json.Nodes; each JSONNode wraps one of its nodes. As in SimpleJSON, a missing key or
// index gives a node that compares equal to null and reads as "" / 0 / false.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        // Returns null when the text is not JSON.
        public static JSONNode Parse(string aJSON)
        {
            try
            {
                JsonDocumentOptions options = new JsonDocumentOptions();
                options.AllowTrailingCommas = true;
                options.CommentHandling = JsonCommentHandling.Skip;
                return JSONNode.Wrap(JsonNode.Parse(aJSON, null, options));
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }

    public abstract class JSONNode
    {
        private static readonly JsonSerializerOptions _writeOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <summary>
        /// Each read through an indexer or Children wraps the System.Text.Json node in a new
        /// JSONNode. Two reads of the same non-null key are therefore different objects and compare
        /// unequal with ==, unlike SimpleJSON, whose indexers return the same stored node each
        /// time.
        /// </summary>
        internal static JSONNode Wrap(JsonNode node)
        {
            if (node == null)
            {
                return new JSONNull();
            }
            switch (node.GetValueKind())
            {
                case JsonValueKind.Object:
                    return new JSONObject(node.AsObject());
                case JsonValueKind.Array:
                    return new JSONArray(node.AsArray());
                case JsonValueKind.String:
                    return new JSONString(node.GetValue<string>());
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return new JSONBool(node.GetValue<bool>());
                default:
                    return new JSONNumber(node.ToJsonString());
            }
        }

        /// <summary>
        /// Both indexers are read-only here. SimpleJSON's indexers also have setters, and assigning
        /// through a missing key there creates the entry.
        /// </summary>
        public virtual JSONNode this[string aKey]
        {
            get { return new JSONLazyCreator(); }
        }

        public virtual JSONNode this[int aIndex]
        {
            get { return new JSONLazyCreator(); }
        }

        public virtual string Value
        {
            get { return ""; }
        }

        public virtual int Count
        {
            get { return 0; }
        }

        public virtual IEnumerable<JSONNode> Children
        {
            get { yield break; }
        }

        public virtual double AsDouble
        {
            get
            {
                double v;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0;
            }
        }

        public virtual int AsInt
        {
            get { return (int)AsDouble; }
        }

        public virtual float AsFloat
        {
            get { return (float)AsDouble; }
        }

        public virtual bool AsBool
        {
            get
            {
                bool v;
                return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value);
            }
        }

        public JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        internal virtual JsonNode ToNode()
        {
            return null;
        }

        // The node as JSON text.
        public override string ToString()
        {
            JsonNode node = ToNode();
            return node == null ? "null" : node.ToJsonString(_writeOptions);
        }

        internal virtual bool IsNull
        {
            get { return false; }
        }

        public static implicit operator string(JSONNode d)
        {
            return ReferenceEquals(d, null) ? null : d.Value;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            bool aIsNull = ReferenceEquals(a, null) || a.IsNull;
            bool bIsNull = b == null || (b is JSONNode && ((JSONNode)b).IsNull);
            return aIsNull && bIsNull;
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class JSONArray : JSONNode
    {
        private readonly JsonArray _array;

        internal JSONArray(JsonArray array)
        {
            _array = array;
        }

        public override JSONNode this[int aIndex]
        {
            get { return aIndex < 0 || aIndex >= _array.Count ? new JSONLazyCreator() : Wrap(_array[aIndex]); }
        }

        public override int Count
        {
            get { return _array.Count; }
        }

        public override IEnumerable<JSONNode> Children
        {
            get
            {
                foreach (JsonNode n in _array)
                {
                    yield return Wrap(n);
                }
            }
        }

        internal override JsonNode ToNode()
        {
            return _array;
        }
    }

    public class JSONObject : JSONNode
    {
        private readonly JsonObject _object;

        internal JSONObject(JsonObject obj)
        {
            _object = obj;
        }

        public override JSONNode this[string aKey]
        {
            get
            {
                JsonNode n;
                return _object.TryGetPropertyValue(aKey, out n) ? Wrap(n) : new JSONLazyCreator();
            }
        }

        public override JSONNode this[int aIndex]
        {
            get { return aIndex < 0 || aIndex >= _object.Count ? new JSONLazyCreator() : Wrap(_object.GetAt(aIndex).Value); }
        }

        public override int Count
        {
            get { return _object.Count; }
        }

        public override IEnumerable<JSONNode> Children
        {
            get
            {
                foreach (KeyValuePair<string, JsonNode> kv in _object)
                {
                    yield return Wrap(kv.Value);
                }
            }
        }

        internal override JsonNode ToNode()
        {
            return _object;
        }
    }

    public class JSONString : JSONNode
    {
        private readonly string _data;

        public JSONString(string aData)
        {
            _data = aData;
        }

        public override string Value
        {
            get { return _data; }
        }

        internal override JsonNode ToNode()
        {
            return JsonValue.Create(_data);
        }
    }

    public class JSONNumber : JSONNode
    {
        private readonly string _text;

        internal JSONNumber(string text)
        {
            _text = text;
        }

        /// <summary>
        /// This is the number's text as written in the parsed JSON, so 1.50 reads as "1.50".
        /// SimpleJSON keeps a double and gives its invariant-culture string, "1.5".
        /// </summary>
        public override string Value
        {
            get { return _text; }
        }

        public override bool AsBool
        {
            get { return AsDouble != 0.0; }
        }

        internal override JsonNode ToNode()
        {
            return JsonNode.Parse(_text);
        }
    }

    public class JSONBool : JSONNode
    {
        private readonly bool _data;

        public JSONBool(bool aData)
        {
            _data = aData;
        }

        public override string Value
        {
            get { return _data ? "true" : "false"; }
        }

        public override bool AsBool
        {
            get { return _data; }
        }

        internal override JsonNode ToNode()
        {
            return JsonValue.Create(_data);
        }
    }

    public class JSONNull : JSONNode
    {
        public override string Value
        {
            get { return "null"; }
        }

        public override bool AsBool
        {
            get { return false; }
        }

        internal override bool IsNull
        {
            get { return true; }
        }
    }

    // What a missing key or index gives: equal to null, reads as empty.
    internal class JSONLazyCreator : JSONNode
    {
        internal override bool IsNull
        {
            get { return true; }
        }

        public override string ToString()
        {
            return "";
        }
    }
}
