// Stand-in for NGUI (the UI library), written from the game's callers: UITweener, which plays once
// over its duration on simulated time while enabled and then disables itself, and TweenAlpha, which
// fades the widget or panel on its object from one alpha to another.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	[SerializeField] float m_Duration = 1f;
	float m_Factor;

	public float duration { get => m_Duration; set => m_Duration = value; }
	/// <summary>How far the tween has played, 0 to 1.</summary>
	public float tweenFactor => m_Factor;

	/// <summary>Back to the start, showing the first value.</summary>
	public void ResetToBeginning()
	{
		m_Factor = 0f;
		OnUpdate(0f);
	}

	void Update()
	{
		m_Factor = m_Duration > 0f ? Mathf.Clamp01(m_Factor + Time.deltaTime / m_Duration) : 1f;
		OnUpdate(m_Factor);
		if (m_Factor >= 1f) enabled = false;
	}

	protected abstract void OnUpdate(float _factor);
}

public class TweenAlpha : UITweener
{
	[SerializeField] float m_From = 1f;
	[SerializeField] float m_To = 1f;

	public float from { get => m_From; set => m_From = value; }
	public float to { get => m_To; set => m_To = value; }

	protected override void OnUpdate(float _factor)
	{
		var rect = GetComponent<UIRect>();
		if (rect != null) rect.alpha = m_From + (m_To - m_From) * _factor;
	}
}
