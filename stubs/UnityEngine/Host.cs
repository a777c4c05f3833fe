// Host API of the Unity engine stand-in. Unity can't be had here, so a host program (example/)
// does the engine's part through this class: it builds scenes when asked, sets the frame time,
// the screen and the input, and runs frames. The frame order follows Unity's: Awake, Start,
// Update, coroutines and animations, LateUpdate, OnGUI, renderer visibility, destroy requests
// (with OnDestroy), then a requested scene change. A new scene's scripts start as it is loaded.
// Exceptions and engine errors are logged and counted.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<Renderer, bool> visible = new Dictionary<Renderer, bool>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		internal static string pendingScene;

		/// <summary>Builds the named scene's objects; Application.LoadLevel calls it.</summary>
		public static Action<string> BuildScene;
		/// <summary>Seconds of game time a frame takes.</summary>
		public static float FrameTime = 1f / 60f;
		/// <summary>Exceptions and engine errors so far.</summary>
		public static int Errors;
		/// <summary>Every line logged so far.</summary>
		public static readonly List<string> Log = new List<string>();
		/// <summary>Whether log lines are printed to the console.</summary>
		public static bool Echo = true;
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;

		internal static void Error(string message) { Errors++; Debug.Write(message, true); }

		/// <summary>Whether Destroy was asked for the object this frame.</summary>
		public static bool Destroying(Object o) { return destroyQueue.Contains(o); }

		/// <summary>All scene objects, in creation order.</summary>
		public static GameObject[] Objects { get { return objects.FindAll(o => !o.destroyed).ToArray(); } }

		/// <summary>Takes the object and its children out of the scene: a prefab that only
		/// Instantiate brings to life.</summary>
		public static GameObject MakeAsset(GameObject go)
		{
			objects.Remove(go);
			go.isAsset = true;
			foreach (Transform child in go.transform) MakeAsset(child.gameObject);
			return go;
		}

		/// <summary>Destroys the scene at once and builds the named one.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToArray()) Kill(go);
			objects.Clear();
			coroutines.Clear();
			visible.Clear();
			destroyQueue.Clear();
			pendingScene = null;
			Application.loadedLevelName = name;
			if (BuildScene != null) BuildScene(name);
			// The scene's scripts start before anything can reach them.
			StartAll();
		}

		/// <summary>Forgets the scene, time, input, preferences in memory and the log.</summary>
		public static void Reset()
		{
			LoadScene(null);
			Application.loadedLevelName = string.Empty;
			Time.time = 0; Time.deltaTime = 0; Time.frameCount = 0;
			Input.Clear();
			PlayerPrefs.DeleteAll();
			Errors = 0;
			Log.Clear();
			QuitRequested = false;
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		public static void Wait(float seconds) { Frames(Math.Max(1, Mathf.RoundToInt(seconds / FrameTime))); }

		public static void Frame()
		{
			Time.deltaTime = FrameTime;
			Time.time += FrameTime;
			Time.frameCount++;
			Input.BeginFrame();
			StartAll();
			foreach (MonoBehaviour b in Live(true)) if (Ready(b)) Call(b, "Update");
			StepCoroutines();
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Animation a in go.GetComponents<Animation>()) a.Advance(Time.deltaTime);
			foreach (MonoBehaviour b in Live(true)) if (Ready(b)) Call(b, "LateUpdate");
			foreach (MonoBehaviour b in Live(true)) if (Ready(b)) Call(b, "OnGUI");
			UpdateVisibility();
			ProcessDestroy();
			Input.EndFrame();
			if (pendingScene != null) LoadScene(pendingScene);
		}

		/// <summary>Awake, then Start, once on each active, enabled component that has not started,
		/// including those created meanwhile.</summary>
		static void StartAll()
		{
			for (int pass = 0; pass < 20; pass++)
			{
				List<MonoBehaviour> toStart = Live(false);
				if (toStart.Count == 0) break;
				foreach (MonoBehaviour b in toStart)
					if (!b.awoken && !b.destroyed) { b.awoken = true; Call(b, "Awake"); }
				foreach (MonoBehaviour b in toStart)
				{
					if (b.started || b.destroyed || !b.gameObject.activeInHierarchy || !b.enabled) continue;
					b.started = true;
					Call(b, "Start");
				}
			}
		}

		static bool Ready(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		static List<MonoBehaviour> Live(bool started)
		{
			List<MonoBehaviour> res = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && b.started == started && b.enabled && !b.destroyed) res.Add(b);
				}
			}
			return res;
		}

		static void UpdateVisibility()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed) continue;
				foreach (Renderer r in go.GetComponents<Renderer>())
				{
					bool now = r.enabled && go.activeInHierarchy, was;
					visible.TryGetValue(r, out was);
					if (now == was) continue;
					visible[r] = now;
					go.SendMessage(now ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		static void ProcessDestroy()
		{
			foreach (Object o in destroyQueue.ToArray())
			{
				if (o.destroyed) continue;
				GameObject go = o as GameObject;
				if (go != null) { go.transform.SetParentRaw(null); Kill(go); continue; }
				Component c = (Component)o;
				Gone(c);
				c.gameObject.components.Remove(c);
				StopCoroutines(k => k.owner == c);
			}
			destroyQueue.Clear();
		}

		static void Kill(GameObject go)
		{
			foreach (Transform child in go.transform) Kill(child.gameObject);
			foreach (Component c in go.components) Gone(c);
			go.destroyed = true;
			objects.Remove(go);
			StopCoroutines(k => k.owner.gameObject == go);
		}

		/// <summary>OnDestroy on a behaviour that woke, then the component counts as destroyed.</summary>
		static void Gone(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && b.awoken) Call(b, "OnDestroy");
			c.destroyed = true;
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
			methods[key] = found;
			return found;
		}

		static void Call(MonoBehaviour b, string name)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m != null && m.GetParameters().Length == 0)
			{
				object r = Invoke(b, m, new object[0]);
				IEnumerator e = r as IEnumerator;
				if (e != null) b.StartCoroutine(e);
			}
		}

		internal static object Invoke(object target, MethodInfo m, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine(owner, routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(Predicate<Coroutine> which)
		{
			foreach (Coroutine c in coroutines.ToArray()) if (which(c)) { c.done = true; coroutines.Remove(c); }
		}

		internal static void StopInactiveCoroutines()
		{
			StopCoroutines(c => !c.owner.gameObject.activeInHierarchy);
		}

		static void Step(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) { c.done = true; coroutines.Remove(c); return; }
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				c.done = true;
				coroutines.Remove(c);
				return;
			}
			object y = c.routine.Current;
			c.waitFor = y as Coroutine;
			WaitForSeconds w = y as WaitForSeconds;
			c.waitUntil = w != null ? Time.time + w.seconds : -1;
			c.readyFrame = Time.frameCount + 1;
		}

		static void StepCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.waitFor != null ? !c.waitFor.done : c.waitUntil >= 0 ? Time.time < c.waitUntil - 1e-5f : Time.frameCount < c.readyFrame) continue;
				Step(c);
			}
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal string name;
		internal bool done;
		internal Coroutine waitFor;
		internal float waitUntil = -1;
		internal int readyFrame;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
