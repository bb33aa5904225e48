// Stand-in for NGUI (the UI library), written from the game's callers: NGUITools, the helpers for
// adding a prefab's copy under an object, switching an object on or off, and fitting a collider.
using UnityEngine;

public static class NGUITools
{
	/// <summary>A copy of the prefab, placed under the parent.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		return Object.Instantiate(prefab, parent != null ? parent.transform : null);
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	/// <summary>Fits the box to the widget on the same object, if it has one.</summary>
	public static void UpdateWidgetCollider(BoxCollider box, bool considerInactive)
	{
		if (box == null) return;
		var widget = box.GetComponent<UIWidget>();
		if (widget == null) return;
		float w = widget.width, h = widget.height;
		// the centre of the widget's rectangle, seen from its pivot
		float px = 0.5f, py = 0.5f;
		switch (widget.pivot)
		{
			case UIWidget.Pivot.TopLeft: px = 0f; py = 1f; break;
			case UIWidget.Pivot.Top: py = 1f; break;
			case UIWidget.Pivot.TopRight: px = 1f; py = 1f; break;
			case UIWidget.Pivot.Left: px = 0f; break;
			case UIWidget.Pivot.Right: px = 1f; break;
			case UIWidget.Pivot.BottomLeft: px = 0f; py = 0f; break;
			case UIWidget.Pivot.Bottom: py = 0f; break;
			case UIWidget.Pivot.BottomRight: px = 1f; py = 0f; break;
		}
		box.center = new Vector3((0.5f - px) * w, (0.5f - py) * h, box.center.z);
		box.size = new Vector3(w, h, box.size.z);
	}
}
