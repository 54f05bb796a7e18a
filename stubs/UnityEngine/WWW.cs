// Stand-in for the Unity engine (not the engine itself): WWW, here only reading local files and entries of the packed app.
using System;
using System.IO;

namespace UnityEngine
{
	// Reads at once, so isDone is already true when the constructor returns.
	// "file://<path>" reads the file; "jar:file://<app>!/<entry>" reads the entry as the file
	// <app>/<entry>, the app's data folder standing in for its archive.
	public class WWW
	{
		public bool isDone { get; private set; }

		// The contents read; empty when the file cannot be read, as in Unity.
		public byte[] bytes { get; private set; }

		public WWW(string url)
		{
			try
			{
				bytes = File.ReadAllBytes(LocalPath(url));
			}
			catch (Exception)
			{
				bytes = new byte[0];
			}
			isDone = true;
		}

		static string LocalPath(string url)
		{
			const string jar = "jar:file://";
			const string file = "file://";
			if (url.StartsWith(jar, StringComparison.Ordinal))
			{
				string rest = url.Substring(jar.Length);
				int bang = rest.IndexOf("!/", StringComparison.Ordinal);
				if (bang < 0)
					return rest;
				return Path.Combine(rest.Substring(0, bang), rest.Substring(bang + 2));
			}
			if (url.StartsWith(file, StringComparison.Ordinal))
				return url.Substring(file.Length);
			return url;
		}
	}
}
