// Stand-in for NGUI (the UI library), written from the game's callers: UIButtonColor and UIButton,
// whose onClick list runs on a click while the button is enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : UIWidgetContainer { }

public class UIButton : UIButtonColor
{
	[SerializeField] List<EventDelegate> m_OnClick = new List<EventDelegate>();

	public List<EventDelegate> onClick { get => m_OnClick; set => m_OnClick = value; }

	/// <summary>Enabled as a component and, when it has a collider, with the collider enabled.</summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			var box = GetComponent<Collider>();
			return box == null || box.enabled;
		}
		set
		{
			var box = GetComponent<Collider>();
			if (box != null) box.enabled = value;
			else enabled = value;
		}
	}

	/// <summary>The click message a tap sends to the object under the finger.</summary>
	void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(m_OnClick);
	}
}
