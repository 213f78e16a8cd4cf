/*
 * Stands in for the JSONObject library: a small JSON tree handing the parsing on to
 * Newtonsoft.Json, with the members the game calls: the array's list, a number's n, a string's
 * str, fields by name (null when missing) and the JSON text.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
	JToken token;
	public List<JSONObject> list = new List<JSONObject>();
	public float n;
	public string str;

	public JSONObject(string json) : this(JToken.Parse(json))
	{
	}

	public JSONObject(string json, int maxDepth, bool storeExcessLevels, bool strict) : this(json)
	{
	}

	JSONObject(JToken token)
	{
		this.token = token;
		if (token is JArray)
			foreach (JToken item in token)
				list.Add(new JSONObject(item));
		if (token.Type == JTokenType.Integer || token.Type == JTokenType.Float)
			n = token.Value<float>();
		if (token.Type == JTokenType.String)
			str = token.Value<string>();
	}

	public bool HasField(string name)
	{
		return token is JObject && token[name] != null;
	}

	public JSONObject this[string name]
	{
		get { return HasField(name) ? new JSONObject(token[name]) : null; }
	}

	public JSONObject this[int index]
	{
		get { return list[index]; }
	}

	public override string ToString()
	{
		return token.ToString(Formatting.None);
	}
}
