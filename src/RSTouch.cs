/*
 * Holds a touch id with its current and previous positions, all private and unused by the shown
 * members.
 */
using UnityEngine;

public class RSTouch {
	private int touchID;
	private Vector2 touchPos;
	private Vector2 lastTouchPos;
}
