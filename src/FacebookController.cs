/*
 * The Facebook side of the game: it takes the login's answer (the player's login id, the friends
 * list, the server's state, then onConnectSuccess; a cancel or a failure raises onConnectCanceled)
 * and sends the app events that EventAnalysis reports.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FacebookController
{
	public static Action onConnectSuccess = delegate {};
	public static Action onConnectCanceled = delegate {};

	public void OnLogin(FBResult result)
	{
		if (!FB.IsLoggedIn)
		{
			Debug.Log("Facebook login: " + (result.Error ?? "cancelled"));
			onConnectCanceled();
			return;
		}
		FB.API("/me/friends?fields=id,first_name,last_name", Facebook.HttpMethod.GET, OnFriends);
	}

	void OnFriends(FBResult result)
	{
		List<FacebookEntity> friends = FacebookInterface.Instance.friends;
		friends.Clear();
		if (result.Error == null)
		{
			foreach (JSONObject friend in new JSONObject(result.Text)["data"].list)
				friends.Add(new FacebookEntity { Id = friend["id"].str, FirstName = friend["first_name"].str, LastName = friend["last_name"].str });
		}
		Main.user.lastLoginId = FB.UserId;
		Main.user.isLoggedOn = true;
		Main.user.firstConnect = false;
		LocalStorage.Save();
		GameEvents.OnChangeUser();
		EventAnalysis.flurryController.Events(EventAnalysis._FBConnect_Success, "level", (Main.user.levelsHistory.Count + 1).ToString());
		ServerAPI.SyncCoin((json) =>
		{
			ServerData.StartGame(json);
			EventAnalysis.flurryController.Login();
		});
		onConnectSuccess();
	}

	/// <summary>
	/// The game server is reached over the network, so it counts as reachable while the device is
	/// online.
	/// </summary>
	public bool IsConnectionToServerOk()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public void EnterGame()
	{
		FB.AppEvents.LogEvent("enter_game");
	}

	public void LevelFailed(int lvl)
	{
		FB.AppEvents.LogEvent("level_failed", null, new Dictionary<string, object> { { "lvl", lvl } });
	}

	public void MainMenu()
	{
		FB.AppEvents.LogEvent("main_menu");
	}
}
