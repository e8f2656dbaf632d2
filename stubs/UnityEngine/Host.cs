// Stand-in for the Unity player: the frame loop that calls the scripts' Awake, Start, FixedUpdate,
// Update, OnGUI and OnApplicationQuit by name, its simulated clock (Time), invokes, coroutines,
// Instantiate and Destroy, scene loading (UnityEngine.SceneManagement) and Application. Unity cannot
// be had here; a host program (example/) registers its scenes and drives Host.Frame.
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
		public const float FrameTime = 1f / 60f;
		const float FixedStep = 0.02f;

		class Timer { public MonoBehaviour owner; public string method; public double next; public float repeat; public bool dead; }
		class Routine { public MonoBehaviour owner; public IEnumerator body; public int frame; public double until; public AsyncOperation load; }

		static readonly List<GameObject> world = new List<GameObject>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static bool loading;
		static int frame, pendingScene = -1;
		static double now, fixedNow;
		static AsyncOperation pendingLoad;
		static bool quitting;

		public static bool QuitRequested { get; private set; }
		internal static int ActiveScene { get; private set; } = -1;

		/// <summary>Live scene objects, in the order they were made; DontDestroyOnLoad ones first.</summary>
		public static IEnumerable<GameObject> Live() { return world.ToArray().Where(g => !g.destroyed); }

		/// <summary>Takes an object and its children out of the scene: a prefab, only copied by Instantiate.</summary>
		public static GameObject MakePrefab(GameObject go)
		{
			go.prefab = true;
			world.Remove(go);
			foreach (Transform child in go.transform.children) { MakePrefab(child.gameObject); }
			return go;
		}

		/// <summary>Plays one frame of game time.</summary>
		public static void Frame()
		{
			frame++;
			now += FrameTime;
			Time.time = (float)now;
			Time.deltaTime = FrameTime;
			foreach (Behaviour b in Running(false)) { if (!b.started) { b.started = true; Call(b, "Start"); } }
			while (fixedNow + FixedStep <= now)
			{
				fixedNow += FixedStep;
				Each("FixedUpdate");
			}
			Each("Update");
			foreach (Timer t in timers.ToArray())
			{
				if (t.owner.destroyed) { t.dead = true; }
				if (t.dead || now < t.next) { continue; }
				t.next += t.repeat;
				Call(t.owner, t.method);
			}
			timers.RemoveAll(t => t.dead);
			foreach (Routine r in routines.ToArray())
			{
				if (r.frame < frame && now >= r.until && (r.load == null || r.load.isDone)) { Step(r); }
			}
			Each("OnGUI");
			if (QuitRequested && !quitting)
			{
				quitting = true;
				Each("OnApplicationQuit");
			}
			if (pendingScene >= 0) { Load(pendingScene); }
		}

		/// <summary>Plays the given seconds of game time, frame by frame.</summary>
		public static void Run(float seconds)
		{
			for (int f = (int)Math.Round(seconds / FrameTime); f > 0 && !quitting; f--) { Frame(); }
		}

		/// <summary>Loads the scene at once, as the player does with the first scene of the build.</summary>
		public static void Start(int scene)
		{
			Load(scene);
			Frame();
		}

		/// <summary>Ends every object, invoke and coroutine, clears the clock, prefs and stand-in settings.</summary>
		public static void Reset()
		{
			foreach (GameObject g in Live()) { Destroy(g); }
			world.Clear();
			timers.Clear();
			routines.Clear();
			frame = 0;
			now = fixedNow = 0;
			pendingScene = ActiveScene = -1;
			pendingLoad = null;
			QuitRequested = quitting = false;
			Time.time = 0;
			PlayerPrefs.DeleteAll();
			Advertisements.Advertisement.ready = true;
			Advertisements.Advertisement.result = Advertisements.ShowResult.Finished;
			Purchasing.UnityPurchasing.payNext = false;
		}

		static IEnumerable<Behaviour> Running(bool started)
		{
			return Live().SelectMany(g => g.components.ToArray()).OfType<Behaviour>()
				.Where(b => !b.destroyed && b.awoken && b.isActiveAndEnabled && (b.started || !started));
		}

		static void Each(string method)
		{
			foreach (Behaviour b in Running(true)) { Call(b, method); }
		}

		internal static void Call(Component c, string method, object arg = null)
		{
			object[] args = arg == null ? new object[0] : new[] { arg };
			var key = (c.GetType(), method, args.Length);
			if (!methods.TryGetValue(key, out MethodInfo m))
			{
				for (Type t = c.GetType(); m == null && t != null; t = t.BaseType)
				{
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
				}
				methods[key] = m;
			}
			m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		internal static void Register(GameObject go) { world.Add(go); }

		/// <summary>Awake, once, for the components of an active scene object and its active children.</summary>
		internal static void Wake(GameObject go)
		{
			if (loading || go.prefab || go.destroyed || !go.activeInHierarchy) { return; }
			foreach (Component c in go.components.ToArray())
			{
				if (!c.awoken && !c.destroyed) { c.awoken = true; Call(c, "Awake"); }
			}
			foreach (Transform child in go.transform.children.ToArray()) { Wake(child.gameObject); }
		}

		internal static void Destroy(GameObject go)
		{
			go.transform.SetParent(null);
			Unmake(go);
		}

		static void Unmake(GameObject go)
		{
			// No OnDisable or OnDestroy is called on what is destroyed here, unlike Unity.
			go.destroyed = true;
			world.Remove(go);
			foreach (Component c in go.components) { c.destroyed = true; }
			foreach (Transform child in go.transform.children) { Unmake(child.gameObject); }
		}

		internal static GameObject Clone(GameObject original)
		{
			var copies = new Dictionary<Object, Object>();
			GameObject copy = Copy(original, null, copies);
			copy.name = original.name + "(Clone)";
			foreach (Component c in copies.Values.OfType<Component>())
			{
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object v = f.GetValue(c);
						if (v is Object o && copies.TryGetValue(o, out Object mine)) { f.SetValue(c, mine); }
						if (v is Object[] list)
						{
							Array own = (Array)list.Clone();
							for (int i = 0; i < list.Length; i++) { if (list[i] is Object e && copies.TryGetValue(e, out Object x)) { own.SetValue(x, i); } }
							f.SetValue(c, own);
						}
					}
				}
			}
			Wake(copy);
			return copy;
		}

		static GameObject Copy(GameObject g, Transform parent, Dictionary<Object, Object> copies)
		{
			GameObject c = new GameObject(g.name);
			c.SetActive(g.activeSelf);
			c.transform.SetParent(parent);
			copies[g] = c;
			copies[g.transform] = c.transform;
			foreach (Component part in g.components.Where(p => !(p is Transform)))
			{
				Component mine = part.Copy();
				mine.awoken = mine.started = false;
				c.Attach(mine);
				copies[part] = mine;
			}
			foreach (Transform child in g.transform.children) { Copy(child.gameObject, c.transform, copies); }
			return c;
		}

		internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			timers.Add(new Timer { owner = owner, method = method, next = now + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			foreach (Timer t in timers) { if (t.owner == owner && t.method == method) { t.dead = true; } }
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body };
			routines.Add(r);
			Step(r);
		}

		/// <summary>Runs a coroutine to its next yield; it ends with its object.</summary>
		static void Step(Routine r)
		{
			if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy || !r.body.MoveNext())
			{
				routines.Remove(r);
				return;
			}
			object y = r.body.Current;
			r.frame = frame;
			r.until = y is WaitForSeconds w ? now + w.seconds : 0;
			r.load = y as AsyncOperation;
		}

		internal static AsyncOperation RequestLoad(int scene)
		{
			pendingScene = scene;
			return pendingLoad = pendingLoad ?? new AsyncOperation();
		}

		static void Load(int scene)
		{
			pendingScene = -1;
			foreach (GameObject root in Live().Where(g => g.transform.parent == null && !g.keep)) { Unmake(root); }
			routines.RemoveAll(r => r.owner.destroyed);
			loading = true;
			ActiveScene = scene;
			// A build index outside the list throws here; Unity logs an error instead.
			SceneManager.scenes[scene].build();
			loading = false;
			foreach (GameObject g in Live()) { Wake(g); }
			if (pendingLoad != null) { pendingLoad.isDone = true; }
			pendingLoad = null;
		}

		internal static void Quit() { QuitRequested = true; }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}

	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, LinuxPlayer }

	public static class Application
	{
		public static RuntimePlatform platform
		{
			// IPhonePlayer is never reported: any system other than macOS or Windows counts as
			// LinuxPlayer, while Unity reports the platform it actually runs on.
			get { return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer; }
		}

		/// <summary>
		/// This only raises a flag: OnApplicationQuit runs at the end of the next Frame and Run
		/// then plays no more frames, but the process goes on, whereas Unity's player closes.
		/// </summary>
		public static void Quit() { Host.Quit(); }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
		public int buildIndex;
	}

	public static class SceneManager
	{
		internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();

		/// <summary>Stand-in for the build settings: the host adds its scenes in build order.</summary>
		public static void AddToBuild(string name, Action build) { scenes.Add((name, build)); }

		/// <summary>
		/// Before the first load ActiveScene is -1 and this throws, while in Unity an active scene
		/// always exists.
		/// </summary>
		public static Scene GetActiveScene() { return new Scene { buildIndex = Host.ActiveScene, name = scenes[Host.ActiveScene].name }; }

		public static void LoadScene(int sceneBuildIndex) { Host.RequestLoad(sceneBuildIndex); }
		public static void LoadScene(string sceneName) { LoadScene(IndexOf(sceneName)); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Host.RequestLoad(IndexOf(sceneName)); }

		static int IndexOf(string sceneName)
		{
			int index = scenes.FindIndex(s => s.name == sceneName);
			// An unknown name throws here; Unity logs an error and loads nothing.
			if (index < 0) { throw new ArgumentException("Scene '" + sceneName + "' is not in the build"); }
			return index;
		}
	}
}
