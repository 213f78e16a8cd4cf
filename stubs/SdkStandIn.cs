/*
 * Stands in for the native side of the ad and Facebook SDKs: it answers their calls on the next
 * frame, as a device answers later, and holds the ad networks' fill. ADS_NO_FILL (e.g.
 * "chartboost,applovin,unityads,mediabrix") takes away those networks' fill; tests change NoFill.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SdkStandIn : MonoBehaviour
{
	public static List<string> NoFill = new List<string>((Environment.GetEnvironmentVariable("ADS_NO_FILL") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));

	static SdkStandIn runner;
	List<Action> queue = new List<Action>();

	/// <summary>
	/// A network has fill while it is not taken away and the device is online.
	/// </summary>
	public static bool Fills(string network)
	{
		return !NoFill.Contains(network) && Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static void Later(Action answer)
	{
		if (runner == null)
			runner = new GameObject("SdkStandIn").AddComponent<SdkStandIn>();
		runner.queue.Add(answer);
	}

	void Update()
	{
		List<Action> now = queue;
		queue = new List<Action>();
		foreach (Action answer in now)
			answer();
	}
}
