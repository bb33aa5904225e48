/*
 * Pooled wardrobe slot that shows one clothing item for a style type: its name, icon, equip status
 * text, dyeing and sell controls, and a lock when a status requirement is not met. UpdateUI must
 * run first, because it stores the item, type and callback that every handler reads. The lock
 * object's active state, set by UpdateCondition, is also the gate that IsEquipable checks before
 * equipping or dyeing. Equipping, toggling dyeing and a successful dyeing request report the item
 * and its current dyed flag through the stored callback. Selling refreshes the slot from its own
 * stored values.
 */
using System;
using UnityEngine;
using Bratara;

public sealed class UIWardrobeSlot : H5Object
{
    [SerializeField] private UISprite m_SpriteOfBG;
    [SerializeField] private UISprite m_SpriteOfIcon;
    [SerializeField] private UILabel m_LabelOfName;
    [SerializeField] private UILabel m_LabelOfDesc;
    [SerializeField] private GameObject m_RootOfDyeing;
    [SerializeField] private GameObject m_RootOfLock;
    [SerializeField] private UILabel m_LabelOfConditionText;
    [SerializeField] private UILabel m_LabelOfConditionValue;
    [SerializeField] private UISprite m_SpriteOfDyeingBtn;
    [SerializeField] private UISprite m_SpriteOfRefreshBtn;
    [SerializeField] private GameObject m_RootOfSellBtn;

    /// <summary>
    /// Whether the icon and callback use the dyed look; it is set from the equip state and flipped
    /// by UpdateDyeing.
    /// </summary>
    private bool m_bDyeing = false;
    private ITEM_DATA m_Data = null;
    private kSTYLE_TYPE m_Type;
    /// <summary>
    /// Receives the item and the dyed flag; it is set in UpdateUI and cleared on dispose.
    /// </summary>
    private Action<ITEM_DATA, bool> m_Action = null;

    // Methods

    public override void DisposeObject()
    {
        // Clears the references before the object goes back to the pool, so a reused slot starts
        // without the old item or callback.
        m_Data      = null;
        m_Action    = null;
        m_bDyeing   = false;
        SingletonGameObject<PoolManager>.Instance.Push<UIWardrobeSlot>(CacheGameObject);
    }

    public void UpdateUI(ITEM_DATA _data, kSTYLE_TYPE _type, Action<ITEM_DATA, bool> _callback)
    {
        m_Data      = _data;
        m_Type      = _type;
        m_Action    = _callback;

        var clothes_data = SingletonObject<DataManager>.Instance.GetClothesData(m_Data.ITEM_CODE);
        // A DYEING value of zero means the item cannot be dyed, which hides the dyeing controls.
        var has_dyeing = clothes_data.DYEING == 0 ? false : true;
        m_RootOfDyeing.SetActive(has_dyeing);
        m_LabelOfName.text = SingletonGameObject<TextManager>.Instance.GetText(m_Data.ITEM_CODE);
        UpdateEquipInfo();
        // Reassigned after UpdateEquipInfo, so this value, which does not check has_dyeing, is the
        // one the icon uses.
        m_bDyeing   = SingletonObject<ClothesManager>.Instance.IsDyeingEquip(m_Data.ITEM_CODE, _type);
        SingletonObject<SpriteManager>.Instance.SetItemIcon(m_SpriteOfIcon, m_Data.ITEM_CODE, m_bDyeing);

        var item_count = SingletonObject<DataManager>.Instance.GetItemCount(m_Data.ITEM_CODE);
        // The sell button shows only with more than one copy: a count of 2 shows it and a count of
        // 1 hides it.
        m_RootOfSellBtn.SetActive(item_count > 1 ? true : false);

        // The lock is computed last, before Show, so IsEquipable sees the current condition.
        UpdateCondition();
        Show();
    }

    public void UpdateEquipInfo()
    {
        var clothes_data = SingletonObject<DataManager>.Instance.GetClothesData(m_Data.ITEM_CODE);
        var has_dyeing = clothes_data.DYEING == 0 ? false : true;

        // When the item is equipped, the description becomes a fixed text and the dyed flag needs
        // both the equip's dyed state and a dyeable item; otherwise the flag is left unchanged.
        if (SingletonObject<ClothesManager>.Instance.IsEquip(m_Data.ITEM_CODE, m_Type))
        {
            m_LabelOfDesc.text  = SingletonGameObject<TextManager>.Instance.GetText(892001);
            m_bDyeing           = SingletonObject<ClothesManager>.Instance.IsDyeingEquip(m_Data.ITEM_CODE, m_Type) && has_dyeing ? true : false;
        }
        else
        {
            m_LabelOfDesc.text  = SingletonObject<DataManager>.Instance.GetStyleItemStatusDesc(m_Data.ITEM_CODE);
        }

        // Exactly one of the two button sprites is enabled: refresh when the item already has
        // dyeing, and the dyeing button otherwise.
        var has_btn = SingletonObject<ClothesManager>.Instance.HasDyeing(m_Data.ITEM_CODE);
        m_SpriteOfDyeingBtn.enabled     = !has_btn;
        m_SpriteOfRefreshBtn.enabled    = has_btn;
    }

    private void UpdateCondition()
    {
        var data = SingletonObject<DataManager>.Instance.GetStyleItemData(m_Data.ITEM_CODE);
        // The slot locks only when style data exists and the current status is below the required
        // value, so a status of 4 against a requirement of 5 locks; with no style data the slot
        // stays unlocked.
        if (data != null && SingletonObject<DataManager>.Instance.GetStatusValue(data.CONDOTION_CODE, false) < data.CONDOTION_VALUE)
        {
            m_LabelOfConditionText.text = SingletonGameObject<TextManager>.Instance.GetText(data.CONDOTION_CODE);
            m_LabelOfConditionValue.text = data.CONDOTION_VALUE.ToString();
            m_RootOfLock.SetActive(true);
        }
        else
        {
            m_RootOfLock.SetActive(false);
        }
    }

    private void UpdateDyeing()
    {
        // Switches between the dyed and plain icons without any request.
        m_bDyeing = !m_bDyeing;
        SingletonObject<SpriteManager>.Instance.SetItemIcon(m_SpriteOfIcon, m_Data.ITEM_CODE, m_bDyeing);
    }

    // Events

    public void OnBtn()
    {
        // A locked slot plays only the touch sound and shows a toast through IsEquipable.
        if(IsEquipable() == false)
        {
            SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
            return;
        }

        SingletonGameObject<SoundManager>.Instance.PlayEffect(kBUNDLE.Sound, kSOUND_EFFECT.Sound11_DressUP);
        m_Action(m_Data, m_bDyeing);
    }

    public void OnBtnDyeing()
    {
        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        if(IsEquipable() == false)
        {
            return;
        }

        // If the item already has dyeing, pressing only switches the look and reports it, with no
        // request and no ticket check.
        if(SingletonObject<ClothesManager>.Instance.HasDyeing(m_Data.ITEM_CODE))
        {
            UpdateDyeing();
            m_Action(m_Data, m_bDyeing);
            return;
        }

        // With no dyeing ticket left, a toast names the ticket and the method stops before any
        // confirmation popup.
        if (SingletonObject<DataManager>.Instance.GetItemCount(Constants.kITEM_DYEING_TICKET) <= 0)
        {
            var contents = SingletonGameObject<TextManager>.Instance.GetTextFormat(892002, Constants.kITEM_DYEING_TICKET);
            SingletonGameObject<PoolManager>.Instance.Pop<UIToast>().Show(contents);
            return;
        }

        var popup = SingletonGameObject<GameManager>.Instance.GetObject<UIPopup>();
        popup.UpdateUI(892004);
        popup.UpdateCancelBtn(true, null, Constants.kTEXT_CANCEL);
        // Confirming runs ReqDyeing; cancelling has no action.
        popup.UpdateConfirmBtn(true, ReqDyeing, Constants.kTEXT_CONFIRM);
        popup.Show();
    }

    public void OnBtnSell()
    {
        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);

        // The price comes from the style data, and the confirmation sends that same price with the
        // sell request.
        var style_data  = SingletonObject<DataManager>.Instance.GetStyleItemData(m_Data.ITEM_CODE);
        var contents    = SingletonGameObject<TextManager>.Instance.GetTextFormat(900068, style_data.PRICE.ToString());
        var popup       = SingletonGameObject<GameManager>.Instance.GetObject<UIPopup>();
        popup.UpdateUI(contents);
        popup.UpdateCancelBtn(true, null, Constants.kTEXT_CANCEL);
        popup.UpdateConfirmBtn(true, delegate ()
        {
            SingletonObject<NetworkManager>.Instance.ReqSellItem(m_Data.ITEM_CODE, style_data.PRICE, delegate ()
            {
                // After the sale succeeds, the slot rebuilds from its stored item, type and
                // callback, so the copy count and the sell button update.
                UpdateUI(m_Data, m_Type, m_Action);
            });
        }, 900069);
        popup.Show();
    }

    private void ReqDyeing()
    {
        SingletonObject<NetworkManager>.Instance.ReqDyeing(m_Data.ITEM_CODE, delegate ()
        {
            SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);

            // The lock is checked again after the response; either way the wardrobe is then told
            // to refresh its ticket display.
            if (IsEquipable() == true)
            {
                UpdateDyeing();
                m_Action(m_Data, m_bDyeing);
            }
            SingletonGameObject<GameManager>.Instance.Notify<UIWardrobe>(UIWardrobe.kNOTIFY.UpdateDyeingTicket);
        });
    }

    private bool IsEquipable()
    {
        // Uses the lock object's visibility as the equip gate; the toast fills its format with the
        // condition text and the item name.
        if(m_RootOfLock.activeSelf == true)
        {
            var contents_format = SingletonGameObject<TextManager>.Instance.GetText(892003);
            var contents        = string.Format(contents_format, m_LabelOfConditionText.text, m_LabelOfName.text);

            SingletonGameObject<PoolManager>.Instance.Pop<UIToast>().Show(contents);
            return false;
        }
        return true;
    }

    public ITEM_DATA GetItemData()
    {
        // Null before UpdateUI runs and after DisposeObject.
        return m_Data;
    }
}
