/*
 * Resolves item codes, character codes and indices into atlas sprites and bundle textures, and
 * assigns them to UI sprite and texture widgets. Item icons choose their atlas from the item's
 * type and style in DataManager. Textures build a "Textures/<folder>/<name>.png" path and load it
 * from a bundle through ResourceManager. Most setters assign the asset, call MakePixelPerfect and
 * then enable the widget; those given a zero code or a sprite name the atlas lacks disable the
 * widget instead. The MakePixelPerfect overloads can then shrink an enabled widget that is larger
 * than a given box.
 */
using System.Text;
using UnityEngine;

using Bratara;

public sealed class SpriteManager : SingletonObject<SpriteManager>
{
	/// <summary>
	/// Deco items use one atlas, Wear and SpecialWear choose by style, and every other type falls
	/// back to "ItemThumbnail". A wear item whose style matches none of the four cases returns an
	/// empty name after logging an error.
	/// </summary>
	private string GetAtlasName(int _itemCode)
	{
		string atlasName = string.Empty;

		switch (SingletonObject<DataManager>.Instance.GetItemType(_itemCode))
		{
		case kITEM_TYPE.Deco:
			atlasName = "DecoThumbnail";
			break;
		case kITEM_TYPE.Wear:
		case kITEM_TYPE.SpecialWear:
			kSTYLE_TYPE style = SingletonObject<DataManager>.Instance.GetItemStyleType(_itemCode);

			// A style of All is resolved only for the four base equip codes, so kBASED_EQUIP_TOP
			// becomes Top and then "TopThumbnail". Any other All item keeps All and ends with an
			// empty name.
			if (style == kSTYLE_TYPE.All)
			{
				switch (_itemCode)
				{
				case Constants.kBASED_EQUIP_HAIR: style = kSTYLE_TYPE.Hair; break;
				case Constants.kBASED_EQUIP_TOP: style = kSTYLE_TYPE.Top; break;
				case Constants.kBASED_EQUIP_BOTTOMS: style = kSTYLE_TYPE.Bottoms; break;
				case Constants.kBASED_EQUIP_ACC: style = kSTYLE_TYPE.Acc; break;
				}
			}

			switch (style)
			{
			case kSTYLE_TYPE.Hair		: atlasName = "HairThumbnail"; break;
			case kSTYLE_TYPE.Top		: atlasName = "TopThumbnail"; break;
			case kSTYLE_TYPE.Bottoms	: atlasName = "BottomThumbnail"; break;
			case kSTYLE_TYPE.Acc		: atlasName = "ACCThumbnail"; break;
			}
			break;
		default:
			atlasName = "ItemThumbnail";
			break;
		}

		// An empty name is still returned after logging, and callers pass it straight to
		// LoadUIAtlas.
		if (string.IsNullOrEmpty(atlasName))
		{
			Debug.LogError("Item Atlas is null " + _itemCode);
		}

		return atlasName;
	}

	/// <summary>
	/// The sprite name is "ITEM_" plus the code, so 1203 looks up "ITEM_1203" in the atlas that
	/// GetAtlasName picks.
	/// </summary>
	public void SetItemIcon(UISprite _spr, int _itemCode)
	{
		_spr.atlas = SingletonGameObject<ResourceManager>.Instance.LoadUIAtlas(kBUNDLE.Atlas.ToString(), GetAtlasName(_itemCode));
		_spr.spriteName = "ITEM_" + _itemCode.ToString();
		_spr.MakePixelPerfect();
		_spr.enabled = true;
	}

	/// <summary>
	/// The dyeing flag appends "_D", so code 1203 with _dyeing true looks up "ITEM_1203_D" in the
	/// same atlas.
	/// </summary>
	public void SetItemIcon(UISprite _spr, int _itemCode, bool _dyeing)
	{
		string format = _dyeing ? "ITEM_{0}_D" : "ITEM_{0}";

		_spr.atlas = SingletonGameObject<ResourceManager>.Instance.LoadUIAtlas(kBUNDLE.Atlas.ToString(), GetAtlasName(_itemCode));
		_spr.spriteName = string.Format(format, _itemCode.ToString());
		_spr.MakePixelPerfect();
		_spr.enabled = true;
	}

	//	Texture
	public void SetTexture(kBUNDLE _bundleName, UITexture _texture, string _path)
	{
		// The bundle's enum name serves as the folder, so kBUNDLE.Map with "Map" gives
		// "Textures/Map/Map.png", loaded from that same bundle.
		string fileFullPath = string.Format("Textures/{0}/{1}.png", _bundleName.ToString(), _path);

		_texture.mainTexture = SingletonGameObject<ResourceManager>.Instance.LoadBundleResource<Texture>(_bundleName, fileFullPath);
		_texture.MakePixelPerfect();
		_texture.enabled = true;
	}
	/// <summary>
	/// Code 0 clears and disables the texture. Types other than Deco, Wear and SpecialWear fall
	/// through and leave the texture as it was. _front and _dyeing only matter for clothes.
	/// </summary>
	public void SetTexture(UITexture _texture, int _itemCode, bool _front= false, int _dyeing = 0)
	{
		if (_itemCode == 0)
		{
			_texture.mainTexture = null;
			_texture.enabled	= false;
			return;
		}

		switch (SingletonObject<DataManager>.Instance.GetItemType(_itemCode))
		{
		case kITEM_TYPE.Deco:
			SetDecoItem(_texture, _itemCode);
			break;
		case kITEM_TYPE.Wear:
		case kITEM_TYPE.SpecialWear:
			SetClothesItem(_texture, _itemCode, _front, _dyeing);
			break;
		}
	}
	
	private void SetDecoItem(UITexture _texture, int _itemCode)
	{
		if (_itemCode == 0)
		{
			_texture.mainTexture	= null;
			_texture.enabled		= false;
			return;
		}

		string dataPath = string.Format("Textures/Deco/ITEM_{0}.png", _itemCode);

		_texture.mainTexture	= SingletonGameObject<ResourceManager>.Instance.LoadBundleResource<Texture>(kBUNDLE.Deco, dataPath);
		_texture.MakePixelPerfect();
		_texture.enabled		= true;
	}

	private void SetClothesItem(UITexture _texture, int _itemCode, bool _front, int _dyeing)
	{
		CLOTHES_DATA clothesData = SingletonObject<DataManager>.Instance.GetClothesData(_itemCode);

		// With _front false, a texture is shown only for items whose IS_BACK is nonzero. With
		// _front true, every nonzero item is shown.
		if (_itemCode == 0 || (0 == clothesData.IS_BACK && false == _front))
		{
			_texture.mainTexture	= null;
			_texture.enabled		= false;
			return;
		}

		StringBuilder pathBuilder = new StringBuilder();

		pathBuilder.Append("Textures/Clothes/ITEM_");
		pathBuilder.Append(_itemCode);

		// The back suffix comes before the dye suffix: item 500 with IS_BACK 1, _front false and
		// _dyeing 2 gives "Textures/Clothes/ITEM_500_B_D.png". An IS_BACK other than 0 or 1 passes
		// the hide check but gets no "_B".
		if (1 == clothesData.IS_BACK && false == _front)
		{
			pathBuilder.Append("_B");
		}

		// Any nonzero _dyeing gives the same "_D" suffix; the number does not pick a variant.
		if (0 != _dyeing)
		{
			pathBuilder.Append("_D");
		}

		pathBuilder.Append(".png");

		_texture.mainTexture	= SingletonGameObject<ResourceManager>.Instance.LoadBundleResource<Texture>(kBUNDLE.Clothes, pathBuilder.ToString());
		_texture.MakePixelPerfect();
		_texture.enabled		= true;
	}

	public void SetSprite(UISprite _spr, string _atlasName, string _spriteName)
	{
		_spr.atlas			= SingletonGameObject<ResourceManager>.Instance.LoadUIAtlas(kBUNDLE.Atlas.ToString(), _atlasName);
		_spr.spriteName		= _spriteName;
		_spr.enabled		= true;
		
		_spr.MakePixelPerfect();
	}

	/// <summary>
	/// Unlike SetSprite, this leaves the atlas unchanged, so the widget must already hold the atlas
	/// with the "Album_Char_&lt;code&gt;" sprites.
	/// </summary>
	public void SetFaceIcon(UISprite _spr, int _charCode)
	{
		_spr.spriteName = "Album_Char_" + _charCode;

		// A name the atlas lacks hides the sprite.
		if(null == _spr.GetAtlasSprite())
		{
			_spr.enabled = false;
			return;
		}

		_spr.MakePixelPerfect ();
		_spr.enabled = true;
	}

	/// <summary>
	/// Uses the same lookup as SetFaceIcon with the "CHAR_MINI_FACE_" prefix. Passing false for
	/// _makePixelPerfect keeps the widget's current size, as UIAlbum does for its package button.
	/// </summary>
	public void SetMiniGameFace(UISprite _spr, int _charCode, bool _makePixelPerfect = true)
	{
		_spr.spriteName = "CHAR_MINI_FACE_" + _charCode;

		if (null == _spr.GetAtlasSprite())
		{
			_spr.enabled = false;
			return;
		}
		if (_makePixelPerfect)
		{
			_spr.MakePixelPerfect();
		}

		_spr.enabled = true;
	}

	/// <summary>
	/// Index 0 hides the sprite. Any other index names a sprite in the "UIAlbum" atlas, so 3 looks
	/// up "3".
	/// </summary>
	public void SetIllustrationUI(UISprite _spr, int _index)
	{
		if (0 == _index)
		{
			_spr.enabled = false;
			return;
		}

		_spr.atlas			= SingletonGameObject<ResourceManager>.Instance.LoadUIAtlas(kBUNDLE.Atlas.ToString(), "UIAlbum");
		_spr.spriteName		= _index.ToString();

		_spr.MakePixelPerfect();

		_spr.enabled = true;
	}

	/// <summary>
	/// Unlike the other texture setters, this does not call MakePixelPerfect, so the widget keeps
	/// its laid-out size; SetIllustration behaves the same way.
	/// </summary>
	public void SetMap(UITexture _texture, bool _map2)
	{		
		string dataPath = string.Format("Textures/Map/{0}.png", _map2 ? "Map_2" : "Map");
		Texture texture = SingletonGameObject<ResourceManager>.Instance.LoadBundleResource<Texture>(kBUNDLE.Map, dataPath);
		
		_texture.mainTexture = texture;
		_texture.enabled = true;
	}

	public void SetIllustration(UITexture _texture, int _index)
	{		
		if (0 == _index)
		{
			_texture.enabled = false;
			return;
		}
		
		string dataPath = "Textures/Illustration/" + _index + ".png";
		Texture texture = SingletonGameObject<ResourceManager>.Instance.LoadBundleResource<Texture>(kBUNDLE.Illustration, dataPath);
		
		_texture.mainTexture = texture;
		_texture.enabled = true;
	}

	/// <summary>
	/// Push must come before GetObject, because the fade layer is fetched by type after being
	/// pushed. Notify sets the fade direction before SetCallback supplies the callback and
	/// duration.
	/// </summary>
	public void BeginFade(System.Action<bool> _callback, UIFade.kNOTIFY _fadeType = UIFade.kNOTIFY.FadeOutIn, float _during = 1f)
	{
		SingletonGameObject<GameManager>.Instance.Push<UIFade>(Constants.kPREFAB_UI_FADE);
		
		UIFade fade = SingletonGameObject<GameManager>.Instance.GetObject<UIFade>();
		
		fade.Notify(_fadeType);
		fade.SetCallback(_callback, _during);
	}

	/// <summary>
	/// Loads the per-character atlas named "Char_&lt;code&gt;" from the Atlas bundle.
	/// </summary>
	public UIAtlas GetCharacterAtlas(int _charCode)
	{
		return SingletonGameObject<ResourceManager>.Instance.LoadUIAtlas(kBUNDLE.Atlas.ToString(), "Char_" + _charCode);
	}

	/// <summary>
	/// Leaves a disabled sprite or one within both limits unchanged. Otherwise
	/// UtilManager.FixedToMaxSize computes the new size, which is truncated to whole units.
	/// </summary>
	public void MakePixelPerfect(UISprite _spr, int _maxWidth, int _maxHeight)
	{
		if (!_spr.enabled)				return;

		//	해상도가 맞지 않으면 조정해준다.
		if (_spr.width <= _maxWidth && _spr.height <= _maxHeight)		return;
		
		//	width, height 둘 중 하나가 max을 넘어서면 수정 해준다.
		Vector2 fixedSize = SingletonObject<UtilManager>.Instance.FixedToMaxSize(_maxWidth, _maxHeight, _spr.width, _spr.height);

		_spr.SetDimensions((int)fixedSize.x, (int)fixedSize.y);
	}

	/// <summary>
	/// Applies the same rule as the sprite overload to a texture widget.
	/// </summary>
	public void MakePixelPerfect(UITexture _texture, int _maxWidth, int _maxHeight)
	{
		if (!_texture.enabled)				return;

		//	해상도가 맞지 않으면 조정해준다.
		if (_texture.width <= _maxWidth && _texture.height <= _maxHeight)		return;
		
		//	width, height 둘 중 하나가 max을 넘어서면 수정 해준다.
		Vector2 fixedSize = SingletonObject<UtilManager>.Instance.FixedToMaxSize(_maxWidth, _maxHeight, _texture.width, _texture.height);

		_texture.SetDimensions((int)fixedSize.x, (int)fixedSize.y);
	}
}
