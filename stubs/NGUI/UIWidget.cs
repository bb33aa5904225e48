// Stand-in for NGUI (the UI library), written from the game's callers: UIWidget, a rectangle with
// size, depth, pivot and colour. Nothing is drawn; the state is kept for the scripts to read.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] Color m_Color = Color.white;
	[SerializeField] Pivot m_Pivot = Pivot.Center;
	[SerializeField] int m_Width = 100;
	[SerializeField] int m_Height = 100;
	[SerializeField] int m_Depth;

	public Color color { get => m_Color; set => m_Color = value; }
	public override float alpha { get => m_Color.a; set => m_Color.a = value; }
	public Pivot pivot { get => m_Pivot; set => m_Pivot = value; }
	public int width { get => m_Width; set => m_Width = value; }
	public int height { get => m_Height; set => m_Height = value; }
	public int depth { get => m_Depth; set => m_Depth = value; }

	/// <summary>The draw call of the panel above this widget, or null when no panel holds it.</summary>
	public UIDrawCall drawCall
	{
		get
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				var panel = t.GetComponent<UIPanel>();
				if (panel != null) return panel.drawCall;
			}
			return null;
		}
	}

	public void SetDimensions(int w, int h)
	{
		m_Width = w;
		m_Height = h;
	}

	/// <summary>Sizes the widget to its content; a plain widget has none.</summary>
	public virtual void MakePixelPerfect() { }
}
