// Stand-in for Boomlagoon.JSON: JSONObject, handing on to System.Text.Json, written from the calls in src/.
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public class JSONObject
    {
        JsonElement root;

        // null when the text is not a JSON object.
        public static JSONObject Parse(string text)
        {
            if (text == null) return null;
            try
            {
                using (var doc = JsonDocument.Parse(text))
                    return doc.RootElement.ValueKind == JsonValueKind.Object ? new JSONObject { root = doc.RootElement.Clone() } : null;
            }
            catch (JsonException) { return null; }
        }

        // The value under key as text (null when missing).
        public string GetString(string key)
        {
            if (root.ValueKind != JsonValueKind.Object || !root.TryGetProperty(key, out var v)) return null;
            return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ToString();
        }
    }
}
