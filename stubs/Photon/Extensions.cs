// Stand-in for Photon PUN's Extensions: only ToStringFull, which prints a table's keys and values (the game logs
// a request with it).
using System.Collections;
using System.Collections.Generic;

public static class Extensions
{
	public static string ToStringFull(this IDictionary origin)
	{
		if (origin == null) return "null";
		var parts = new List<string>();
		foreach (DictionaryEntry e in origin) parts.Add("(" + e.Key.GetType().Name + ")" + e.Key + "=(" + (e.Value == null ? "null" : e.Value.GetType().Name) + ")" + e.Value);
		return "{" + string.Join(", ", parts) + "}";
	}
}
