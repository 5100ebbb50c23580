// Stand-in for the Unity engine (UnityEngine): the frame loop that a start program or a test drives, Time, and the engine messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	// Not part of the engine's API: the frame loop the start program and the tests drive.
	public static class EngineLoop
	{
		static readonly ConcurrentQueue<Action> mainThreadQueue = new ConcurrentQueue<Action>();
		static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
		internal static double now;
		internal static int frames;
		internal static int begun;   // frames begun, counting the one running
		internal static bool inFrame;

		public static float FrameSeconds { get; set; } = 1f / 30f;

		public static void Frame()
		{
			inFrame = true;
			begun++;
			try { RunFrame(); }
			finally { inFrame = false; }
		}

		static void RunFrame()
		{
			for (int n = mainThreadQueue.Count; n > 0 && mainThreadQueue.TryDequeue(out Action action); n--)
			{
				try { action(); }
				catch (Exception e) { Debug.LogException(e); }
			}
			SceneManager.FinishLoads();
			Lifecycle.StartPending();
			Lifecycle.UpdateAll(Message.Update);
			Lifecycle.UpdateAll(Message.LateUpdate);
			// Coroutines advance here only after every LateUpdate; in Unity, coroutines resumed by
			// yield null run after Update and before LateUpdate.
			Coroutines.Advance(false);
			Coroutines.Advance(true);
			RunDestroys();
			now += FrameSeconds;
			frames++;
		}

		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (done()) return true;
				Frame();
			}
			return done();
		}

		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }

		public static void RunOnMainThread(Action action) { if (action != null) mainThreadQueue.Enqueue(action); }

		public static void Reset()
		{
			foreach (GameObject go in GameObject.all.ToArray())
				if (!go.destroyed && go.transform.parent == null) Lifecycle.DestroyNow(go);
			GameObject.all.Clear();
			Lifecycle.Clear();
			Coroutines.Clear();
			pendingDestroys.Clear();
			while (mainThreadQueue.TryDequeue(out Action _)) { }
			SceneManager.ResetScenes();
			Resources.ClearCache();
			PlayerPrefs.Forget();
			now = 0;
			frames = 0;
			begun = 0;
		}

		internal static void ScheduleDestroy(Object obj, float delay) { pendingDestroys.Add(new KeyValuePair<Object, double>(obj, now + Math.Max(0f, delay))); }

		static void RunDestroys()
		{
			for (int pass = 0; pass < 100; pass++)
			{
				List<Object> due = new List<Object>();
				pendingDestroys.RemoveAll(p => { if (p.Value > now + 1e-6) return false; due.Add(p.Key); return true; });
				if (due.Count == 0) return;
				foreach (Object o in due) Lifecycle.DestroyNow(o);
			}
		}
	}

	public static class Time
	{
		/// <summary>
		/// Both are fixed at FrameSeconds, which is a thirtieth of a second unless set. Unity
		/// measures them from real frame time, scaled by Time.timeScale.
		/// </summary>
		public static float deltaTime { get { return EngineLoop.FrameSeconds; } }
		public static float smoothDeltaTime { get { return EngineLoop.FrameSeconds; } }
		/// <summary>
		/// Grows by FrameSeconds per Frame call whatever real time passes, while Unity's follows
		/// elapsed time scaled by Time.timeScale.
		/// </summary>
		public static float time { get { return (float)EngineLoop.now; } }
		public static int frameCount { get { return EngineLoop.frames; } }
	}

	internal enum Message { Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy }

	// Calls the engine messages a behaviour declares (any access, anywhere in its class chain), and keeps activation and destruction.
	internal static class Lifecycle
	{
		static readonly Dictionary<Type, MethodInfo[]> messageCache = new Dictionary<Type, MethodInfo[]>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> unstarted = new List<MonoBehaviour>();
		static readonly HashSet<Object> dying = new HashSet<Object>(ReferenceEqualityComparer.Instance);

		static MethodInfo Find(Type type, Message message)
		{
			if (!messageCache.TryGetValue(type, out MethodInfo[] methods))
			{
				methods = new MethodInfo[7];
				for (int i = 0; i < methods.Length; i++)
					for (Type t = type; methods[i] == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
						methods[i] = t.GetMethod(((Message)i).ToString(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				messageCache[type] = methods;
			}
			return methods[(int)message];
		}

		// An exception in a message is logged and the engine carries on.
		internal static void Send(MonoBehaviour mb, Message message)
		{
			MethodInfo method = Find(mb.GetType(), message);
			if (method == null) return;
			object result;
			try { result = method.Invoke(mb, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return; }
			if (result is IEnumerator routine) Coroutines.Start(mb, routine, null); // IEnumerator Start() runs as a coroutine
		}

		internal static void Register(MonoBehaviour mb) { behaviours.Add(mb); unstarted.Add(mb); Placeholders.WasLive(mb); }

		internal static void Clear() { behaviours.Clear(); unstarted.Clear(); }

		internal static void Awaken(MonoBehaviour mb)
		{
			mb.awoken = true;
			Send(mb, Message.Awake);
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, Message.OnEnable);
		}

		internal static void StartPending()
		{
			for (int pass = 0; pass < 10 && unstarted.Count > 0; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in unstarted.ToArray())
				{
					if (mb.destroyed) { unstarted.Remove(mb); continue; }
					if (!mb.awoken || !mb.isActiveAndEnabled) continue;
					unstarted.Remove(mb);
					mb.started = true;
					any = true;
					Send(mb, Message.Start);
				}
				if (!any) return;
			}
		}

		internal static void UpdateAll(Message message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled && Find(mb.GetType(), message) != null) Send(mb, message);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
			Send(mb, mb.enabled ? Message.OnEnable : Message.OnDisable);
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool isActive = go.activeInHierarchy;
			if (was != isActive) Propagate(go, isActive);
		}

		// Awake/OnEnable, or OnDisable (and the end of its coroutines), for every behaviour under go whose state changed.
		static void Propagate(GameObject go, bool nowActive)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				if (nowActive)
				{
					if (!mb.awoken) Awaken(mb);
					else if (mb.enabled) Send(mb, Message.OnEnable);
				}
				else
				{
					if (mb.awoken && mb.enabled) Send(mb, Message.OnDisable);
					mb.StopAllCoroutines();
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf && !child.destroyed) Propagate(child.gameObject, nowActive);
		}

		internal static void AwakenTree(GameObject root) { if (root.activeInHierarchy) Propagate(root, true); }

		internal static void DestroyNow(Object o)
		{
			if (Object.IsGone(o) || !dying.Add(o)) return; // already gone, or being destroyed (OnDestroy destroying itself again)
			try
			{
				if (o is GameObject go) DestroyObject(go);
				else if (o is Transform) Debug.LogError("Destroying the Transform component of '" + o.name + "' is not permitted. Destroy the GameObject instead.");
				else if (o is Component c) DestroyComponent(c);
				else o.destroyed = true;
			}
			finally { dying.Remove(o); }
		}

		static void DestroyObject(GameObject go)
		{
			List<GameObject> tree = new List<GameObject>();
			Collect(go, tree);
			if (go.activeInHierarchy) Propagate(go, false);
			foreach (GameObject g in tree)
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Send(mb, Message.OnDestroy);
			foreach (GameObject g in tree)
			{
				foreach (Component c in g.components) Forget(c);
				g.destroyed = true;
				GameObject.all.Remove(g);
			}
			go.transform.parent?.children.Remove(go.transform);
		}

		static void Collect(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.transform.children) Collect(child.gameObject, tree);
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.awoken)
			{
				if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, Message.OnDisable);
				Send(mb, Message.OnDestroy);
			}
			c.gameObject.components.Remove(c);
			Forget(c);
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour mb)
			{
				mb.StopAllCoroutines();
				behaviours.Remove(mb);
				unstarted.Remove(mb);
			}
		}

		// A single-mode scene load: every object in a scene not kept by DontDestroyOnLoad goes at once.
		internal static void UnloadScene()
		{
			foreach (GameObject go in GameObject.all.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.template && !go.keepOnLoad) DestroyNow(go);
		}
	}
}
