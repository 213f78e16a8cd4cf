/*
 * Walks the remaining dialogs from the map and the status bar and checks their texts, then answers
 * friends' messages through a local game server on port 18342. The second test points
 * GAME_SERVER_URL at that server and seeds three messages over HTTP before connecting. Its finally
 * block stops the server and restores the variable even when an assert fails.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class ScreensTest : GameTest
{
	[Fact]
	public void TheOtherScreensOpenWithTheirTexts()
	{
		// A score of 4321 for level 1 makes level 2 the next level, whose start shows a best of 0,
		// while level 1 on the map shows 4321.
		Main.user.levelsHistory.Add(4321);
		NextStart(output);
		Do("click DailyBonus/buttonClose");
		string screen = Do("click Welcome/btnPlayVerical");
		Assert.Contains("LevelStart/tf_title = \"Level 2\"", screen);
		Assert.Contains("HighScores/tf_score = \"0\"", screen);
		Do("click LevelStart/buttonClose");
		Assert.Contains("HighScores/tf_score = \"4321\"", Do("click Map/level1"));
		Assert.DoesNotContain("HighScores/", Do("click LevelStart/buttonClose"));
		Do("click StatusBar/settings/buttonSettings");
		screen = Do("click StatusBar/settings/settingsOn/buttonHelp");
		Assert.Contains("Help/tf_hint = \"Swap neighbouring pieces to make lines of three or more.\"", screen);
		Do("click Help/buttonClose");
		Assert.Contains("Messages/tf_empty = \"No messages\"", Do("click StatusBar/messagesBlock"));
		Do("click Messages/buttonClose");
		// Offline, the video button shows an alert instead, and the alert's OK returns to
		// GetMoreLives.
		Application.internetReachability = NetworkReachability.NotReachable;
		Do("click StatusBar/livesBlock");
		Assert.Contains("Alert/tf_title = \"No internet connection.\"", Do("click GetMoreLives/buttonAds"));
		Assert.Contains("[GetMoreLives/", Do("click Alert/buttonOk"));
		bool retried = false;
		// The third argument runs when OK is clicked, which retried records.
		Alert.Instance.ShowMessage("Error", "Fail connect to Facebook", () => retried = true);
		Do("click Alert/buttonOk");
		Assert.True(retried);
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public async Task FriendsMessagesAreAnsweredOnceAndLogoutForgetsTheRest()
	{
		string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:18342/");
		GameServerStandIn.Start(18342);
		try
		{
			// Anna asks for a life, Boris sends one, Chen asks for help with a lock.
			foreach (string query in new[] { "id=100002&type=2&item=9", "id=100003&type=1&item=9", "id=100004&type=2&item=10" })
				await new HttpClient().GetStringAsync("http://127.0.0.1:18342/send_notified?to=100001&" + query);
			Do("click DailyBonus/buttonClose");
			Do("click Welcome/btnFBVerical");
			Assert.Contains("NotificationGift/tf_hint = \"You have 3 new messages.\"", Do("wait 1"));
			string screen = Do("click NotificationGift/buttonOpen");
			Assert.Contains("Messages/itemsContainer/message1/tf_text = \"Anna asks you for a life\"", screen);
			Assert.Contains("Messages/itemsContainer/message2/tf_text = \"Boris sent you a life\"", screen);
			Do("click Messages/itemsContainer/message1/buttonAccept");
			// Each accept takes its row away, so the second click acts on the message that was
			// second; the asserts show the asker got exactly one gift and one message is left on
			// the server.
			Do("click Messages/itemsContainer/message1/buttonAccept");
			Assert.Equal(1, GameServerStandIn.Player("100002")["messages"].Count(m => (int)m["type"] == Messages.GIFT && (int)m["item"] == Booster.ITEM_GIFT_LIFE));
			Assert.Single(GameServerStandIn.Player("100001")["messages"]);
			Assert.Contains("message1/tf_text = \"Chen asks you to unlock an episode\"", Do("screen"));

			DialogManager.HideAll();
			Do("click StatusBar/settings/buttonSettings");
			Do("click StatusBar/settings/settingsOn/buttonFacebook");
			screen = Do("click FacebookLogout/buttonLogout");
			Assert.False(FB.IsLoggedIn);
			// Logging out resets the messages counter to 0 and empties the list.
			Assert.Contains("StatusBar/messagesBlock/textFieldValue = \"0\"", screen);
			Assert.Contains("Messages/tf_empty = \"No messages\"", Do("click StatusBar/messagesBlock"));
		}
		finally
		{
			GameServerStandIn.Stop();
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
		}
	}
}
