// Stands in for the Unity engine: Object, GameObject, Component, Transform, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool dead;
		internal string m_Name;

		public string name
		{
			get { Component c = this as Component; return c != null ? c.go.m_Name : m_Name; }
			set { Component c = this as Component; if (c != null) c.go.m_Name = value; else m_Name = value; }
		}

		internal Object Copy() { return (Object)MemberwiseClone(); }

		static bool Same(Object a, Object b)
		{
			bool an = (object)a == null, bn = (object)b == null;
			if (an && bn) return true;
			if (bn) return a.dead;
			if (an) return b.dead;
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object a, Object b) { return Same(a, b); }
		public static bool operator !=(Object a, Object b) { return !Same(a, b); }
		public static implicit operator bool(Object o) { return (object)o != null && !o.dead; }
		public override bool Equals(object o) { return o is Object ? Same(this, (Object)o) : o == null && dead; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }

		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj) Engine.pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Engine.now + t));
		}

		public static void DestroyImmediate(Object obj) { Engine.Kill(obj); }
		public static void DontDestroyOnLoad(Object target) { }
	}

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool blank, asset, active = true;
		/// <summary>The serialized field that Fill made this blank child for.</summary>
		internal FieldInfo filledFor;
		readonly Transform _transform;

		public GameObject(string name)
		{
			m_Name = name;
			// Every object gets a RectTransform here, even one outside any UI, whereas Unity gives
			// a plain Transform to objects that are not UI elements.
			_transform = new RectTransform();
			Attach(_transform);
			Engine.objects.Add(this);
		}

		/// <summary>The scene's root objects, in creation order (for the start program).</summary>
		public static List<GameObject> SceneObjects()
		{
			return Engine.objects.FindAll(g => !g.dead && !g.asset && g._transform.parent == null);
		}

		/// <summary>The object's own T if it has one; never adds one, blank or not (for the start program).</summary>
		public T GetComponentInSelf<T>() where T : Component
		{
			foreach (Component c in comps)
				if (c is T) return (T)c;
			return null;
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!active || dead) return false;
				Transform p = _transform.parent;
				return p == null ? !asset : p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Engine.Refresh(this);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour) Engine.behaviours.Add((MonoBehaviour)c);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in comps)
				if (type.IsInstanceOfType(c)) return c;
			// On a blank object a missing component is created and attached on request, whereas
			// Unity's GetComponent returns null when the component is absent.
			if (blank && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) return AddComponent(type);
			return null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			foreach (GameObject g in Engine.Tree(this))
				if (includeInactive || g.activeInHierarchy)
					foreach (Component c in g.comps)
						if (c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return _transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.Fill(c);
			Engine.Refresh(this);
			return c;
		}

		/// <summary>
		/// The options argument is ignored, and neither overload ever reports a method that no
		/// component has; Unity's default RequireReceiver option logs an error in that case.
		/// </summary>
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null); }

		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy) return;
			foreach (Component c in comps.ToArray())
				if (c is MonoBehaviour) Engine.Call(c, methodName, value);
		}

		/// <summary>
		/// The name is compared whole against every live object, so a name containing '/' is not
		/// walked as a hierarchy path the way Unity's GameObject.Find does.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject g in Engine.objects)
				if (g.m_Name == name && g.activeInHierarchy) return g;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null) { go.SendMessage(methodName, value); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal List<Transform> children = new List<Transform>();
		internal Vector3 lp;
		internal Quaternion lr = new Quaternion(0, 0, 0, 1);
		internal Vector3 ls = Vector3.one;

		public Transform parent { get { return _parent; } set { SetParent(value); } }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			if (_parent != null) _parent.children.Remove(this);
			_parent = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			Engine.Refresh(go);
		}

		static float Div(float a, float b) { return b == 0 ? 0 : a / b; }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		/// <summary>
		/// Only a setter exists here, while Unity's localRotation can also be read.
		/// </summary>
		public Quaternion localRotation { set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 lossyScale { get { return _parent == null ? ls : Vector3.Scale(_parent.lossyScale, ls); } }

		public Vector3 position
		{
			get { return _parent == null ? lp : _parent.TransformPoint(lp); }
			set { lp = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? lr : _parent.rotation * lr; }
			set { lr = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) { lr = lr * Quaternion.Euler(xAngle, yAngle, zAngle); }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = lp + lr * Vector3.Scale(ls, p);
			return _parent == null ? v : _parent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(lr) * ((_parent == null ? p : _parent.InverseTransformPoint(p)) - lp);
			return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
		}

		/// <summary>Finds a child by name or path; a missing one is made as a blank child.</summary>
		public Transform Find(string n)
		{
			// Unity's Transform.Find returns null for a missing child; here the lookup never
			// fails, because each missing path part is created on the spot.
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = t.children.Find(c => c.go.m_Name == part);
				if (next == null)
				{
					GameObject g = new GameObject(part);
					g.blank = true;
					next = g.transform;
					next._parent = t;
					t.children.Add(next);
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild(string n) { return Find(n); }

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t._parent)
				if (t == p) return true;
			return false;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		/// <summary>
		/// Here anchoredPosition is just the x and y of localPosition, with no anchors or pivot
		/// involved, unlike Unity, where it is measured from the anchor reference point.
		/// </summary>
		public Vector2 anchoredPosition { get { return new Vector2(lp.x, lp.y); } set { lp = new Vector3(value.x, value.y, lp.z); } }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		internal bool awoke, enabledState, started;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (go != null) Engine.Refresh(go);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
	}

	public enum SendMessageOptions
	{
		DontRequireReceiver,
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal double wake;
		internal int startFrame;

		/// <summary>Runs the routine up to its next yield; nested routines run in place.</summary>
		internal void Advance()
		{
			while (!done)
			{
				IEnumerator e = stack.Peek();
				if (!e.MoveNext())
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				// A yielded Coroutine object is treated like null and resumes on the next frame,
				// whereas Unity waits until that nested coroutine finishes.
				wake = y is WaitForSeconds ? Engine.now + ((WaitForSeconds)y).seconds : 0;
				return;
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
}
