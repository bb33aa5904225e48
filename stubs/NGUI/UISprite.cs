// Stand-in for NGUI (the UI library), written from the game's callers: UIBasicSprite with its fill
// amount, and UISprite, a sprite named in an atlas.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	[SerializeField] float m_FillAmount = 1f;

	public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
}

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas m_Atlas;
	[SerializeField] string m_SpriteName = "";

	public UIAtlas atlas { get => m_Atlas; set => m_Atlas = value; }
	public string spriteName { get => m_SpriteName; set => m_SpriteName = value ?? ""; }

	/// <summary>The atlas's entry for spriteName, or null without an atlas.</summary>
	public UISpriteData GetAtlasSprite() => m_Atlas != null ? m_Atlas.GetSprite(m_SpriteName) : null;

	/// <summary>Takes the size of the sprite in the atlas.</summary>
	public override void MakePixelPerfect()
	{
		var sprite = GetAtlasSprite();
		if (sprite != null) SetDimensions(sprite.width, sprite.height);
	}
}
