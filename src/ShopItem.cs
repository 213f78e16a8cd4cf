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
		if (Main.user.coins < group.cost)
		{
			Bank.Instance.InitInfo();
			return;
		}
		Main.user.coins -= group.cost;
		foreach (Booster booster in group.boosters)
			booster.count += group.count;
		LocalStorage.Save();
		BoosterBought.Instance.InitInfo(group.boosters, group);
	}
}
