// Stand-in for the JsonFx.Json reader (JsonFx 1.x): a small replacement that really parses, on System.Text.Json.
// Values come back as the old reader gave them: an object as Dictionary<string, object>, an array of objects as
// Dictionary<string, object>[], any other array as object[], a whole number as int (long when it does not fit),
// any other number as double, true/false as bool, null as null. Empty text reads as null.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace JsonFx.Json
{
	public class JsonReader
	{
		static readonly JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
		readonly string input;

		public JsonReader(string input) { this.input = input; }

		public object Deserialize() { return Deserialize(input); }

		public static object Deserialize(string value)
		{
			if (string.IsNullOrWhiteSpace(value)) return null;
			using (var doc = JsonDocument.Parse(value, options)) return Read(doc.RootElement);
		}

		// Only Dictionary<string, string> is asked for: an object whose values are read as text.
		public static T Deserialize<T>(string value)
		{
			if (string.IsNullOrWhiteSpace(value)) return default(T);
			if (typeof(T) != typeof(Dictionary<string, string>)) throw new NotSupportedException("JsonReader.Deserialize<" + typeof(T).Name + ">");
			var result = new Dictionary<string, string>();
			using (var doc = JsonDocument.Parse(value, options))
				foreach (var p in doc.RootElement.EnumerateObject())
				{
					object v = Read(p.Value);
					result[p.Name] = v == null ? null : v is Dictionary<string, object> || v is Array ? p.Value.GetRawText() : Convert.ToString(v, CultureInfo.InvariantCulture);
				}
			return (T)(object)result;
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var d = new Dictionary<string, object>();
					foreach (var p in e.EnumerateObject()) d[p.Name] = Read(p.Value);
					return d;
				case JsonValueKind.Array:
					var items = new List<object>();
					bool allObjects = true;
					foreach (var x in e.EnumerateArray())
					{
						object v = Read(x);
						allObjects &= v is Dictionary<string, object>;
						items.Add(v);
					}
					if (allObjects && items.Count > 0) return items.ConvertAll(v => (Dictionary<string, object>)v).ToArray();
					return items.ToArray();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					if (e.TryGetInt32(out int i)) return i;
					if (e.TryGetInt64(out long l)) return l;
					return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
