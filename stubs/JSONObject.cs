// Stand-in for the JSONObject class that ships with the Socket.IO client (not its code): a
// JSON value held by Newtonsoft.Json, with the members the game calls.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
    public enum Type { OBJECT, ARRAY }

    JToken token;

    JSONObject(JToken token)
    {
        this.token = token;
    }

    public JSONObject(string json) : this(JToken.Parse(json))
    {
    }

    public JSONObject(Dictionary<string, string> fields) : this(JObject.FromObject(fields))
    {
    }

    public JSONObject(Type type) : this(type == Type.ARRAY ? (JToken)new JArray() : new JObject())
    {
    }

    public List<JSONObject> list
    {
        get { return token is JArray ? token.Select(t => new JSONObject(t)).ToList() : new List<JSONObject>(); }
    }

    public JSONObject this[int index]
    {
        get { return new JSONObject(token[index]); }
    }

    public void Add(JSONObject item)
    {
        ((JArray)token).Add(item.token);
    }

    public string str
    {
        get { return token.Type == JTokenType.String ? (string)token : null; }
    }

    public override string ToString()
    {
        return token.ToString(Formatting.None);
    }
}
