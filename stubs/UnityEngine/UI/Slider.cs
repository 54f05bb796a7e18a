// Stand-in for Unity UI (not the package itself): Slider, a value kept between its limits that a drag moves.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Slider : Selectable, IDragHandler
	{
		public class SliderEvent : UnityEvent<float>
		{
		}

		// Told the new value whenever it changes
		public SliderEvent onValueChanged = new SliderEvent();

		float min;
		float max = 1f;
		float current;

		// Clamped to the limits whenever the value or a limit changes, as Unity does.
		public float value
		{
			get { return current; }
			set
			{
				float clamped = Mathf.Clamp(value, min, max);
				if (clamped == current)
					return;
				current = clamped;
				onValueChanged.Invoke(current);
			}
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

		// A drag across the slider's width moves the value across its range
		public void OnDrag(PointerEventData eventData)
		{
			value += eventData.delta.x / ((RectTransform)transform).rect.width * (max - min);
		}
	}
}
