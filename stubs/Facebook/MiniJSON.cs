// Part of the Facebook stand-in, used by FB.cs alone (the game does not call it): JSON text to and from nested Dictionary<string, object> /
// List<object> values (longs, doubles, strings, bools), as the SDK's results hold them.
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Facebook.MiniJSON
{
    internal static class Json
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static object Deserialize(string json)
        {
            using (var doc = JsonDocument.Parse(json)) return Convert(doc.RootElement);
        }

        static object Convert(JsonElement e) => e.ValueKind switch
        {
            JsonValueKind.Object => e.EnumerateObject().ToDictionary(p => p.Name, p => Convert(p.Value)),
            JsonValueKind.Array => e.EnumerateArray().Select(Convert).ToList(),
            JsonValueKind.String => e.GetString(),
            JsonValueKind.Number => e.TryGetInt64(out long l) ? l : (object)e.GetDouble(),
            JsonValueKind.True => true,
            JsonValueKind.False => false,
            _ => null,
        };

        public static string Serialize(object obj) => JsonSerializer.Serialize(obj, options);
    }
}
