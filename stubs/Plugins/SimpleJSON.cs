// Stand-in for SimpleJSON: the nodes the game reads its ad lists with, on System.Text.Json.
using System.Collections;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public class JSONNode
	{
		internal JsonNode Node;

		public JSONNode this[string key]
		{
			get { return new JSONNode { Node = Node is JsonObject o ? o[key] : null }; }
		}

		/// <summary>
		/// A non-array gives a JSONArray on a null node here, where SimpleJSON gives null.
		/// </summary>
		public JSONArray AsArray { get { return new JSONArray { Node = Node as JsonArray }; } }

		public static implicit operator string(JSONNode d)
		{
			if (d == null || d.Node == null) return null;
			return d.Node is JsonValue v && v.TryGetValue(out string s) ? s : d.Node.ToJsonString();
		}

		public override string ToString() { return Node == null ? "null" : Node.ToJsonString(); }
	}

	public class JSONArray : JSONNode, IEnumerable
	{
		public JSONArray() { Node = new JsonArray(); }

		public void Add(JSONNode item) { ((JsonArray)Node).Add(item.Node); }

		public IEnumerator GetEnumerator()
		{
			foreach (var item in (JsonArray)Node) yield return new JSONNode { Node = item };
		}
	}

	public static class JSON
	{
		public static JSONNode Parse(string text) { return new JSONNode { Node = JsonNode.Parse(text) }; }
	}
}
