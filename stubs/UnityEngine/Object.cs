// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform): only the members that the game's scripts call, run as Unity runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }
		internal bool mDestroyed;

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.mDestroyed, bNull = b is null || b.mDestroyed;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object other ? this == other : (o == null && mDestroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(source, null, map);
			foreach (Object copy in map.Values)
				if (copy is Component)
					RemapFields(copy, map);
			clone.name = source.name + "(Clone)";
			Engine.Activate(clone);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name, parent == null);
			go.mActive = source.mActive;
			go.mComponents.Clear();
			map[source] = go;
			foreach (Component c in source.mComponents)
			{
				var copy = (Component)c.ShallowCopy();
				copy.mGameObject = go;
				if (copy is MonoBehaviour mb)
					mb.ResetLifecycle();
				go.mComponents.Add(copy);
				map[c] = copy;
				if (c == source.transform)
				{
					go.transform = (Transform)copy;
					go.transform.mChildren = new List<Transform>();
					go.transform.mParent = parent;
				}
			}
			if (parent != null)
				parent.mChildren.Add(go.transform);
			foreach (Transform child in source.transform.mChildren)
				CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		// References inside the copied tree point at the copies, as Unity's Instantiate does.
		static void RemapFields(Object copy, Dictionary<Object, Object> map)
		{
			for (Type t = copy.GetType(); t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(copy);
					if (value is Object o && !(o is null) && map.TryGetValue(o, out Object mapped))
						f.SetValue(copy, mapped);
					else if (value is Events.UnityEvent e)
						f.SetValue(copy, e.Copy());
					else if (value is IList list && !(value is Array) && f.FieldType.IsGenericType)
					{
						var copyList = (IList)Activator.CreateInstance(f.FieldType);
						foreach (object item in list)
							copyList.Add(item is Object io && map.TryGetValue(io, out Object m) ? m : item);
						f.SetValue(copy, copyList);
					}
				}
			}
		}

		public static void Destroy(Object obj, float t = 0f)
		{
			// The delay t is ignored and the object is destroyed at once; Unity waits t seconds,
			// and at least until the end of the current frame.
			if (obj is null || obj.mDestroyed)
				return;
			if (obj is GameObject go)
				Engine.DestroyGameObject(go);
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
					Engine.Enable(mb, false);
				c.mDestroyed = true;
				c.gameObject.mComponents.Remove(c);
			}
			else
				obj.mDestroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component).gameObject;
			while (go.transform.parent != null)
				go = go.transform.parent.gameObject;
			go.mKeepOnLoad = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in Engine.Objects())
				if (go.activeInHierarchy)
					foreach (Component c in go.mComponents)
						if (c is T found)
							return found;
			return null;
		}
	}

	public class GameObject : Object
	{
		internal List<Component> mComponents = new List<Component>();
		internal bool mActive = true;
		internal bool mKeepOnLoad;
		internal bool mIsAsset;
		public Transform transform { get; internal set; }

		public GameObject(string name = "GameObject") : this(name, true) { }

		internal GameObject(string name, bool isRoot)
		{
			this.name = name;
			// Every object gets a RectTransform in this stub; Unity gives a new GameObject a plain
			// Transform.
			transform = new RectTransform();
			transform.mGameObject = this;
			mComponents.Add(transform);
			if (isRoot)
				Engine.mRoots.Add(this);
		}

		public bool activeSelf { get { return mActive; } }
		public bool activeInHierarchy
		{
			get { return mActive && !mDestroyed && !mIsAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (mActive == value)
				return;
			bool was = activeInHierarchy;
			mActive = value;
			if (was && !activeInHierarchy)
				Engine.Deactivate(this);
			else if (!was && activeInHierarchy)
				Engine.Activate(this);
		}

		public T AddComponent<T>() where T : Component
		{
			var c = (T)Activator.CreateInstance(typeof(T), true);
			c.mGameObject = this;
			mComponents.Add(c);
			if (activeInHierarchy && !Engine.mLoading)
				Engine.Wake(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in mComponents)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		// Calls the named method on every script of this object, as a button's OnClick does.
		public void SendMessage(string methodName, object value = null)
		{
			// An object with no script method of that name is passed over silently here; Unity's
			// default logs an error when nothing receives the message.
			foreach (Component c in mComponents.ToArray())
				if (c is MonoBehaviour)
					Engine.Send(c, methodName, value);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.Objects())
				if (go.name == name && go.activeInHierarchy)
					return go;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject mGameObject;
		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public void SendMessage(string methodName, object value = null) { mGameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		bool mEnabled = true;
		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value)
					return;
				mEnabled = value;
				if (gameObject != null && gameObject.activeInHierarchy && this is MonoBehaviour mb && mb.mAwake)
					Engine.Enable(mb, value);
			}
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour mOwner;
		internal Stack<IEnumerator> mStack = new Stack<IEnumerator>();
		internal float mResumeAt;
		internal int mResumeFrame;
		internal bool mAtFrameEnd;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mAwake, mStarted, mEnabledSent;

		internal void ResetLifecycle() { mAwake = mStarted = mEnabledSent = false; }

		public void Invoke(string methodName, float time)
		{
			Engine.mInvokes.Add(new Engine.PendingInvoke { owner = this, method = methodName, at = Time.time + time });
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { mOwner = this };
			co.mStack.Push(routine);
			Engine.mCoroutines.Add(co);
			Engine.Step(co);
			return co;
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component
	{
		internal Transform mParent;
		internal List<Transform> mChildren = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// Objects here sit at the scene's root space, so rotation and localRotation are one value.
		public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }

		public Transform parent
		{
			get { return mParent; }
			set { SetParent(value); }
		}

		public void SetParent(Transform newParent)
		{
			// Local position, rotation and scale stay as they are; Unity's SetParent keeps the
			// world position by default and changes the local values to match.
			bool was = gameObject.activeInHierarchy;
			if (mParent != null)
				mParent.mChildren.Remove(this);
			else
				Engine.mRoots.Remove(gameObject);
			mParent = newParent;
			if (newParent != null)
				newParent.mChildren.Add(this);
			else
				Engine.mRoots.Add(gameObject);
			if (was && !gameObject.activeInHierarchy)
				Engine.Deactivate(gameObject);
			else if (!was && gameObject.activeInHierarchy)
				Engine.Activate(gameObject);
		}

		// Finds a child by name, or by a path of names split by '/', active or not.
		public Transform Find(string n)
		{
			Transform current = this;
			foreach (string part in n.Split('/'))
			{
				current = current.mChildren.Find(c => c.gameObject.name == part);
				if (current == null)
					return null;
			}
			return current;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}
}
