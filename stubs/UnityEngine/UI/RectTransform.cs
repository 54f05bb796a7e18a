// Stand-in for the Unity engine (not the engine itself): RectTransform, the position and size of a UI element within its parent's rectangle.
using System.Collections.Generic;

namespace UnityEngine
{
	// The layout as Unity defines it: the pivot sits at anchoredPosition from the anchor point,
	// the point between the anchors (interpolated by the pivot) in the parent's rectangle. The
	// local position is the one stored, so anchoredPosition follows it; changing a rectangle keeps
	// the anchoredPosition of the element and of every element within it.
	public class RectTransform : Transform
	{
		Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		Vector2 m_SizeDelta = new Vector2(100f, 100f);
		Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		public Vector2 anchorMin
		{
			get { return m_AnchorMin; }
			set { Relayout(() => m_AnchorMin = value); }
		}

		public Vector2 anchorMax
		{
			get { return m_AnchorMax; }
			set { Relayout(() => m_AnchorMax = value); }
		}

		public Vector2 sizeDelta
		{
			get { return m_SizeDelta; }
			set { Relayout(() => m_SizeDelta = value); }
		}

		public Vector2 pivot
		{
			get { return m_Pivot; }
			set { Relayout(() => m_Pivot = value); }
		}

		public Vector2 anchoredPosition
		{
			get
			{
				Vector2 a = AnchorPoint();
				return new Vector2(m_LocalPosition.x - a.x, m_LocalPosition.y - a.y);
			}
			set
			{
				Vector2 a = AnchorPoint();
				m_LocalPosition = new Vector3(a.x + value.x, a.y + value.y, m_LocalPosition.z);
			}
		}

		public Vector3 anchoredPosition3D
		{
			get
			{
				Vector2 p = anchoredPosition;
				return new Vector3(p.x, p.y, m_LocalPosition.z);
			}
			set
			{
				anchoredPosition = new Vector2(value.x, value.y);
				m_LocalPosition.z = value.z;
			}
		}

		// The lower left corner relative to the anchors
		public Vector2 offsetMin
		{
			get
			{
				Vector2 p = anchoredPosition;
				return new Vector2(p.x - m_SizeDelta.x * m_Pivot.x, p.y - m_SizeDelta.y * m_Pivot.y);
			}
			set
			{
				Vector2 d = value - offsetMin;
				Vector2 p = anchoredPosition;
				Vector2 s = m_SizeDelta - d;
				Vector2 np = new Vector2(p.x + d.x * (1f - m_Pivot.x), p.y + d.y * (1f - m_Pivot.y));
				Relayout(() => m_SizeDelta = s);
				anchoredPosition = np;
			}
		}

		// The upper right corner relative to the anchors
		public Vector2 offsetMax
		{
			get
			{
				Vector2 p = anchoredPosition;
				return new Vector2(p.x + m_SizeDelta.x * (1f - m_Pivot.x), p.y + m_SizeDelta.y * (1f - m_Pivot.y));
			}
			set
			{
				Vector2 d = value - offsetMax;
				Vector2 p = anchoredPosition;
				Vector2 s = m_SizeDelta + d;
				Vector2 np = new Vector2(p.x + d.x * m_Pivot.x, p.y + d.y * m_Pivot.y);
				Relayout(() => m_SizeDelta = s);
				anchoredPosition = np;
			}
		}

		// The rectangle in local space, around the pivot
		public Rect rect
		{
			get
			{
				Vector2 size = Size();
				return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
			}
		}

		Vector2 Size()
		{
			Rect parentRect = ParentRect();
			return new Vector2(m_SizeDelta.x + parentRect.width * (m_AnchorMax.x - m_AnchorMin.x),
				m_SizeDelta.y + parentRect.height * (m_AnchorMax.y - m_AnchorMin.y));
		}

		// A parent that is no RectTransform has an empty rectangle at its origin
		Rect ParentRect()
		{
			RectTransform p = m_Parent as RectTransform;
			return p is null ? new Rect(0f, 0f, 0f, 0f) : p.rect;
		}

		Vector2 AnchorPoint()
		{
			Rect r = ParentRect();
			float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
			float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
			return new Vector2(r.x + r.width * ax, r.y + r.height * ay);
		}

		// Applies a change of the layout, then puts this element and those within it back at
		// their anchored positions, parents first.
		void Relayout(System.Action change)
		{
			List<RectTransform> elements = new List<RectTransform>();
			Collect(this, elements);
			Vector2[] kept = new Vector2[elements.Count];
			for (int i = 0; i < elements.Count; i++)
				kept[i] = elements[i].anchoredPosition;
			change();
			for (int i = 0; i < elements.Count; i++)
				elements[i].anchoredPosition = kept[i];
		}

		static void Collect(RectTransform t, List<RectTransform> elements)
		{
			elements.Add(t);
			foreach (Transform child in t.children)
				if (child is RectTransform r)
					Collect(r, elements);
		}
	}
}
