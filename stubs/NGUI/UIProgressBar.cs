// Stand-in for NGUI (the UI library), written from the game's callers: UIProgressBar and UISlider,
// a value from 0 to 1 whose change runs onChange with UIProgressBar.current set to the bar.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	/// <summary>The bar or slider whose onChange is running, null otherwise.</summary>
	public static UIProgressBar current;

	[SerializeField] float m_Value = 1f;
	[SerializeField] List<EventDelegate> m_OnChange = new List<EventDelegate>();

	public List<EventDelegate> onChange { get => m_OnChange; set => m_OnChange = value; }

	/// <summary>Kept within 0..1; a new value runs onChange.</summary>
	public float value
	{
		get => m_Value;
		set
		{
			float v = Mathf.Clamp01(value);
			if (m_Value == v) return;
			m_Value = v;
			EventDelegate.Execute(m_OnChange, ref current, this);
		}
	}
}

public class UISlider : UIProgressBar { }
