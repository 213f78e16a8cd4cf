/*
 * Stands in for the Chartboost SDK (namespace ChartboostSDK): the static API and events that
 * ChartboostManager and EventAnalysis use. Caching fills a location on the next frame when the
 * network has fill; showing a cached unit asks should-display, plays it to its end with the
 * display, complete (rewarded video), dismiss and close events, then caches the next one as the
 * SDK does by default. An interstitial that is not cached is loaded first, as the SDK does.
 */
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
	public class CBLocation
	{
		string name;

		public static CBLocation locationFromName(string name)
		{
			return new CBLocation { name = name };
		}

		public override string ToString()
		{
			return name;
		}
	}

	/// <summary>
	/// Only NoAdFound is defined here, and every failed load in this stub reports it, including a
	/// load refused for no network; the Chartboost SDK's error enum has many more values.
	/// </summary>
	public enum CBImpressionError
	{
		NoAdFound
	}

	public class Chartboost
	{
		public static event Action<CBLocation> didDismissInterstitial, didCloseInterstitial, didClickInterstitial, didCacheInterstitial, didDisplayInterstitial;
		public static event Action<CBLocation> didDismissMoreApps, didCloseMoreApps, didClickMoreApps, didCacheMoreApps, didDisplayMoreApps;
		public static event Action<CBLocation> didDismissRewardedVideo, didCloseRewardedVideo, didClickRewardedVideo, didCacheRewardedVideo, didDisplayRewardedVideo;
		public static event Action<CBLocation> didCacheInPlay, willDisplayVideo;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial, didFailToLoadMoreApps, didFailToLoadRewardedVideo, didFailToRecordClick, didFailToLoadInPlay;
		public static event Func<CBLocation, bool> shouldDisplayInterstitial, shouldDisplayMoreApps, shouldDisplayRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action didPauseClickForConfirmation;

		const string Interstitial = "interstitial ", MoreApps = "more apps ", Video = "rewarded video ";
		static HashSet<string> cached = new HashSet<string>();

		public static void cacheRewardedVideo(CBLocation location)
		{
			Cache(Video, location);
		}

		public static void cacheMoreApps(CBLocation location)
		{
			Cache(MoreApps, location);
		}

		public static bool hasRewardedVideo(CBLocation location)
		{
			return Has(Video, location);
		}

		public static void showInterstitial(CBLocation location)
		{
			if (Has(Interstitial, location))
				Show(Interstitial, location);
			else
				Cache(Interstitial, location, true);
		}

		public static void showRewardedVideo(CBLocation location)
		{
			Show(Video, location);
		}

		public static void showMoreApps(CBLocation location)
		{
			Show(MoreApps, location);
		}

		static bool Has(string kind, CBLocation location)
		{
			return cached.Contains(kind + location) && SdkStandIn.Fills("chartboost");
		}

		static void Cache(string kind, CBLocation l, bool thenPlay = false)
		{
			SdkStandIn.Later(() =>
			{
				if (!SdkStandIn.Fills("chartboost"))
				{
					Fail(kind, l);
					return;
				}
				cached.Add(kind + l);
				(kind == Video ? didCacheRewardedVideo : kind == MoreApps ? didCacheMoreApps : didCacheInterstitial)?.Invoke(l);
				if (thenPlay)
					Play(kind, l);
			});
		}

		static void Fail(string kind, CBLocation l)
		{
			(kind == Video ? didFailToLoadRewardedVideo : kind == MoreApps ? didFailToLoadMoreApps : didFailToLoadInterstitial)?.Invoke(l, CBImpressionError.NoAdFound);
		}

		static void Show(string kind, CBLocation l)
		{
			SdkStandIn.Later(() => Play(kind, l));
		}

		static void Play(string kind, CBLocation l)
		{
			if (!Has(kind, l))
			{
				Fail(kind, l);
				return;
			}
			Func<CBLocation, bool> should = kind == Video ? shouldDisplayRewardedVideo : kind == MoreApps ? shouldDisplayMoreApps : shouldDisplayInterstitial;
			if (should != null && !should(l))
				return;
			cached.Remove(kind + l);
			Console.WriteLine("Chartboost: " + kind + l + " played to its end");
			if (kind == Video)
			{
				willDisplayVideo?.Invoke(l);
				didDisplayRewardedVideo?.Invoke(l);
				// The reward is always 1 in this stub; the Chartboost SDK passes the reward amount
				// set for the location in its dashboard.
				didCompleteRewardedVideo?.Invoke(l, 1);
				didDismissRewardedVideo?.Invoke(l);
				didCloseRewardedVideo?.Invoke(l);
			}
			else if (kind == MoreApps)
			{
				didDisplayMoreApps?.Invoke(l);
				didDismissMoreApps?.Invoke(l);
				didCloseMoreApps?.Invoke(l);
			}
			else
			{
				didDisplayInterstitial?.Invoke(l);
				didDismissInterstitial?.Invoke(l);
				didCloseInterstitial?.Invoke(l);
			}
			Cache(kind, l);
		}
	}
}
