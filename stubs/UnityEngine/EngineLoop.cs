// Stand-in only (not a Unity type): the frame loop that Unity's player runs. Lifecycle calls, coroutines,
// end-of-frame destroys and scene loads; the Player and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineLoop
	{
		// Scene names by build index (set by the Player).
		public static string[] SceneNames = new string[0];

		// Every URL given to Application.OpenURL.
		public static readonly List<string> OpenedURLs = new List<string>();

		static bool s_quitRequested;

		public static bool QuitRequested
		{
			get { return s_quitRequested; }
		}

		internal static void RequestQuit()
		{
			s_quitRequested = true;
		}

		internal enum Wait
		{
			None,
			NextFrame,
			Seconds,
			EndOfFrame,
			Coroutine,
		}

		sealed class Callbacks
		{
			public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy;
		}

		sealed class DestroyEntry
		{
			public Object Target;
			public float Time;
		}

		static readonly List<GameObject> s_gameObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<DestroyEntry> s_destroys = new List<DestroyEntry>();
		static readonly Dictionary<Type, Callbacks> s_callbacks = new Dictionary<Type, Callbacks>();
		static string s_pendingScene;
		static bool s_inFrame;
		static double s_lastFrameStart = -1;
		static float s_fixedTime;
		/// <summary>
		/// This is a constant here, while Unity lets code change it through Time.fixedDeltaTime.
		/// </summary>
		const float FixedDeltaTime = 0.02f;

		// Frames ------------------------------------------------------------------

		// One frame: pending Starts, FixedUpdate, Update, coroutines, LateUpdate, end-of-frame coroutines,
		// destroys, then a pending scene load. Paced at Application.targetFrameRate (30 when <= 0).
		public static void RunFrame()
		{
			if (s_inFrame)
				return;
			Pace();
			Time.Advance();
			s_inFrame = true;
			try
			{
				RunStarts();
				RunFixedUpdates();
				RunCallback(cb => cb.Update);
				RunCoroutines(false);
				RunCallback(cb => cb.LateUpdate);
				RunCoroutines(true);
				RunDestroys();
				RunSceneLoad();
			}
			finally
			{
				s_inFrame = false;
			}
		}

		public static bool RunUntil(Func<bool> done, float timeoutSeconds)
		{
			Stopwatch sw = Stopwatch.StartNew();
			while (!done())
			{
				if (sw.Elapsed.TotalSeconds >= timeoutSeconds)
					return done();
				RunFrame();
			}
			return true;
		}

		public static void RunFor(float seconds)
		{
			Stopwatch sw = Stopwatch.StartNew();
			while (sw.Elapsed.TotalSeconds < seconds)
				RunFrame();
		}

		// Destroys every object (OnDestroy runs) and clears scene state and the quit flag.
		public static void Shutdown()
		{
			s_pendingScene = null;
			s_destroys.Clear();
			foreach (GameObject go in s_gameObjects.ToArray())
				if (!go.m_destroyed && (go.m_transform == null || go.m_transform.m_parent == null))
					DestroyGameObject(go);
			foreach (GameObject go in s_gameObjects.ToArray())
				DestroyGameObject(go);
			s_gameObjects.Clear();
			s_behaviours.Clear();
			s_coroutines.Clear();
			s_destroys.Clear();
			s_pendingScene = null;
			s_quitRequested = false;
			OpenedURLs.Clear();
			Input.Touches.Clear();
			Resources.Prefabs.Clear();
			SceneManager.SetActiveScene("");
			Time.timeScale = 1f;
		}

		static void Pace()
		{
			int fps = Application.targetFrameRate;
			if (fps <= 0)
				fps = 30;
			double interval = 1.0 / fps;
			double now = Time.RealSeconds;
			if (s_lastFrameStart >= 0)
			{
				double wait = s_lastFrameStart + interval - now;
				if (wait > 0)
					Thread.Sleep(TimeSpan.FromSeconds(wait));
			}
			s_lastFrameStart = Time.RealSeconds;
		}

		internal static int FrameRate
		{
			get { return Application.targetFrameRate <= 0 ? 30 : Application.targetFrameRate; }
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (mb.m_started || !mb.m_awoken || mb.m_destroyed || !mb.isActiveAndEnabled)
					continue;
				mb.m_started = true;
				MethodInfo start = GetCallbacks(mb.GetType()).Start;
				if (start == null)
					continue;
				IEnumerator routine = Call(mb, start) as IEnumerator;
				if (routine != null)
					StartCoroutine(mb, routine);
			}
		}

		static void RunFixedUpdates()
		{
			s_fixedTime += Time.deltaTime;
			int steps = 0;
			// At most 10 FixedUpdate steps run per frame, and any remaining time is discarded,
			// while Unity limits catch-up through Time.maximumDeltaTime. For example, a 0.5 s
			// frame gives 25 pending steps of 0.02 s, but only 10 of them run.
			while (s_fixedTime >= FixedDeltaTime && steps < 10)
			{
				s_fixedTime -= FixedDeltaTime;
				steps++;
				RunCallback(cb => cb.FixedUpdate);
			}
			if (steps == 10)
				s_fixedTime = 0f;
		}

		static void RunCallback(Func<Callbacks, MethodInfo> pick)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (!mb.m_started || mb.m_destroyed || !mb.isActiveAndEnabled)
					continue;
				MethodInfo m = pick(GetCallbacks(mb.GetType()));
				if (m != null)
					Call(mb, m);
			}
		}

		// Objects -----------------------------------------------------------------

		internal static void Register(GameObject go)
		{
			s_gameObjects.Add(go);
		}

		internal static void RegisterBehaviour(MonoBehaviour mb)
		{
			s_behaviours.Add(mb);
		}

		internal static IEnumerable<GameObject> AllGameObjects()
		{
			foreach (GameObject go in s_gameObjects.ToArray())
				if (!go.m_destroyed)
					yield return go;
		}

		internal static List<Object> FindAll(Type type, bool includeInactive)
		{
			List<Object> ret = new List<Object>();
			foreach (GameObject go in s_gameObjects.ToArray())
			{
				if (go.m_destroyed || go.m_transform == null || (!includeInactive && !go.activeInHierarchy))
					continue;
				if (type.IsInstanceOfType(go))
					ret.Add(go);
				foreach (Component c in go.m_components)
					if (!c.m_destroyed && type.IsInstanceOfType(c))
						ret.Add(c);
			}
			return ret;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (go.m_destroyed)
				return null;
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(go.m_transform is RectTransform))
					ReplaceTransform(go);
				return go.m_transform;
			}
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: cannot add a component of type " + type);
				return null;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (go.GetComponent(rc.m_Type0) == null)
					AddComponent(go, rc.m_Type0);
			Component c;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
			c.m_gameObject = go;
			go.m_components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				s_behaviours.Add(mb);
				if (go.activeInHierarchy)
				{
					CallAwake(mb);
					if (mb.m_enabled && !mb.m_destroyed && go.activeInHierarchy)
						CallOnEnable(mb);
				}
			}
			return c;
		}

		// AddComponent<RectTransform>() turns the object's Transform into a RectTransform, as Unity does.
		static void ReplaceTransform(GameObject go)
		{
			Transform old = go.m_transform;
			RectTransform rt = new RectTransform();
			rt.m_gameObject = go;
			rt.m_localRotation = old.m_localRotation;
			rt.m_localScale = old.m_localScale;
			rt.m_parent = old.m_parent;
			if (old.m_parent != null)
			{
				List<Transform> siblings = old.m_parent.m_children;
				siblings[siblings.IndexOf(old)] = rt;
			}
			foreach (Transform child in old.m_children)
			{
				child.m_parent = rt;
				rt.m_children.Add(child);
			}
			go.m_components[go.m_components.IndexOf(old)] = rt;
			go.m_transform = rt;
			rt.SetLocalPosition(old.m_localPosition);
			old.m_destroyed = true;
		}

		// Called when an object's activeInHierarchy changed (SetActive or a new parent).
		internal static void ActivationChanged(GameObject go, bool active)
		{
			if (active)
				ActivateTree(go);
			else
				DeactivateTree(go);
		}

		internal static void ActivateTree(GameObject go)
		{
			if (go.m_destroyed || !go.m_activeSelf)
				return;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed)
					continue;
				if (!go.activeInHierarchy)
					return;
				if (!mb.m_awoken)
					CallAwake(mb);
				if (mb.m_enabled && !mb.m_destroyed && go.activeInHierarchy)
					CallOnEnable(mb);
			}
			foreach (Transform t in go.m_transform.m_children.ToArray())
				ActivateTree(t.m_gameObject);
		}

		static void DeactivateTree(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed)
					continue;
				StopCoroutines(mb, co => true);
				CallOnDisable(mb);
			}
			foreach (Transform t in go.m_transform.m_children.ToArray())
				if (t.m_gameObject.m_activeSelf)
					DeactivateTree(t.m_gameObject);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.m_destroyed || mb.m_gameObject == null || !mb.m_gameObject.activeInHierarchy)
				return;
			if (mb.m_enabled)
			{
				if (!mb.m_awoken)
					CallAwake(mb);
				CallOnEnable(mb);
			}
			else
				CallOnDisable(mb);
		}

		static void CallAwake(MonoBehaviour mb)
		{
			mb.m_awoken = true;
			MethodInfo m = GetCallbacks(mb.GetType()).Awake;
			if (m != null)
				Call(mb, m);
		}

		static void CallOnEnable(MonoBehaviour mb)
		{
			if (mb.m_onEnableCalled)
				return;
			mb.m_onEnableCalled = true;
			MethodInfo m = GetCallbacks(mb.GetType()).OnEnable;
			if (m != null)
				Call(mb, m);
		}

		static void CallOnDisable(MonoBehaviour mb)
		{
			if (!mb.m_onEnableCalled)
				return;
			mb.m_onEnableCalled = false;
			MethodInfo m = GetCallbacks(mb.GetType()).OnDisable;
			if (m != null)
				Call(mb, m);
		}

		// Destroy -----------------------------------------------------------------

		internal static void QueueDestroy(Object obj, float delay)
		{
			s_destroys.Add(new DestroyEntry { Target = obj, Time = Time.time + delay });
		}

		static void RunDestroys()
		{
			foreach (DestroyEntry e in s_destroys.ToArray())
			{
				if (e.Time > Time.time)
					continue;
				s_destroys.Remove(e);
				if (!Object.IsNull(e.Target))
					DestroyNow(e.Target);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject)
				DestroyGameObject((GameObject)obj);
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component)
				DestroyComponent((Component)obj);
			else
				obj.m_destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			if (go.m_destroyed)
				return;
			if (go.m_transform != null && go.activeInHierarchy)
				DeactivateTree(go);
			DestroyTree(go);
			// The transform is destroyed by now: it is found by reference (Unity's null rule would call it null).
			Transform tr = go.m_transform;
			if (!ReferenceEquals(tr, null) && !ReferenceEquals(tr.m_parent, null))
				tr.m_parent.m_children.RemoveAll(t => ReferenceEquals(t, tr));
		}

		static void DestroyTree(GameObject go)
		{
			if (go.m_destroyed)
				return;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed)
					continue;
				StopCoroutines(mb, co => true);
				if (mb.m_awoken)
				{
					MethodInfo m = GetCallbacks(mb.GetType()).OnDestroy;
					if (m != null)
						Call(mb, m);
				}
			}
			if (go.m_transform != null)
				foreach (Transform t in go.m_transform.m_children.ToArray())
					DestroyTree(t.m_gameObject);
			foreach (Component c in go.m_components)
			{
				c.m_destroyed = true;
				if (c is MonoBehaviour)
					s_behaviours.Remove((MonoBehaviour)c);
			}
			go.m_destroyed = true;
			s_gameObjects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				StopCoroutines(mb, co => true);
				CallOnDisable(mb);
				if (mb.m_awoken)
				{
					MethodInfo m = GetCallbacks(mb.GetType()).OnDestroy;
					if (m != null)
						Call(mb, m);
				}
				s_behaviours.Remove(mb);
			}
			if (c.m_gameObject != null)
				c.m_gameObject.m_components.Remove(c);
			c.m_destroyed = true;
		}

		// Scenes ------------------------------------------------------------------

		internal static void QueueSceneLoad(string name)
		{
			s_pendingScene = name;
		}

		static void RunSceneLoad()
		{
			if (s_pendingScene == null)
				return;
			string name = s_pendingScene;
			s_pendingScene = null;
			// Root objects that are values of Resources.Prefabs survive the load, along with
			// DontDestroyOnLoad roots, because prefabs here are live objects registered among the
			// scene's objects.
			foreach (GameObject go in s_gameObjects.ToArray())
				if (!go.m_destroyed && go.m_transform != null && go.m_transform.m_parent == null && !go.m_dontDestroyOnLoad
					&& !Resources.Prefabs.ContainsValue(go))
					DestroyGameObject(go);
			foreach (DestroyEntry e in s_destroys.ToArray())
				if (Object.IsNull(e.Target))
					s_destroys.Remove(e);
			SceneManager.SetActiveScene(name);
			SceneManager.RaiseSceneLoaded();
		}

		// Coroutines --------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (owner.m_destroyed || owner.m_gameObject == null || !owner.m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.m_owner = owner;
			c.m_stack.Push(routine);
			s_coroutines.Add(c);
			Step(c);
			return c;
		}

		// Runs the coroutine until its next wait or its end.
		static void Step(Coroutine c)
		{
			c.m_wait = Wait.None;
			while (!c.m_done)
			{
				IEnumerator top = c.m_stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e, c.m_owner);
					Finish(c);
					return;
				}
				if (c.m_done)
					return;
				if (!moved)
				{
					c.m_stack.Pop();
					if (c.m_stack.Count == 0)
					{
						Finish(c);
						return;
					}
					continue;
				}
				object y = top.Current;
				c.m_waitFrame = Time.frameCount;
				if (y == null)
				{
					c.m_wait = Wait.NextFrame;
					return;
				}
				if (y is WaitForSeconds)
				{
					c.m_wait = Wait.Seconds;
					c.m_waitUntil = Time.time + ((WaitForSeconds)y).m_Seconds;
					return;
				}
				if (y is WaitForEndOfFrame)
				{
					c.m_wait = Wait.EndOfFrame;
					return;
				}
				if (y is Coroutine)
				{
					Coroutine other = (Coroutine)y;
					if (other.m_done)
						continue;
					c.m_wait = Wait.Coroutine;
					c.m_waitFor = other;
					return;
				}
				if (y is IEnumerator)
				{
					// A nested IEnumerator (or CustomYieldInstruction) runs inside; the outer one waits for its end.
					c.m_stack.Push((IEnumerator)y);
					continue;
				}
				if (y is AsyncOperation && ((AsyncOperation)y).isDone)
					continue;
				c.m_wait = Wait.NextFrame;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.m_done = true;
			c.m_stack.Clear();
			s_coroutines.Remove(c);
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			switch (c.m_wait)
			{
			case Wait.NextFrame:
				return !endOfFrame && Time.frameCount > c.m_waitFrame;
			case Wait.Seconds:
				return !endOfFrame && Time.frameCount > c.m_waitFrame && Time.time >= c.m_waitUntil;
			case Wait.EndOfFrame:
				return endOfFrame;
			case Wait.Coroutine:
				return !endOfFrame && c.m_waitFor.m_done;
			}
			return !endOfFrame;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.m_done)
					continue;
				if (c.m_owner.m_destroyed || !c.m_owner.m_gameObject.activeInHierarchy)
				{
					Finish(c);
					continue;
				}
				if (Ready(c, endOfFrame))
					Step(c);
			}
			if (endOfFrame)
				return;
			// A coroutine waiting for one that ended in this pass goes on in the same frame.
			for (int guard = 0; guard < 100; guard++)
			{
				bool any = false;
				foreach (Coroutine c in s_coroutines.ToArray())
				{
					if (!c.m_done && c.m_wait == Wait.Coroutine && c.m_waitFor.m_done)
					{
						any = true;
						Step(c);
					}
				}
				if (!any)
					break;
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
				if (ReferenceEquals(c.m_owner, owner) && !c.m_done && match(c))
					Finish(c);
		}

		// Reflection --------------------------------------------------------------

		// A method of any access level, in the type or its bases (most derived first).
		// paramCount -1: none preferred, else one; 0: none; 1: one.
		internal static MethodInfo FindMethod(Type type, string name, int paramCount)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			MethodInfo any = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(flags))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					int n = m.GetParameters().Length;
					if (n == paramCount || (paramCount == -1 && n == 0))
						return m;
					if (paramCount == -1 && n == 1 && any == null)
						any = m;
				}
				if (any != null)
					return any;
			}
			return any;
		}

		static Callbacks GetCallbacks(Type type)
		{
			Callbacks cb;
			if (!s_callbacks.TryGetValue(type, out cb))
			{
				cb = new Callbacks
				{
					Awake = FindMethod(type, "Awake", 0),
					OnEnable = FindMethod(type, "OnEnable", 0),
					Start = FindMethod(type, "Start", 0),
					Update = FindMethod(type, "Update", 0),
					LateUpdate = FindMethod(type, "LateUpdate", 0),
					FixedUpdate = FindMethod(type, "FixedUpdate", 0),
					OnDisable = FindMethod(type, "OnDisable", 0),
					OnDestroy = FindMethod(type, "OnDestroy", 0),
				};
				s_callbacks[type] = cb;
			}
			return cb;
		}

		// Calls a lifecycle method; an exception is logged and the frame goes on.
		static object Call(MonoBehaviour mb, MethodInfo m, params object[] args)
		{
			try
			{
				return m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e, mb);
			}
			catch (Exception e)
			{
				Debug.LogException(e, mb);
			}
			return null;
		}
	}
}
