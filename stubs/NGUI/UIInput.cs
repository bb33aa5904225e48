// Stand-in for NGUI (the UI library), written from the game's callers: UIInput, a text field whose
// change runs onChange with UIInput.current set to it.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	/// <summary>The input whose onChange is running, null otherwise.</summary>
	public static UIInput current;

	[SerializeField] string m_Value = "";
	[SerializeField] List<EventDelegate> m_OnChange = new List<EventDelegate>();

	public List<EventDelegate> onChange { get => m_OnChange; set => m_OnChange = value; }

	/// <summary>The typed text; a new value runs onChange.</summary>
	public string value
	{
		get => m_Value;
		set
		{
			string v = value ?? "";
			if (m_Value == v) return;
			m_Value = v;
			EventDelegate.Execute(m_OnChange, ref current, this);
		}
	}
}
