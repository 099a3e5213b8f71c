// Stand-in for the Unity engine: the player loop the host drives (scene registry, object lists,
// message dispatch, life cycle, coroutines, Invoke, deferred Destroy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static float frameDeltaTime = 1f / 30f;
		public static bool quitRequested;
		public static Action<string> Output = Console.WriteLine;
		public static void Print(string line) { Output?.Invoke(line); }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly List<PendingLoad> loads = new List<PendingLoad>();
		static readonly List<GameObject> built = new List<GameObject>();
		static int buildDepth;
		internal static string dataPath = "data";
		internal static readonly List<string> loadedScenes = new List<string>();
		internal static string loadedLevelName = "";
		internal static int loadedLevel = -1;

		internal class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }
		class PendingLoad { public string name; public bool additive; public AsyncOperation op; }

		public static IEnumerable<GameObject> AllGameObjects { get { return objects.ToArray(); } }
		public static MonoBehaviour[] Behaviours { get { return behaviours.ToArray(); } }
		// The loaded scenes: the last level loaded, then the additive ones that still hold objects.
		public static IList<string> LoadedScenes
		{
			get { return loadedScenes.FindAll(n => n == loadedLevelName || objects.Exists(go => go.sceneName == n)); }
		}
		static string buildingScene;
		public static bool IsLoadingLevel { get { return loads.Count > 0; } }
		public static IList<string> SceneNames { get { return scenes.ConvertAll(s => s.Key); } }

		// A fresh world: no objects, time at zero, prefs read from the data folder.
		public static void Reset(string dataFolder)
		{
			GameObject[] old = objects.ToArray();
			Array.Reverse(old);   // the last made go first, so the managers they use are still there
			foreach (GameObject go in old) if (!go.destroyed) DestroyNow(go);
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
			scenes.Clear(); loads.Clear(); built.Clear(); buildDepth = 0;
			loadedLevelName = ""; loadedLevel = -1; loadedScenes.Clear(); quitRequested = false;
			dataPath = System.IO.Path.GetFullPath(dataFolder);
			System.IO.Directory.CreateDirectory(dataPath);
			Time.Reset();
			PlayerPrefs.Load();
			ResetHooks?.Invoke();
		}
		// Other parts of the stand-in clear their static state here.
		public static event Action ResetHooks;

		public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }
		internal static string SceneName(int index) { return index >= 0 && index < scenes.Count ? scenes[index].Key : null; }

		public static void LoadLevel(int index) { LoadNow(SceneName(index), false); }
		public static void LoadLevel(string name) { LoadNow(name, false); }
		internal static AsyncOperation RequestLoad(string name, bool additive)
		{
			var load = new PendingLoad { name = name, additive = additive, op = new AsyncOperation() };
			loads.Add(load);
			return load.op;
		}
		static void LoadNow(string name, bool additive)
		{
			int index = SceneIndex(name);
			if (index < 0) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
			if (!additive)
			{
				foreach (GameObject go in objects.ToArray())
					if (!go.destroyed && !go.keepOnLoad && go.transform.parent == null) DestroyNow(go);
				loadedLevelName = name;
				loadedLevel = index;
				Time.levelLoadTime = Time.time;
				loadedScenes.Clear();
			}
			loadedScenes.Remove(name);
			loadedScenes.Add(name);
			buildingScene = name;
			try { Build(scenes[index].Value); } finally { buildingScene = null; }
		}

		// Runs a builder with Awake/OnEnable held back until it ends, as a scene or prefab is loaded whole.
		public static void Build(Action builder)
		{
			buildDepth++;
			try { builder(); }
			finally
			{
				if (--buildDepth == 0)
				{
					GameObject[] list = built.ToArray();
					built.Clear();
					foreach (GameObject go in list) go.building = false;
					foreach (GameObject go in list) if (!go.destroyed) RefreshActivation(go);
				}
			}
		}

		public static GameObject NewPrefab(string name)
		{
			var go = new GameObject(name);
			MakeAsset(go);
			return go;
		}
		internal static void MakeAsset(GameObject go)
		{
			go.isAsset = true;
			go.live = false;
			objects.Remove(go);
			foreach (Component c in go.components) if (c is MonoBehaviour mb) behaviours.Remove(mb);
			foreach (Transform child in go.transform.children) MakeAsset(child.gameObject);
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			go.sceneName = buildingScene;
			if (buildDepth > 0) { go.building = true; built.Add(go); }
			else go.live = true; // a new object is active at once: components added to it Awake
		}

		// Hands Awake/OnEnable/OnDisable to the components whose activity in the hierarchy changed.
		internal static void RefreshActivation(GameObject go)
		{
			bool now = go.activeInHierarchy && !go.isAsset && !go.building && !go.destroyed;
			if (now != go.live)
			{
				go.live = now;
				foreach (Component c in go.components.ToArray()) if (!c.destroyed) Activate(c, now);
				if (!now) foreach (Component c in go.components) if (c is MonoBehaviour mb) StopCoroutines(mb, null);
			}
			foreach (Transform child in go.transform.children.ToArray()) RefreshActivation(child.gameObject);
		}
		internal static void Activate(Component c, bool on)
		{
			if (c is MonoBehaviour mb)
			{
				if (on)
				{
					if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
					if (mb.enabledFlag && !mb.destroyed && mb.go.live) Call(mb, "OnEnable");
				}
				else if (mb.enabledFlag && mb.awoken) Call(mb, "OnDisable");
			}
			if (!c.destroyed) c.OnEngineActivate(on);
		}

		// Message methods by name, private ones too; the most derived declaration wins.
		static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
		static MethodInfo FindMethod(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethod) { m = mi; if (mi.GetParameters().Length == 0) break; }
			methodCache[(type, name)] = m;
			return m;
		}
		public static bool HasMethod(Component c, string method) { return FindMethod(c.GetType(), method) != null; }
		public static bool Call(Component c, string method, params object[] args)
		{
			if (FindMethod(c.GetType(), method) == null) return false;
			Invoke(c, method, args != null && args.Length > 0 ? args[0] : null);
			return true;
		}
		internal static object Invoke(Component c, string method, object arg)
		{
			MethodInfo m = FindMethod(c.GetType(), method);
			if (m == null) return null;
			ParameterInfo[] ps = m.GetParameters();
			object result;
			try { result = m.Invoke(c, ps.Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
			if (result is IEnumerator routine && c is MonoBehaviour mb && (method == "Start" || method == "OnCollisionEnter" || method == "OnTriggerEnter" || method == "Awake"))
				StartCoroutine(mb, routine, method);
			return result;
		}
		public static void SendToAll(string method)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.enabledFlag && mb.go.live && mb.started) Call(mb, method);
		}

		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / frameDeltaTime));
			for (int i = 0; i < frames; i++) Frame();
		}

		public static void Frame()
		{
			Time.Advance(frameDeltaTime);
			Input.BeginFrame();
			RunStarts();
			while (Time.timeScale > 0f && Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.inFixed = true;
				SendToAll("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Time.inFixed = false;
			}
			RunStarts();
			SendToAll("Update");
			RunInvokes();
			ResumeCoroutines(false);
			RunLoads();
			Animation.Tick();
			SendToAll("LateUpdate");
			Camera.RenderFrame();
			ResumeCoroutines(true);
			RunDestroys();
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.started && !mb.destroyed && mb.enabledFlag && mb.go.live) { mb.started = true; Call(mb, "Start"); }
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in invokes.ToArray())
			{
				if (inv.at > Time.time + 1e-5f || !invokes.Contains(inv)) continue;
				if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
				if (inv.repeat > 0f) inv.at += inv.repeat; else invokes.Remove(inv);
				Invoke(inv.owner, inv.method, null);
			}
		}

		static void RunLoads()
		{
			if (loads.Count == 0) return;
			PendingLoad load = loads[0];
			loads.RemoveAt(0);
			LoadNow(load.name, load.additive);
			load.op.isDone = true;
		}

		// Coroutines: run at once up to the first yield, then resumed each frame after Update (or at the
		// end of the frame for WaitForEndOfFrame) when what they wait for is over.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var co = new Coroutine { owner = owner, methodName = name };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}
		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner == (object)owner && (name == null || co.methodName == name)) { co.done = true; coroutines.Remove(co); }
		}
		static bool Ready(Coroutine co, bool endOfFrame)
		{
			object w = co.waitFor;
			if (w is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (w is WaitForSeconds) return Time.time + 1e-5f >= co.resumeAt;
			if (w is Coroutine inner) return inner.done;
			if (w is AsyncOperation op) return op.isDone;
			return true;
		}
		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || !coroutines.Contains(co)) continue;
				if (co.owner.destroyed) { co.done = true; coroutines.Remove(co); continue; }
				if (Ready(co, endOfFrame)) Step(co);
			}
		}
		static void Step(Coroutine co)
		{
			while (!co.done && co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.stack.Clear(); break; }
				if (co.done) return;
				if (!more) { co.stack.Pop(); if (co.stack.Count > 0) continue; break; }
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.waitFor = y;
				if (y is WaitForSeconds ws) co.resumeAt = Time.time + ws.seconds;
				return;
			}
			co.done = true;
			coroutines.Remove(co);
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}
		static void RunDestroys()
		{
			foreach (var pair in destroyQueue.ToArray())
			{
				if (pair.Value > Time.time + 1e-5f) continue;
				destroyQueue.Remove(pair);
				if (!pair.Key.destroyed) DestroyNow(pair.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				if (go.live) { go.activeSelfFlag = false; RefreshActivation(go); go.activeSelfFlag = true; }
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				go.transform.SetParentRaw(null);
				objects.Remove(go);
				go.destroyed = true;
				go.OnEngineDestroy();
			}
			else if (obj is Component c)
			{
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c is MonoBehaviour mb && mb.go.live && mb.enabledFlag && mb.awoken) Call(mb, "OnDisable");
				DestroyComponent(c);
			}
			else { obj.destroyed = true; obj.OnEngineDestroy(); }
		}
		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				if (mb.awoken) Call(mb, "OnDestroy");
				StopCoroutines(mb, null);
				invokes.RemoveAll(i => i.owner == (object)mb);
				behaviours.Remove(mb);
			}
			c.OnEngineDestroy();
			c.destroyed = true;
			c.go.components.Remove(c);
		}

		public static void Quit()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (!mb.destroyed && mb.go.live) Call(mb, "OnApplicationQuit");
			// Then the player shuts down: every object is disabled (OnDisable), then every one destroyed
			// (OnDestroy), the last made first; then the prefs are written.
			GameObject[] all = objects.ToArray();
			Array.Reverse(all);
			foreach (GameObject go in all)
				if (go.live && go.transform.parent == null) { go.activeSelfFlag = false; RefreshActivation(go); }
			foreach (GameObject go in all) if (!go.destroyed) DestroyNow(go);
			PlayerPrefs.Save();
		}
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (!mb.destroyed && mb.go.live) Call(mb, "OnApplicationPause", paused);
		}
	}
}
