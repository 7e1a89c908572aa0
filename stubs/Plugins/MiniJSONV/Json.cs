// Stand-in for MiniJSON (MiniJSONV.Json): not MiniJSON; uses BestHTTP.JSON's parser and writer.
namespace MiniJSONV
{
	public static class Json
	{
		// Objects as Dictionary<string, object>, arrays as List<object>, whole numbers as long, others as double; null when not JSON.
		public static object Deserialize(string json) { return BestHTTP.JSON.Json.Parse(json, true); }

		public static string Serialize(object obj) { return BestHTTP.JSON.Json.Encode(obj); }
	}
}
