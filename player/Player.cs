// The host's part: sets up the engine stand-in as the device would, loads a scene and turns moves
// into frames, touches and clicks. Tests load the scene through it too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Player
{
	public const float FrameTime = 1f / 60f;
	public const string AppVersion = "1.5";

	public readonly PlayerOptions options;

	Player(PlayerOptions options)
	{
		this.options = options;
	}

	// Packs the app, sets the engine's and the services' settings, loads the scene and runs its first frames
	public static Player Launch(PlayerOptions options)
	{
		EngineHost.Reset();
		string app = Path.Combine(options.Data, "app");
		string persistent = Path.Combine(options.Data, "data");
		Directory.CreateDirectory(persistent);
		BundledDatabase.Pack(Path.Combine(app, "assets", GameGlobals.local_db));

		EngineHost.DataPath = app;
		EngineHost.PersistentDataPath = persistent;
		EngineHost.SetScreen(1080, 1920);
		EngineHost.IsEditor = options.Editor;
		EngineHost.IsDebugBuild = false;
		EngineHost.Version = AppVersion;
		EngineHost.ProductName = "Dig";
		foreach (KeyValuePair<string, int> layer in MainScene.Layers)
			EngineHost.Layers[layer.Key] = layer.Value;

		VoodooSauce.cohort = options.Cohort;
		PreciseLocale.region = options.Region;
		GameGlobals.server_url_release = options.Server;
		GameGlobals.server_url_development = options.Server;

		Assets.Register();
		EngineHost.AddScene("Main", MainScene.Build);
		EngineHost.AddScene("LevelPicker", LevelPickerScene.Build);
		EngineHost.LoadScene(options.Scene);
		Player player = new Player(options);
		player.Wait(0.5f);
		return player;
	}

	public void Wait(float seconds)
	{
		EngineHost.RunFor(seconds, FrameTime);
	}

	// One move as the player reads it from a line
	public void Move(string line)
	{
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		switch (words[0])
		{
			case "tap":
				Need(words, 2);
				bool alt = words.Length > 2 && words[words.Length - 1] == "alt";
				Tap(Name(words, 1, words.Length - (alt ? 1 : 0)), alt);
				break;
			case "touch":
				if (words.Length < 3 || words.Length % 2 == 0)
					throw new ArgumentException("touch needs pairs of X Y");
				List<Vector2> points = new List<Vector2>();
				for (int i = 1; i < words.Length; i += 2)
					points.Add(new Vector2(Number(words[i]), Number(words[i + 1])));
				Touch(points);
				break;
			case "drag":
				Need(words, 3);
				Drag(Name(words, 1, words.Length - 1), Number(words[words.Length - 1]));
				break;
			case "hold":
				Need(words, 3);
				Hold(Name(words, 1, words.Length - 1), Number(words[words.Length - 1]));
				break;
			case "wait":
				Need(words, 2);
				Wait(Number(words[1]));
				break;
			case "screen":
				Console.Write(Screen());
				break;
			default:
				throw new ArgumentException("unknown move: " + words[0]);
		}
	}

	static void Need(string[] words, int count)
	{
		if (words.Length < count)
			throw new ArgumentException(words[0] + " needs " + (count - 1) + " value(s)");
	}

	// An object's name may hold spaces ("level 1001")
	static string Name(string[] words, int from, int to)
	{
		return string.Join(" ", words, from, to - from);
	}

	static float Number(string word)
	{
		float value;
		if (!float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			throw new ArgumentException("not a number: " + word);
		return value;
	}

	// The active object NAME with a component T, as the event system would reach it
	public static T Find<T>(string name) where T : Component
	{
		foreach (T c in Scene<T>())
			if (c.gameObject.name == name && c.gameObject.activeInHierarchy)
				return c;
		throw new ArgumentException("no active " + typeof(T).Name + " named " + name);
	}

	// Every component T of the loaded scene, active or not
	public static IEnumerable<T> Scene<T>() where T : Component
	{
		return UnityEngine.Object.FindObjectsOfType<T>(true);
	}

	// Clicks the active button NAME (with Left Alt held)
	public void Tap(string name, bool alt = false)
	{
		Button button = Find<Button>(name);
		if (!button.interactable)
			throw new ArgumentException(name + " is not interactable");
		EngineHost.SetKey(KeyCode.LeftAlt, alt);
		button.onClick.Invoke();
		EngineHost.SetKey(KeyCode.LeftAlt, false);
		EngineHost.Frame(FrameTime);
	}

	// One finger: down at the first point, a frame at each point, up at the last
	public void Touch(IList<Vector2> points)
	{
		Vector2 last = points[0];
		for (int i = 0; i <= points.Count; i++)
		{
			Vector2 p = i < points.Count ? points[i] : last;
			TouchPhase phase = i == 0 ? TouchPhase.Began : i == points.Count ? TouchPhase.Ended : p == last ? TouchPhase.Stationary : TouchPhase.Moved;
			UnityEngine.Touch touch = new UnityEngine.Touch();
			touch.fingerId = 0;
			touch.position = p;
			touch.deltaPosition = i == 0 ? Vector2.zero : p - last;
			touch.phase = phase;
			EngineHost.SetTouches(touch);
			EngineHost.SetMousePosition(p);
			EngineHost.SetMouseButton(0, phase != TouchPhase.Ended);
			EngineHost.Frame(FrameTime);
			last = p;
		}
		EngineHost.SetMouseButton(0, false);
	}

	// Drags the UI object NAME by DX pixels
	public void Drag(string name, float dx)
	{
		GameObject target = Find<RectTransform>(name).gameObject;
		int steps = 10;
		foreach (IBeginDragHandler h in target.GetComponents<IBeginDragHandler>())
			h.OnBeginDrag(new PointerEventData());
		for (int i = 0; i < steps; i++)
		{
			foreach (IDragHandler h in target.GetComponents<IDragHandler>())
				h.OnDrag(new PointerEventData { delta = new Vector2(dx / steps, 0f) });
			EngineHost.Frame(FrameTime);
		}
		foreach (IEndDragHandler h in target.GetComponents<IEndDragHandler>())
			h.OnEndDrag(new PointerEventData());
		EngineHost.Frame(FrameTime);
	}

	// Presses the UI object NAME for SECONDS
	public void Hold(string name, float seconds)
	{
		GameObject target = Find<RectTransform>(name).gameObject;
		foreach (IPointerDownHandler h in target.GetComponents<IPointerDownHandler>())
			h.OnPointerDown(new PointerEventData());
		Wait(seconds);
		foreach (IPointerUpHandler h in target.GetComponents<IPointerUpHandler>())
			h.OnPointerUp(new PointerEventData());
		EngineHost.Frame(FrameTime);
	}

	// The active views and the texts they show
	public static string Screen()
	{
		System.Text.StringBuilder text = new System.Text.StringBuilder();
		foreach (ViewScript view in Scene<ViewScript>())
		{
			if (view.container == null || !view.container.activeInHierarchy)
				continue;
			text.Append("[" + view.gameObject.name + "]");
			foreach (Text label in view.container.GetComponentsInChildren<Text>())
				if (label.text.Length > 0)
					text.Append(" " + label.gameObject.name + ": \"" + label.text.Replace("\n", " ") + "\"");
			text.AppendLine();
		}
		return text.ToString();
	}
}
