// Stand-in for the Unity 3 player loop (frames, Awake/Start/Update/LateUpdate/FixedUpdate, coroutines, destroys, level loads) and its object registry (headless).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine.Headless
{
	// The driver for the host and the tests.
	public static class Engine
	{
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal static string pendingLevel;
		static float fixedAcc;

		public static Action<string> LevelLoaded;
		public static bool QuitRequested;
		static bool quitSent;
		public static TextWriter Log = Console.Out;
		// Exceptions thrown by game code during messages and coroutines (Unity logs them and goes on).
		public static readonly List<Exception> Exceptions = new List<Exception>();

		public static void RegisterScene(string name, Action build) => scenes[name] = build;
		internal static bool HasScene(string name) => scenes.ContainsKey(name);

		// Marks go and its children as an asset: not live, no Awake, invisible to Find, kept across LoadLevel; Instantiate gives live copies.
		public static GameObject MakePrefab(GameObject go)
		{
			go.prefab = true;
			foreach (Component c in go.components)
				if (c.queued) { c.queued = false; Registry.pending.Remove(c); }
			foreach (Transform t in go.transform.children) MakePrefab(t.gameObject);
			return go;
		}

		public static void Step(float dt)
		{
			Registry.deferAwake = false;
			try
			{
				if (pendingLevel != null) LoadNow();
				Registry.FlushAwake();
				InputDriver.Edges(dt);
				Time.Advance(dt);
				float saved = Time.deltaTime;
				fixedAcc += saved;
				while (fixedAcc >= Time.fixedDeltaTime - 1e-5f)
				{
					fixedAcc -= Time.fixedDeltaTime;
					Time.deltaTime = Time.fixedDeltaTime;
					SendAll("FixedUpdate");
					Physics.Step(Time.fixedDeltaTime);
				}
				Time.deltaTime = saved;
				Registry.FlushAwake();
				foreach (MonoBehaviour mb in Registry.Live<MonoBehaviour>())
					if (!mb.started && mb.enabled && !mb.destroyed && Registry.IsLive(mb.gameObject))
					{
						mb.started = true;
						Messages.Send(mb, "Start", null);
					}
				SendAll("Update");
				foreach (Coroutine co in coroutines.ToArray())
				{
					if (co.done) continue;
					if (co.owner.destroyed || !co.owner.gameObject.activeSelf) co.done = true;
					else if (co.Ready()) co.Advance();
				}
				coroutines.RemoveAll(c => c.done);
				Animation.AdvanceAll(Time.deltaTime);
				SendAll("LateUpdate");
				DestroyDue();  // as Unity: what the update loop destroyed is gone before rendering (OnGUI)
				var gui = new List<KeyValuePair<MonoBehaviour, Action>>();
				foreach (MonoBehaviour mb in Registry.Live<MonoBehaviour>())
				{
					MethodInfo m = Messages.Zero(mb.GetType(), "OnGUI");
					if (m == null || !mb.started || !mb.enabled || mb.destroyed) continue;
					MonoBehaviour b = mb;
					gui.Add(new KeyValuePair<MonoBehaviour, Action>(b, () => { if (!b.destroyed && b.enabled && b.gameObject.activeSelf) Messages.Invoke(b, m, null); }));
				}
				GuiPass.Run(gui);
				AudioSource.AdvanceAll(dt);
				if (QuitRequested && !quitSent)
				{
					quitSent = true;
					foreach (MonoBehaviour mb in Registry.Live<MonoBehaviour>()) Messages.Send(mb, "OnApplicationQuit", null);
				}
				DestroyDue();
				Registry.Compact();
			}
			finally { Registry.deferAwake = true; }
		}

		// The destroys that are due (deferred, or timed and expired), including those that OnDestroy asks for.
		static void DestroyDue()
		{
			while (true)
			{
				var now = new List<Object>();
				var keep = new List<KeyValuePair<Object, float>>();
				foreach (var d in destroys)
					if (d.Value < 0 || Time.time >= d.Value) now.Add(d.Key); else keep.Add(d);
				if (now.Count == 0) break;
				destroys.Clear();
				destroys.AddRange(keep);
				foreach (Object o in now) DestroyNow(o);
			}
		}

		static void SendAll(string message)
		{
			foreach (MonoBehaviour mb in Registry.Live<MonoBehaviour>())
			{
				if (!mb.started || !mb.enabled || mb.destroyed || !Registry.IsLive(mb.gameObject)) continue;
				MethodInfo m = Messages.Zero(mb.GetType(), message);
				if (m != null) Messages.Invoke(mb, m, null);
			}
		}

		static void LoadNow()
		{
			string name = pendingLevel;
			pendingLevel = null;
			foreach (GameObject go in Registry.objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.dontDestroy && !go.prefab) DestroyNow(go);
			Registry.Compact();
			Application.loadedLevelName = name;
			Time.levelStart = Time.time;
			Registry.deferAwake = true;
			try { scenes[name](); }
			catch (Exception e) { Report(e); }
			finally { Registry.deferAwake = false; }
			Registry.FlushAwake();
			// No OnLevelWasLoaded message goes to scripts here, unlike Unity 3, which sends it to
			// scripts after a level loads; only the LevelLoaded hook is called.
			LevelLoaded?.Invoke(name);
		}

		// Everything destroyed (DontDestroyOnLoad roots and prefabs too), time back to 0, input cleared; scenes stay registered.
		public static void Reset()
		{
			foreach (GameObject go in Registry.objects.ToArray())
				if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
			Registry.objects.Clear();
			Registry.components.Clear();
			Registry.pending.Clear();
			coroutines.Clear();
			destroys.Clear();
			Exceptions.Clear();
			pendingLevel = null;
			fixedAcc = 0;
			QuitRequested = quitSent = false;
			Application.loadedLevelName = "";
			Time.Reset();
			InputDriver.Clear();
			GuiPass.Reset();
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (Transform c in go.transform.children.ToArray()) DestroyNow(c.gameObject);
				foreach (Component c in go.components.ToArray()) Kill(c);
				go.transform.SetParentRaw(null);
				go.destroyed = true;
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (o is Component comp)
			{
				Kill(comp);
				comp.gameObject.components.Remove(comp);
			}
			else o.destroyed = true;
		}

		static void Kill(Component c)
		{
			if (c.destroyed) return;
			// Only OnDestroy is sent here, while Unity also calls OnDisable on an enabled script
			// of an active object before its OnDestroy.
			if (c is MonoBehaviour alive && c.awoken) Messages.Send(alive, "OnDestroy", null);
			try { c.EngineDestroy(); }
			catch (Exception e) { Report(e); }
			c.destroyed = true;
			if (c is MonoBehaviour mb) StopCoroutines(null, mb);
		}

		internal static void StopCoroutines(GameObject go, MonoBehaviour owner)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == owner || (go != null && co.owner.go == go)) co.done = true;
		}

		internal static void Report(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Exceptions.Add(e);
			Log.WriteLine("Exception: " + e);
		}
	}

	internal static class Registry
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Component> pending = new List<Component>();
		// Awake waits (until the builder returns or the next Step) outside the frame's script phases.
		internal static bool deferAwake = true;

		// Destroyed objects stay in the lists (skipped everywhere) until this runs at the end of the frame.
		internal static void Compact()
		{
			objects.RemoveAll(o => o.destroyed);
			components.RemoveAll(c => c.destroyed);
		}

		internal static bool IsLive(GameObject go) => go.activeSelf && !go.prefab && !go.destroyed;

		// Components of type T on active, non-prefab, non-destroyed objects, in creation order (a snapshot).
		internal static IEnumerable<T> Live<T>() where T : Component
		{
			var r = new List<T>();
			foreach (Component c in components)
				if (c is T t && c.awoken && !c.destroyed && IsLive(c.go)) r.Add(t);
			return r;
		}

		// Calls method on every MonoBehaviour of go (enabled or not), as Unity's messages do.
		internal static void SendMessage(GameObject go, string method, object arg)
		{
			// An object with no script that has method gets nothing and no error is logged, unlike
			// Unity's SendMessage, whose default RequireReceiver option logs an error.
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) Messages.Send(mb, method, arg);
		}

		internal static void Wake(GameObject go) => Wake(new List<GameObject> { go });
		internal static void Wake(List<GameObject> gos)
		{
			var list = new List<Component>();
			foreach (GameObject go in gos)
				if (IsLive(go))
					foreach (Component c in go.components)
						if (!c.awoken && !c.queued && !c.destroyed) list.Add(c);
			if (!deferAwake) { Awake(list); return; }
			foreach (Component c in list) c.queued = true;
			pending.AddRange(list);
		}

		internal static void FlushAwake()
		{
			while (pending.Count > 0)
			{
				var list = new List<Component>();
				foreach (Component c in pending)
				{
					c.queued = false;
					if (!c.awoken && !c.destroyed && IsLive(c.go)) list.Add(c);
				}
				pending.Clear();
				Awake(list);
			}
		}

		static void Awake(List<Component> list)
		{
			foreach (Component c in list)
			{
				c.awoken = true;
				try { c.EngineAwake(); }
				catch (Exception e) { Engine.Report(e); }
			}
			foreach (Component c in list)
				if (c is MonoBehaviour mb && !mb.destroyed) Messages.Send(mb, "Awake", null);
		}
	}

	// Script messages by name, at any visibility, including base classes; MethodInfos cached per type.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Get(Type t, string name)
		{
			if (cache.TryGetValue((t, name), out var r)) return r;
			r = new MethodInfo[0];
			for (Type b = t; b != null && b != typeof(MonoBehaviour); b = b.BaseType)
			{
				var l = new List<MethodInfo>();
				foreach (MethodInfo m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) l.Add(m);
				if (l.Count > 0) { r = l.ToArray(); break; }
			}
			return cache[(t, name)] = r;
		}

		internal static MethodInfo Zero(Type t, string name)
		{
			foreach (MethodInfo m in Get(t, name)) if (m.GetParameters().Length == 0) return m;
			return null;
		}

		// A 1-parameter method taking arg is preferred when arg is given; else the 0-parameter one.
		internal static void Send(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo zero = null, one = null;
			foreach (MethodInfo m in Get(mb.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) zero = m;
				else if (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)) one = m;
			}
			MethodInfo pick = arg != null ? one ?? zero : zero ?? one;
			if (pick != null) Invoke(mb, pick, pick.GetParameters().Length == 0 ? null : new[] { arg });
		}

		internal static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				if (m.Invoke(mb, args) is IEnumerator e) mb.StartCoroutine(e);
			}
			catch (Exception e) { Engine.Report(e); }
		}
	}
}
