// Stand-in for the Unity engine (not the engine itself): assets by path, as the host registers them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		// The asset registered at the path, or null when there is none of that type
		public static T Load<T>(string path) where T : Object
		{
			return assets.TryGetValue(path, out Object o) ? o as T : null;
		}

		// A built-in asset: the one the host registered under the path, else a blank one of the type
		public static Object GetBuiltinResource(Type type, string path)
		{
			if (assets.TryGetValue(path, out Object o) && type.IsInstanceOfType(o))
				return o;
			Object made = (Object)Activator.CreateInstance(type, true);
			made.name = path;
			assets[path] = made;
			return made;
		}
	}
}
