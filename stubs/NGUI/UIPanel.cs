// Stand-in for NGUI (the UI library), written from the game's callers: UIPanel, with the depth and
// alpha set on it; Refresh has nothing to redraw.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] int m_Depth;
	[SerializeField] float m_Alpha = 1f;
	UIDrawCall m_DrawCall;

	public int depth { get => m_Depth; set => m_Depth = value; }
	public override float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }

	/// <summary>The one batch of this panel's widgets.</summary>
	internal UIDrawCall drawCall => m_DrawCall ??= new UIDrawCall { name = "_UIDrawCall [" + name + "]" };

	public void Refresh() { }
}
