/*
 * When AppLovin approves a reward, runs the pending callback once, clears it, and preloads the
 * next rewarded interstitial.
 */
using UnityEngine;

public class ApplovinListener : MonoBehaviour
{
	//INTERSTITIAL PART
	void onAppLovinEventReceived (string ev)
	{
		Debug.LogError(ev);
		if(ev == "REWARDAPPROVED")
		{
			if(EventAnalysis.AL_Callback != null)
			{
				EventAnalysis.AL_Callback();
				EventAnalysis.AL_Callback = null;
				AppLovin.LoadRewardedInterstitial();
			}
		}
	}
}
