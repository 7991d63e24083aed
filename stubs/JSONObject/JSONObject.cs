// Stand-in for the JSONObject library (outside code, not had here; not its code): builds, prints and parses
// JSON objects and arrays with the members the game calls, on System.Text.Json's reader.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    Type type;
    List<string> keys = new List<string>();
    List<JSONObject> list = new List<JSONObject>();
    string str;
    double n;
    bool b;

    public JSONObject(Type t) { type = t; }

    public JSONObject(string text)
    {
        // Text that is not valid JSON makes JsonDocument.Parse throw a JsonException here, whereas
        // the JSONObject library's own parser does not throw on malformed text.
        using (var doc = JsonDocument.Parse(text)) From(doc.RootElement);
    }
    JSONObject(JsonElement e) { From(e); }

    void From(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT;
                foreach (var p in e.EnumerateObject()) { keys.Add(p.Name); list.Add(new JSONObject(p.Value)); }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                foreach (var v in e.EnumerateArray()) list.Add(new JSONObject(v));
                break;
            case JsonValueKind.String: type = Type.STRING; str = e.GetString(); break;
            case JsonValueKind.Number: type = Type.NUMBER; n = e.GetDouble(); break;
            case JsonValueKind.True: case JsonValueKind.False: type = Type.BOOL; b = e.GetBoolean(); break;
            default: type = Type.NULL; break;
        }
    }

    public void AddField(string name, int value) { AddField(name, new JSONObject(Type.NUMBER) { n = value }); }

    /// <summary>A container that gets a named field becomes an object.</summary>
    public void AddField(string name, JSONObject value)
    {
        if (type != Type.OBJECT)
        {
            bool wasArray = type == Type.ARRAY;
            type = Type.OBJECT;
            if (wasArray) for (int i = keys.Count; i < list.Count; i++) keys.Add(i.ToString(CultureInfo.InvariantCulture));
        }
        keys.Add(name);
        list.Add(value ?? new JSONObject(Type.NULL));
    }

    public JSONObject GetField(string name)
    {
        if (type != Type.OBJECT) return null;
        int i = keys.IndexOf(name);
        return i >= 0 ? list[i] : null;
    }

    /// <summary>Writes the field's number into field, if there is one; says whether there was.</summary>
    public bool GetField(ref int field, string name)
    {
        JSONObject f = GetField(name);
        if (f == null || f.type != Type.NUMBER) return false;
        field = (int)f.n;
        return true;
    }

    public static implicit operator bool(JSONObject o) { return o != null; }

    public string Print()
    {
        var sb = new StringBuilder();
        Print(sb);
        return sb.ToString();
    }
    void Print(StringBuilder sb)
    {
        switch (type)
        {
            case Type.OBJECT:
                sb.Append('{');
                for (int i = 0; i < list.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    sb.Append(JsonSerializer.Serialize(keys[i])).Append(':');
                    list[i].Print(sb);
                }
                sb.Append('}');
                break;
            case Type.ARRAY:
                sb.Append('[');
                for (int i = 0; i < list.Count; i++) { if (i > 0) sb.Append(','); list[i].Print(sb); }
                sb.Append(']');
                break;
            case Type.STRING: sb.Append(JsonSerializer.Serialize(str)); break;
            case Type.NUMBER: sb.Append(n.ToString("R", CultureInfo.InvariantCulture)); break;
            case Type.BOOL: sb.Append(b ? "true" : "false"); break;
            default: sb.Append("null"); break;
        }
    }
}
