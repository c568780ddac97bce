// Stand-in for the Unity engine's player loop: the scene's objects, the order of message calls (Awake, OnEnable,
// Start, Update, OnDisable), Invoke, coroutines, frame-driven callbacks, and scene loading. The host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class PendingInvoke { public MonoBehaviour owner; public string method; public float at; }

		internal static List<GameObject> mRoots = new List<GameObject>();
		internal static List<PendingInvoke> mInvokes = new List<PendingInvoke>();
		internal static List<Coroutine> mCoroutines = new List<Coroutine>();
		internal static bool mLoading;
		internal static bool mInFrameEnd;
		static List<Action> mPosted = new List<Action>();
		static List<Func<bool>> mFrameTasks = new List<Func<bool>>();
		static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();

		public static int frameCount { get; private set; }

		// Runs on the next frame, as a reply from an online service arrives.
		public static void Post(Action action) { mPosted.Add(action); }

		// Called every frame until it returns false.
		public static void EveryFrame(Func<bool> task) { mFrameTasks.Add(task); }

		// Starts over with no objects, no pending work and fresh service stand-ins (tests start each case here).
		public static void Reset()
		{
			foreach (GameObject go in mRoots.ToArray())
				DestroyGameObject(go);
			mRoots.Clear(); mInvokes.Clear(); mCoroutines.Clear(); mPosted.Clear(); mFrameTasks.Clear();
			Time.time = 0f; frameCount = 0;
			Application.Reset();
			SceneManagement.SceneManager.Reset();
			PlayerPrefs.Reload();
			Input.Reset();
			PlayFab.PlayFabClientAPI.Reset();
			Facebook.Unity.FB.Reset();
			GoogleMobileAds.Api.RewardBasedVideoAd.Reset();
		}

		// Every object of the scene and of the kept ones, in hierarchy order.
		public static IEnumerable<GameObject> Objects()
		{
			var list = new List<GameObject>();
			foreach (GameObject root in mRoots.ToArray())
				Collect(root, list);
			return list;
		}

		// The object and everything under it.
		static List<GameObject> Tree(GameObject go)
		{
			var list = new List<GameObject>();
			Collect(go, list);
			return list;
		}

		static void Collect(GameObject go, List<GameObject> list)
		{
			if (go.mDestroyed || go.mIsAsset)
				return;
			list.Add(go);
			foreach (Transform child in go.transform.mChildren.ToArray())
				Collect(child.gameObject, list);
		}

		// Keeps the object out of the scene, as a prefab asset is.
		public static GameObject MakeAsset(GameObject go)
		{
			go.mIsAsset = true;
			mRoots.Remove(go);
			return go;
		}

		public static void BeginLoad() { mLoading = true; }

		public static void EndLoad()
		{
			mLoading = false;
			foreach (GameObject root in mRoots.ToArray())
				Activate(root);
		}

		internal static void Activate(GameObject go)
		{
			if (mLoading || !go.activeInHierarchy)
				return;
			foreach (GameObject o in Tree(go))
				if (o.activeInHierarchy)
					foreach (Component c in o.mComponents.ToArray())
						Wake(c);
		}

		internal static void Wake(Component c)
		{
			if (!(c is MonoBehaviour mb) || c.mDestroyed)
				return;
			if (!mb.mAwake)
			{
				mb.mAwake = true;
				Send(mb, "Awake");
			}
			if (mb.enabled && !mb.mDestroyed && mb.gameObject.activeInHierarchy)
				Enable(mb, true);
		}

		// OnEnable and OnDisable are sent on a change of state only.
		internal static void Enable(MonoBehaviour mb, bool enable)
		{
			if (mb.mEnabledSent == enable)
				return;
			mb.mEnabledSent = enable;
			Send(mb, enable ? "OnEnable" : "OnDisable");
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (GameObject o in Tree(go))
				foreach (Component c in o.mComponents.ToArray())
					if (c is MonoBehaviour mb)
						Enable(mb, false);
			mCoroutines.RemoveAll(co => !co.mOwner.gameObject.activeInHierarchy);
		}

		internal static void DestroyGameObject(GameObject go)
		{
			if (go.mDestroyed)
				return;
			if (go.activeInHierarchy)
				Deactivate(go);
			foreach (GameObject o in Tree(go))
			{
				o.mDestroyed = true;
				foreach (Component c in o.mComponents)
					c.mDestroyed = true;
			}
			go.mDestroyed = true;
			if (go.transform.mParent != null)
				go.transform.mParent.mChildren.Remove(go.transform);
			else
				mRoots.Remove(go);
		}

		// Calls a message method by name (public or not), as the engine does; an exception is logged, not thrown.
		internal static void Send(Component target, string method, object value = null)
		{
			Type type = target.GetType();
			if (!sMethods.TryGetValue((type, method), out MethodInfo mi))
			{
				for (Type t = type; t != null && mi == null; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == method && m.GetParameters().Length <= 1)
						{
							mi = m;
							break;
						}
				sMethods[(type, method)] = mi;
			}
			if (mi == null)
				return;
			try
			{
				object result = mi.Invoke(target, mi.GetParameters().Length == 1 ? new[] { value } : null);
				if (result is IEnumerator routine && target is MonoBehaviour mb)
					mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		// One frame: replies that arrived, Start, Update, Invoke, coroutines, per-frame tasks, then a pending scene load.
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			frameCount++;

			List<Action> posted = mPosted;
			mPosted = new List<Action>();
			foreach (Action a in posted)
				Run(a);

			var behaviours = new List<MonoBehaviour>();
			foreach (GameObject go in Objects())
				if (go.activeInHierarchy)
					foreach (Component c in go.mComponents)
						if (c is MonoBehaviour mb && mb.enabled && mb.mAwake)
							behaviours.Add(mb);
			foreach (MonoBehaviour mb in behaviours)
				if (!mb.mStarted && !mb.mDestroyed)
				{
					mb.mStarted = true;
					Send(mb, "Start");
				}
			foreach (MonoBehaviour mb in behaviours)
				if (!mb.mDestroyed && mb.enabled && mb.gameObject.activeInHierarchy)
					Send(mb, "Update");

			foreach (PendingInvoke inv in mInvokes.ToArray())
				if (inv.at <= Time.time)
				{
					mInvokes.Remove(inv);
					if (!inv.owner.mDestroyed)
						Send(inv.owner, inv.method);
				}

			foreach (Coroutine co in mCoroutines.ToArray())
				if (!co.mAtFrameEnd && co.mResumeAt <= Time.time && co.mResumeFrame <= frameCount)
					Step(co);

			foreach (Func<bool> task in mFrameTasks.ToArray())
			{
				bool again = false;
				Run(() => again = task());
				if (!again)
					mFrameTasks.Remove(task);
			}

			// The frame is drawn; coroutines waiting for its end run now.
			mInFrameEnd = true;
			foreach (Coroutine co in mCoroutines.ToArray())
				if (co.mAtFrameEnd)
					Step(co);
			mInFrameEnd = false;

			Input.EndFrame();
			SceneManagement.SceneManager.LoadPending();
		}

		public static void Run(float seconds, float deltaTime = 0.05f)
		{
			for (float t = 0f; t < seconds - 0.0001f; t += deltaTime)
				Frame(deltaTime);
		}

		static void Run(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogError(e); }
		}

		internal static void Step(Coroutine co)
		{
			if (co.mOwner.mDestroyed || !co.mOwner.gameObject.activeInHierarchy)
			{
				mCoroutines.Remove(co);
				return;
			}
			while (co.mStack.Count > 0)
			{
				IEnumerator top = co.mStack.Peek();
				bool more = false;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogError(e); co.mStack.Clear(); break; }
				if (!more)
				{
					co.mStack.Pop();
					continue;
				}
				if (top.Current is IEnumerator nested)
				{
					co.mStack.Push(nested);
					continue;
				}
				co.mResumeAt = top.Current is WaitForSeconds w ? Time.time + w.mSeconds : 0f;
				co.mAtFrameEnd = top.Current is WaitForEndOfFrame;
				co.mResumeFrame = frameCount + 1;
				return;
			}
			mCoroutines.Remove(co);
		}
	}

	public class WaitForSeconds
	{
		internal float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public class WaitForEndOfFrame { }
}
