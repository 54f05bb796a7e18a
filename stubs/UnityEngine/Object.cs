// Stand-in for the Unity engine (not the engine itself): the base of every engine object, with Instantiate and Destroy.
namespace UnityEngine
{
	public class Object
	{
		string m_Name = "";
		// Set when the engine has destroyed the object: it then compares equal to null, as in Unity
		internal bool destroyed;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		// Unity's null: a destroyed object equals null and converts to false
		public static bool operator ==(Object x, Object y)
		{
			bool xNull = x is null || x.destroyed, yNull = y is null || y.destroyed;
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object exists) { return !(exists is null) && !exists.destroyed; }

		public override bool Equals(object other) { return other is Object o ? this == o : other is null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// The components T of the scene's objects (not of prefab assets), active ones only unless asked
		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
		{
			System.Collections.Generic.List<T> found = new System.Collections.Generic.List<T>();
			foreach (GameObject go in Engine.objects)
				if (!go.destroyed && !go.isAsset && (includeInactive || go.activeInHierarchy))
					foreach (Component c in go.components)
						if (c is T t && !c.destroyed)
							found.Add(t);
			return found.ToArray();
		}

		// A copy of a GameObject tree (from the object or one of its components): see Cloner
		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Instantiate(original, null, false, default(Vector3), default(Quaternion));
		}

		// The copy goes under parent, keeping its local position, rotation and scale
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Cloner.Instantiate(original, parent, false, default(Vector3), default(Quaternion));
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Cloner.Instantiate(original, null, true, position, rotation);
		}

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

		// Destroyed at the end of the frame, or t seconds later
		public static void Destroy(Object obj, float t = 0f)
		{
			Engine.Destroy(obj, t);
		}
	}
}
