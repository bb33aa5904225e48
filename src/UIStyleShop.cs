/*
 * Runs the style shop screen, with one tab per style type from Hair to Eyebrow and a grid of
 * buyable item slots for the selected tab. Initialization hides the lobby character, pushes the
 * shared UIItemDetail panel and wires the escape button, and DisposeObject undoes each of these.
 * Tabs call UpdateTab, which rebuilds the slots and selects the first one. Slots call
 * OnSelectedSlot, which feeds the chosen item to UIItemDetail. An UpdateItemState notification
 * refreshes the sold-out mark on the selected item's slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bratara;
using UnityEngine;

public sealed class UIStyleShop : H5Layer
{
    #region SerializeField

    [SerializeField] private UIGrid       m_GridOfTab;
    
    [SerializeField] private UIScrollView m_ScrollViewOfProduct;
    [SerializeField] private UIGrid       m_GridOfProduct;

    #endregion

    #region Variable

    private kSTYLE_TYPE m_Tab;
    private STYLE_ITEM_DATA m_Data;

    private List<UIStyleShopSlot> m_ListOfSlot = new List<UIStyleShopSlot>();
    private List<UIStyleShopTab>  m_ListOfTab  = new List<UIStyleShopTab>();

    #endregion

    #region Enumeration

    public enum kNOTIFY
    {
        UpdateItemState
    }

    #endregion

    #region Callback

    public override void DisposeObject()
    {
        m_Data = null;

        for (int i = 0, max = m_ListOfTab.Count; i < max; i++)
            m_ListOfTab[i].DisposeObject();
        
        m_ListOfTab.Clear();

        DisposeSlot();
        Hide();

        // Reverses Initialization: it removes the detail panel, brings the lobby character back
        // outside the tutorial and turns the escape button off again.
        GameManager.Instance.Pop<UIItemDetail>();

        if (!TutorialManager.Instance.IsTutorial())
            GameManager.Instance.Show<UILobbyCharacter>();

        GameManager.Instance.Notify<UILobby>(UILobby.kNOTIFY.ShowUI);

        GameManager.Instance.Notify<UIAsset>(UIAsset.kNOTIFY.DisableEscapeButton);
    }

    public override void Initialization()
    {
        base.Initialization();

        EscapeEvent = true;

        GameManager.Instance.Hide<UILobbyCharacter>();

        GameManager.Instance.Push<UIItemDetail>(Constants.kPREFAB_UI_ITEM_DETAIL, null);
        GameManager.Instance.Notify<UIItemDetail>(UIItemDetail.kNOTIFY.EnableStyleShopButton);

        CreateTabs();
        UpdateTab(kSTYLE_TYPE.Hair);

        var uiAsset = GameManager.Instance.GetObject<UIAsset>();
        uiAsset.Notify(UIAsset.kNOTIFY.EnableEscapeButton);
        uiAsset.SetEscapeCallback(OnEscapeEvent);
    }

    public override void OnEscapeEvent()
    {
        SoundManager.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        GameManager.Instance.Pop<UIStyleShop>();
    }

    public override void Notify(Enum _value)
    {
        var state = _value.Parse<kNOTIFY>();
        if (state != kNOTIFY.UpdateItemState)
            return;

        UpdateItemState();
    }

    #endregion

    private void DisposeSlot()
    {
        for (int i = 0, max = m_ListOfSlot.Count; i < max; i++)
            m_ListOfSlot[i].DisposeObject();

        m_ListOfSlot.Clear();
    }

    private void CreateTabs()
    {
        // Only the first tab created receives true as its start flag.
        bool check = true;

        var tabs = Enum.GetValues(typeof(kSTYLE_TYPE)) as kSTYLE_TYPE[];
        for (int i = 0, max = tabs.Length; i < max; i++)
        {
            kSTYLE_TYPE tab = tabs[i];

            // Values outside the Hair..Eyebrow range, by numeric order, get no tab.
            if (tab < kSTYLE_TYPE.Hair || tab > kSTYLE_TYPE.Eyebrow)
                continue;

            var uiTab = PoolManager.Instance.Pop<UIStyleShopTab>(m_GridOfTab.transform);
            uiTab.UpdateUI(tab, UpdateTab, check);
            // The name is the enum index padded to two digits, so 3 becomes "03".
            uiTab.name = i.ToString("00");

            m_ListOfTab.Add(uiTab);

            check = false;
        }

        m_ListOfTab[0].ToggleTab();
    }

    private void UpdateTab(kSTYLE_TYPE _tab)
    {
        // Reselecting the current tab keeps the existing slots.
        if (m_Tab == _tab)
            return;

        m_Tab = _tab;

        DisposeSlot();
        
        // Special items are excluded here and items with BUY of 0 are skipped below, so only
        // regular buyable items of this type get slots.
        var whereItems = DataManager.Instance.StyleItemData.Where(whereData => whereData.TYPE == (int)m_Tab && whereData.SPECIAL == 0);
        var whereCount = whereItems.Count();
        for (int i = 0; i < whereCount; i++)
        {
            var whereData = whereItems.ElementAt(i);
            if (whereData.BUY == 0)
                continue;

            var slotObj = PoolManager.Instance.Pop<UIStyleShopSlot>(m_GridOfProduct.transform);
            slotObj.UpdateUI(whereData, OnSelectedSlot);
            slotObj.name = whereData.ITEM_CODE.ToString();

            m_ListOfSlot.Add(slotObj);
        }

        // With no slots, the null selection hides the detail panel. Selection also plays the touch
        // sound, even on an automatic tab change.
        OnSelectedSlot(m_ListOfSlot.Count == 0 ? null : m_ListOfSlot[0].GetItemData());
        UtilManager.Instance.ResetScrollView(m_ScrollViewOfProduct, m_GridOfProduct);
    }

    private void UpdateItemState()
    {
        for (int i = 0, max = m_ListOfSlot.Count; i < max; i++)
        {
            var slot = m_ListOfSlot[i];

            // Stops at the first slot whose item matches the current selection.
            if (m_Data.ITEM_CODE != slot.GetItemData().ITEM_CODE)
                continue;

            slot.UpdateSoldOut();

            break;
        }
    }

    private void OnSelectedSlot(STYLE_ITEM_DATA _data)
    {
        SoundManager.Instance.PlayEffect(kSOUND_EFFECT.Touch);

        m_Data = _data;

        if (m_Data == null)
        {
            GameManager.Instance.Hide<UIItemDetail>();
            return;
        }

        var uiItemDetail = GameManager.Instance.GetObject<UIItemDetail>();
        uiItemDetail.UpdateUI(m_Data);        
    }
}
