/*
 * Serializable per-ball record: color, start and basket positions, and a fill flag.
 */
using UnityEngine;

[System.Serializable]
public class BallItem {
	public BallColor ballColor;
	public Vector2 startPos;
	public Vector2 basketPos;
	public bool isFull;
}
