// Stand-in for the Unity engine (not the engine itself): a scene object with its components.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		// A prefab asset (made in EngineHost.Prefab): not in the scene, its scripts never run
		internal bool isAsset;

		public int layer;
		public string tag = "Untagged";

		public GameObject(string name) : this(name, null)
		{
		}

		// A component type deriving from Transform (e.g. RectTransform) becomes the object's transform
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Type transformType = typeof(Transform);
			if (components != null)
				foreach (Type t in components)
					if (typeof(Transform).IsAssignableFrom(t))
						transformType = t;
			Engine.AddObject(this);
			Attach((Component)Activator.CreateInstance(transformType, true));
			if (components != null)
				foreach (Type t in components)
					if (!typeof(Transform).IsAssignableFrom(t))
						AddComponent(t);
		}

		// For the cloner: a bare object, its components attached by the caller
		internal GameObject(string name, bool bare)
		{
			this.name = name;
			Engine.AddObject(this);
		}

		public Transform transform { get { return m_Transform; } }

		public bool activeSelf { get { return m_ActiveSelf; } }

		// False for a prefab asset, which is in no scene
		public bool activeInHierarchy { get { return !isAsset && ActiveInTree; } }

		// This object and its parents are active
		internal bool ActiveInTree
		{
			get
			{
				for (Transform t = m_Transform; !(t is null); t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf)
						return false;
				return true;
			}
		}

		// Activating runs Awake (the first time) and OnEnable; deactivating runs OnDisable and stops coroutines
		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
				return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			Engine.ActiveChanged(this, was);
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			components.Add(c);
			if (c is Transform t)
			{
				m_Transform = t;
				components.Remove(t);
				components.Insert(0, t);
			}
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t)
					return t;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
				if (c is T t)
					found.Add(t);
			return found.ToArray();
		}

		// This object's and its children's components, depth first, on active objects only
		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			if (ActiveInTree)
				Collect(this, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> found)
		{
			foreach (Component c in go.components)
				if (c is T t)
					found.Add(t);
			foreach (Transform child in go.m_Transform.children)
				if (child.m_GameObject.m_ActiveSelf)
					Collect(child.m_GameObject, found);
		}

		// Adds the component, running its Awake and OnEnable when the object is active.
		// Adding a RectTransform replaces the Transform, as in Unity.
		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
				return m_Transform.GetType() == type ? m_Transform : Transform.Replace(m_Transform, type);
			Component c = Create(type);
			Attach(c);
			if (activeInHierarchy)
				Engine.Enable(c);
			return c;
		}

		// A script with no constructor without arguments is made without one, as the engine does: only
		// the bases that have one are set up
		static Component Create(Type type)
		{
			const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			if (type.GetConstructor(any, null, Type.EmptyTypes, null) != null)
				return (Component)Activator.CreateInstance(type, true);
			Component c = (Component)RuntimeHelpers.GetUninitializedObject(type);
			Type t = type.BaseType;
			while (t.GetConstructor(any, null, Type.EmptyTypes, null) == null)
				t = t.BaseType;
			t.GetConstructor(any, null, Type.EmptyTypes, null).Invoke(c, null);
			return c;
		}

		// Calls the method on every component of this active object and its active children
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Engine.BroadcastMessage(this, methodName, parameter, options);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			Engine.BroadcastMessage(this, methodName, null, options);
		}

		// An active object by name, or by a path of names "A/B" (from a root when it starts with '/')
		public static GameObject Find(string name)
		{
			return Engine.Find(name);
		}
	}
}
