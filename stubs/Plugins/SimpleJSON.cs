// Stand-in for the SimpleJSON library: JSONNode / JSONArray / JSON.Parse written over Newtonsoft.Json's JToken.
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    /// <summary>
    /// A missing key or a JSON null is a node that equals null, as in SimpleJSON: its Value is "",
    /// its string conversion null, AsInt 0, and indexing it gives another such node.
    /// </summary>
    public class JSONNode
    {
        protected readonly JToken token;

        internal JSONNode(JToken token)
        {
            this.token = token;
        }

        internal static JSONNode Wrap(JToken token)
        {
            JArray array = token as JArray;
            return array != null ? new JSONArray(array) : new JSONNode(token);
        }

        private bool IsNull
        {
            get { return token == null || token.Type == JTokenType.Null; }
        }

        public JSONNode this[string key]
        {
            get
            {
                JToken child;
                JObject obj = token as JObject;
                if (obj != null && obj.TryGetValue(key, out child))
                {
                    return Wrap(child);
                }
                return new JSONNode(null);
            }
        }

        public JSONNode this[int index]
        {
            get
            {
                JContainer container = token as JContainer;
                // An object indexed by position gives a null node here, whereas SimpleJSON's
                // JSONObject returns the value stored at that position.
                if (container is JArray && index >= 0 && index < container.Count)
                {
                    return Wrap(((JArray)container)[index]);
                }
                return new JSONNode(null);
            }
        }

        public int Count
        {
            get
            {
                JContainer container = token as JContainer;
                return container != null ? container.Count : 0;
            }
        }

        public string Value
        {
            get
            {
                if (token == null)
                {
                    return string.Empty;
                }
                switch (token.Type)
                {
                    case JTokenType.Null:
                        return "null";
                    case JTokenType.Boolean:
                        return (bool)token ? "true" : "false";
                    case JTokenType.Object:
                    case JTokenType.Array:
                        return string.Empty;
                    default:
                        return System.Convert.ToString(((JValue)token).Value, CultureInfo.InvariantCulture);
                }
            }
        }

        public int AsInt
        {
            get
            {
                double value;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? (int)value : 0;
            }
        }

        public JSONArray AsArray
        {
            get { return this as JSONArray; }
        }

        public override string ToString()
        {
            return token == null ? string.Empty : token.ToString(Formatting.None);
        }

        public static implicit operator string(JSONNode node)
        {
            return node == null ? null : node.Value;
        }

        public static bool operator ==(JSONNode a, object b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            bool aIsNull = ReferenceEquals(a, null) || a.IsNull;
            JSONNode nodeB = b as JSONNode;
            bool bIsNull = ReferenceEquals(b, null) || (!ReferenceEquals(nodeB, null) && nodeB.IsNull);
            if (aIsNull || bIsNull)
            {
                return aIsNull && bIsNull;
            }
            return a.Equals(b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            JSONNode other = obj as JSONNode;
            // Two nodes are equal here when their JSON content matches, and a node never equals a
            // string; in SimpleJSON a string node also equals a plain string with the same text.
            return !ReferenceEquals(other, null) && JToken.DeepEquals(token, other.token);
        }

        public override int GetHashCode()
        {
            return token == null ? 0 : token.ToString(Formatting.None).GetHashCode();
        }
    }

    public class JSONArray : JSONNode
    {
        internal JSONArray(JArray array) : base(array)
        {
        }
    }

    public static class JSON
    {
        /// <summary>
        /// Text that is not JSON gives a node equal to null instead of an exception.
        /// </summary>
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new JSONNode(null);
            }
            try
            {
                using (JsonTextReader reader = new JsonTextReader(new StringReader(text)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    return JSONNode.Wrap(JToken.ReadFrom(reader));
                }
            }
            catch (JsonException)
            {
                return new JSONNode(null);
            }
        }
    }
}
