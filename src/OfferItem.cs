/*
 * One offer of OfferPopup, read from its offer list: ID (an OfferPopup.ManagerOffer), value coins,
 * and for booster packs the boosters (by type) with their counts, sold for currentPrice dollars
 * instead of oldPrice, as the store product of its price tier.
 */
public class OfferItem
{
	public int ID;
	public int value;
	public float currentPrice;
	public float oldPrice;
	public int tier;
	public int[] boosterIdReward;
	public int[] boosteCount;
}
