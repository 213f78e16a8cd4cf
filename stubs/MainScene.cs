/*
 * Stands in for MediaBrix's scene script: its object loads a rewarded video as it wakes (on the
 * next frame, when the network has fill), OnLoaded tells whether one is loaded, and ShowVideo
 * plays it to its end on the next frame, raises onAdRewardConfirmation and loads the next one.
 */
using System;
using UnityEngine;

public class MainScene : MonoBehaviour
{
	public static event Action onAdRewardConfirmation;

	static MainScene instance;
	bool loaded;

	public static MainScene Instance
	{
		get
		{
			if (instance == null)
				new GameObject("MainScene").AddComponent<MainScene>();
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
		Load();
	}

	void Load()
	{
		SdkStandIn.Later(() => loaded = SdkStandIn.Fills("mediabrix"));
	}

	public bool OnLoaded()
	{
		return loaded && SdkStandIn.Fills("mediabrix");
	}

	public void ShowVideo()
	{
		if (!OnLoaded())
			return;
		loaded = false;
		SdkStandIn.Later(() =>
		{
			Console.WriteLine("MediaBrix: rewarded video played to its end");
			onAdRewardConfirmation?.Invoke();
			Load();
		});
	}
}
