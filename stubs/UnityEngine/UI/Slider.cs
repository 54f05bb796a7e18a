// Stand-in for Unity UI (not the package itself): Slider, a value kept between its limits.
namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		float min;
		float max = 1f;
		float current;

		// Clamped to the limits whenever the value or a limit changes, as Unity does.
		public float value
		{
			get { return current; }
			set { current = Mathf.Clamp(value, min, max); }
		}

		public float minValue
		{
			get { return min; }
			set { min = value; this.value = current; }
		}

		public float maxValue
		{
			get { return max; }
			set { max = value; this.value = current; }
		}
	}
}
