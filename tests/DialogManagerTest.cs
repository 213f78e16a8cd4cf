/*
 * Checks the dialog stack: showList holds the open dialogs from bottom to top, and only the top
 * one is active. The shadow is on while any dialog is open. Dialogs are found by name in dialogs;
 * one that is closed leaves that map and is destroyed after a short wait.
 */
using UnityEngine;
using Xunit;

public class DialogManagerTest : GameTest
{
	[Fact]
	public void DialogsStackOverTheShadowAndHide()
	{
		Do("click DailyBonus/buttonClose");
		Assert.True(DialogManager.shad.activeSelf);
		string screen = Do("click StatusBar/buttonShop");
		Assert.Contains("[Shop/", screen);
		Assert.DoesNotContain("[Welcome/", screen);
		Assert.Equal(new Dialog[] { Welcome.Instance, Shop.Instance }, DialogManager.showList);
		Assert.Same(Shop.Instance, DialogManager.dialogs["Shop"]);
		screen = Do("click Shop/buttonClose");
		Assert.Contains("[Welcome/", screen);
		Assert.False(Shop.Instance.gameObject.activeSelf);
		Do("click Welcome/buttonClose");
		Assert.Empty(DialogManager.showList);
		Assert.False(DialogManager.shad.activeSelf);
		Assert.False(DialogManager.dialogs.ContainsKey("Welcome"));
	}

	[Fact]
	public void ShowByNameBringsAnOpenDialogToTheTopAndHideAllEmptiesTheStack()
	{
		Do("click DailyBonus/buttonClose");
		Do("click StatusBar/buttonShop");
		// Showing the open Shop and then Welcome by name moves Welcome to the top without adding
		// either one twice.
		DialogManager.ShowDialog("Shop");
		DialogManager.ShowDialog("Welcome");
		Assert.Equal(new Dialog[] { Shop.Instance, Welcome.Instance }, DialogManager.showList);
		Assert.False(Shop.Instance.gameObject.activeSelf);
		Assert.True(Welcome.Instance.gameObject.activeSelf);
		// An unknown name must not throw.
		DialogManager.ShowDialog("NoSuchDialog");
		DialogManager.HideAll();
		Assert.Empty(DialogManager.showList);
		Assert.False(DialogManager.shad.activeSelf);
		Assert.False(Shop.Instance.gameObject.activeSelf);
		Assert.DoesNotContain("[Welcome/", Do("wait 0.1"));
		Assert.True(Welcome.Instance == null);
	}

	[Fact]
	public void HideCurrentPopsTheTopWithItsOnHideAndTheLastTakesTheShadow()
	{
		Do("click DailyBonus/buttonClose");
		Do("click StatusBar/buttonShop");
		// Popping Shop makes Welcome active again; popping the last dialog turns the shadow off.
		DialogManager.HideCurrentDialog();
		Assert.Equal(new Dialog[] { Welcome.Instance }, DialogManager.showList);
		Assert.True(Welcome.Instance.gameObject.activeSelf);
		DialogManager.HideCurrentDialog();
		Assert.Empty(DialogManager.showList);
		Assert.False(DialogManager.shad.activeSelf);
		Do("wait 0.1");
		Assert.True(Welcome.Instance == null);
	}
}
