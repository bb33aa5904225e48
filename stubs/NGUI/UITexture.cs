// Stand-in for NGUI (the UI library), written from the game's callers: UITexture, a widget showing
// one texture.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture m_Texture;

	public Texture mainTexture { get => m_Texture; set => m_Texture = value; }

	/// <summary>Takes the size of the texture.</summary>
	public override void MakePixelPerfect()
	{
		if (m_Texture != null) SetDimensions(m_Texture.width, m_Texture.height);
	}
}
