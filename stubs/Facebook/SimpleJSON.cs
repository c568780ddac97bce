// Stand-in for SimpleJSON, over System.Text.Json: JSON.Parse, JSONNode (indexers, Value, AsArray, conversion to
// string, ToString) and JSONArray (Count, indexer). A missing key or index gives an empty node.
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public class JSONNode
	{
		internal readonly JsonNode mNode;
		internal JSONNode(JsonNode node) { mNode = node; }

		public JSONNode this[string key] { get { return new JSONNode(mNode is JsonObject o && o.TryGetPropertyValue(key, out JsonNode v) ? v : null); } }
		public JSONNode this[int index] { get { return new JSONNode(mNode is JsonArray a && index >= 0 && index < a.Count ? a[index] : null); } }

		public string Value { get { return mNode is JsonValue v ? (v.TryGetValue(out string s) ? s : v.ToJsonString()) : ""; } }
		public JSONArray AsArray { get { return new JSONArray(mNode as JsonArray ?? new JsonArray()); } }

		public static explicit operator string(JSONNode node) { return node == null ? null : node.Value; }
		public override string ToString() { return mNode == null ? "null" : mNode.ToJsonString(); }
	}

	public class JSONArray : JSONNode
	{
		internal JSONArray(JsonArray array) : base(array) { }
		public int Count { get { return ((JsonArray)mNode).Count; } }
	}

	public static class JSON
	{
		public static JSONNode Parse(string json) { return new JSONNode(JsonNode.Parse(json)); }
	}
}
