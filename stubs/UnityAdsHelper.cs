/*
 * Stands in for the Unity Ads helper script: asked whether a zone is ready while nothing is
 * cached, Unity Ads starts caching, done on the next frame when the network has fill. ShowAd plays
 * a ready zone to its end on the next frame, then runs and clears onFinished and caches the next.
 */
using System;

public class UnityAdsHelper
{
	public static Action onFinished;

	static bool cached;

	public static bool IsReady(string zone)
	{
		if (!cached)
			Cache();
		return cached && SdkStandIn.Fills("unityads");
	}

	public static void ShowAd(string zone)
	{
		if (!IsReady(zone))
			return;
		cached = false;
		SdkStandIn.Later(() =>
		{
			Console.WriteLine("Unity Ads: " + zone + " played to its end");
			Action finished = onFinished;
			onFinished = null;
			finished?.Invoke();
			Cache();
		});
	}

	static void Cache()
	{
		SdkStandIn.Later(() => cached = SdkStandIn.Fills("unityads"));
	}
}
