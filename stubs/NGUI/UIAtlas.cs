// Stand-in for NGUI (the UI library), written from the game's callers: UIAtlas and its UISpriteData
// entries. Art is blank here, so a name the atlas lacks answers a blank entry of a default size.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UISpriteData
{
	[SerializeField] public string name = "";
	[SerializeField] public int width = 100;
	[SerializeField] public int height = 100;
}

public class UIAtlas : MonoBehaviour
{
	[SerializeField] List<UISpriteData> m_Sprites = new List<UISpriteData>();

	public List<UISpriteData> spriteList => m_Sprites;

	/// <summary>The entry of that name; a blank one of the default size when the atlas lacks it; null for no name.</summary>
	public UISpriteData GetSprite(string _name)
	{
		if (string.IsNullOrEmpty(_name)) return null;
		foreach (var sprite in m_Sprites) if (sprite != null && sprite.name == _name) return sprite;
		return new UISpriteData { name = _name };
	}
}
