/*
 * Where RateUsWindow sends the player to rate the game: the app's id on the Android market.
 */
using UnityEngine;

public class RateUsSetting
{
	public static string getAndroidID()
	{
		return Application.identifier;
	}
}
