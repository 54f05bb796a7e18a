// Stand-in for the Unity engine (not the engine itself): components, behaviours and scripts.
using System.Collections;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		// Engine state: Awake has run; OnEnable was sent (and no OnDisable since); Start has run
		internal bool awoken;
		internal bool on;
		internal bool started;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject?.transform; } }

		// A component's name and tag are its GameObject's
		public override string name
		{
			get { return m_GameObject != null ? m_GameObject.name : base.name; }
			set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
		}

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			m_GameObject.BroadcastMessage(methodName, parameter, options);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			m_GameObject.BroadcastMessage(methodName, null, options);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;

		// Turning it on or off sends OnEnable / OnDisable while its GameObject is active
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				Engine.EnabledChanged(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// Runs the method (one optional argument) as a coroutine; StopCoroutine(methodName) stops it
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			return Engine.StartCoroutine(this, methodName, value);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }

		// Calls the method (no arguments) time seconds later
		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }

		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
	}
}
