// Stand-in for SimpleJSON's JSONNode and JSONArray: parses for real through System.Text.Json and reads like SimpleJSON (missing keys read as empty).
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
    public abstract class JSONNode
    {
        private static readonly JsonReaderOptions ReaderOptions = new JsonReaderOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };

        private readonly string m_Json;

        internal JSONNode(string json)
        {
            m_Json = json;
        }

        /// <summary>
        /// These indexers are read-only, unlike SimpleJSON, where assigning through them writes
        /// into the node; for the same reason, an array read from a missing key is never stored
        /// under that key.
        /// </summary>
        public virtual JSONNode this[string aKey] => new JSONLazyCreator();

        public virtual JSONNode this[int aIndex] => new JSONLazyCreator();

        public virtual string Value => string.Empty;

        public virtual int Count => 0;

        public virtual IEnumerable<JSONNode> Children
        {
            get { yield break; }
        }

        public int AsInt => (int)AsNumber;

        public virtual bool AsBool
        {
            get
            {
                string value = Value;
                if (bool.TryParse(value, out bool result)) return result;
                return !string.IsNullOrEmpty(value);
            }
        }

        public virtual JSONArray AsArray => null;

        internal virtual double AsNumber =>
            double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double result) ? result : 0.0;

        /// <summary>
        /// Gives the value's text as it stood in the parsed input, spacing included, while
        /// SimpleJSON writes the node out anew in its own compact form.
        /// </summary>
        public override string ToString() => m_Json;

        /// <summary>Reads the first JSON value of the text and ignores what follows it, as SimpleJSON does; text that is not JSON reads as a string node.</summary>
        public static JSONNode Parse(string aJSON)
        {
            string text = aJSON ?? string.Empty;
            try
            {
                var reader = new Utf8JsonReader(Encoding.UTF8.GetBytes(text), ReaderOptions);
                using (JsonDocument document = JsonDocument.ParseValue(ref reader))
                {
                    return FromElement(document.RootElement);
                }
            }
            catch (JsonException)
            {
                string trimmed = text.Trim();
                return new JSONString(JsonSerializer.Serialize(trimmed), trimmed);
            }
        }

        private static JSONNode FromElement(JsonElement element)
        {
            string json = element.GetRawText();
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var members = new List<KeyValuePair<string, JSONNode>>();
                    foreach (JsonProperty property in element.EnumerateObject())
                        members.Add(new KeyValuePair<string, JSONNode>(property.Name, FromElement(property.Value)));
                    return new JSONObject(json, members);
                case JsonValueKind.Array:
                    var items = new List<JSONNode>();
                    foreach (JsonElement item in element.EnumerateArray()) items.Add(FromElement(item));
                    return new JSONArray(json, items);
                case JsonValueKind.String:
                    return new JSONString(json, element.GetString());
                case JsonValueKind.Number:
                    return new JSONNumber(json, element.GetDouble());
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return new JSONBool(json, element.GetBoolean());
                default:
                    return new JSONNull(json);
            }
        }
    }

    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> m_List;

        internal JSONArray(string json, List<JSONNode> items) : base(json)
        {
            m_List = items;
        }

        public override JSONNode this[int aIndex] =>
            aIndex >= 0 && aIndex < m_List.Count ? m_List[aIndex] : base[aIndex];

        public override int Count => m_List.Count;

        public override IEnumerable<JSONNode> Children => m_List;

        public override JSONArray AsArray => this;
    }

    internal sealed class JSONObject : JSONNode
    {
        private readonly List<KeyValuePair<string, JSONNode>> m_Members;
        private readonly Dictionary<string, JSONNode> m_Lookup = new Dictionary<string, JSONNode>();

        internal JSONObject(string json, List<KeyValuePair<string, JSONNode>> members) : base(json)
        {
            m_Members = members;
            // With a duplicate key, the key reads as its last value, but Count, Children and the
            // integer index still hold every copy; SimpleJSON keeps one entry per key.
            foreach (var member in members) m_Lookup[member.Key] = member.Value;
        }

        public override JSONNode this[string aKey] =>
            aKey != null && m_Lookup.TryGetValue(aKey, out JSONNode node) ? node : base[aKey];

        public override JSONNode this[int aIndex] =>
            aIndex >= 0 && aIndex < m_Members.Count ? m_Members[aIndex].Value : base[aIndex];

        public override int Count => m_Members.Count;

        public override IEnumerable<JSONNode> Children
        {
            get { foreach (var member in m_Members) yield return member.Value; }
        }
    }

    /// <summary>What a missing key or index reads as: empty, zero, false, and an empty array.</summary>
    internal sealed class JSONLazyCreator : JSONNode
    {
        internal JSONLazyCreator() : base(string.Empty)
        {
        }

        public override JSONArray AsArray => new JSONArray(string.Empty, new List<JSONNode>());
    }

    internal sealed class JSONString : JSONNode
    {
        private readonly string m_Data;

        internal JSONString(string json, string data) : base(json)
        {
            m_Data = data;
        }

        public override string Value => m_Data;
    }

    internal sealed class JSONNumber : JSONNode
    {
        private readonly double m_Data;

        internal JSONNumber(string json, double data) : base(json)
        {
            m_Data = data;
        }

        public override string Value => m_Data.ToString(CultureInfo.InvariantCulture);

        public override bool AsBool => m_Data != 0.0;

        internal override double AsNumber => m_Data;
    }

    internal sealed class JSONBool : JSONNode
    {
        private readonly bool m_Data;

        internal JSONBool(string json, bool data) : base(json)
        {
            m_Data = data;
        }

        public override string Value => m_Data ? "true" : "false";

        public override bool AsBool => m_Data;

        internal override double AsNumber => m_Data ? 1.0 : 0.0;
    }

    internal sealed class JSONNull : JSONNode
    {
        internal JSONNull(string json) : base(json)
        {
        }

        public override string Value => "null";

        public override bool AsBool => false;
    }
}
