/*
 * Sends the game server's calls with the engine's WWW, on coroutines of its own object. A good
 * answer goes to the call's callback as JSON; a failed one (no connection, an error status) is
 * logged and raises OnFail, which the dialogs waiting on a call use to enable their buttons again.
 */
using System;
using System.Collections;
using UnityEngine;

public class Http : MonoBehaviour
{
	public static Action OnFail;

	private static Http _instance;

	public static void Get(string url, Action<JSONObject> callback)
	{
		if (_instance == null)
			_instance = new GameObject("Http").AddComponent<Http>();
		_instance.StartCoroutine(_instance.Send(url, callback));
	}

	IEnumerator Send(string url, Action<JSONObject> callback)
	{
		WWW www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error))
		{
			callback(new JSONObject(www.text));
		}
		else
		{
			Debug.LogError("Http " + url + ": " + www.error);
			if (OnFail != null)
				OnFail();
		}
	}
}
