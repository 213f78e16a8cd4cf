/*
 * A one-shot timer on its own object: SetTimeout counts leftTime down on game time and then calls
 * the action once, marks the timer complete and destroys its object. RemoveTimer cancels it. A
 * global timer (lives, episode wait) is kept when scenes change.
 */
using System;
using UnityEngine;

public class SimpleTimer : MonoBehaviour
{
	public float leftTime;
	public bool complete = false;
	private Action action;

	public bool IsGlobal
	{
		set
		{
			if (value)
			{
				DontDestroyOnLoad(gameObject);
			}
		}
	}

	public static SimpleTimer SetTimeout(Action action, float time)
	{
		SimpleTimer timer = new GameObject("SimpleTimer").AddComponent<SimpleTimer>();
		timer.action = action;
		timer.leftTime = time;
		return timer;
	}

	public static SimpleTimer SetTimeout<T>(Action<T> action, float time, T arg)
	{
		return SetTimeout(() => action(arg), time);
	}

	public static SimpleTimer SetTimeout<T1, T2>(Action<T1, T2> action, float time, T1 arg1, T2 arg2)
	{
		return SetTimeout(() => action(arg1, arg2), time);
	}

	/// <summary>
	/// Does nothing for null or a timer that already ran.
	/// </summary>
	public static void RemoveTimer(SimpleTimer timer)
	{
		if (timer != null && !timer.complete)
		{
			timer.complete = true;
			Destroy(timer.gameObject);
		}
	}

	void Update()
	{
		if (complete)
		{
			return;
		}
		leftTime -= Time.deltaTime;
		if (leftTime <= 0)
		{
			leftTime = 0;
			complete = true;
			Destroy(gameObject);
			action();
		}
	}

	/// <summary>
	/// Fills HH, MM and SS of format with the time left, rounded up to whole seconds; without HH
	/// the minutes hold every hour, e.g. 3725 s gives "62:05" for "MM:SS".
	/// </summary>
	public string GetTimeString(string format)
	{
		int seconds = (int)Math.Ceiling(leftTime);
		int minutes = format.Contains("HH") ? seconds / 60 % 60 : seconds / 60;
		return format.Replace("HH", (seconds / 3600).ToString("00")).Replace("MM", minutes.ToString("00")).Replace("SS", (seconds % 60).ToString("00"));
	}
}
