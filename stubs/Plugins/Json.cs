// Stand-in for the JSON helpers of the Prime31 plugins (Prime31.Json, MiniJSON; namespace P31RestKit):
// they hand on to System.Text.Json. Objects come back as Dictionary<string, object> (MiniJSON: Hashtable),
// arrays as List<object> (MiniJSON: ArrayList), whole numbers as long, others as double; bad text as null.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace P31RestKit
{
	static class JsonBridge
	{
		public static string Encode(object o) { return JsonSerializer.Serialize(o); }

		public static object Decode(string json, bool hashtables)
		{
			try {
				using (JsonDocument d = JsonDocument.Parse(json)) return Read(d.RootElement, hashtables);
			} catch (JsonException) {
				return null;
			}
		}

		static object Read(JsonElement e, bool h)
		{
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				IDictionary d = h ? new Hashtable() : (IDictionary)new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = Read(p.Value, h);
				return d;
			case JsonValueKind.Array:
				IList l = h ? new ArrayList() : (IList)new List<object>();
				foreach (JsonElement i in e.EnumerateArray()) l.Add(Read(i, h));
				return l;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: long n; return e.TryGetInt64(out n) ? (object)n : e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}
	}
}

namespace Prime31
{
	public static class Json
	{
		public static object decode(string json) { return P31RestKit.JsonBridge.Decode(json, false); }
		public static string jsonEncode(object obj) { return P31RestKit.JsonBridge.Encode(obj); }
	}
}

public static class MiniJSON
{
	public static object jsonDecode(string json) { return P31RestKit.JsonBridge.Decode(json, true); }
	public static string jsonEncode(object json) { return P31RestKit.JsonBridge.Encode(json); }
}
