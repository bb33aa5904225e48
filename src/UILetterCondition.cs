using UnityEngine;

using Bratara;

public sealed class UILetterCondition : H5Object
{
	[SerializeField] GameObject m_RootOfItem;
	[SerializeField] GameObject m_RootOfStatus;

	[SerializeField] UILabel m_LabelOfName;
	[SerializeField] UISprite m_SpriteOfIcon;
	[SerializeField] UILabel m_LabelOfQTY;
	[SerializeField] UISprite m_SpriteOfEmpty;
	[SerializeField] UISprite m_SpriteNotEnough;

	[SerializeField] UILabel m_LabelOfStatusName;
	[SerializeField] UILabel m_LabelOfStatusValue;

	[SerializeField] int kMAX_CELL_SIZE = 130;

	public override void DisposeObject ()
	{
		SingletonGameObject<PoolManager>.Instance.Push<UILetterCondition>(CacheGameObject);
	}

	/// <summary>
	/// Returns false for item code 0, which shows the empty sprite and hides the name, icon and
	/// not-enough mark.
	/// </summary>
	bool UpdateCommon(int _itemCode)
	{
		if (_itemCode == 0) {
			m_SpriteOfEmpty.enabled = true;
			m_LabelOfName.enabled = false;
			m_SpriteOfIcon.enabled = false;
			m_SpriteNotEnough.enabled = false;
			return false;
		}

		m_LabelOfName.enabled = true;
		m_LabelOfName.text = SingletonGameObject<TextManager>.Instance.GetText (_itemCode);
		SingletonObject<SpriteManager>.Instance.SetItemIcon (m_SpriteOfIcon, _itemCode);
		// The icon is made pixel perfect and limited to kMAX_CELL_SIZE on each side.
		SingletonObject<SpriteManager>.Instance.MakePixelPerfect (m_SpriteOfIcon, kMAX_CELL_SIZE, kMAX_CELL_SIZE);

		m_SpriteOfEmpty.enabled = false;
		return true;
	}

	public void UpdateClothesUI (kSTYLE_TYPE _type, int _itemCode)
	{
		// An empty clothes slot skips Show; the pool hands it out active, so the letter keeps it as an
		// empty cell.
		if (UpdateCommon (_itemCode) == false) {
			m_RootOfItem.SetActive (true);
			m_RootOfStatus.SetActive (false);
			return;
		}

		m_LabelOfQTY.enabled = false;
		// The not-enough mark shows when the piece is not equipped in that style slot, and
		// CheckCondition reads it.
		m_SpriteNotEnough.enabled = !SingletonObject<ClothesManager>.Instance.IsEquip(_itemCode, _type);

		m_RootOfItem.SetActive (true);
		m_RootOfStatus.SetActive (false);
		Show ();
	}

	public void UpdateStatusUI(int _itemCode, int _qty)
	{
		if (UpdateCommon (_itemCode) == false) {
			m_RootOfItem.SetActive (false);
			m_RootOfStatus.SetActive (true);
			return;
		}

		m_LabelOfStatusName.text = SingletonGameObject<TextManager>.Instance.GetText (_itemCode);
		// The required amount is shown as a plain integer.
		m_LabelOfStatusValue.text = _qty.ToString ();

		m_RootOfItem.SetActive (false);
		m_RootOfStatus.SetActive (true);
		Show ();
	}

	/// <summary>
	/// True for a clothes slot whose piece is worn, or an empty one, which asks for no piece.
	/// Status slots always give false.
	/// </summary>
	public bool CheckCondition()
	{
		if (m_RootOfItem.activeSelf == false)
			return false;

		if (m_SpriteNotEnough.enabled == true)
			return false;

		return true;
	}
}
