// Stand-in for Unity's UnityEngine.GameObject, with the placeholder rules for missing scene/prefab content (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true, placeholder, asset, dontDestroyOnLoad;
		readonly Transform t;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			t = (Transform)CreateComponent(typeof(Transform));
			all.Add(this);
		}

		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy { get { return !destroyed && activeSelfValue && (t.parent == null || t.parent.gameObject.activeInHierarchy); } }
		internal bool isAsset { get { return t.root.gameObject.asset; } }
		// In the running scene: active in the hierarchy and not an asset (prefab) object.
		internal bool live { get { return activeInHierarchy && !isAsset; } }

		public void SetActive(bool value)
		{
			bool was = live;
			activeSelfValue = value;
			Engine.ActiveChanged(this, was);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			Component c = FindComponent(type);
			if (c == null && placeholder && Placeholders.CanMake(type))
			{
				c = AddComponent(type);
				if (c is MonoBehaviour m) Engine.Found(m);
			}
			return c;
		}
		internal Component FindComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		// Components of type T on this object and its descendants (no placeholders are made).
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var found = new List<T>();
			var stack = new Stack<GameObject>();
			stack.Push(this);
			while (stack.Count > 0)
			{
				GameObject go = stack.Pop();
				if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) continue;
				foreach (Component c in go.components) if (c is T x && !c.destroyed) found.Add(x);
				for (int i = go.t.children.Count - 1; i >= 0; i--) stack.Push(go.t.children[i].gameObject);
			}
			return found.ToArray();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new Type[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (req != null && !req.IsAbstract && FindComponent(req) == null) AddComponent(req);
			Component c = CreateComponent(type);
			if (placeholder)
			{
				Placeholders.Fill(c);
				// The content its fields reference was in the scene before it, and starts first.
				if (c is MonoBehaviour filled) { Engine.behaviours.Remove(filled); Engine.behaviours.Add(filled); }
			}
			if (c is MonoBehaviour m && live) Engine.Awake(m);
			return c;
		}
		internal Component CreateComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour m) Engine.behaviours.Add(m);
			return c;
		}

		public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null); }
		public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value); }

		// "A/B/C" walks from a root object; a plain name searches every active object.
		public static GameObject Find(string name)
		{
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in SceneObjects()) if (go.name == name) return go;
				return null;
			}
			string path = name.TrimStart('/');
			int cut = path.IndexOf('/');
			foreach (GameObject root in SceneRoots())
			{
				if (!root.activeSelfValue || root.name != path.Substring(0, cut)) continue;
				Transform found = root.t.FindChild(path.Substring(cut + 1), false);
				if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
			}
			return null;
		}

		internal static List<GameObject> SceneRoots()
		{
			var roots = new List<GameObject>();
			foreach (GameObject go in all)
				if (!go.destroyed && !go.asset && go.t.parent == null) roots.Add(go);
			return roots;
		}

		// Every active scene object, depth first from the roots in creation order.
		internal static IEnumerable<GameObject> SceneObjects()
		{
			var stack = new Stack<GameObject>();
			List<GameObject> roots = SceneRoots();
			for (int i = roots.Count - 1; i >= 0; i--) if (roots[i].activeSelfValue) stack.Push(roots[i]);
			while (stack.Count > 0)
			{
				GameObject go = stack.Pop();
				yield return go;
				for (int i = go.t.children.Count - 1; i >= 0; i--)
				{
					GameObject c = go.t.children[i].gameObject;
					if (c.activeSelfValue && !c.destroyed) stack.Push(c);
				}
			}
		}
	}

	// Placeholders stand for scene and prefab content that is not here (see DESIGN.md).
	internal static class Placeholders
	{
		const int ListCount = 40;
		static readonly List<Type> chain = new List<Type>();
		static readonly List<Component> owners = new List<Component>();

		internal static bool IsSceneClass(Type t)
		{
			for (; t != null; t = t.BaseType) if (t.Name == "SceneObject") return true;
			return false;
		}

		internal static bool CanMake(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters && !IsSceneClass(t);
		}

		internal static GameObject Child(Transform parent, string name)
		{
			GameObject go = new GameObject(name);
			go.placeholder = true;
			go.transform.Attach(parent);
			return go;
		}

		// A blank asset of the asked type (a GameObject, or a GameObject holding the component).
		internal static Object Asset(Type type, string name)
		{
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = new GameObject(name);
				go.placeholder = go.asset = true;
				if (type == typeof(Object) || type == typeof(GameObject)) return go;
				return type == typeof(Transform) ? go.transform : CanMake(type) ? go.AddComponent(type) : null;
			}
			Object a = (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type, true);
			a.name = name;
			return a;
		}

		static bool Makeable(Type t)
		{
			if (t == typeof(GameObject) || t == typeof(Transform)) return true;
			if (typeof(Component).IsAssignableFrom(t)) return CanMake(t) && !chain.Contains(t);
			return typeof(Object).IsAssignableFrom(t) && t != typeof(Object) && !t.IsAbstract
				&& t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		static Object Make(Component owner, string name, Type t)
		{
			if (t == typeof(GameObject)) return Child(owner.transform, name);
			if (t == typeof(Transform)) return Child(owner.transform, name).transform;
			if (typeof(Component).IsAssignableFrom(t)) return Child(owner.transform, name).AddComponent(t);
			return Asset(t, name);
		}

		// The nearest component of exactly type t being filled above the current one, or null.
		static Component Owner(Type t)
		{
			for (int i = chain.Count - 2; i >= 0; i--) if (chain[i] == t) return owners[i];
			return null;
		}

		// Before Awake: null inspector references get placeholders, empty lists get ListCount of them.
		internal static void Fill(Component c)
		{
			chain.Add(c.GetType());
			owners.Add(c);
			try
			{
				for (Type t = c.GetType(); t != null && t.Namespace != "UnityEngine"; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!Object.IsSerialized(f)) continue;
						Type ft = f.FieldType;
						object v = f.GetValue(c);
						Type et = ft.IsArray ? ft.GetElementType() : (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) ? ft.GetGenericArguments()[0] : null;
						if (et != null)
						{
							if (!typeof(Object).IsAssignableFrom(et) || (v != null && ((ICollection)v).Count > 0) || !Makeable(et)) continue;
							IList list = ft.IsArray ? (IList)Array.CreateInstance(et, ListCount) : (IList)(v ?? Activator.CreateInstance(ft));
							for (int i = 0; i < ListCount; i++)
							{
								Object e = Make(c, f.Name + i, et);
								if (ft.IsArray) list[i] = e; else list.Add(e);
							}
							f.SetValue(c, list);
						}
						else if (typeof(Object).IsAssignableFrom(ft) && v == null && Makeable(ft))
							f.SetValue(c, Make(c, f.Name, ft));
						// A part's reference to an owner being filled higher up: that owner.
						else if (typeof(Component).IsAssignableFrom(ft) && v == null && Owner(ft) != null)
							f.SetValue(c, Owner(ft));
					}
			}
			finally { chain.RemoveAt(chain.Count - 1); owners.RemoveAt(owners.Count - 1); }
		}
	}
}
