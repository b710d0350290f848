// Stand-in for the MiniJSON plug-in: JSON to and from Hashtable/ArrayList, parsed by System.Text.Json.
using System;
using System.Collections;
using System.Globalization;
using System.Text;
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
        var sb = new StringBuilder();
        Write(sb, value);
        return sb.ToString();
    }

    static void Write(StringBuilder sb, object v)
    {
        if (v == null) sb.Append("null");
        else if (v is string || v is char || v is Enum) Text(sb, v.ToString());
        else if (v is bool b) sb.Append(b ? "true" : "false");
        else if (v is IDictionary d)
        {
            sb.Append('{');
            bool first = true;
            foreach (DictionaryEntry e in d)
            {
                if (!first) sb.Append(',');
                first = false;
                Text(sb, e.Key.ToString());
                sb.Append(':');
                Write(sb, e.Value);
            }
            sb.Append('}');
        }
        else if (v is IEnumerable list)
        {
            sb.Append('[');
            bool first = true;
            foreach (object item in list)
            {
                if (!first) sb.Append(',');
                first = false;
                Write(sb, item);
            }
            sb.Append(']');
        }
        else if (v is IConvertible c && c.GetTypeCode() >= TypeCode.SByte && c.GetTypeCode() <= TypeCode.Decimal)
            sb.Append(double.IsFinite(c.ToDouble(null)) ? ((IFormattable)v).ToString(null, CultureInfo.InvariantCulture) : "null");
        else Text(sb, v.ToString());
    }

    static void Text(StringBuilder sb, string s)
    {
        sb.Append('"');
        foreach (char ch in s)
        {
            switch (ch)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                default:
                    if (ch < ' ') sb.Append("\\u").Append(((int)ch).ToString("x4"));
                    else sb.Append(ch);
                    break;
            }
        }
        sb.Append('"');
    }
}
