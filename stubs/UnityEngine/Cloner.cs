// Stand-in for the Unity engine (not the engine itself): Instantiate's deep copy of a GameObject tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	// Copies objects, components and the transforms' local values. Fields are copied as Unity
	// serializes them: in scripts, public and [SerializeField] fields of serializable types (the rest
	// keep what the constructor made); in the engine's own classes, every field. References to
	// objects inside the copied tree point at the copies, lists and arrays are new, [Serializable]
	// classes and the engine's plain classes (UnityEvent) are copied, listeners rebound to the copies.
	internal static class Cloner
	{
		static readonly Assembly engine = typeof(Object).Assembly;
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
		{
			if (original is null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
			if (source is null)
			{
				Object copy = original.ShallowCopy();
				copy.destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var sources = new List<Component>();
			GameObject root = CopyTree(source, map, sources);
			foreach (Component c in sources)
				CopyFields(c, map[c], c.GetType(), map, 0);
			root.name = source.name + "(Clone)";
			Transform rt = root.m_Transform;
			// Given a position and rotation, the parent argument is not used here and the copy
			// stays at the scene's root, while Unity's Instantiate(original, position, rotation,
			// parent) puts the copy under the parent at that world pose.
			if (placed)
			{
				rt.m_LocalPosition = position;
				rt.m_LocalRotation = rotation;
			}
			else if (!(parent is null))
			{
				rt.m_Parent = parent;
				parent.children.Add(rt);
			}
			Engine.Added(root);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<Component> sources)
		{
			GameObject dst = new GameObject(src.name, true);
			dst.layer = src.layer;
			dst.tag = src.tag;
			dst.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = dst;
			foreach (Component c in src.components)
			{
				if (c.destroyed)
					continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				dst.Attach(n);
				map[c] = n;
				sources.Add(c);
				if (c is Behaviour b)
					((Behaviour)n).m_Enabled = b.m_Enabled;
			}
			Transform st = src.m_Transform, dt = dst.m_Transform;
			dt.m_LocalPosition = st.m_LocalPosition;
			dt.m_LocalRotation = st.m_LocalRotation;
			dt.m_LocalScale = st.m_LocalScale;
			foreach (Transform child in st.children)
			{
				GameObject cc = CopyTree(child.m_GameObject, map, sources);
				cc.m_Transform.m_Parent = dt;
				dt.children.Add(cc.m_Transform);
			}
			return dst;
		}

		static readonly Dictionary<Type, FieldInfo[]> copied = new Dictionary<Type, FieldInfo[]>();

		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in CopiedFields(type))
				f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
		}

		// The fields declared below the engine's core classes that a copy takes
		static FieldInfo[] CopiedFields(Type type)
		{
			if (copied.TryGetValue(type, out FieldInfo[] found))
				return found;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && !IsCore(t); t = t.BaseType)
			{
				bool engineClass = t.Assembly == engine;
				foreach (FieldInfo f in t.GetFields(Fields))
					if (!f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false) && (engineClass || Serialized(f)))
						list.Add(f);
			}
			return copied[type] = list.ToArray();
		}

		static bool IsCore(Type t)
		{
			return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
				|| t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(GameObject);
		}

		// A script's field that Unity serializes
		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)))
				return false;
			Type t = f.FieldType;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && SerializedElement(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return SerializedElement(t.GetGenericArguments()[0]);
			return SerializedElement(t);
		}

		static bool SerializedElement(Type t)
		{
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
				return false;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == engine)
				return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface)
				return false;
			return SerializableClass(t);
		}

		static bool SerializableClass(Type t)
		{
			return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly
				&& !(t.Namespace ?? "").StartsWith("System");
		}

		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v is null)
				return null;
			if (v is Object o)
				return map.TryGetValue(o, out object mapped) ? mapped : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string)
				return v;
			// Delegates are copied here, and each part whose target is an object of the copied
			// tree is rebound to that object's copy; Unity serializes no delegate, so its
			// Instantiate carries over no listener added from code.
			if (v is Delegate d)
				return Rebind(d, map);
			if (depth > 10)
				return v;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
					n.Add(CopyValue(e, map, depth + 1));
				return n;
			}
			if (t.Assembly == engine || SerializableClass(t))
			{
				object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true)
					: RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(v, n, t, map, depth + 1);
				return n;
			}
			return v;
		}

		// Listeners on objects of the copied tree call the copies
		static Delegate Rebind(Delegate d, Dictionary<object, object> map)
		{
			Delegate result = null;
			foreach (Delegate part in d.GetInvocationList())
			{
				Delegate p = part;
				if (part.Target is Object o && map.TryGetValue(o, out object mapped))
					p = Delegate.CreateDelegate(part.GetType(), mapped, part.Method);
				result = Delegate.Combine(result, p);
			}
			return result;
		}
	}
}
