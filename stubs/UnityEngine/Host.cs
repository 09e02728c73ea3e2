// Stand-in for the Unity 4 player loop (not Unity): the host (the example, a test) registers the levels'
// builders, sets the screen and input, and runs frames of 0.02 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public class Routine { internal IEnumerator body; internal float resumeAt; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static bool building;
		internal static int pendingLevel = -1;
		static readonly List<(string name, Action build)> levels = new List<(string, Action)>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		public static readonly List<string> Events = new List<string>();
		public static readonly List<string> Errors = new List<string>();
		public static event Action<string> Reported;
		public static bool QuitRequested { get; internal set; }
		public static IDictionary<string, object> Prefs { get { return PlayerPrefs.store; } }

		internal static void Report(string text)
		{
			Events.Add(text);
			Reported?.Invoke(text);
		}

		public static void Reset(int seed)
		{
			foreach (GameObject go in objects.ToList()) go.DestroyTree();
			objects.Clear();
			levels.Clear();
			Events.Clear();
			Errors.Clear();
			Reported = null;
			QuitRequested = false;
			pendingLevel = -1;
			Application.loadedLevel = -1;
			Application.loadedLevelName = "";
			Time.time = 0;
			Random.seed = seed;
			PlayerPrefs.store.Clear();
			Input.touchList.Clear();
			Input.acceleration = Vector3.zero;
			GUI.drawn.Clear();
			Physics.overlaps.Clear();
			Phone.Reset();
			AdMobAndroid.Reset();
		}

		public static void RegisterLevel(string name, Action build) { levels.Add((name, build)); }

		public static void LoadLevelNow(string name) { Load(LevelIndex(name)); }

		static void Load(int index)
		{
			foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList())
				go.DestroyTree();
			Physics.overlaps.Clear();
			int first = objects.Count;
			building = true;
			try { levels[index].build(); }
			finally { building = false; }
			Application.loadedLevel = index;
			Application.loadedLevelName = levels[index].name;
			Report("level " + levels[index].name);
			pendingLevel = -1;
			foreach (GameObject go in objects.Skip(first).ToList())
				if (go.activeInHierarchy) AwakenTree(go);
		}

		internal static int LevelIndex(string name) { return levels.FindIndex(l => l.name == name); }

		internal static void AwakenTree(GameObject go)
		{
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
				if (!b.awoken && go.activeInHierarchy)
				{
					b.awoken = true;
					Send(b, "Awake");
				}
			foreach (Transform child in go.transform.children.ToList())
				if (child.gameObject.activeInHierarchy) AwakenTree(child.gameObject);
		}

		internal static void Send(MonoBehaviour b, string message, params object[] args)
		{
			Type type = b.GetType();
			if (!messages.TryGetValue((type, message), out MethodInfo method))
				messages[(type, message)] = method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null) return;
			try
			{
				object result = method.Invoke(b, args);
				if (result is IEnumerator routine) b.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { Fail(type.Name + "." + message, e.InnerException); }
		}

		// As Unity logs a script's exception and goes on with the frame.
		static void Fail(string where, Exception e)
		{
			Errors.Add(where + ": " + e);
			Report("error in " + where + ": " + e.Message);
		}

		internal static void Advance(MonoBehaviour b, Routine r)
		{
			bool more;
			try { more = r.body.MoveNext(); }
			catch (Exception e)
			{
				Fail(b.GetType().Name + " coroutine", e);
				more = false;
			}
			if (!more) { b.routines.Remove(r); return; }
			r.resumeAt = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time + Time.deltaTime / 2;
		}

		static List<MonoBehaviour> Active()
		{
			return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour b in Active())
				if (!b.destroyed && b.gameObject.activeInHierarchy) Send(b, message);
		}

		// One frame: Start, FixedUpdate, the physics step, Update, coroutines, OnGUI, then a level load.
		public static void Frame()
		{
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in Active())
				if (!b.started && !b.destroyed && b.gameObject.activeInHierarchy)
				{
					b.started = true;
					Send(b, "Start");
				}
			// Exactly one FixedUpdate per frame here, where Unity runs it as many times as the
			// fixed timestep fits the elapsed time.
			Each("FixedUpdate");
			Physics.Step();
			Each("Update");
			foreach (MonoBehaviour b in Active())
				foreach (Routine r in b.routines.ToList())
					if (r.resumeAt <= Time.time && b.gameObject.activeInHierarchy && !b.destroyed) Advance(b, r);
			GUI.drawn.Clear();
			GUI.depth = 0;
			Each("OnGUI");
			foreach (Touch t in Input.touchList) t.began = false;
			if (pendingLevel >= 0) Load(pendingLevel);
		}

		public static Touch Press(Vector2 position)
		{
			var touch = new Touch { position = position, began = true };
			Input.touchList.Add(touch);
			return touch;
		}

		public static void Release(Touch touch) { Input.touchList.Remove(touch); }

		public static IEnumerable<GameObject> Objects { get { return objects.Where(g => g.activeInHierarchy); } }
		public static IEnumerable<GUI.Drawn> Drawn { get { return GUI.drawn; } }
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public enum RuntimePlatform { Android }

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		public static bool isLoadingLevel { get { return Host.pendingLevel >= 0; } }
		/// <summary>
		/// Fixed at Android here, so CarManagerScript.Android is always true; Unity reports the
		/// platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static void LoadLevel(int index) { Host.pendingLevel = index; }
		public static void LoadLevel(string name) { Host.pendingLevel = Host.LevelIndex(name); }
		public static void OpenURL(string url) { Host.Report("open " + url); }
		/// <summary>
		/// Only sets a flag that Commands and its wait loop check; Unity's player exits.
		/// </summary>
		public static void Quit() { Host.QuitRequested = true; Host.Report("quit"); }
	}

	public static class Time
	{
		public static float time { get; internal set; }
		/// <summary>
		/// A constant 0.02 here, unlike Unity's measured frame time, so frame timing is the same on
		/// every run.
		/// </summary>
		public static float deltaTime { get { return 0.02f; } }
		public static float smoothDeltaTime { get { return 0.02f; } }
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		public static int seed { set { rng = new System.Random(value); } }
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
		public static float value { get { return (float)rng.NextDouble(); } }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Held only in memory, unlike Unity, which keeps PlayerPrefs on the device between runs;
		/// Program saves this store to a file.
		/// </summary>
		internal static readonly Dictionary<string, object> store = new Dictionary<string, object>();
		static T Get<T>(string key, T defaultValue) { return store.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { store[key] = value; }
		public static void SetFloat(string key, float value) { store[key] = value; }
		public static void SetString(string key, string value) { store[key] = value; }
	}

	public class Touch
	{
		internal bool began;
		public Vector2 position;
	}

	public static class Input
	{
		internal static readonly List<Touch> touchList = new List<Touch>();
		public static Touch[] touches { get { return touchList.ToArray(); } }
		public static int touchCount { get { return touchList.Count; } }
		public static Vector3 acceleration { get; set; }
		// A phone has no keys or sticks.
		public static float GetAxis(string axisName) { return 0; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 800;
		public static int height { get; set; } = 480;
	}
}
