/*
 * Local notifications of the lives. SetNotificationTime schedules (or moves) the notification of a
 * type to come in the given number of seconds; its due time is kept in PlayerPrefs. GetNotifID
 * takes the notifications that have come since (the player returns by the last of them, which
 * GetNotifKey then names), or gives Undefinded.
 */
using UnityEngine;

public class Notifications
{
	public enum Type
	{
		Undefinded,
		LIFE_RESTORE,
		ALL_LIVES_RESTORE
	}

	static Type opened = Type.Undefinded;

	public static void SetNotificationTime(Type type, int seconds)
	{
		PlayerPrefs.SetInt(GetKey(type), Main.GetUnixTime() + seconds);
	}

	public static Type GetNotifID()
	{
		foreach (Type type in new Type[] { Type.LIFE_RESTORE, Type.ALL_LIVES_RESTORE })
		{
			if (PlayerPrefs.GetInt(GetKey(type), int.MaxValue) <= Main.GetUnixTime())
			{
				PlayerPrefs.DeleteKey(GetKey(type));
				opened = type;
			}
		}
		return opened;
	}

	public static string GetNotifKey()
	{
		return GetKey(opened);
	}

	static string GetKey(Type type)
	{
		return "notification_" + type;
	}
}
