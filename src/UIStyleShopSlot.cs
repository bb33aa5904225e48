/*
 * Shows one style item in the shop grid with its icon, its price, a sold-out mark and a lock that
 * names any unmet status requirement. Pressing it passes the item to the callback given in
 * UpdateUI, which UIStyleShop uses for selection.
 */
using System;
using Bratara;
using UnityEngine;

public sealed class UIStyleShopSlot : H5Object
{
    #region SerializeField

    [SerializeField] private UISprite m_SpriteOfIcon;
    [SerializeField] private UISprite m_SpriteOfPay;
    [SerializeField] private UILabel  m_LabelOfPrice;

    [SerializeField] private GameObject m_RootOfSoldOut;

    [SerializeField] private GameObject m_RootOfLock;
    [SerializeField] private UILabel    m_LabelOfConditionText;
    [SerializeField] private UILabel    m_LabelOfConditionValue;

    [SerializeField] private int kMAX_CELL_SIZE = 160;

    #endregion

    #region Variant

    private STYLE_ITEM_DATA m_Data;
    private Action<STYLE_ITEM_DATA> m_Action;

    #endregion

    #region Callback

    public override void DisposeObject()
    {
        m_Data = null;

        PoolManager.Instance.Push<UIStyleShopSlot>(CacheGameObject);
    }

    #endregion

    public void UpdateUI(STYLE_ITEM_DATA _data, Action<STYLE_ITEM_DATA> _callback)
    {
        m_Data = _data;
        m_Action = _callback;

        SpriteManager.Instance.SetItemIcon(m_SpriteOfIcon, m_Data.ITEM_CODE);
        // Fits the icon into a square cell of kMAX_CELL_SIZE.
        SpriteManager.Instance.MakePixelPerfect(m_SpriteOfIcon, kMAX_CELL_SIZE, kMAX_CELL_SIZE);

        m_LabelOfPrice.text = _data.PRICE.ParseToCashFormat();

        UpdateSoldOut();
        UpdateCondition();

        Show();
    }

    public void UpdateSoldOut()
    {
        // The item is marked sold out when DataManager.HasItem reports it with a count of 1;
        // UIStyleShop calls this again on UpdateItemState.
        bool isSoldOut = DataManager.Instance.HasItem(m_Data.ITEM_CODE, 1);

        m_RootOfSoldOut.SetActive(isSoldOut);
    }

    private void UpdateCondition()
    {
        var styleData = DataManager.Instance.GetStyleItemData(m_Data.ITEM_CODE);
        // The slot stays locked while the status named by CONDOTION_CODE is below CONDOTION_VALUE.
        // With a requirement of 50 and a status of 40, the lock shows the condition name and "50".
        // A missing entry hides the lock.
        if (styleData != null && DataManager.Instance.GetStatusValue(styleData.CONDOTION_CODE, false) < styleData.CONDOTION_VALUE)
        {
            m_LabelOfConditionText.text = TextManager.Instance.GetText(styleData.CONDOTION_CODE);
            m_LabelOfConditionValue.text = styleData.CONDOTION_VALUE.ToString();

            m_RootOfLock.SetActive(true);
        }
        else
        {
            m_RootOfLock.SetActive(false);
        }
    }

    public void OnBtn()
    {
        SoundManager.Instance.PlayEffect(kSOUND_EFFECT.Touch);

        m_Action(m_Data);
    }

    public STYLE_ITEM_DATA GetItemData() { return m_Data; }
}
