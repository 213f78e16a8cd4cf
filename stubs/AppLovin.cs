/*
 * Stands in for the AppLovin plugin's static API. After SetSdkKey and InitializeSdk, a rewarded
 * interstitial loads on the next frame when the network has fill; showing a loaded one plays it to
 * its end. Every outcome goes as an event name to onAppLovinEventReceived on the listener object
 * named by SetUnityAdListener (REWARDAPPROVED grants the reward there).
 */
using System;
using UnityEngine;

public class AppLovin
{
	static string sdkKey, listener;
	static bool initialized, loaded;

	public static void SetSdkKey(string key)
	{
		sdkKey = key;
	}

	public static void InitializeSdk()
	{
		initialized = !string.IsNullOrEmpty(sdkKey);
	}

	public static void SetUnityAdListener(string gameObjectName)
	{
		listener = gameObjectName;
	}

	public static void LoadRewardedInterstitial()
	{
		SdkStandIn.Later(() =>
		{
			loaded = initialized && SdkStandIn.Fills("applovin");
			Send(loaded ? "LOADEDREWARDED" : "LOADREWARDEDFAILED");
		});
	}

	public static bool IsIncentInterstitialReady()
	{
		return loaded && SdkStandIn.Fills("applovin");
	}

	public static void ShowRewardedInterstitial()
	{
		if (!IsIncentInterstitialReady())
			return;
		loaded = false;
		SdkStandIn.Later(() =>
		{
			Console.WriteLine("AppLovin: rewarded interstitial played to its end");
			foreach (string ev in new[] { "DISPLAYEDREWARDED", "VIDEOBEGAN", "VIDEOSTOPPED", "REWARDAPPROVED", "HIDDENREWARDED" })
				Send(ev);
		});
	}

	static void Send(string ev)
	{
		GameObject target = listener == null ? null : GameObject.Find(listener);
		if (target != null)
			target.SendMessage("onAppLovinEventReceived", ev);
	}
}
