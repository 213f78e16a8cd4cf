/*
 * One slot of the Shop: a booster group (ShopGoods.groups) with its description and price. Buy
 * takes the price in coins and adds the group's count to each of its boosters, then shows
 * BoosterBought; without enough coins the Bank opens instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopItem : MonoBehaviour
{
	public Text tf_hint;
	public Text tf_price;
	public Button buttonBuy;

	GoodsGroupEntity group;

	public void Initialize()
	{
		buttonBuy.onClick.AddListener(Buy);
	}

	public void Initialize(int slot)
	{
		group = ShopGoods.groups[slot - 1];
		tf_hint.text = Localization.t("shop_group_desc" + group.groupId, group.count, group.count, group.count);
		tf_price.text = group.cost.ToString();
	}

	void Buy()
	{
		SoundControl.playSound("sound_buy");
		// A logged-in player's coins are kept on the server: synced first, then paid there.
		if (Main.user.lastLoginId != string.Empty)
		{
			buttonBuy.interactable = false;
			Http.OnFail += OnFail;
			ServerAPI.SyncCoin((json) =>
			{
				ServerData.StartGame(json);
				Pay();
			});
		}
		else
		{
			Pay();
		}
	}

	void Pay()
	{
		if (Main.user.coins < group.cost)
		{
			OnFail();
			Bank.Instance.InitInfo();
			return;
		}
		if (Main.user.lastLoginId != string.Empty)
		{
			// A pack has no goods id of its own: the balance after the price is saved.
			ServerAPI.SaveBalance((json) =>
			{
				OnFail();
				ServerData.StartGame(json);
				Grant();
			}, -group.cost);
			return;
		}
		Main.user.coins -= group.cost;
		Grant();
	}

	void Grant()
	{
		foreach (Booster booster in group.boosters)
			booster.count += group.count;
		LocalStorage.Save();
		BoosterBought.Instance.InitInfo(group.boosters, group);
	}

	/// <summary>
	/// Gives the buy button back once the server answered or failed.
	/// </summary>
	void OnFail()
	{
		buttonBuy.interactable = true;
		Http.OnFail -= OnFail;
	}
}
