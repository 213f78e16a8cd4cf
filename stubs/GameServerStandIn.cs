/*
 * Stands in for the game's server: a small HTTP server on 127.0.0.1 (port GAME_SERVER_PORT,
 * default 8089) keeping each player's coins, purchases, sent requests and messages in memory.
 * Every call names the player (?id=) and answers the player's state as JSON
 * {"coins","purchases","requests","messages":[{"id","sid","item","type","text","value","data"}]};
 * a refused call answers an error status with {"error"}. Calls, with their values:
 *   sync_coin coins      - a player the server does not know yet starts with the device's coins
 *   save_balance coins   - adds coins
 *   buy_items item cost  - takes cost coins for item (409 when short) and records the purchase
 *   send_notified to type item text value data - a message into each friend's inbox (to = a,b)
 *   delete_message message - removes that message from the player's inbox
 * Start/Stop run it in-process; Start forgets every player. Each call is printed as one line.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GameServerStandIn
{
	static HttpListener listener;
	static Dictionary<string, JObject> players = new Dictionary<string, JObject>();
	static int lastMessage;

	public static void Start(int port = 0)
	{
		Stop();
		lock (players)
		{
			players.Clear();
			lastMessage = 0;
		}
		HttpListener server = listener = new HttpListener();
		if (port == 0 && !int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out port))
			port = 8089;
		server.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.Start();
		Task.Run(async () =>
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = await server.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				Answer(context);
			}
		});
	}

	public static void Stop()
	{
		if (listener != null)
			listener.Close();
		listener = null;
	}

	/// <summary>
	/// The player's state as the server answers it, or null for a player it does not know.
	/// </summary>
	public static JObject Player(string id)
	{
		lock (players)
			return players.ContainsKey(id) ? (JObject)players[id].DeepClone() : null;
	}

	static void Answer(HttpListenerContext context)
	{
		NameValueCollection q = context.Request.QueryString;
		string call = context.Request.Url.AbsolutePath.Trim('/'), id = q["id"], error = null, body;
		int status = 200;
		lock (players)
		{
			JObject player = string.IsNullOrEmpty(id) ? null : Get(id, call == "sync_coin" ? Int(q["coins"]) : 0);
			if (player == null)
				status = 400;
			else if (call == "save_balance")
				player["coins"] = (int)player["coins"] + Int(q["coins"]);
			else if (call == "buy_items" && (int)player["coins"] < Int(q["cost"]))
				status = 409;
			else if (call == "buy_items")
			{
				player["coins"] = (int)player["coins"] - Int(q["cost"]);
				((JArray)player["purchases"]).Add(Int(q["item"]));
			}
			else if (call == "send_notified")
				foreach (string to in (q["to"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
				{
					((JArray)Get(to, 0)["messages"]).Add(new JObject { ["id"] = ++lastMessage, ["sid"] = id, ["item"] = Int(q["item"]), ["type"] = Int(q["type"]), ["text"] = q["text"], ["value"] = Int(q["value"]), ["data"] = q["data"] });
					((JArray)player["requests"]).Add(new JObject { ["to"] = to, ["item"] = Int(q["item"]), ["type"] = Int(q["type"]) });
				}
			else if (call == "delete_message")
				player["messages"].FirstOrDefault(m => (int)m["id"] == Int(q["message"]))?.Remove();
			else if (call != "sync_coin")
				status = 404;
			error = status == 400 ? "no player id" : status == 409 ? "not enough coins" : status == 404 ? "unknown call " + call : null;
			body = error == null ? player.ToString(Formatting.None) : new JObject { ["error"] = error }.ToString(Formatting.None);
		}
		Console.WriteLine("Game server: " + call + " " + id + " -> " + status + (error == null ? "" : " " + error));
		byte[] bytes = Encoding.UTF8.GetBytes(body);
		context.Response.StatusCode = status;
		context.Response.ContentType = "application/json";
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	static JObject Get(string id, int coins)
	{
		if (!players.ContainsKey(id))
			players[id] = new JObject { ["coins"] = coins, ["purchases"] = new JArray(), ["requests"] = new JArray(), ["messages"] = new JArray() };
		return players[id];
	}

	static int Int(string value)
	{
		return int.TryParse(value, out int n) ? n : 0;
	}
}
