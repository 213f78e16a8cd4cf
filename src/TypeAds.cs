/*
 * The video ad networks that VideoAdsManager rotates through, numbered in the order of the
 * rotation (currentAds runs 1..4); Test asks for no particular network.
 */
public enum TypeAds
{
	Test,
	Chartboost,
	Applovin,
	UnityAds,
	MediaBriks
}
