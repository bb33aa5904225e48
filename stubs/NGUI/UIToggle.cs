// Stand-in for NGUI (the UI library), written from the game's callers: UIToggle, a check box whose
// change runs onChange with UIToggle.current set to it.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	/// <summary>The toggle whose onChange is running, null otherwise.</summary>
	public static UIToggle current;

	[SerializeField] bool m_Value;
	[SerializeField] List<EventDelegate> m_OnChange = new List<EventDelegate>();

	public List<EventDelegate> onChange { get => m_OnChange; set => m_OnChange = value; }

	/// <summary>Setting a new value runs onChange.</summary>
	public bool value { get => m_Value; set => Set(value, true); }

	/// <summary>Changes the state; onChange runs only when it changed and notify is set.</summary>
	public void Set(bool state, bool notify)
	{
		if (m_Value == state) return;
		m_Value = state;
		if (!notify) return;
		EventDelegate.Execute(m_OnChange, ref current, this);
	}
}
