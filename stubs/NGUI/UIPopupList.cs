// Stand-in for NGUI (the UI library), written from the game's callers: UIPopupList, a list of
// choices whose selection change runs onChange with UIPopupList.current set to it.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : UIWidgetContainer
{
	/// <summary>The list whose onChange is running, null otherwise.</summary>
	public static UIPopupList current;

	[SerializeField] List<string> m_Items = new List<string>();
	[SerializeField] string m_Value = "";
	[SerializeField] List<EventDelegate> m_OnChange = new List<EventDelegate>();

	public List<string> items { get => m_Items; set => m_Items = value; }
	public List<EventDelegate> onChange { get => m_OnChange; set => m_OnChange = value; }

	/// <summary>The selected item; a new value runs onChange.</summary>
	public string value
	{
		get => m_Value;
		set
		{
			if (m_Value == value) return;
			m_Value = value;
			EventDelegate.Execute(m_OnChange, ref current, this);
		}
	}

	/// <summary>Removes every item; the selected value stays as it was.</summary>
	public void Clear() => m_Items.Clear();
}
