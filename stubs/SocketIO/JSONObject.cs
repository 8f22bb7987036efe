// Replacement for the engine socket.io package's JSONObject, over System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type;
    public string str;
    public float n;
    public bool b;
    public List<string> keys = new List<string>();
    public List<JSONObject> list = new List<JSONObject>();

    public JSONObject(Type t) { type = t; }

    public JSONObject(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT;
                foreach (JsonProperty p in e.EnumerateObject()) { keys.Add(p.Name); list.Add(new JSONObject(p.Value)); }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                list.AddRange(e.EnumerateArray().Select(i => new JSONObject(i)));
                break;
            case JsonValueKind.String: type = Type.STRING; str = e.GetString(); break;
            case JsonValueKind.Number: type = Type.NUMBER; n = (float)e.GetDouble(); break;
            case JsonValueKind.True: case JsonValueKind.False: type = Type.BOOL; b = e.GetBoolean(); break;
        }
    }

    /// <summary>The field's value, or null when the field is missing.</summary>
    public JSONObject this[string key]
    {
        get { int at = keys.IndexOf(key); return at < 0 ? null : list[at]; }
    }

    public bool HasField(string key) { return keys.Contains(key); }

    public void AddField(string key, string value) { Add(key, new JSONObject(Type.STRING) { str = value }); }
    public void AddField(string key, int value) { Add(key, new JSONObject(Type.NUMBER) { n = value }); }
    public void AddField(string key, float value) { Add(key, new JSONObject(Type.NUMBER) { n = value }); }
    public void AddField(string key, bool value) { Add(key, new JSONObject(Type.BOOL) { b = value }); }

    void Add(string key, JSONObject value)
    {
        type = Type.OBJECT;
        keys.Add(key);
        list.Add(value);
    }

    /// <summary>The JSON text.</summary>
    public override string ToString()
    {
        switch (type)
        {
            case Type.OBJECT: return "{" + string.Join(",", keys.Select((k, i) => JsonSerializer.Serialize(k) + ":" + list[i])) + "}";
            case Type.ARRAY: return "[" + string.Join(",", list) + "]";
            case Type.STRING: return JsonSerializer.Serialize(str);
            case Type.NUMBER: return n.ToString("R", CultureInfo.InvariantCulture);
            case Type.BOOL: return b ? "true" : "false";
            default: return "null";
        }
    }
}
