// Stand-in for the MiniJSON plug-in: JSON to and from Hashtable/ArrayList, read and written by System.Text.Json.
using System;
using System.Collections;
using System.Text.Json;

public static class MiniJSON
{
    // Objects become Hashtable, arrays ArrayList, numbers double; null when the text is not JSON.
    public static object jsonDecode(string json)
    {
        if (json == null) return null;
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(json)) return Read(doc.RootElement);
        }
        catch (JsonException) { return null; }
        catch (FormatException) { return null; }
    }

    static object Read(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                var h = new Hashtable();
                foreach (JsonProperty p in e.EnumerateObject()) h[p.Name] = Read(p.Value);
                return h;
            case JsonValueKind.Array:
                var a = new ArrayList();
                foreach (JsonElement item in e.EnumerateArray()) a.Add(Read(item));
                return a;
            case JsonValueKind.String: return e.GetString();
            case JsonValueKind.Number: return e.GetDouble();
            case JsonValueKind.True: return true;
            case JsonValueKind.False: return false;
            default: return null;
        }
    }

    public static string jsonEncode(object value)
    {
        return JsonSerializer.Serialize(value);
    }
}
