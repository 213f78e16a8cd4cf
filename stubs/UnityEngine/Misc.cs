// Stands in for the Unity engine: input, screen, device, logging, PlayerPrefs, camera, 2D physics,
// animation and rendering components (rendering is accepted and dropped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class Debug
	{
		static bool On { get { return Environment.GetEnvironmentVariable("UNITY_LOG") == "1"; } }
		/// <summary>
		/// Writes to standard error only when the UNITY_LOG environment variable is "1" in this
		/// stub, unlike Unity, which logs every call by default.
		/// </summary>
		public static void Log(object message) { if (On) Console.Error.WriteLine(message); }
		public static void LogError(object message) { if (On) Console.Error.WriteLine("Error: " + message); }
	}

	public enum KeyCode
	{
		LeftShift,
		LeftControl,
		LeftAlt,
	}

	/// <summary>Input is what the start program sets; it presses no mouse button (it sends the mouse messages).</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; set; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return false; }

		public static void SetKey(KeyCode key, bool held)
		{
			if (held) keys.Add(key);
			else keys.Remove(key);
		}

		internal static void Clear()
		{
			keys.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 720;
		public static int height { get; private set; } = 1280;
		/// <summary>
		/// A fixed 320 in this stub, unlike Unity, which reports the device's DPI, or 0 when it is
		/// unknown.
		/// </summary>
		public static float dpi { get { return 320; } }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork,
	}

	public static class Application
	{
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string identifier { get { return "local.game"; } }
		/// <summary>
		/// Does nothing here, unlike Unity, which opens the URL.
		/// </summary>
		public static void OpenURL(string url) { }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Both values are fixed strings in this stub, while Unity reports the running device's
		/// identifier and model.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return "headless-device"; } }
		public static string deviceModel { get { return "Headless"; } }
	}

	/// <summary>Kept in memory and written as JSON to PLAYERPREFS_DIR (or the current folder)/playerprefs.json.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;

		static string FilePath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR");
				return Path.Combine(string.IsNullOrEmpty(dir) ? Directory.GetCurrentDirectory() : dir, "playerprefs.json");
			}
		}

		static Dictionary<string, object> Data
		{
			get
			{
				if (data != null) return data;
				data = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (JProperty p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
						data[p.Name] = p.Value.Type == JTokenType.Integer ? (object)(int)p.Value : (string)p.Value;
				return data;
			}
		}

		static void Set(string key, object value)
		{
			Data[key] = value;
			// Every change writes the whole file at once in this stub, while Unity keeps changes
			// in memory until PlayerPrefs.Save or a normal quit.
			Save();
		}

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return Data.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static bool HasKey(string key) { return Data.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			Data.Remove(key);
			Save();
		}

		static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Data, Formatting.Indented));
		}

		internal static void Clear() { data = null; }
	}

	public class Camera : Behaviour
	{
		static Camera _main;

		/// <summary>Made on first use.</summary>
		public static Camera main
		{
			get
			{
				// Creates a camera when none is held, unlike Unity, which returns the first
				// enabled camera tagged MainCamera, or null.
				if (!_main) _main = new GameObject("Main Camera").AddComponent<Camera>();
				return _main;
			}
		}

		/// <summary>Screen and world coordinates are the same.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}

	public struct RaycastHit2D
	{
		bool hit;
		public Vector2 point;
		internal RaycastHit2D(Vector2 point) { this.point = point; hit = true; }
		public static implicit operator bool(RaycastHit2D h) { return h.hit; }
	}

	public static class Physics2D
	{
		/// <summary>Always hits, at the origin.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return new RaycastHit2D(origin); }
	}

	public class Sprite : Object
	{
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { m_Name = texture.name }; }
	}

	public class Texture2D : Object
	{
		public int width { get; }
		public int height { get; }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class AnimationClip : Object
	{
		public float length { get { return 0; } }
	}

	public class RuntimeAnimatorController : Object { }

	public struct AnimatorStateInfo { }

	/// <summary>Takes parameters and states and plays nothing.</summary>
	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController { set { } }
		public float speed { set { } }
		public void SetTrigger(string name) { Play(name); }
		public void SetInteger(string name, int value) { }
		public void SetBool(string name, bool value) { }

		/// <summary>
		/// Nothing is drawn, but the missing clips' animation events still fire: the shipped
		/// Resources/AnimationEvents.txt holds "state=Method" lines, and a state that plays sends its
		/// Method to the object when its clip (of no length) ends, on the next frame.
		/// </summary>
		public void Play(string stateName)
		{
			if (events == null)
			{
				events = new Dictionary<string, string>();
				foreach (string line in Resources.File("AnimationEvents").text.Split('\n'))
					if (line.Contains("="))
						events[line.Split('=')[0].Trim()] = line.Split('=')[1].Trim();
			}
			string method;
			MonoBehaviour owner = gameObject.GetComponentInSelf<MonoBehaviour>();
			if (events.TryGetValue(stateName, out method) && owner != null)
				Engine.StartCoroutine(owner, End(method));
		}

		static Dictionary<string, string> events;

		IEnumerator End(string method)
		{
			yield return null;
			gameObject.SendMessage(method);
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
	}

	public class Renderer : Component
	{
		public bool enabled { set { } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { set { } }
	}

	public class AudioClip : Object { }

	/// <summary>Sound is accepted and dropped.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip { set { } }
		public bool loop { set { } }
		public void Play() { }
		public void Stop() { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
	}
}
