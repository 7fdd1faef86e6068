// Stand-in for the SimpleJSON library: parse and build JSON, handing the work on to System.Text.Json.Nodes.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            return new JSONNode(JsonNode.Parse(aJSON));
        }
    }

    public class JSONNode
    {
        // SimpleJSON writes the text as it is; the default encoder would escape '+', '<' and non-ASCII.
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        internal JsonNode node;

        internal JSONNode(JsonNode node)
        {
            this.node = node;
        }

        public KeyEnumerator Keys
        {
            get { return new KeyEnumerator(node as JsonObject); }
        }

        public JSONNode GetValueOrDefault(string aKey, JSONNode aDefault)
        {
            JsonObject obj = node as JsonObject;
            if (obj == null || !obj.ContainsKey(aKey))
            {
                return aDefault;
            }
            return new JSONNode(obj[aKey]);
        }

        // A string value as its raw text, anything else as its JSON text.
        private string Text
        {
            get
            {
                if (node == null)
                {
                    return "null";
                }
                if (node is JsonValue value && value.GetValueKind() == JsonValueKind.String)
                {
                    return value.GetValue<string>();
                }
                return node.ToJsonString(Options);
            }
        }

        public override string ToString()
        {
            return node == null ? "null" : node.ToJsonString(Options);
        }

        public static implicit operator JSONNode(int n)
        {
            return new JSONNode(JsonValue.Create(n));
        }

        public static implicit operator int(JSONNode d)
        {
            // Throws on a null node or on a non-integer such as 1.5, where SimpleJSON gives 0 for
            // a null node or unparsable text and truncates 1.5 to 1.
            return int.Parse(d.Text, CultureInfo.InvariantCulture);
        }

        public static implicit operator JSONNode(string s)
        {
            return new JSONString(s);
        }

        public static implicit operator string(JSONNode d)
        {
            // An object or array gives its JSON text here, where SimpleJSON gives an empty string.
            return d == null ? null : d.Text;
        }

        public class KeyEnumerator
        {
            private readonly IEnumerator<KeyValuePair<string, JsonNode>> inner;

            internal KeyEnumerator(JsonObject obj)
            {
                inner = obj == null ? null : obj.GetEnumerator();
            }

            public KeyEnumerator GetEnumerator()
            {
                return this;
            }

            public bool MoveNext()
            {
                return inner != null && inner.MoveNext();
            }

            public string Current
            {
                get { return inner.Current.Key; }
            }
        }
    }

    public class JSONObject : JSONNode
    {
        public JSONObject() : base(new JsonObject())
        {
        }

        public void Add(string aKey, JSONNode aItem)
        {
            ((JsonObject)node)[aKey] = aItem.node;
        }
    }

    public class JSONString : JSONNode
    {
        public JSONString(string aData) : base(JsonValue.Create(aData))
        {
        }
    }
}
