/*
 * Reads the game server's answers: the player's state (StartGame: coins, and the messages with
 * their count for the status bar), a purchase's answer (BuyItemRespond) and answers that are only
 * logged (LogAnswer).
 */
using System.Collections.Generic;
using UnityEngine;

public class ServerData
{
	public static List<MessageEntity> messages = new List<MessageEntity>();

	public static void LogAnswer(JSONObject json)
	{
		Debug.Log("Server: " + json);
	}

	public static void StartGame(JSONObject json)
	{
		Main.user.coins = (int)json["coins"].n;
		messages.Clear();
		foreach (JSONObject m in json["messages"].list)
		{
			messages.Add(new MessageEntity { id = (int)m["id"].n, sid = m["sid"].str, item = (int)m["item"].n, type = (int)m["type"].n, text = m["text"].str });
		}
		Main.user.messages = messages.Count;
	}

	/// <summary>
	/// True when the server answered the player's state (it refuses a purchase with an error,
	/// which Http turns into OnFail); the state is then taken over.
	/// </summary>
	public static bool BuyItemRespond(JSONObject json)
	{
		if (!json.HasField("coins"))
			return false;
		StartGame(json);
		return true;
	}
}
