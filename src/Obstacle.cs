/*
 * Serializable obstacle data whose ballRadius and height fall back to type-based defaults while
 * their stored value is 0.
 */
using UnityEngine;

[System.Serializable]
public class Obstacle {
	public Vector2 pos = new Vector2(20f, 20f);
	public LevelData.ObstacleType type;
	public float length = 6f;
	public float radius = 3f;
	public float rotation;
	public float offset;
	public float _ballRadius;
	public float ballRadius {
		get {
			// A stored 0 means use the default: Bomb 2.5, IronBall 2.1, any other type 0.
			if (_ballRadius == 0f) {
				switch (type) {
				case LevelData.ObstacleType.Bomb:
					return 2.5f;
				case LevelData.ObstacleType.IronBall:
					return 2.1f;
				}
				return 0f;
			}
			return _ballRadius;
		}
		set {
			_ballRadius = value;
		}
	}
	public float _height;
	public float height {
		get {
			// At 0, CutHole keeps height 0 and every other type reports its length.
			if (_height == 0f) {
				switch (type) {
				case LevelData.ObstacleType.CutHole:
					return _height;
				default:
					return length;
				}
			}
			return _height;
		}
		set {
			_height = value;
		}
	}

	public Obstacle() {}
	public Obstacle(Obstacle template) {
		pos = template.pos;
		pos.y -= 8f;
		type = template.type;
		// The derived height is copied into _height, so a template of length 6 gives a fixed
		// height of 6. Radius, offset and ball radius keep their defaults, and the copy sits 8
		// units lower.
		height = template.height;
		length = template.length;
		rotation = template.rotation;
	}
}
