// Stand-in for the Unity engine's player loop (engine not available here): the one surface that is not Unity's. The host runs frames on a
// fixed clock (Start, 2D triggers, Update, coroutines, Updating, LateUpdate, end of frame, Destroy), builds scenes and prefabs, and sets input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Length of one frame on the game clock.</summary>
		public static float FrameDelta = 1f / 60f;
		/// <summary>Application.persistentDataPath.</summary>
		public static string PersistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "persistent");
		/// <summary>Raised once a frame after Update and the coroutines, before LateUpdate.</summary>
		public static event Action Updating;
		/// <summary>Raised by Reset, so stand-ins clear their static state.</summary>
		public static event Action Resetting;

		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider2D> Colliders = new List<Collider2D>();
		internal static readonly List<Coroutine> Routines = new List<Coroutine>();
		internal static readonly List<(MonoBehaviour Target, string Method, float Due, int Frame)> Invokes = new List<(MonoBehaviour, string, float, int)>();
		internal static readonly List<(Object Target, float Due)> Doomed = new List<(Object, float)>();
		internal static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
		/// <summary>Registered scene names; the index is the build index.</summary>
		internal static readonly List<string> SceneNames = new List<string>();
		internal static readonly List<string> LoadedScenes = new List<string> { "" };
		internal const string KeptScene = "DontDestroyOnLoad";
		internal static string ActiveScene = "", LoadingScene;
		static readonly Dictionary<string, Action> _Scenes = new Dictionary<string, Action>();
		static readonly List<(string Name, LoadSceneMode Mode)> _SceneLoads = new List<(string, LoadSceneMode)>();
		static int _LoadDepth;
		static List<MonoBehaviour> _Pending = new List<MonoBehaviour>();
		static readonly Dictionary<(Type, string, int), MethodInfo> _Messages = new Dictionary<(Type, string, int), MethodInfo>();

		internal static Vector3 MousePos;
		internal static bool MouseHeld, MouseDown, MouseUp;
		static bool _MouseNext;
		internal static Touch[] Touches = new Touch[0];
		static Touch[] _NextTouches;

		public static void Frame()
		{
			Time.Advance(FrameDelta);
			MouseDown = _MouseNext && !MouseHeld;
			MouseUp = !_MouseNext && MouseHeld;
			MouseHeld = _MouseNext;
			Touches = _NextTouches ?? new Touch[0];
			_NextTouches = null;
			while (_SceneLoads.Count > 0)
			{
				var load = _SceneLoads[0];
				_SceneLoads.RemoveAt(0);
				LoadScene(load.Name, load.Mode);
			}
			KillDue(d => d.Due < Time.time);    // destroyed before this frame (during a load): gone before Start
			for (int pass = 0; pass < 8; pass++)
			{
				var starting = Behaviours.Where(m => m._On && !m._Started).ToList();
				if (starting.Count == 0) break;
				foreach (var m in starting)
					if (m._On && !m._Started)
					{
						m._Started = true;
						if (Send(m, "Start") is IEnumerator routine) m.StartCoroutine(routine);
					}
			}
			Physics2D.Step();
			foreach (var m in Behaviours.ToArray()) if (m._On && m._Started) Send(m, "Update");
			Resume(false);
			foreach (var call in Invokes.ToArray())
				if (Time.frameCount > call.Frame && Time.time >= call.Due)
				{
					Invokes.Remove(call);
					if (!call.Target._Destroyed) Send(call.Target, call.Method);
				}
			Raise(Updating);
			foreach (var m in Behaviours.ToArray()) if (m._On && m._Started) Send(m, "LateUpdate");
			Resume(true);
			for (int pass = 0; pass < 16 && KillDue(d => d.Due <= Time.time) > 0; pass++) { }
			Objects.RemoveAll(o => o._Destroyed);
			Behaviours.RemoveAll(o => o._Destroyed);
			Colliders.RemoveAll(o => o._Destroyed);
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++) Frame();
		}

		/// <summary>Runs frames until sec passed on the unscaled clock (so a paused game still moves on).</summary>
		public static void Seconds(float sec)
		{
			var end = Time.realtimeSinceStartup + sec - FrameDelta * 0.01f;
			while (Time.realtimeSinceStartup < end) Frame();
		}

		/// <summary>Builds like a scene load: Awake (all), then OnEnable, for what build created, once it returned.</summary>
		public static void Load(Action build)
		{
			_LoadDepth++;
			try { build(); }
			finally { _LoadDepth--; }
			if (_LoadDepth > 0) return;
			var list = _Pending;
			_Pending = new List<MonoBehaviour>();
			foreach (var m in list) m._Deferred = false;
			foreach (var m in list) Awaken(m);
			foreach (var m in list) Sync(m);
		}

		/// <summary>Marks go and its children as an asset: out of the scene, no lifecycle, not found; Instantiate makes live copies.</summary>
		public static GameObject Prefab(GameObject go)
		{
			go._Asset = true;
			SyncTree(go);
			return go;
		}

		public static void RegisterResource(string path, Object asset)
		{
			Assets[path] = asset;
			if (asset is GameObject go) Prefab(go);
		}

		public static void RegisterScene(string name, Action build)
		{
			_Scenes[name] = build;
			if (!SceneNames.Contains(name)) SceneNames.Add(name);
		}

		/// <summary>Destroys everything in the scenes, puts the clock back to 0, clears the registries and raises Resetting.</summary>
		public static void Reset()
		{
			foreach (var go in Objects.ToArray()) if (IsSceneRoot(go)) Kill(go);
			Objects.Clear(); Behaviours.Clear(); Colliders.Clear(); Routines.Clear(); Invokes.Clear(); Doomed.Clear();
			Assets.Clear(); _Scenes.Clear(); SceneNames.Clear(); _SceneLoads.Clear(); _Pending.Clear(); Physics2D.Contacts.Clear();
			_LoadDepth = 0;
			LoadedScenes.Clear();
			LoadedScenes.Add("");
			ActiveScene = "";
			LoadingScene = null;
			Time.Reset();
			MousePos = default;
			MouseHeld = MouseDown = MouseUp = _MouseNext = false;
			Touches = new Touch[0];
			_NextTouches = null;
			Raise(Resetting);
		}

		/// <summary>The mouse for the next frames; button 0 goes down/up in the next frame when held changes.</summary>
		public static void SetMouse(Vector3 screenPos, bool buttonHeld)
		{
			MousePos = screenPos;
			_MouseNext = buttonHeld;
		}

		/// <summary>The touches seen during the next frame only.</summary>
		public static void SetTouches(params Touch[] touches) => _NextTouches = touches;

		static void Raise(Action handlers)
		{
			if (handlers == null) return;
			foreach (Action h in handlers.GetInvocationList())
			{
				try { h(); }
				catch (Exception e) { Debug.LogError(e.ToString()); }
			}
		}

		internal static void QueueScene(string name, LoadSceneMode mode) => _SceneLoads.Add((name, mode));

		static void LoadScene(string name, LoadSceneMode mode)
		{
			if (!_Scenes.TryGetValue(name, out var build))
			{
				Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been registered");
				return;
			}
			if (mode == LoadSceneMode.Single)
			{
				foreach (var go in Objects.ToArray())
					if (IsSceneRoot(go) && go._Scene != KeptScene) Kill(go);
				LoadedScenes.Clear();
				ActiveScene = name;
			}
			LoadedScenes.Add(name);
			LoadingScene = name;
			try { Load(build); }
			finally { LoadingScene = null; }
		}

		internal static void Register(Component c)
		{
			if (c is MonoBehaviour m)
			{
				Behaviours.Add(m);
				if (_LoadDepth > 0)
				{
					m._Deferred = true;
					_Pending.Add(m);
				}
			}
			if (c is Collider2D col) Colliders.Add(col);
		}

		/// <summary>Calls an engine message (any visibility, the most derived declaration) and logs what it throws.</summary>
		internal static object Send(MonoBehaviour m, string name, params object[] args)
		{
			var key = (m.GetType(), name, args.Length);
			if (!_Messages.TryGetValue(key, out var method))
			{
				for (var t = m.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
				_Messages[key] = method;
			}
			if (method == null) return null;
			try { return method.Invoke(m, args); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
			return null;
		}

		/// <summary>Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's activity and its enabled flag.</summary>
		internal static void Sync(MonoBehaviour m)
		{
			if (m._Deferred || m._Destroyed) return;
			Awaken(m);
			bool live = !m._Dying && m.gameObject.Live;
			bool on = live && m.enabled;
			if (on != m._On)
			{
				m._On = on;
				Send(m, on ? "OnEnable" : "OnDisable");
			}
			if (!live) m.StopAllCoroutines();
		}

		/// <summary>Awake, once, for a behaviour on a live object.</summary>
		static void Awaken(MonoBehaviour m)
		{
			if (m._Awoken || m._Dying || m._Destroyed || !m.gameObject.Live) return;
			m._Awoken = true;
			Send(m, "Awake");
		}

		internal static void SyncTree(GameObject go)
		{
			foreach (var c in go._Components.ToArray()) if (c is MonoBehaviour m) Sync(m);
			foreach (var t in go.transform._Children.ToArray()) SyncTree(t.gameObject);
		}

		internal static bool IsSceneRoot(GameObject go) => go.transform._Parent == null && !go._Asset;

		internal static List<GameObject> Tree(GameObject go, List<GameObject> into = null)
		{
			into ??= new List<GameObject>();
			into.Add(go);
			foreach (var t in go.transform._Children) Tree(t.gameObject, into);
			return into;
		}

		/// <summary>Destroys now: OnDisable, OnDestroy, then the object and its children are gone (== null).</summary>
		internal static void Kill(Object o)
		{
			if (o == null) return;
			if (o is GameObject go)
			{
				var tree = Tree(go);
				var comps = tree.SelectMany(g => g._Components).ToList();
				comps.ForEach(c => c._Dying = true);
				foreach (var c in comps) if (c is MonoBehaviour m) Sync(m);
				foreach (var c in comps) if (c is MonoBehaviour m && m._Awoken) Send(m, "OnDestroy");
				go.transform._Parent?._Children.Remove(go.transform);
				go.transform._Parent = null;
				tree.ForEach(g => g._Destroyed = true);
				comps.ForEach(c => c._Destroyed = true);
			}
			else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (o is Component c)
			{
				c._Dying = true;
				if (c is MonoBehaviour m)
				{
					Sync(m);
					if (m._Awoken) Send(m, "OnDestroy");
				}
				c.gameObject._Components.Remove(c);
				c._Destroyed = true;
			}
			else o._Destroyed = true;
		}

		/// <summary>Destroys the doomed objects that are due; how many.</summary>
		static int KillDue(Predicate<(Object Target, float Due)> due)
		{
			var list = Doomed.FindAll(due);
			Doomed.RemoveAll(due);
			list.ForEach(d => Kill(d.Target));
			return list.Count;
		}

		static void Resume(bool endOfFrame)
		{
			foreach (var c in Routines.ToArray()) if (c.Ready(endOfFrame)) c.Step();
			Routines.RemoveAll(c => c.Done);
		}
	}
}
