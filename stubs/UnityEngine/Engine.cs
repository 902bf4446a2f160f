// Stand-in for Unity's player loop and UnityEngine.Time: a driver (not Unity API) that the example and tests call to run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly List<KeyValuePair<string, bool>> pendingLoads = new List<KeyValuePair<string, bool>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static readonly Dictionary<string, Type> sceneTypes = new Dictionary<string, Type>();
		internal static int frame;
		internal static int touchFrame = -1;
		static long invokeSeq;

		class Invocation { public MonoBehaviour target; public string method; public double due; public long seq; }

		// Exceptions thrown by messages, invokes and coroutines (each is logged and the frame goes on).
		public static int ExceptionCount { get; private set; }

		// The active root objects of the running scene.
		public static IList<GameObject> Roots
		{
			get { return GameObject.SceneRoots().FindAll(g => g.activeSelfValue); }
		}

		internal static double Now { get { return frame / 60.0; } }

		// One frame: pending scene loads, Start, Update, due Invokes, coroutines, then the end-of-frame
		// destroys; then every clock moves on 1/60 s.
		public static void Step()
		{
			var loads = pendingLoads.ToArray();
			pendingLoads.Clear();
			foreach (var l in loads)
			{
				try { LoadScene(l.Key, l.Value); }
				catch (Exception e) { Report(e); }
			}

			for (bool any = true; any; )
			{
				any = false;
				foreach (MonoBehaviour m in behaviours.ToArray())
					if (!m.started && m.awoken && !m.destroyed && m.enabled && m.go.live) { m.started = true; any = true; Call(m, "Start"); }
			}
			foreach (MonoBehaviour m in behaviours.ToArray())
				if (m.started && !m.destroyed && m.enabled && m.go.live) Call(m, "Update");

			for (int pass = 0; pass < 100; pass++)
			{
				List<Invocation> due = invokes.FindAll(i => i.due <= Now + 1e-6);
				if (due.Count == 0) break;
				due.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.seq.CompareTo(b.seq));
				foreach (Invocation i in due)
				{
					invokes.Remove(i);
					if (Object.IsNull(i.target)) continue;
					MethodInfo mi = FindMethod(i.target.GetType(), i.method);
					if (mi == null) Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
					else Call(i.target, mi, null);
				}
			}

			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.steppedFrame == frame) continue;
				if (Object.IsNull(c.owner) || !c.owner.go.live) { Stop(c); continue; }
				object w = c.waitFor;
				if ((w is Coroutine k && !k.done) || (w is WWW www && !www.isDone)) continue;
				Advance(c);
			}

			for (int pass = 0; pass < 100 && pendingDestroy.Count > 0; pass++)
			{
				var list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			behaviours.RemoveAll(m => m.destroyed);
			GameObject.all.RemoveAll(g => g.destroyed);
			frame++;
		}

		// A tap on the screen (not on a button): the first mouse button is down during the next frame.
		public static void Touch()
		{
			touchFrame = frame;
		}

		// Clears the whole world for the next test.
		public static void Reset()
		{
			foreach (GameObject g in GameObject.all)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
			}
			GameObject.all.Clear();
			behaviours.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); pendingLoads.Clear();
			frame = 0;
			touchFrame = -1;
			ExceptionCount = 0;
			Application.targetFrameRate = -1;
			PlayerPrefs.Load();
			Resources.cache.Clear();
			ReloadStatics();
		}

		static Dictionary<FieldInfo, object> initialStatics;

		// As a new start of the player does: the static fields of the game's own types (everything
		// in this assembly outside UnityEngine) go back to their values at the first start. Their
		// initial values are plain values (none of them is a collection made at load).
		static void ReloadStatics()
		{
			bool first = initialStatics == null;
			if (first) initialStatics = new Dictionary<FieldInfo, object>();
			foreach (Type t in typeof(Engine).Assembly.GetTypes())
			{
				if (t.Namespace == "UnityEngine" || t.ContainsGenericParameters) continue;
				if (first) System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsLiteral || f.IsInitOnly) continue;
					if (first) initialStatics[f] = f.GetValue(null);
					else f.SetValue(null, initialStatics[f]);
				}
			}
		}

		internal static void Report(Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			ExceptionCount++;
			Debug.LogError(e.ToString());
		}

		// Message lookup by name on the runtime type, non-public and base-class declarations included;
		// the most derived parameterless one wins.
		static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.AssemblyQualifiedName + ":" + name;
			MethodInfo mi;
			if (methods.TryGetValue(key, out mi)) return mi;
			for (Type t = type; mi == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				mi = t.GetMethod(name, Declared, null, Type.EmptyTypes, null);
			return methods[key] = mi;
		}

		static void Call(MonoBehaviour m, string message)
		{
			MethodInfo mi = FindMethod(m.GetType(), message);
			if (mi != null) Call(m, mi, null);
		}

		static void Call(MonoBehaviour m, MethodInfo mi, object[] args)
		{
			try { mi.Invoke(m, args); }
			catch (Exception e) { Report(e); }
		}

		static int awakeDepth;

		internal static void Awake(MonoBehaviour m)
		{
			if (m.awoken) return;
			m.awoken = true;
			awakeDepth++;
			try { Call(m, "Awake"); }
			finally { awakeDepth--; }
		}

		// Scene content made on demand after the scene woke has been there from the start, so it
		// has started too.
		internal static void Found(MonoBehaviour m)
		{
			if (awakeDepth > 0 || m.started || !m.awoken || !m.go.live) return;
			m.started = true;
			Call(m, "Start");
		}

		// Awake for every behaviour not yet awoken in the active part of the tree, parents first.
		internal static void AwakeTree(GameObject root)
		{
			if (!root.live) return;
			foreach (Component c in root.components.ToArray())
				if (c is MonoBehaviour m && !m.destroyed && root.live) Awake(m);
			foreach (Transform child in root.transform.children.ToArray())
				if (child.gameObject.activeSelfValue) AwakeTree(child.gameObject);
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.live;
			if (!was && now) AwakeTree(go);
			else if (was && !now)
				foreach (Coroutine c in coroutines.ToArray())
					if (Object.IsNull(c.owner) || !c.owner.go.live) Stop(c);
		}

		internal static void Invoke(MonoBehaviour target, string method, float delay)
		{
			invokes.Add(new Invocation { target = target, method = method, due = Now + delay, seq = ++invokeSeq });
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			var c = new Coroutine { owner = owner, routine = routine };
			if (!owner.go.live)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		// Runs a coroutine to its next yield: null or a number waits a frame, a WWW until it is done,
		// a nested coroutine (IEnumerator or Coroutine) until it ends.
		static void Advance(Coroutine c)
		{
			c.steppedFrame = frame;
			try
			{
				if (!c.routine.MoveNext()) { Finish(c); return; }
				object cur = c.routine.Current;
				c.waitFor = cur is IEnumerator e ? StartCoroutine(c.owner, e) : cur;
			}
			catch (Exception e) { Report(e); Finish(c); }
		}

		static void Stop(Coroutine c) { c.done = true; coroutines.Remove(c); }

		static void Finish(Coroutine c)
		{
			Stop(c);
			foreach (Coroutine w in coroutines.ToArray())
				if (w.waitFor == c && !w.done && w.steppedFrame != frame) Advance(w);
		}

		internal static void Destroy(Object o)
		{
			if (!Object.IsNull(o) && !pendingDestroy.Contains(o)) pendingDestroy.Add(o);
		}

		static void DestroyNow(Object o)
		{
			if (Object.IsNull(o)) return;
			if (o is GameObject g)
			{
				var tree = new List<GameObject>();
				Collect(g, tree);
				foreach (GameObject x in tree)
					foreach (Component c in x.components.ToArray())
						if (c is MonoBehaviour m && m.awoken && !m.destroyed) Call(m, "OnDestroy");
				g.transform.Attach(null);
				foreach (GameObject x in tree)
				{
					x.destroyed = true;
					foreach (Component c in x.components) c.destroyed = true;
				}
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (o is Component c)
			{
				if (c is MonoBehaviour m && m.awoken) Call(m, "OnDestroy");
				c.go.components.Remove(c);
				c.destroyed = true;
			}
			else o.destroyed = true;
		}

		static void Collect(GameObject g, List<GameObject> tree)
		{
			tree.Add(g);
			foreach (Transform c in g.transform.children) Collect(c.gameObject, tree);
		}

		internal static void QueueLoad(string name, bool additive) { pendingLoads.Add(new KeyValuePair<string, bool>(name, additive)); }

		// A scene is a new placeholder root named after it, holding the same-named class.
		static void LoadScene(string name, bool additive)
		{
			if (!additive)
				foreach (GameObject root in GameObject.SceneRoots())
					if (!root.dontDestroyOnLoad) DestroyNow(root);
			GameObject go = new GameObject(name);
			go.placeholder = true;
			Type t = SceneType(name);
			if (t == null) Debug.LogWarning("Scene '" + name + "' has no class of that name: its root stays empty.");
			else go.AddComponent(t);
		}

		// A MonoBehaviour subclass in the global namespace of any loaded assembly.
		static Type SceneType(string name)
		{
			Type found;
			if (sceneTypes.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (a.IsDynamic) continue;
				Type t = a.GetType(name, false);
				if (t != null && t.Namespace == null && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters) { found = t; break; }
			}
			return sceneTypes[name] = found;
		}

		internal static bool IsSceneName(string name)
		{
			Type t = SceneType(name);
			return t != null && Placeholders.IsSceneClass(t);
		}

		// SendMessage: every behaviour on the object with a method of that name gets it; the argument
		// fills the first parameter (text converted to its type), the other parameters take their defaults.
		internal static void SendMessage(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy) { Debug.LogWarning("SendMessage " + name + ": '" + go.name + "' is inactive."); return; }
			bool any = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
				object[] args = null;
				MethodInfo target = null;
				for (Type t = c.GetType(); target == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo mi in t.GetMethods(Declared))
						if (mi.Name == name && (args = Bind(mi, value)) != null) { target = mi; break; }
				if (target == null) continue;
				any = true;
				Call(mb, target, args);
			}
			if (!any) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		static object[] Bind(MethodInfo mi, object value)
		{
			ParameterInfo[] ps = mi.GetParameters();
			var args = new object[ps.Length];
			int first = 0;
			if (value != null && ps.Length > 0)
			{
				try { args[0] = Convert(value, ps[0].ParameterType); first = 1; }
				catch (Exception) { }
			}
			for (int i = first; i < ps.Length; i++)
			{
				if (!ps[i].IsOptional) return null;
				args[i] = Type.Missing;
			}
			return args;
		}

		static object Convert(object value, Type type)
		{
			if (type.IsInstanceOfType(value)) return value;
			if (type.IsEnum) return Enum.Parse(type, value.ToString(), true);
			if (type == typeof(Vector2) && value is string xy)
			{
				// A drag's delta as text "x,y" (NGUI's OnDrag).
				string[] f = xy.Split(',');
				return new Vector2(float.Parse(f[0], CultureInfo.InvariantCulture), float.Parse(f[1], CultureInfo.InvariantCulture));
			}
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}

	public static class Time
	{
		public static float deltaTime { get { return 1f / 60f; } }
		public static float time { get { return (float)Engine.Now; } }
		public static float realtimeSinceStartup { get { return (float)Engine.Now; } }
	}
}
