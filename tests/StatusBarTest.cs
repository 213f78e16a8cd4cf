/*
 * Checks the status bar. Each button must open its dialog, the counters must follow the profile
 * and the lives timer, and the daily bonus must wait a full day. The sound and music switches must
 * update both the profile and PlayerPrefs.
 */
using UnityEngine;
using Xunit;

public class StatusBarTest : GameTest
{
	/// <summary>
	/// Hides every dialog after the click, so the next button is clicked with no dialog open, and
	/// returns the click's output.
	/// </summary>
	private string Open(string button)
	{
		string screen = Do("click StatusBar/" + button);
		DialogManager.HideAll();
		return screen;
	}

	[Fact]
	public void ItsButtonsOpenTheirScreens()
	{
		Do("click DailyBonus/buttonClose");
		Assert.Contains("[GetMoreLives/", Open("livesBlock"));
		Assert.Contains("[GetMoreLives/", Open("livesBlock/buttonBuy"));
		Assert.Contains("[Bank/", Open("coinsBlock"));
		Assert.Contains("[Bank/", Open("coinsBlock/buttonBuy"));
		Assert.Contains("[Messages/", Open("messagesBlock"));
		Assert.Contains("[Messages/", Open("messagesBlock/buttonMessages"));
		Assert.Contains("[Shop/", Open("buttonShop"));
		Assert.Contains("Chartboost: more apps", Open("buttonMoreGame"));
		// The help button lies in the settings panel, which has to be opened first.
		Assert.Contains("[StatusBar/settings/settingsOn/buttonHelp]", Do("click StatusBar/settings/buttonSettings"));
		Assert.Contains("[Help/", Open("settings/settingsOn/buttonHelp"));
		Assert.Contains("[DailyBonus/", Open("buttonDaiilyBonusIdle"));
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void TheCountersFollowTheProfile()
	{
		Do("click DailyBonus/buttonClose");
		Main.user.messages = 3;
		// A 65 s timer shows as 01:05; after 61 more seconds 4 s are left, shown as 00:04.
		Main.user.livesTimer = SimpleTimer.SetTimeout(() => { }, 65);
		string screen = Do("wait 0.5");
		Assert.Contains("StatusBar/messagesBlock/textFieldValue = \"3\"", screen);
		Assert.Contains("StatusBar/livesBlock/textFieldValue = \"01:05\"", screen);
		Assert.Contains("StatusBar/coinsBlock/textFieldValue = \"" + Main.user.coins + "\"", screen);
		Assert.Contains("StatusBar/livesBlock/textFieldLivesCount = \"" + Main.user.lives + "\"", screen);
		Assert.Contains("StatusBar/livesBlock/textFieldValue = \"00:04\"", Do("wait 61"));
	}

	[Fact]
	public void TheDailyBonusComesBackOnlyADayAfterTheLastPrize()
	{
		Do("click DailyBonus/buttonClose");
		// The last prize is 60 s short of a day old, so the bonus stays shut; moved 60 s earlier
		// it is exactly a day old and opens.
		Main.user.lastBonusAddedTime = Main.GetUnixTime() - 24 * 60 * 60 + 60;
		Assert.DoesNotContain("[DailyBonus/", Do("click StatusBar/buttonDaiilyBonusIdle"));
		Main.user.lastBonusAddedTime -= 60;
		Assert.Contains("[DailyBonus/", Do("click StatusBar/buttonDaiilyBonusIdle"));
	}

	[Fact]
	public void SoundAndMusicSwitchAndAreKept()
	{
		Do("click DailyBonus/buttonClose");
		Do("click StatusBar/settings/buttonSettings");
		Assert.DoesNotContain("StatusBar/settings/settingsOff", Do("screen"));
		Do("click StatusBar/settings/settingsOn/buttonSound");
		Assert.False(Main.user.SoundSettings);
		Assert.True(Main.user.MusicSettings);
		Assert.True(StatusBar.Instance.soundSettings.soundOff.gameObject.activeSelf);
		Do("click StatusBar/settings/settingsOn/buttonMusic");
		Assert.False(Main.user.MusicSettings);
		Assert.True(StatusBar.Instance.soundSettings.musicOff.gameObject.activeSelf);
		// With both switched off, the sound and music prefs are stored as 0.
		Assert.Equal(0, PlayerPrefs.GetInt("sound"));
		Assert.Equal(0, PlayerPrefs.GetInt("music"));
		Do("click StatusBar/settings/settingsOn/buttonSound");
		Assert.True(Main.user.SoundSettings);
		Assert.False(StatusBar.Instance.soundSettings.soundOff.gameObject.activeSelf);
		// A second click on the settings button closes the panel and shows its closed state.
		Do("click StatusBar/settings/buttonSettings");
		Assert.False(StatusBar.Instance.soundSettings.gameObject.activeSelf);
		Assert.True(StatusBar.Instance.soundSettingsOff.gameObject.activeSelf);
	}

	[Fact]
	public void FacebookConnects()
	{
		Do("click DailyBonus/buttonClose");
		Do("click Welcome/buttonClose");
		Do("click StatusBar/settings/buttonSettings");
		Do("click StatusBar/settings/settingsOn/buttonFacebook");
		// One second lets the login complete before the profile is checked.
		Do("wait 1");
		Assert.True(Main.user.isLoggedOn);
	}
}
