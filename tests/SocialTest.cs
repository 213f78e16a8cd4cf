/*
 * Covers login, friend requests and server-backed purchases against a local game server. xUnit
 * builds a new instance for each test, so the constructor runs before every test: it points
 * GAME_SERVER_URL at Port, starts the server and closes the daily bonus. Dispose stops the server
 * and clears the variable before the base cleanup. Connect returns the output of the click and of
 * a short wait, which is where the log lines of the login and of the first server calls appear.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Facebook, friends' help and the game server; each test runs its own server stand-in.
/// </summary>
public class SocialTest : GameTest, IDisposable
{
	const int Port = 18647;

	public SocialTest()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + Port + "/");
		GameServerStandIn.Start(Port);
		Do("click DailyBonus/buttonClose");
	}

	/// <summary>
	/// The server is stopped and the variable cleared before Dispose() runs the remaining cleanup.
	/// </summary>
	void IDisposable.Dispose()
	{
		GameServerStandIn.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		Dispose();
	}

	string Connect()
	{
		Do("click Welcome/btnFBVerical");
		// The 0.1 s wait lets the login callbacks and the server replies run, so their output is
		// returned.
		return Do("wait 0.1");
	}

	[Fact]
	public void ConnectLoadsFriendsAndLogoutForgetsThem()
	{
		string screen = Connect();
		Assert.True(FB.IsLoggedIn);
		Assert.Contains("Flurry: FBConnect_Success level=1", screen);
		Assert.Contains("Game server: sync_coin 100001 -> 200", screen);
		Assert.True(Main.user.isLoggedOn);
		Assert.Equal(new[] { "Anna", "Boris", "Chen", "Dora" }, FacebookInterface.Instance.friends.Select(f => f.FirstName));
		Assert.DoesNotContain("[Welcome/", screen);
		Assert.Contains("[LevelStart/", screen);
		Do("click StatusBar/settings/buttonSettings");
		Do("click StatusBar/settings/settingsOn/buttonFacebook");
		screen = Do("click FacebookLogout/buttonLogout");
		Assert.Contains("Facebook: logout", screen);
		Assert.False(FB.IsLoggedIn || Main.user.isLoggedOn);
		Assert.Empty(FacebookInterface.Instance.friends);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void AskForHelpSendsToTheCheckedFriendsFound()
	{
		Connect();
		Do("click StatusBar/livesBlock");
		string screen = Do("click GetMoreLives/buttonAsk");
		// Splitting on the row field path yields one more piece than there are rows, so this
		// counts 4 listed friends.
		Assert.Equal(4, screen.Split("/friendItem/tf_firstName").Length - 1);
		screen = Do("type AskForHelp/tf_search an") + Do("wait 0.1");
		Assert.Contains("\"Anna\"", screen);
		Assert.Contains("\"Dora\"", screen);
		Assert.DoesNotContain("\"Boris\"", screen);
		// All rows start ticked, so the first Check All clears them and disables Send, and the
		// second ticks every row the filter left.
		Assert.Contains("[AskForHelp/buttonSend] (disabled)", Do("click AskForHelp/buttonCheckAll"));
		Assert.DoesNotContain("[AskForHelp/buttonSend] (disabled)", Do("click AskForHelp/buttonCheckAll"));
		screen = Do("click AskForHelp/buttonSend") + Do("wait 0.1");
		Assert.Contains("Game server: send_notified 100001 -> 200", screen);
		// Only the two rows left by the search get the request.
		Assert.Contains("Facebook: request 1 to 100002,100005: ", screen);
		Assert.Contains("Flurry: Ask_life count=2 level=1", screen);
		foreach (string friend in new[] { "100002", "100005" })
			Assert.Equal("{\"sid\":\"100001\",\"item\":9,\"type\":2}", Message(friend));
		// A player that never got a message has no record on the server.
		Assert.Null(GameServerStandIn.Player("100003"));
		Assert.Empty(PlayerLoop.exceptions);
	}

	/// <summary>
	/// Rebuilds the one message stored for player as JSON with a fixed key order; Single fails the
	/// test unless there is exactly one.
	/// </summary>
	static string Message(string player)
	{
		var m = GameServerStandIn.Player(player)["messages"].Single();
		return "{\"sid\":\"" + m["sid"] + "\",\"item\":" + m["item"] + ",\"type\":" + m["type"] + "}";
	}

	[Fact]
	public void AskFriendsNotConnectConnectsThenAsksOrEndsTheLevel()
	{
		Do("click Welcome/btnPlayVerical");
		Do("click StatusBar/livesBlock");
		Do("click GetMoreLives/buttonAsk");
		Assert.Contains("Facebook: login as 100001", Do("click AskFriendsNotConnect/buttonConnect"));
		string screen = Do("wait 0.1");
		Assert.DoesNotContain("[AskFriendsNotConnect/", screen);
		Assert.Contains("AskForHelp/tf_title = \"Ask for lives\"", screen);
		Do("click AskForHelp/buttonClose");
		// After InitInfo(-1), the prompt's close button ends the level and LevelCompleted shows.
		AskFriendsNotConnect.Instance.InitInfo(-1);
		screen = Do("click AskFriendsNotConnect/buttonClose");
		Assert.DoesNotContain("[AskFriendsNotConnect/", screen);
		Assert.Contains("[LevelCompleted/", screen);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void ServerSyncsCoinsSavesBalancesAndSellsTheEpisode()
	{
		// Five won levels bring up the episode unlock prompt right after connecting.
		Main.user.levelsHistory.AddRange(new long[] { 1, 1, 1, 1, 1 });
		Assert.Contains("[UnlockMoreLevelsAskFriends/buttonBuyIdle]", Connect());
		Assert.Equal(2123456789, (int)GameServerStandIn.Player("100001")["coins"]);
		string screen = Do("click UnlockMoreLevelsAskFriends/buttonBuyIdle") + Do("wait 0.1");
		Assert.Contains("Game server: buy_items 100001 -> 200", screen);
		Assert.Equal(new[] { 10 }, GameServerStandIn.Player("100001")["purchases"].Select(p => (int)p));
		Assert.Equal(new[] { 2 }, Main.user.unlockedEpisodes);
		Do("click StatusBar/coinsBlock");
		screen = Do("click Bank/VideoButton") + Do("wait 0.1");
		Assert.Contains("Game server: save_balance 100001 -> 200", screen);
		// The balance drops by 100 after the episode purchase and rises by 1 after the video:
		// 2123456789 - 100 + 1 = 2123456690.
		Assert.Equal(2123456789 - 100 + 1, (int)GameServerStandIn.Player("100001")["coins"]);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void ALoggedInPlayersShopPackIsPaidOnTheServer()
	{
		Connect();
		Do("click StatusBar/buttonShop");
		string screen = Do("click Shop/popupBG/item3/buttonBuy") + Do("wait 0.1");
		Assert.Contains("Game server: save_balance 100001 -> 200", screen);
		Assert.Equal(2123456789 - 450, (int)GameServerStandIn.Player("100001")["coins"]);
		Assert.Equal(new[] { 0, 5, 0, 5, 0, 0, 5 }, Main.user.boostersData.Take(7));
		Assert.Contains("BoosterBought/tf_hint = \"5 lollipops, 5 bombs and 5 special pieces\"", screen);
		Do("click BoosterBought/buttonContinue");
		// With the server stopped, the buy click must leave the button enabled, the bombs at 5 and
		// no failure handler pending.
		GameServerStandIn.Stop();
		Assert.Contains("[Shop/popupBG/item3/buttonBuy]\n", Do("click Shop/popupBG/item3/buttonBuy"));
		Assert.Equal(5, BoosterBomb.instance.count);
		Assert.Null(Http.OnFail);
	}

	[Fact]
	public void CancelledConnectAtALevelEndLeavesThePromptUsable()
	{
		Do("click Welcome/btnPlayVerical");
		AskFriendsNotConnect.Instance.InitInfo(-1);
		// A cancelled login leaves both prompt buttons enabled and makes no server call.
		FB.CancelLogin = true;
		Do("click AskFriendsNotConnect/buttonConnect");
		string screen = Do("wait 0.1");
		Assert.Contains("[AskFriendsNotConnect/buttonConnect]\n", screen);
		Assert.Contains("[AskFriendsNotConnect/buttonClose]\n", screen);
		Assert.DoesNotContain("Game server:", screen);
		Assert.False(FB.IsLoggedIn || Main.user.isLoggedOn);
		FB.CancelLogin = false;
		Do("click AskFriendsNotConnect/buttonConnect");
		screen = Do("wait 0.1");
		Assert.True(Main.user.isLoggedOn);
		Assert.DoesNotContain("[AskFriendsNotConnect/", screen);
		Assert.Contains("[LevelCompleted/", screen);
		Assert.DoesNotContain("[AskForHelp/", screen);
	}

	[Fact]
	public void AskGoesOnlyToTheTickedRows()
	{
		Connect();
		Do("click StatusBar/livesBlock");
		Do("click GetMoreLives/buttonAsk");
		// Unticks the first row, so the request goes only to the other three.
		Do("click AskForHelp/itemsContainer/friendItem/togglePlusIdle");
		string screen = Do("click AskForHelp/buttonSend") + Do("wait 0.1");
		Assert.Contains("Facebook: request 1 to 100003,100004,100005: ", screen);
		Assert.Null(GameServerStandIn.Player("100002"));
		// Sending clears every tick and disables Send until a row is ticked again.
		Assert.Contains("[AskForHelp/buttonSend] (disabled)", screen);
		Assert.Equal(0, AskForHelp.Instance.nChecked);
		Assert.Contains("[AskForHelp/buttonSend]\n", Do("click AskForHelp/itemsContainer/friendItem/toggleTickIdle"));
	}

	[Fact]
	public void RefusedOrUnreachableServerReenablesTheBuyButton()
	{
		Main.user.levelsHistory.AddRange(new long[] { 1, 1, 1, 1, 1 });
		Connect();
		// Takes 2123456700 off the server balance, leaving 89 coins, so buy_items is refused with
		// 409.
		new System.Net.Http.HttpClient().GetStringAsync("http://127.0.0.1:" + Port + "/save_balance?id=100001&coins=-2123456700").Wait();
		string screen = Do("click UnlockMoreLevelsAskFriends/buttonBuyIdle") + Do("wait 0.1");
		Assert.Contains("Game server: buy_items 100001 -> 409 not enough coins", screen);
		Assert.Contains("[UnlockMoreLevelsAskFriends/buttonBuyIdle]\n", screen);
		Assert.Empty(Main.user.unlockedEpisodes);
		GameServerStandIn.Stop();
		// The click disables the button; only Http.OnFail enables it again (the local coins suffice).
		screen = Do("click UnlockMoreLevelsAskFriends/buttonBuyIdle");
		Assert.DoesNotContain("Game server:", screen);
		Assert.Contains("[UnlockMoreLevelsAskFriends/buttonBuyIdle]\n", screen);
		Assert.Empty(Main.user.unlockedEpisodes);
		Assert.Null(Http.OnFail);
	}
}
