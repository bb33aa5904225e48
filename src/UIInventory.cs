/*
 * Shows the player's usable items as a fixed-capacity grid of pooled slots. Each unit of quantity
 * gets one slot, and an extend tile is added when a higher inventory step exists. Initialization
 * hides the lobby character, pushes the item detail panel, builds the grid and selects the first
 * slot, which fills the detail panel. Notifications from the detail panel (after an item is used)
 * or from the extend tile (after a purchase) release every slot and rebuild the grid from
 * DataManager. DisposeObject returns the slots to the pool, pops the detail panel, and then either
 * restores the lobby or advances the inventory tutorial.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Bratara;

// Player inventory.
public sealed class UIInventory : H5Layer
{
    /// <summary>
    /// Messages other screens send through GameManager.Notify; both values lead to the same full
    /// rebuild of the grid.
    /// </summary>
    public enum kNOTIFY
    {
        CheckUseItem,
        ExtendSlot,
    }

    [SerializeField]    private UILabel                 m_LabelOfTitle;
    [SerializeField]    private UIScrollView            m_ScrollView;
    [SerializeField]    private UIGrid                  m_Grid;


    /// <summary>
    /// Item last handed to the detail panel; it stays null until a selection carries data, and
    /// DisposeObject clears it.
    /// </summary>
    private ITEM_DATA                                   m_Data;
    private UIInventoryExtend                           m_InventoryExtend;

    /// <summary>
    /// Pooled slots in grid order; a slot's index matches its name, so m_ListOfItem[0] is the slot
    /// named "000".
    /// </summary>
    private List<UIItemSlot>                            m_ListOfItem        = new List<UIItemSlot>();


    //===============================================================================
    //
    //===============================================================================
    /// <summary>
    /// On Dispose
    /// </summary>
    public override void DisposeObject()
    {
        m_Data = null;

        DisposeItemSlot();

        if (m_InventoryExtend != null)
        {
            m_InventoryExtend.DisposeObject();
            m_InventoryExtend = null;
        }

        GameManager.Instance.Notify<UIAsset>(UIAsset.kNOTIFY.DisableEscapeButton);
        GameManager.Instance.Pop<UIItemDetail>();

        // During the inventory tutorial the script advances instead of the lobby character being
        // shown again.
        if (TutorialManager.Instance.GetTutorialType() == TutorialManager.kTUTORIAL.Inventory)
        {
            ScriptManager.Instance.MoveToNext();
        }
        else
        {
            GameManager.Instance.Show<UILobbyCharacter>();
        }

        GameManager.Instance.Notify<UILobby>(UILobby.kNOTIFY.ShowUI);
    }

    //===============================================================================
    //
    //===============================================================================
    /// <summary>
    /// On Initialization.
    /// </summary>
    public override void Initialization()
    {
        base.Initialization();

        EscapeEvent = true;

        GameManager gm = GameManager.Instance;
        gm.Hide<UILobbyCharacter>();
        // The detail panel must exist before UpdateItems runs, because SelectFirstItem fetches it
        // with GetObject and passes it the first slot's data.
        gm.Push<UIItemDetail>(Constants.kPREFAB_UI_ITEM_DETAIL);
        gm.Notify<UIItemDetail>(UIItemDetail.kNOTIFY.EnableInventoryButton);

        UpdateItems();

        UIAsset asset = gm.GetObject<UIAsset>();
        asset.Notify(UIAsset.kNOTIFY.EnableEscapeButton);
        // The shared asset bar's escape button routes to OnEscapeEvent, which pops this layer;
        // DisposeObject disables that button again.
        asset.SetEscapeCallback(OnEscapeEvent);

        if (TutorialManager.Instance.GetTutorialType() == TutorialManager.kTUTORIAL.Inventory)
        {
            ScriptManager.Instance.MoveToNext();
        }
    }

    /// <summary>
    /// On Escape Event.
    /// </summary>
    public override void OnEscapeEvent()
    {
        SoundManager.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        GameManager.Instance.Pop<UIInventory>();
    }

    /// <summary>
    /// On Notify.
    /// </summary>
    public override void Notify( Enum _value )
    {
        switch (_value.Parse<kNOTIFY>())
        {
            // Slots are not patched in place: the whole grid is released and rebuilt, so counts,
            // empty slots and the extend tile all match the current DataManager state.
            case kNOTIFY.CheckUseItem:      DisposeItemSlot();  UpdateItems();  break;
            case kNOTIFY.ExtendSlot:        DisposeItemSlot();  UpdateItems();  break;
        }
    }

    
    //===============================================================================
    //
    //===============================================================================
    private void DisposeItemSlot()
    {
       
        // Each slot returns itself to the pool through its own DisposeObject. The extend tile is
        // released here as well, so UpdateItems can pop a fresh one.
        for (int i = 0; i < m_ListOfItem.Count; ++i)
            m_ListOfItem[i].DisposeObject();

        m_ListOfItem.Clear();

        if (m_InventoryExtend != null)
        {
            m_InventoryExtend.DisposeObject();
            m_InventoryExtend = null;
        }
    }


    //===============================================================================
    //
    //===============================================================================
    private void UpdateItems()
    {
        // make all item slot
        int step = DataManager.Instance.UserData.INVENTORY_STEP;
        INVENTORY_DATA data = DataManager.Instance.GetInventoryData(step);
        int maxSlotCnt = data.SLOT_QTY;

        for (int i = 0; i < maxSlotCnt; ++i)
        {
            UIItemSlot slot = PoolManager.Instance.Pop<UIItemSlot>(m_Grid.transform);
            // Every slot starts empty with no callback, so slots beyond the item count stay inert.
            slot.UpdateUI(null, false, null);
            slot.name = i.ToString( "000");
            m_ListOfItem.Add(slot);
        }        

        // active item slot
        int totalItemCnt = 0;        
        int idx = 0;
        List<ITEM_DATA> list = DataManager.Instance.GetUserUseItems();
        int itemCount = list == null ? 0 : list.Count;
        for( int i=0; i< itemCount; ++i)
        {
            ITEM_DATA itemData = list[i];

            if (itemData.QTY == 0)
                continue;

            int qty = itemData.QTY;

            // Each unit of an item takes its own slot. With 20 slots and items of QTY 3 and 2,
            // slots 0-2 show the first item, 3-4 show the second, and 5-19 stay empty.
            for (int j = 0; j < qty; ++j)
            {
                // Filling stops at capacity, but totalItemCnt below still adds the full quantity,
                // so the title can show more items than there are slots.
                if (idx >= maxSlotCnt)
                    break;

                m_ListOfItem[idx++].UpdateUI(itemData, true, OnSelectedSlot);
            }

            totalItemCnt += qty;
        }

        // extend item
        if (step != DataManager.Instance.GetMaxInventoryStep())
        {
            INVENTORY_DATA nextData = DataManager.Instance.GetInventoryData(step + 1);
            m_InventoryExtend = PoolManager.Instance.Pop<UIInventoryExtend>( m_Grid.transform);
            m_InventoryExtend.UpdateUI(nextData);
            m_InventoryExtend.name = m_ListOfItem.Count.ToString("000");
        }

        SelectFirstItem();

        string desc = TextManager.Instance.GetText(  800110);
        // Text 800110 is a format string that takes the item total and the slot capacity, for
        // example 5 and 20.
        m_LabelOfTitle.text = string.Format(desc, totalItemCnt, data.SLOT_QTY);
    }

    private void OnSelectedSlot(ITEM_DATA _data)
    {
        // only selected other slot except touch first
        if (m_Data != null)
            SoundManager.Instance.PlayEffect(kSOUND_EFFECT.Touch);

        m_Data = _data;

        UIItemDetail detail = GameManager.Instance.GetObject<UIItemDetail>();
        detail.UpdateUI(_data);
    }

    private void SelectFirstItem()
    {
        // An empty list means the current step has zero slots, so the detail panel is hidden
        // because there is nothing to show.
        if( m_ListOfItem.Count == 0)
        {
            GameManager.Instance.Hide<UIItemDetail>();
            return;
        }

        // Slot 0 may be empty. If it returns null, UIItemDetail.UpdateUI turns that into item code
        // 0 and hides itself.
        ITEM_DATA data = m_ListOfItem[0].GetItemData();
        OnSelectedSlot(data);
        
        // reset scrollview
        UtilManager.Instance.ResetScrollView(m_ScrollView, m_Grid);
    }

    private void CheckUseItem()
    {        
        // When the selected item has run out, the first slot with its code is released and
        // removed, and selection moves to the first slot. Otherwise the first matching slot is
        // redrawn with the new data.
        if (m_Data.QTY == 0)
        {
            for( int i=0; i< m_ListOfItem.Count; ++i)
            {
                UIItemSlot slot = m_ListOfItem[i];
                if (slot.GetItemData().ITEM_CODE != m_Data.ITEM_CODE)
                    continue;

                slot.DisposeObject();
                m_ListOfItem.RemoveAt(i);
                break;
            }

            SelectFirstItem();
        }
        else
        {
            for (int i = 0; i < m_ListOfItem.Count; ++i)
            {
                UIItemSlot slot = m_ListOfItem[i];
                if (slot.GetItemData().ITEM_CODE != m_Data.ITEM_CODE)
                    continue;

                slot.UpdateUI(m_Data, true);
                break;
            }
        }

        GameManager.Instance.Notify<UIItemDetail>(UIItemDetail.kNOTIFY.UpdateDesc);
    }

    /// <summary>
    /// Returns the item shown in the detail panel, or null before any selection with data.
    /// </summary>
    public ITEM_DATA GetSelectedData()
    {
        return m_Data;
    }
}
