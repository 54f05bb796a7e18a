// Stand-in for the Unity engine (not the engine itself): the camera, projecting with its field of view.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// Vertical, in degrees
		public float fieldOfView = 60f;
		public float farClipPlane = 1000f;
		public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);

		// The first enabled camera of the scene tagged MainCamera; failing that, the first enabled camera
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera c in Physics2D.ActiveComponents<Camera>())
				{
					if (!c.enabled)
						continue;
					if (c.gameObject.tag == "MainCamera")
						return c;
					if (first == null)
						first = c;
				}
				return first;
			}
		}

		// The whole screen
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// Screen pixels (0,0 bottom left); z is the distance in front of the camera, in world units
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		// 0 to 1 across the view; z as for screen points
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = local.z * HalfTan();
			float halfWidth = halfHeight * aspect;
			return new Vector3(0.5f + 0.5f * local.x / halfWidth, 0.5f + 0.5f * local.y / halfHeight, local.z);
		}

		// The world point at the pixel, position.z world units in front of the camera
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float halfHeight = position.z * HalfTan();
			float halfWidth = halfHeight * aspect;
			Vector3 local = new Vector3(
				(2f * position.x / pixelWidth - 1f) * halfWidth,
				(2f * position.y / pixelHeight - 1f) * halfHeight,
				position.z);
			return transform.position + transform.rotation * local;
		}

		float HalfTan() { return Mathf.Tan(0.5f * fieldOfView * Mathf.Deg2Rad); }
	}
}
