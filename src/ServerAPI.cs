/*
 * The game server's calls. Each goes to GAME_SERVER_URL (default http://127.0.0.1:8089/) plus the
 * call's name, with the logged-in player's id and the call's values in the query. The server
 * answers the player's state (coins, purchases, requests, messages), which goes to the callback;
 * a failed call raises Http.OnFail instead.
 */
using System;

public class ServerAPI
{
	static string url
	{
		get { return Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8089/"; }
	}

	/// <summary>
	/// Reads the server's coins; a player the server does not know yet starts with the device's.
	/// </summary>
	public static void SyncCoin(Action<JSONObject> callback)
	{
		Send(callback, "sync_coin", "coins", Main.user.coins);
	}

	/// <summary>
	/// Adds coins (bought or rewarded) to the server's balance; a negative count takes them (a shop
	/// pack's price).
	/// </summary>
	public static void SaveBalance(Action<JSONObject> callback, int coins)
	{
		Send(callback, "save_balance", "coins", coins);
	}

	/// <summary>
	/// Buys a shop item for its price; the server refuses when its balance is short.
	/// </summary>
	public static void BuyItems(Action<JSONObject> callback, int item)
	{
		Send(callback, "buy_items", "item", item, "cost", ShopGoods.GetItemPrice(item));
	}

	/// <summary>
	/// Puts a message (type: 2 asks, 1 gives; item: what) into each friend's inbox; to = "id,id".
	/// </summary>
	public static void SendNotified(Action<JSONObject> callback, string to, int type, int item, string text, int value, string data)
	{
		Send(callback, "send_notified", "to", to, "type", type, "item", item, "text", text, "value", value, "data", data);
	}

	public static void DeleteMessage(Action<JSONObject> callback, int id)
	{
		Send(callback, "delete_message", "message", id);
	}

	static void Send(Action<JSONObject> callback, string call, params object[] values)
	{
		string query = url + call + "?id=" + Uri.EscapeDataString(Main.user.lastLoginId);
		for (int i = 0; i < values.Length; i += 2)
			query += "&" + values[i] + "=" + Uri.EscapeDataString(values[i + 1].ToString());
		Http.Get(query, callback);
	}
}
