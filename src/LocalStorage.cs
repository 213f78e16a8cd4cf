/*
 * Keeps the player's profile, Main.user, in PlayerPrefs: the public fields as JSON under "user",
 * and what AppUser keeps behind its properties (lives, Pays, the sound and music switches) as keys
 * of their own. Load reads it back on the next start, or makes a new profile dated today.
 */
using System;
using UnityEngine;

public class LocalStorage
{
	public static void Save()
	{
		PlayerPrefs.SetString("user", JsonUtility.ToJson(Main.user));
		PlayerPrefs.SetInt("lives", Main.user.lives);
		PlayerPrefs.SetInt("pays", Main.user.Pays ? 1 : 0);
		PlayerPrefs.SetInt("sound", Main.user.SoundSettings ? 1 : 0);
		PlayerPrefs.SetInt("music", Main.user.MusicSettings ? 1 : 0);
	}

	public static void Load()
	{
		bool saved = PlayerPrefs.HasKey("user");
		Main.user = saved ? JsonUtility.FromJson<AppUser>(PlayerPrefs.GetString("user")) : new AppUser();
		// One stock count per booster kind, kept by Booster.count.
		while (Main.user.boostersData.Count < Booster.list.Length)
			Main.user.boostersData.Add(0);
		if (!saved)
		{
			Main.user.DayInstall = DateTime.Now.DayOfYear;
			return;
		}
		if (PlayerPrefs.GetInt("sound") == 0)
			Main.user.SoundSettings = false;
		if (PlayerPrefs.GetInt("music") == 0)
			Main.user.MusicSettings = false;
		// Pays and the lives setter save the profile, so they come after the switches.
		Main.user.Pays = PlayerPrefs.GetInt("pays") == 1;
		Main.user.setLivesFromLocalStorage(PlayerPrefs.GetInt("lives"));
	}
}
