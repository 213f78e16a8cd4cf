/*
 * Plays the game's sounds and its looping music, loaded by name from Resources/Sounds, while the
 * player's sound and music settings allow them. lastMusic keeps the last music asked for, so
 * turning music back on resumes it.
 */
using UnityEngine;

public class SoundCollection
{
	public static string lastMusic;
	private static AudioSource music;

	public static void PlaySound(string name)
	{
		if (Main.user.SoundSettings)
		{
			AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Sounds/" + name), Vector3.zero);
		}
	}

	public static void PlayMusic(string name)
	{
		lastMusic = name;
		if (!Main.user.MusicSettings)
		{
			return;
		}
		if (music == null)
		{
			music = new GameObject("music").AddComponent<AudioSource>();
			music.loop = true;
		}
		music.clip = Resources.Load<AudioClip>("Sounds/" + name);
		music.Play();
	}

	public static void StopMusic()
	{
		if (music != null)
		{
			music.Stop();
		}
	}
}
