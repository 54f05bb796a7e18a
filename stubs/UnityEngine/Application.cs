// Stand-in for the Unity engine (not the engine itself): the app's settings and paths, set by the host.
using System.IO;

namespace UnityEngine
{
	public enum SystemLanguage
	{
		Chinese = 6,
		English = 10,
		French = 14,
		German = 15,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Portuguese = 28,
		Russian = 30,
		Spanish = 34,
		Swedish = 35
	}

	public static class Application
	{
		static readonly string defaultRoot = Path.Combine(Path.GetTempPath(), "unity-standin");

		public static bool isEditor { get; internal set; }
		public static string version { get; internal set; } = "1.0";
		public static string productName { get; internal set; } = "Game";
		public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
		// Folders with '/' separators and no trailing one
		public static string persistentDataPath { get; internal set; } = defaultRoot + "/persistent";
		public static string dataPath { get; internal set; } = defaultRoot + "/data";
		public static int targetFrameRate { get; set; } = -1;

		// Nothing is opened: the URL is logged
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		// Nothing quits: the call is logged
		public static void Quit()
		{
			Debug.Log("Application.Quit");
		}

		internal static void Reset()
		{
			isEditor = false;
			version = "1.0";
			productName = "Game";
			systemLanguage = SystemLanguage.English;
			persistentDataPath = defaultRoot + "/persistent";
			dataPath = defaultRoot + "/data";
			targetFrameRate = -1;
		}
	}
}
