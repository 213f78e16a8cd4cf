/*
 * A good sold for coins: a booster pack (id = Booster.id) or an episode unlock
 * (Booster.ITEM_OPEN_EPISODE), with its price, the pack size bought (count) and the size given
 * after a video (count_free, offered only where ads_show is not 0). The goods and the shop's
 * booster groups are read once from Resources/ShopGoods.json.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShopGoods
{
	public int id;
	public int cost;
	public int count;
	public int count_free;
	public int ads_show;

	static List<ShopGoods> goods = new List<ShopGoods>();
	/// <summary>
	/// The shop's three slots, in order.
	/// </summary>
	public static List<GoodsGroupEntity> groups = new List<GoodsGroupEntity>();

	static ShopGoods()
	{
		JSONObject data = new JSONObject(Resources.Load<TextAsset>("ShopGoods").text);
		foreach (JSONObject json in data["goods"].list)
		{
			ShopGoods item = new ShopGoods();
			item.id = (int)json["id"].n;
			item.cost = (int)json["cost"].n;
			item.count = (int)json["count"].n;
			item.count_free = (int)json["count_free"].n;
			item.ads_show = (int)json["ads_show"].n;
			goods.Add(item);
		}
		foreach (JSONObject json in data["groups"].list)
		{
			GoodsGroupEntity group = new GoodsGroupEntity();
			group.groupId = (int)json["groupId"].n;
			group.count = (int)json["count"].n;
			group.cost = (int)json["cost"].n;
			foreach (JSONObject type in json["boosters"].list)
				group.boosters.Add(Booster.GetBoosterByType((int)type.n));
			groups.Add(group);
		}
	}

	public static ShopGoods GetItemById(int id)
	{
		return goods.Find(item => item.id == id);
	}

	public static int GetItemPrice(int id)
	{
		return GetItemById(id).cost;
	}
}
