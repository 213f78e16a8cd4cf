/*
 * Stands in for the Facebook SDK (FB, FBResult, Facebook.HttpMethod). Init reads the settings file
 * facebook.json beside the program: the local user's id and friends. Login logs in as that user
 * (refused offline; FB_CANCEL_LOGIN=1 or CancelLogin makes the user cancel) and keeps the session
 * in PlayerPrefs as the SDK keeps its token. The graph answers /me/friends from the file and a
 * picture as a blank texture. Requests and app events are printed to standard output, one line
 * each. Every answer comes on the next frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod
	{
		GET
	}
}

public delegate void InitDelegate();
public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public string Text;
	public string Error;
	public Texture2D Texture;

	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}
}

public class FB
{
	public static bool CancelLogin = Environment.GetEnvironmentVariable("FB_CANCEL_LOGIN") == "1";

	const string SessionKey = "facebook_session_user";
	static JObject settings;
	static int lastRequest;

	public static bool IsInitialized
	{
		get { return settings != null; }
	}

	public static bool IsLoggedIn
	{
		get { return IsInitialized && PlayerPrefs.GetString(SessionKey, "") != ""; }
	}

	public static string UserId
	{
		get { return IsLoggedIn ? PlayerPrefs.GetString(SessionKey, "") : ""; }
	}

	public static void Init(InitDelegate onInitComplete)
	{
		SdkStandIn.Later(() =>
		{
			settings = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "facebook.json")));
			onInitComplete();
		});
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		SdkStandIn.Later(() =>
		{
			if (!IsInitialized || Application.internetReachability == NetworkReachability.NotReachable)
			{
				callback(new FBResult(null, IsInitialized ? "network unreachable" : "not initialized"));
				return;
			}
			if (!CancelLogin)
				PlayerPrefs.SetString(SessionKey, (string)settings["user_id"]);
			Console.WriteLine("Facebook: login " + (CancelLogin ? "cancelled" : "as " + UserId));
			callback(new FBResult(new JObject { ["is_logged_in"] = IsLoggedIn, ["user_id"] = UserId }.ToString()));
		});
	}

	public static void Logout()
	{
		PlayerPrefs.DeleteKey(SessionKey);
		Console.WriteLine("Facebook: logout");
	}

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback)
	{
		SdkStandIn.Later(() =>
		{
			string path = query.Split('?')[0];
			if (!IsLoggedIn)
				callback(new FBResult(null, "not logged in"));
			else if (path == "/me/friends")
				callback(new FBResult(new JObject { ["data"] = settings["friends"] }.ToString()));
			else if (path.EndsWith("/picture"))
				callback(new FBResult("") { Texture = new Texture2D(50, 50) });
			else
				callback(new FBResult(null, "unknown path " + path));
		});
	}

	public static void AppRequest(string message, string[] to, string data, string title, FacebookDelegate callback)
	{
		SdkStandIn.Later(() =>
		{
			FBResult result = new FBResult(null, "not logged in");
			if (IsLoggedIn)
			{
				result = new FBResult(new JObject { ["request"] = (++lastRequest).ToString(), ["to"] = new JArray(to) }.ToString());
				Console.WriteLine("Facebook: request " + lastRequest + " to " + string.Join(",", to) + ": " + title + ": " + message);
			}
			callback(result);
		});
	}

	public class AppEvents
	{
		public static void LogEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			Console.WriteLine("Facebook: app event " + logEvent + string.Concat((parameters ?? new Dictionary<string, object>()).OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => " " + p.Key + "=" + p.Value)));
		}
	}
}
