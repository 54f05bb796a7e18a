// Stand-in for the Unity engine (not the engine itself): touches, mouse and keys, fed by the host.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public enum KeyCode
	{
		LeftAlt = 308
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		// Screen pixels from the bottom left
		public Vector2 position { get; set; }
		// Moved since the last frame
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		// This frame's touches (the host sets them before a frame; they are cleared after it)
		internal static Touch[] touches = new Touch[0];
		internal static readonly bool[] mouseButtons = new bool[3];
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static int touchCount { get { return touches.Length; } }

		public static Touch GetTouch(int index) { return touches[index]; }

		public static bool multiTouchEnabled { get; set; } = true;

		public static Vector3 mousePosition { get; internal set; }

		// Held down this frame
		public static bool GetMouseButton(int button) { return mouseButtons[button]; }

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }

		internal static void Reset()
		{
			touches = new Touch[0];
			for (int i = 0; i < mouseButtons.Length; i++)
				mouseButtons[i] = false;
			keys.Clear();
			multiTouchEnabled = true;
			mousePosition = Vector3.zero;
		}
	}
}
