/*
 * Shows one selected item: its icon, name, stat effects, description, and the action buttons for
 * the screen that opened it. Ordinary items arrive through UpdateUI with an item code, where code
 * 0 hides the panel. Style shop items arrive through UpdateUI with STYLE_ITEM_DATA, which is also
 * kept for buying. Initialization hides both button rows, and the host screen then enables its own
 * row through Notify. Using an item sends a server request and, on success, applies the stat
 * changes, consumes one unit and notifies the status and inventory screens; buying a style item
 * checks cash and a status condition before showing a confirmation popup.
 */
using System;
using System.Text;
using UnityEngine;

using Bratara;

/// <summary>
/// Class UIItemDetail
/// </summary>
public sealed class UIItemDetail : H5Layer
{
    public enum kNOTIFY
    {
        EnableInventoryButton,
        EnableStyleShopButton,

        UpdateDesc,
    }

    [SerializeField]    private UISprite                            m_SpriteOfIcon;
    [SerializeField]    private UILabel                             m_LabelOfName;
    [SerializeField]    private UILabel                             m_LabelOfAbility;
    [SerializeField]    private UILabel                             m_LabelOfDesc;
    [SerializeField]    private GameObject                          m_RootOfButton;
    [SerializeField]    private GameObject                          m_RootOfInventoryButton;
    [SerializeField]    private GameObject                          m_RootOfStyleShopButton;
    [SerializeField]    private GameObject                          m_RootOfDyeing;

    /// <summary>
    /// The icon is fitted into a square with this many pixels per side.
    /// </summary>
    [SerializeField]    int                                         kMAX_CELL_SIZE = 128;

    /// <summary>
    /// Code of the item on display, where 0 means nothing is shown. Both UpdateUI paths set it, and
    /// OnBtnUse and UpdateDesc read it.
    /// </summary>
    private int                                                     m_nItemCode;
    /// <summary>
    /// Set only by the style item path; OnBtnBuy and BuyStyleItem read it.
    /// </summary>
    private STYLE_ITEM_DATA                                         m_StyleItemData;

    //===============================================================================
    //
    //===============================================================================
    public override void DisposeObject()
    {
        m_StyleItemData = null;
    }

    public override void Initialization()
    {
        base.Initialization();

        TopCheckable = false;
        // Both button rows start hidden; the opening screen turns one on with
        // EnableInventoryButton or EnableStyleShopButton.
        m_RootOfInventoryButton.SetActive(false);
        m_RootOfStyleShopButton.SetActive(false);
    }

    public override void Notify( Enum _value )
    {
        switch (_value.Parse<kNOTIFY>())
        {
            case kNOTIFY.EnableInventoryButton: m_RootOfInventoryButton.SetActive(true); break;
            case kNOTIFY.EnableStyleShopButton: m_RootOfStyleShopButton.SetActive(true); break;

            case kNOTIFY.UpdateDesc:            UpdateDesc(); break;
        }
    }

    private void UpdateCommon()
    {
        SpriteManager.Instance.SetItemIcon(m_SpriteOfIcon, m_nItemCode);
        SpriteManager.Instance.MakePixelPerfect(m_SpriteOfIcon, kMAX_CELL_SIZE, kMAX_CELL_SIZE);

        // The item code itself is the text key for the name.
        m_LabelOfName.text = TextManager.Instance.GetText(m_nItemCode);
        m_LabelOfName.enabled = true;
    }

    public void UpdateUI(ITEM_DATA _data)
    {
        UpdateUI( _data == null ? 0 : _data.ITEM_CODE);
    }

    public void UpdateUI(int _itemCode)
    {
        m_nItemCode = _itemCode;

        // Code 0, which is also what a null ITEM_DATA maps to, clears every field and hides the
        // panel.
        if (m_nItemCode != 0)
        {
            UpdateCommon();

            ITEM_ATTRIBUTE_DATA data = DataManager.Instance.GetItemAttributeData(m_nItemCode);

            if (data != null)
            {
                StringBuilder sb = new StringBuilder();

                // Only nonzero stats are listed, always in the order Intellect, Charm, Sociality,
                // Sensitivity, Mental.
                ParseToAbility( sb, (int)kSTATUS.Intellect, data.USE_ARI_INTELLECT);
                ParseToAbility( sb, (int)kSTATUS.Charm, data.USE_ARI_CHARM);
                ParseToAbility( sb, (int)kSTATUS.Sociality, data.USE_ARI_SOCIALITY);
                ParseToAbility( sb, (int)kSTATUS.Sensitivity, data.USE_ARI_SENSITIVITY);
                ParseToAbility( sb, (int)kSTATUS.Mental, data.USE_ARI_MENTAL);

                m_LabelOfAbility.text = sb.ToString();
                m_LabelOfAbility.enabled = true;
            }
            else
            {
                m_LabelOfAbility.enabled = false;
            }

            UpdateDesc();

            m_RootOfButton.SetActive(true);
            Show();
        }
        else
        {
            m_SpriteOfIcon.enabled = false;
            m_LabelOfName.enabled = false;
            m_LabelOfAbility.enabled = false;
            m_LabelOfDesc.enabled = false;

            m_RootOfButton.SetActive(false);
            Hide();
        }

        // The dyeing marker is set only by the style item path, so the item path always hides it.
        m_RootOfDyeing.SetActive(false);
    }

    public void UpdateUI( STYLE_ITEM_DATA _data)
    {
        m_StyleItemData = _data;
        m_nItemCode = m_StyleItemData.ITEM_CODE;

        UpdateCommon();

        m_LabelOfAbility.text = DataManager.Instance.GetStyleItemStatusDesc(m_StyleItemData);
        m_LabelOfAbility.enabled = true;

        int descCode = m_StyleItemData.ITEM_CODE * 10;
        m_LabelOfDesc.text = TextManager.Instance.GetText(descCode);
        m_LabelOfDesc.enabled = true;

        CLOTHES_DATA clothesData = DataManager.Instance.GetClothesData(m_StyleItemData.ITEM_CODE);
        // The dyeing marker shows only when clothes data exists for the item and its DYEING value
        // is nonzero.
        m_RootOfDyeing.SetActive(clothesData == null || clothesData.DYEING == 0 ? false : true);
        
        UpdateStyleButton();

        Show();
    }

    private void UpdateStyleButton()
    {
        bool isPurchased = DataManager.Instance.HasItem(m_StyleItemData.ITEM_CODE);
        // The buy button shows only while the item is not owned; BuyStyleItem's success callback
        // calls this again so the button reflects the new ownership.
        m_RootOfStyleShopButton.SetActive( isPurchased == false);
    }

    private void UpdateDesc()
    {
        // The description text key is the item code times ten, so item 1234 reads text 12340.
        int descCode = m_nItemCode * 10;
        m_LabelOfDesc.text = TextManager.Instance.GetText(descCode);
        m_LabelOfDesc.enabled = true;
    }

    public void OnBtnUse()
    {
        // check random box
        if (DataManager.Instance.GetItemType(m_nItemCode) != kITEM_TYPE.RandomBox)
        {
            // If the item's stat changes cannot be applied, a toast names the blocking stats and
            // no request is sent.
            if (DataManager.Instance.IsStatusItemUsable(m_nItemCode) == false)
            {
                ShowCantUseToast();
                return;
            }

            NetworkManager.Instance.ReqUseItem(m_nItemCode, 1, delegate()
            {
                SoundManager.Instance.PlayEffect(kBUNDLE.Sound, kSOUND_EFFECT.Sound07_UP);

				// show direction 
				ITEM_ATTRIBUTE_DATA data = DataManager.Instance.GetItemAttributeData(m_nItemCode);

				// The status effect screen is pushed first so that GetObject can return it and
				// fill it with the item's attributes.
				GameManager.Instance.Push<UIStatusDirection>(Constants.kPREFAB_UI_STATUS_DIRECTION);
				UIStatusDirection direction = GameManager.Instance.GetObject<UIStatusDirection>();
				direction.UpdateUI( data);

				// update status value
				DataManager.Instance.AddStatusValue( (int)kSTATUS.Intellect, data.USE_ARI_INTELLECT);
				DataManager.Instance.AddStatusValue( (int)kSTATUS.Charm, data.USE_ARI_CHARM);
				DataManager.Instance.AddStatusValue( (int)kSTATUS.Sociality, data.USE_ARI_SOCIALITY);
				DataManager.Instance.AddStatusValue( (int)kSTATUS.Sensitivity, data.USE_ARI_SENSITIVITY);
				DataManager.Instance.AddStatusValue( (int)kSTATUS.Mental, data.USE_ARI_MENTAL);

                // use item
                DataManager.Instance.UseItem(m_nItemCode, 1);

				// update UI
				GameManager.Instance.Notify<UIStatus>(UIStatus.kNOTIFY.CheckChangedValue);
				// UIInventory answers CheckUseItem by rebuilding its whole grid from the updated
				// quantities.
				GameManager.Instance.Notify<UIInventory>(UIInventory.kNOTIFY.CheckUseItem);

                // tutorial
                if( TutorialManager.Instance.GetTutorialType() == TutorialManager.kTUTORIAL.Inventory)
                {
                    GameManager.Instance.Hide<UITutorialInput>();
                    ScriptManager.Instance.MoveToNext();
                }

            });
        }
        else
        {
            SoundManager.Instance.PlayEffect(kSOUND_EFFECT.Touch);
            // Random boxes skip the local usability check and stat updates; only the request is
            // sent here.
            NetworkManager.Instance.ReqUseRandomBox(m_nItemCode);
        }
    }

    public void OnBtnSendGift()
    {
        SoundManager.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        GameManager.Instance.Push<UIGiftTarget>(Constants.kPREFAB_UI_GIFT_TARGET);
    }

    public void OnBtnBuy()
    {
        SoundManager.Instance.PlayEffect(kSOUND_EFFECT.Touch);

        if (DataManager.Instance.HasMoney( Constants.kITEM_CASH, m_StyleItemData.PRICE, true) == false)
            return;

        STYLE_ITEM_DATA lowerItemData =  DataManager.Instance.GetStyleItemData(m_StyleItemData.ITEM_CODE);

        if (lowerItemData != null)
        {                    
            // The purchase is refused when the player's value for CONDOTION_CODE is below
            // CONDOTION_VALUE. In that case the toast fills text 892003 with the status name and
            // the item name.
            if (DataManager.Instance.GetStatusValue(lowerItemData.CONDOTION_CODE) < lowerItemData.CONDOTION_VALUE)
            {            
                string statusDesc = TextManager.Instance.GetText(lowerItemData.CONDOTION_CODE);
                string fmt = TextManager.Instance.GetText(892003);
                string toast = string.Format( fmt, statusDesc, m_LabelOfName.text);
                
                PoolManager.Instance.Pop<UIToast>().Show(toast);
                return;
            }
        }
        
        // The confirmation shows text 900011 formatted with the item code. Confirming calls
        // BuyStyleItem, and cancelling does nothing.
        string message = TextManager.Instance.GetTextFormat( 900011, m_StyleItemData.ITEM_CODE);
        UIPopup popup = GameManager.Instance.GetObject<UIPopup>();
        popup.UpdateUI(message);
        popup.UpdateCancelBtn(true, null, 900010);
        popup.UpdateConfirmBtn(true, BuyStyleItem, 900009);
        popup.Show();
    }

	private void ParseToAbility( StringBuilder _sb, int _statusCode, int _value)
	{
		// Builds entries such as "<status> 5" joined by ", ", so Intellect 5 and Mental 3 give
		// "<Intellect> 5, <Mental> 3". Status names are read from the text keyed by the kSTATUS
		// value.
		if (_value == 0)
			return;

		if (_sb.Length != 0)
			_sb.Append(", ");
		
		string propertyName = TextManager.Instance.GetText( _statusCode);
		_sb.Append( propertyName);
		_sb.Append(" ");
		_sb.Append(_value);
	}

	private void BuyStyleItem()
	{
		// recv shop item
		NetworkManager.Instance.ReqBuyStyleItem(m_StyleItemData.ITEM_CODE, m_StyleItemData.PRICE, delegate()
		{
			SoundManager.Instance.PlayEffect(kBUNDLE.Sound, kSOUND_EFFECT.Sound04_Purchase);
			AnalyticsManager.Instance.LogEvent(kTRACKING_NAME.Clothes_Buy_Use_Ruby);

			// Re-checks ownership after the server confirms the purchase.
			UpdateStyleButton();
		});
	}

	private void ShowCantUseToast()
	{
		bool isAdd = false;
		ITEM_ATTRIBUTE_DATA data = DataManager.Instance.GetItemAttributeData(m_nItemCode);
		StringBuilder sb = new StringBuilder();

		// Each stat with a nonzero effect that IsStatusItemUsable rejects adds its name, joined by
		// a bare comma. The resulting list fills text 900067 for the toast.
		if( data.USE_ARI_INTELLECT != 0 &&
			DataManager.Instance.IsStatusItemUsable( kSTATUS.Intellect, data.USE_ARI_INTELLECT) == false)
		{
			sb.Append(TextManager.Instance.GetText((int)kSTATUS.Intellect));
			isAdd = true;
		}

		if( data.USE_ARI_CHARM != 0 &&
			DataManager.Instance.IsStatusItemUsable( kSTATUS.Charm, data.USE_ARI_CHARM) == false)
		{
			if (isAdd)
				sb.Append(",");
			
			sb.Append(TextManager.Instance.GetText((int)kSTATUS.Charm));
			isAdd = true;
		}

		if( data.USE_ARI_SOCIALITY != 0 &&
			DataManager.Instance.IsStatusItemUsable( kSTATUS.Sociality, data.USE_ARI_SOCIALITY) == false)
		{
			if( isAdd)
				sb.Append(",");
			
			sb.Append(TextManager.Instance.GetText((int)kSTATUS.Sociality));
			isAdd = true;
		}

		if( data.USE_ARI_SENSITIVITY != 0 &&
			DataManager.Instance.IsStatusItemUsable( kSTATUS.Sensitivity, data.USE_ARI_SENSITIVITY) == false)
		{
			if( isAdd)
				sb.Append(",");
			
			sb.Append(TextManager.Instance.GetText((int)kSTATUS.Sensitivity));
			isAdd = true;
		}

		if( data.USE_ARI_MENTAL != 0 &&
			DataManager.Instance.IsStatusItemUsable( kSTATUS.Mental, data.USE_ARI_MENTAL) == false)
		{
			if( isAdd)
				sb.Append(",");
			
			sb.Append(TextManager.Instance.GetText((int)kSTATUS.Mental));
			isAdd = true;
		}

		string desc = TextManager.Instance.GetTextFormat(  900067, sb.ToString());
		PoolManager.Instance.Pop<UIToast>().Show( desc);
	}
}
