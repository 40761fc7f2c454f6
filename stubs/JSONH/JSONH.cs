// Stand-in for the JSONH codec (JSON homogeneous collections): a small replacement that really unpacks, on
// System.Text.Json. A packed list holds the key count, the keys, then the values row after row:
// [2,"a","b",1,2,3,4] is [{"a":1,"b":2},{"a":3,"b":4}]. unpack hands back plain JSON text.
using System;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

public static class JSONH
{
	static readonly JsonSerializerOptions write = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	// The text is an object whose array members are packed lists (a reply of several tables).
	public static string unpack(string packed) { return unpack(packed, true); }

	// inObject: true when the text is an object of packed lists, false when it is one packed list.
	public static string unpack(string packed, bool inObject)
	{
		JsonNode root = JsonNode.Parse(packed);
		if (inObject)
		{
			var obj = root as JsonObject ?? throw new FormatException("JSONH: not an object");
			foreach (var member in obj.ToList())
				if (member.Value is JsonArray list) obj[member.Key] = Unpack(list);
			return obj.ToJsonString(write);
		}
		return Unpack(root as JsonArray ?? throw new FormatException("JSONH: not an array")).ToJsonString(write);
	}

	static JsonArray Unpack(JsonArray list)
	{
		var rows = new JsonArray();
		int keys = list.Count == 0 ? 0 : list[0].GetValue<int>();
		if (keys == 0 && list.Count <= 1) return rows;
		if (keys <= 0 || list.Count < 1 + keys || (list.Count - 1 - keys) % keys != 0) throw new FormatException("JSONH: bad packed list");
		for (int i = 1 + keys; i < list.Count; i += keys)
		{
			var row = new JsonObject();
			for (int k = 0; k < keys; k++) row[list[1 + k].GetValue<string>()] = list[i + k]?.DeepClone();
			rows.Add(row);
		}
		return rows;
	}
}
