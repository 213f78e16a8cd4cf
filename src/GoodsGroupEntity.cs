/*
 * A booster group sold in one Shop slot: count of each of its boosters for cost coins.
 * groupId picks its description, "shop_group_desc<groupId>".
 */
using System.Collections.Generic;

public class GoodsGroupEntity
{
	public int groupId;
	public int count;
	public int cost;
	public List<Booster> boosters = new List<Booster>();
}
