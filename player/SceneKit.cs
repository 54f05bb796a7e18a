// The host's part: small helpers for building scene objects and prefabs in code, as the editor would.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class SceneKit
{
	// A scene object (or, inside EngineHost.Prefab, an asset) with the components, under parent
	public static GameObject Make(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		if (parent != null)
			go.transform.SetParent(parent, false);
		return go;
	}

	// A UI object: its transform is a RectTransform
	public static RectTransform UI(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null)
			go.transform.SetParent(parent, false);
		foreach (Type t in components)
			go.AddComponent(t);
		return (RectTransform)go.transform;
	}

	public static Text Label(string name, Transform parent, string text = "")
	{
		Text label = UI(name, parent).gameObject.AddComponent<Text>();
		label.text = text;
		return label;
	}

	// A button with an Image and a "Text" label; its click calls onClick
	public static Button Button(string name, Transform parent, UnityAction onClick, string text = null)
	{
		RectTransform rt = UI(name, parent, typeof(Image));
		Button button = rt.gameObject.AddComponent<Button>();
		if (onClick != null)
			button.onClick.AddListener(onClick);
		if (text != null)
			Label("Text", rt, text);
		return button;
	}
}
