// Stand-in for the SimpleJSON library, handing the parsing and writing to System.Text.Json.
using System;
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public static class JSON
	{
		// Blank text gives null; malformed text throws System.Text.Json's JsonException.
		public static JSONNode Parse(string aJSON)
		{
			if (string.IsNullOrWhiteSpace(aJSON))
				return null;
			return new JSONNode(JsonNode.Parse(aJSON));
		}
	}

	// One JSON value. A missing key, an index out of range and JSON null are all a node
	// without a value: it compares equal to null, reads as "" / 0 and converts to a null string.
	public class JSONNode
	{
		private static readonly JsonSerializerOptions writeOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		private readonly JsonNode node;

		internal JSONNode(JsonNode node)
		{
			this.node = node;
		}

		public JSONNode this[string aKey]
		{
			get
			{
				if (node is JsonObject obj && obj.TryGetPropertyValue(aKey, out JsonNode child))
					return new JSONNode(child);
				return new JSONNode(null);
			}
			set
			{
				// Only an object takes members; elsewhere the write is dropped, as in SimpleJSON.
				if (node is JsonObject obj)
					obj[aKey] = Detached(value);
			}
		}

		// An array's element, or an object's member in the order it was read.
		public JSONNode this[int aIndex]
		{
			get
			{
				if (aIndex < 0 || aIndex >= Count)
					return new JSONNode(null);
				if (node is JsonArray array)
					return new JSONNode(array[aIndex]);
				return new JSONNode(((JsonObject)node).GetAt(aIndex).Value);
			}
		}

		public int Count
		{
			get
			{
				if (node is JsonArray array)
					return array.Count;
				if (node is JsonObject obj)
					return obj.Count;
				return 0;
			}
		}

		public bool HasKey(string aKey)
		{
			return node is JsonObject obj && obj.ContainsKey(aKey);
		}

		// As SimpleJSON: the text read as a number, 0 when it is not one.
		public int AsInt
		{
			get { return (int)AsDouble; }
		}

		public float AsFloat
		{
			get { return (float)AsDouble; }
		}

		private double AsDouble
		{
			get
			{
				double v;
				if (double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
					return v;
				return 0.0;
			}
		}

		// The value as text: a string as it is, a number or bool as written; "" for objects,
		// arrays and nodes without a value.
		private string Text
		{
			get
			{
				if (node is JsonValue value)
				{
					if (value.GetValueKind() == JsonValueKind.String)
						return value.GetValue<string>();
					return value.ToJsonString(writeOptions);
				}
				return "";
			}
		}

		// JSON text, compact.
		public override string ToString()
		{
			if (node == null)
				return "";
			return node.ToJsonString(writeOptions);
		}

		private static JsonNode Detached(JSONNode value)
		{
			if (value is null || value.node == null)
				return null;
			if (value.node.Parent != null)
				return value.node.DeepClone();
			return value.node;
		}

		private static bool IsNull(object o)
		{
			return o is null || (o is JSONNode n && n.node == null);
		}

		public static implicit operator JSONNode(string s)
		{
			return new JSONNode(s == null ? null : JsonValue.Create(s));
		}

		public static implicit operator string(JSONNode d)
		{
			return IsNull(d) ? null : d.Text;
		}

		public static implicit operator JSONNode(int n)
		{
			return new JSONNode(JsonValue.Create(n));
		}

		public static implicit operator int(JSONNode d)
		{
			return IsNull(d) ? 0 : d.AsInt;
		}

		// Nodes without a value equal null; two nodes are equal when they are the same value;
		// a node equals a plain value (json["required"] == 1) when its text reads the same.
		public static bool operator ==(JSONNode a, object b)
		{
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull)
				return aNull && bNull;
			if (b is JSONNode other)
				return ReferenceEquals(a.node, other.node);
			return a.Text == Convert.ToString(b, CultureInfo.InvariantCulture);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return node == null ? 0 : node.GetHashCode();
		}
	}
}
