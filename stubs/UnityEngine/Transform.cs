// Stand-in for the Unity engine (not the engine itself): position, rotation, scale and hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		public Transform parent { get { return m_Parent; } }

		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
		/// throws its own out-of-bounds exception.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		// A descendant by a path of child names "A/B", active or not
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0)
					continue;
				Transform next = null;
				foreach (Transform child in t.children)
					if (child.name == part)
					{
						next = child;
						break;
					}
				if (next is null)
					return null;
				t = next;
			}
			return t;
		}

		// Keeps the world position, rotation and scale
		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, m_Parent))
				return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = m_GameObject.activeInHierarchy;
			if (!(m_Parent is null))
				m_Parent.children.Remove(this);
			m_Parent = p;
			if (!(p is null))
				p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p is null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Engine.ActiveChanged(m_GameObject, was);
		}

		/// <summary>
		/// Unity's Transform also has a public localRotation; here the local rotation is reached
		/// only through localEulerAngles, rotation and Rotate.
		/// </summary>
		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		// World values through the parent chain
		public Vector3 position
		{
			get { return m_Parent is null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent is null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent is null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		// Turns by the Euler angles (degrees) about the object's own axes
		public void Rotate(Vector3 eulers)
		{
			m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers);
		}

		// Scale through the chain, ignoring rotation (Unity's lossyScale is approximate too)
		internal Vector3 lossyScale
		{
			get
			{
				Vector3 s = m_LocalScale;
				for (Transform t = m_Parent; !(t is null); t = t.m_Parent)
					s = new Vector3(s.x * t.m_LocalScale.x, s.y * t.m_LocalScale.y, s.z * t.m_LocalScale.z);
				return s;
			}
		}

		/// <summary>
		/// Internal here, where Unity's TransformPoint and InverseTransformPoint are public.
		/// </summary>
		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 s = m_LocalScale;
			Vector3 q = m_LocalPosition + m_LocalRotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z);
			return m_Parent is null ? q : m_Parent.TransformPoint(q);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = m_Parent is null ? p : m_Parent.InverseTransformPoint(p);
			Vector3 r = Quaternion.Inverse(m_LocalRotation) * (q - m_LocalPosition);
			Vector3 s = m_LocalScale;
			return new Vector3(Div(r.x, s.x), Div(r.y, s.y), Div(r.z, s.z));
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		// Puts a transform of another type (a RectTransform) in the place of t
		internal static Transform Replace(Transform t, Type type)
		{
			Transform n = (Transform)Activator.CreateInstance(type, true);
			n.m_LocalPosition = t.m_LocalPosition;
			n.m_LocalRotation = t.m_LocalRotation;
			n.m_LocalScale = t.m_LocalScale;
			n.m_Parent = t.m_Parent;
			if (!(t.m_Parent is null))
				t.m_Parent.children[t.m_Parent.children.IndexOf(t)] = n;
			foreach (Transform child in t.children)
			{
				child.m_Parent = n;
				n.children.Add(child);
			}
			t.children.Clear();
			GameObject go = t.m_GameObject;
			go.components.Remove(t);
			go.Attach(n);
			n.awoken = t.awoken;
			n.on = t.on;
			t.destroyed = true;
			return n;
		}
	}
}
