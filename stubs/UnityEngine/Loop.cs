// Stands in for the Unity engine: the player loop, lifecycle messages, coroutines, Instantiate/Destroy,
// Resources and the blank scene/prefab rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	/// <summary>Advances the game by fixed frames; the start program and tests drive it.</summary>
	public static class PlayerLoop
	{
		/// <summary>
		/// Every frame lasts exactly this long, so Time.deltaTime is constant, unlike Unity, where
		/// it is the measured time of the last frame.
		/// </summary>
		public static float frameTime = 0.02f;

		/// <summary>Exceptions that the engine caught in game code (logged, as Unity does).</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();

		/// <summary>One frame: Start for new components, Update, coroutines, end-of-frame destroys.</summary>
		public static void Step()
		{
			Engine.now += frameTime;
			Time.frameCount++;
			MonoBehaviour[] bs = Engine.behaviours.ToArray();
			foreach (MonoBehaviour b in bs)
				if (!b.dead && b.enabledState && !b.started)
				{
					b.started = true;
					Engine.Lifecycle(b, "Start");
				}
			foreach (MonoBehaviour b in bs)
				if (!b.dead && b.enabledState && b.started) Engine.Lifecycle(b, "Update");
			foreach (Coroutine c in Engine.coroutines.ToArray())
			{
				if (c.done || c.startFrame == Time.frameCount || c.wake > Engine.now + Engine.Eps) continue;
				Engine.Run(c);
			}
			Predicate<KeyValuePair<Object, double>> due = d => d.Value <= Engine.now + Engine.Eps;
			List<KeyValuePair<Object, double>> destroys = Engine.pendingDestroy.FindAll(due);
			Engine.pendingDestroy.RemoveAll(due);
			foreach (KeyValuePair<Object, double> d in destroys) Engine.Kill(d.Key);
			Engine.behaviours.RemoveAll(b => b.dead);
			Engine.objects.RemoveAll(g => g.dead);
			Engine.coroutines.RemoveAll(c => c.done);
		}

		public static void Run(float seconds)
		{
			int n = (int)Math.Round(seconds / frameTime);
			for (int i = 0; i < n; i++) Step();
		}

		/// <summary>Destroys every object and clears time, input, screen and the stand-in's other state.</summary>
		public static void Reset()
		{
			foreach (GameObject g in Engine.objects.ToArray())
				if (g.transform.parent == null) Engine.Kill(g);
			Engine.objects.Clear();
			Engine.behaviours.Clear();
			Engine.coroutines.Clear();
			Engine.pendingDestroy.Clear();
			Engine.reported.Clear();
			exceptions.Clear();
			Engine.now = 0;
			Time.frameCount = 0;
			Input.Clear();
			Screen.SetResolution(720, 1280, true);
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Resources.cache.Clear();
			PlayerPrefs.Clear();
		}
	}

	public static class Time
	{
		public static float deltaTime { get { return PlayerLoop.frameTime; } }
		public static int frameCount { get; internal set; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		/// <summary>The shipped file Resources/path.* beside the build, as a TextAsset, or null.</summary>
		internal static TextAsset File(string path)
		{
			// Files are read from a Resources folder on disk next to the executable, and the
			// extension is matched case-insensitively, instead of from Unity's packed resource
			// data.
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(full), n = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir))
				if (string.Equals(Path.GetFileNameWithoutExtension(f), n, StringComparison.OrdinalIgnoreCase))
					return new TextAsset(System.IO.File.ReadAllBytes(f)) { m_Name = n };
			return null;
		}

		static Object Cached(string key, Func<Object> make)
		{
			Object o;
			if (!cache.TryGetValue(key, out o) || ((object)o != null && !o)) cache[key] = o = make();
			return o;
		}

		static string Name(string path) { return path.Substring(path.LastIndexOf('/') + 1); }

		/// <summary>A shipped file loads as a TextAsset; a missing prefab is a blank template named after the
		/// path's last part.</summary>
		public static Object Load(string path)
		{
			// Unity's Resources.Load returns null for a path that does not exist; here only a
			// missing text file falls through, and the path then becomes a blank asset-only
			// template.
			return Cached("text:" + path, () => File(path)) ?? Cached("prefab:" + path, () => new GameObject(Name(path)) { blank = true, asset = true });
		}

		/// <summary>A shipped file as a TextAsset; other missing art is a blank asset.</summary>
		public static T Load<T>(string path) where T : Object
		{
			// As in the untyped overload, a missing non-text asset becomes a blank instance of T
			// named after the path's last part, where Unity would return null.
			return (T)(typeof(T) == typeof(TextAsset) ? Cached("text:" + path, () => File(path)) : Cached(typeof(T).FullName + ":" + path, () => Engine.Asset(typeof(T), Name(path))));
		}
	}

	internal static class Engine
	{
		internal const double Eps = 1e-5;
		internal static double now;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
		internal static readonly HashSet<string> reported = new HashSet<string>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static void Fail(Exception e)
		{
			PlayerLoop.exceptions.Add(e);
			// Each distinct exception (same type, message and stack trace) is printed only once,
			// while Unity logs every occurrence; PlayerLoop.exceptions still records every one.
			if (reported.Add(e.GetType() + e.Message + e.StackTrace)) Console.Error.WriteLine("Exception: " + e);
		}

		internal static List<GameObject> Tree(GameObject g)
		{
			List<GameObject> list = new List<GameObject> { g };
			for (int i = 0; i < list.Count; i++)
				foreach (Transform c in list[i].transform.children) list.Add(c.go);
			return list;
		}

		/// <summary>Brings every behaviour under root in line with its object's activity: Awake on first
		/// activation, OnEnable/OnDisable on changes; an inactive object's coroutines stop.</summary>
		internal static void Refresh(GameObject root)
		{
			foreach (GameObject g in Tree(root))
				foreach (Component c in g.comps.ToArray())
				{
					Behaviour b = c as Behaviour;
					if (b == null || b.dead) continue;
					bool act = g.activeInHierarchy;
					if (act && !b.awoke)
					{
						b.awoke = true;
						Lifecycle(b, "Awake");
						DropUnusedBlanks(b);
						act = g.activeInHierarchy && !b.dead;
					}
					if (act && b.enabled && !b.enabledState)
					{
						b.enabledState = true;
						Lifecycle(b, "OnEnable");
					}
					else if ((!act || !b.enabled) && b.enabledState)
					{
						b.enabledState = false;
						Lifecycle(b, "OnDisable");
					}
					if (!g.activeInHierarchy && b is MonoBehaviour) StopCoroutines((MonoBehaviour)b);
				}
		}

		internal static void Lifecycle(Behaviour b, string name)
		{
			if (!(b is MonoBehaviour)) return;
			IEnumerator r = Call(b, name, null) as IEnumerator;
			if (r != null) StartCoroutine((MonoBehaviour)b, r);
		}

		static MethodInfo Method(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + "." + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Declared))
					if (m.Name == name && m.GetParameters().Length <= 1
						&& (found == null || m.GetParameters().Length > found.GetParameters().Length))
						found = m;
			return methods[key] = found;
		}

		/// <summary>Calls a method by name (any visibility, inherited too) with no argument or one.</summary>
		internal static object Call(object target, string name, object arg)
		{
			MethodInfo m = Method(target.GetType(), name);
			if (m == null) return null;
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				Fail(e.InnerException);
				return null;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, startFrame = Time.frameCount };
			c.stack.Push(routine);
			coroutines.Add(c);
			Run(c);
			return c;
		}

		internal static void Run(Coroutine c)
		{
			try
			{
				c.Advance();
			}
			catch (Exception e)
			{
				c.done = true;
				Fail(e);
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == (object)owner) c.done = true;
		}

		/// <summary>Destroys at once: OnDisable, then OnDestroy for awoken behaviours; the objects then equal null.</summary>
		internal static void Kill(Object o)
		{
			// Passing a Transform is silently ignored, whereas Unity logs an error saying that
			// destroying the Transform component is not permitted.
			if (!o || o is Transform) return;
			GameObject g = o as GameObject;
			List<Component> comps = new List<Component>();
			if (g != null)
				foreach (GameObject x in Tree(g)) comps.AddRange(x.comps);
			else if (o is Component)
				comps.Add((Component)o);
			foreach (Component c in comps)
			{
				Behaviour b = c as Behaviour;
				if (b != null && b.enabledState)
				{
					b.enabledState = false;
					Lifecycle(b, "OnDisable");
				}
			}
			foreach (Component c in comps)
			{
				Behaviour b = c as Behaviour;
				if (b != null && b.awoke && !b.dead) Lifecycle(b, "OnDestroy");
				c.dead = true;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) StopCoroutines(mb);
			}
			if (g != null)
			{
				foreach (GameObject x in Tree(g)) x.dead = true;
				Transform p = g.transform.parent;
				if (p != null) p.children.Remove(g.transform);
				g.transform._parent = null;
			}
			else if (o is Component)
				((Component)o).go.comps.Remove((Component)o);
			o.dead = true;
		}

		internal static bool IsEngine(Type t)
		{
			return t.Assembly == typeof(Object).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
		}

		/// <summary>Fields that a prefab would carry: public, not delegates or dictionaries.</summary>
		internal static bool Serialized(FieldInfo f)
		{
			Type t = f.FieldType;
			// Only public-ness is checked: a public field marked NonSerialized still counts here,
			// though Unity would skip it, and a private field marked SerializeField does not
			// count, though Unity would serialize it.
			return f.IsPublic && !typeof(Delegate).IsAssignableFrom(t) && (!t.IsGenericType || t.GetGenericTypeDefinition() == typeof(List<>));
		}

		static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared)) yield return f;
		}

		static bool Fillable(Type t)
		{
			return IsEngine(t) && typeof(Object).IsAssignableFrom(t);
		}

		internal static Object Asset(Type t, string name)
		{
			Object a = (Object)Activator.CreateInstance(t, true);
			a.m_Name = name;
			return a;
		}

		/// <summary>Fills a new game component's null serialized engine-type fields as a prefab would.</summary>
		internal static void Fill(Component c)
		{
			foreach (FieldInfo f in Fields(c.GetType()))
			{
				Type ft = f.FieldType;
				if (!Serialized(f) || (f.GetValue(c) != null && !ft.IsArray)) continue;
				if (ft.IsArray && Fillable(ft.GetElementType()))
				{
					// A null array gets 16 entries; an array the code sized gets its empty entries filled.
					Array a = (Array)f.GetValue(c) ?? Array.CreateInstance(ft.GetElementType(), 16);
					for (int i = 0; i < a.Length; i++)
						if (a.GetValue(i) == null) a.SetValue(Blank(c, ft.GetElementType(), f, f.Name + i), i);
					f.SetValue(c, a);
				}
				else if (Fillable(ft))
					f.SetValue(c, Blank(c, ft, f, f.Name));
			}
		}

		/// <summary>Destroys the blank children that Fill made for c's fields and that its Awake
		/// pointed elsewhere.</summary>
		static void DropUnusedBlanks(Component c)
		{
			foreach (Transform t in c.transform)
				if (t.go.filledFor != null && t.go.filledFor.DeclaringType.IsInstanceOfType(c) && !PointsAt(t.go.filledFor.GetValue(c), t.go))
					Object.Destroy(t.go);
		}

		static bool PointsAt(object value, GameObject g)
		{
			if (value is Array)
			{
				foreach (object v in (Array)value)
					if (PointsAt(v, g)) return true;
				return false;
			}
			return value is GameObject ? (GameObject)value == g : value is Component && ((Component)value).go == g;
		}

		static object Blank(Component owner, Type t, FieldInfo field, string name)
		{
			if (t == typeof(TextAsset))
				return Resources.File(owner.GetType().Name + "/" + name);
			if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t)) return Asset(t, name);
			if (typeof(Transform).IsAssignableFrom(t) || t == typeof(Animator) || t == typeof(SpriteRenderer))
				return owner.go.GetComponent(t) ?? owner.go.AddComponent(t);
			int count = owner.transform.children.Count;
			GameObject child = owner.transform.Find(name).go;
			if (owner.transform.children.Count > count) child.filledFor = field;
			if (t == typeof(GameObject)) return child;
			return child.GetComponent(t) ?? child.AddComponent(t);
		}

		/// <summary>Copies a game object with its hierarchy and components; references inside the copied
		/// hierarchy point to the copies. Game components get their serialized fields copied.</summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(src, map);
			foreach (KeyValuePair<Object, Object> kv in map)
				if (kv.Key is Component && !(kv.Key is Transform))
					foreach (FieldInfo f in Fields(kv.Key.GetType()))
						if (IsEngine(kv.Key.GetType()) || Serialized(f))
							f.SetValue(kv.Value, CopyValue(f.GetValue(kv.Key), map));
			root.m_Name = src.m_Name + "(Clone)";
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			Refresh(root);
			return root;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.m_Name) { blank = src.blank, active = src.active, filledFor = src.filledFor };
			RectTransform st = (RectTransform)src.transform, gt = (RectTransform)g.transform;
			gt.lp = st.lp;
			gt.lr = st.lr;
			gt.ls = st.ls;
			gt.sizeDelta = st.sizeDelta;
			map[src] = g;
			map[st] = gt;
			foreach (Component c in src.comps)
			{
				if (c is Transform) continue;
				Component n = IsEngine(c.GetType()) ? (Component)c.Copy() : (Component)Activator.CreateInstance(c.GetType(), true);
				Behaviour b = n as Behaviour;
				if (b != null)
				{
					b.go = null;
					b.enabled = ((Behaviour)c).enabled;
					b.awoke = b.enabledState = b.started = false;
				}
				g.Attach(n);
				map[c] = n;
			}
			foreach (Transform t in st.children)
			{
				GameObject cg = CloneTree(t.go, map);
				cg.transform._parent = gt;
				gt.children.Add(cg.transform);
			}
			return g;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			Object m;
			if ((object)o != null) return map.TryGetValue(o, out m) ? m : o;
			if (v is Events.UnityEventBase) return Activator.CreateInstance(v.GetType());
			Array a = v as Array;
			if (a != null)
			{
				Array r = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map), i);
				return r;
			}
			IList l = v as IList;
			if (l != null && v.GetType().IsGenericType)
			{
				IList r = (IList)Activator.CreateInstance(v.GetType());
				foreach (object x in l) r.Add(CopyValue(x, map));
				return r;
			}
			return v;
		}
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(byte[] data) { this.data = data; }

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(data);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public override string ToString() { return text; }
	}
}
