// Stand-in for the Unity engine (not the engine itself): the host's side, which the game's scripts never call.
// The console player and tests use it to build scenes and prefabs, run frames and feed input.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineHost
	{
		// Drops every object, scene, resource, input and setting, and sets the time to 0: a fresh start
		public static void Reset() { Engine.Reset(); }

		// A scene that SceneManager.LoadScene(name) loads: build makes its objects
		public static void AddScene(string name, Action build) { Engine.scenes[name] = build; }

		// Loads a registered scene at once: destroys the current scene's objects, runs its build (no
		// script message runs meanwhile), then sends Awake and OnEnable to the new active objects; Start
		// comes before their first Update
		public static void LoadScene(string name) { Engine.LoadScene(Engine.scenes[name], name, false); }

		// The name of the scene loaded last (null for one loaded without a name)
		public static string SceneName { get { return Engine.sceneName; } }

		// A prefab: the objects build makes are assets, outside the scene (no messages, not found by
		// Find); Instantiate copies them into the scene
		public static GameObject Prefab(Func<GameObject> build)
		{
			Engine.assetDepth++;
			try
			{
				return build();
			}
			finally
			{
				Engine.assetDepth--;
			}
		}

		// An asset for Resources.Load(path) (a prefab, a sprite, a ThemePack...)
		public static void AddResource(string path, Object asset) { Resources.assets[path] = asset; }

		// Runs one frame of deltaTime seconds
		public static void Frame(float deltaTime) { Engine.Frame(deltaTime); }

		// Runs frames of deltaTime seconds (the last one shorter) for the seconds
		public static void RunFor(float seconds, float deltaTime = 1f / 60f)
		{
			double left = seconds;
			while (left > 1e-6)
			{
				float dt = (float)Math.Min(deltaTime, left);
				Engine.Frame(dt);
				left -= dt;
			}
		}

		// The touches of the next frame (cleared after it)
		public static void SetTouches(params Touch[] touches) { Input.touches = touches ?? new Touch[0]; }

		// Mouse and keys stay as set
		public static void SetMousePosition(Vector3 position) { Input.mousePosition = position; }
		public static void SetMouseButton(int button, bool down) { Input.mouseButtons[button] = down; }

		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
				Input.keys.Add(key);
			else
				Input.keys.Remove(key);
		}

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		// The project's layer table, for LayerMask.NameToLayer (soil is 8)
		public static Dictionary<string, int> Layers { get { return LayerMask.layers; } }

		public static bool IsEditor
		{
			get { return Application.isEditor; }
			set { Application.isEditor = value; }
		}

		public static bool IsDebugBuild
		{
			get { return Debug.isDebugBuild; }
			set { Debug.isDebugBuild = value; }
		}

		// Where PlayerPrefs and the game's files are kept
		public static string PersistentDataPath
		{
			get { return Application.persistentDataPath; }
			set { Application.persistentDataPath = value; }
		}

		// The packed app's folder (jar:file://<dataPath>!/assets/...)
		public static string DataPath
		{
			get { return Application.dataPath; }
			set { Application.dataPath = value; }
		}

		public static string Version
		{
			get { return Application.version; }
			set { Application.version = value; }
		}

		public static string ProductName
		{
			get { return Application.productName; }
			set { Application.productName = value; }
		}
	}
}
