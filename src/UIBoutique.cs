/*
 * A shop layer that fills a scrolling grid with one pooled slot per boutique item. A BuyItem
 * notification from a slot sets a flag that is checked only on dispose. After a purchase, closing
 * the shop pushes the wardrobe; otherwise the lobby is told to show its UI. In both cases the
 * lobby character is shown again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Bratara;

public sealed class UIBoutique : H5Layer
{
    public enum kNOTIFY
    {
        BuyItem,
    }
    [SerializeField]
    private UIScrollView                    m_ScollView;
    [SerializeField]
    private UIGrid                          m_Grid;

    /// <summary>
    /// Set by the BuyItem notification and never cleared in this class, so one purchase while the
    /// layer exists is enough to open the wardrobe.
    /// </summary>
    bool                                    m_bBuyItem;
    List<UIBoutiqueSlot>                    m_List = new List<UIBoutiqueSlot>();

    public override void DisposeObject()
    {
        for(int i = 0, count = m_List.Count; i < count; ++i)
            m_List[i].DisposeObject();

        m_List.Clear();

        GameManager.Instance.Show<UILobbyCharacter>();

        if(m_bBuyItem)
            GameManager.Instance.Push<UIWardrobe>(Constants.kPREFAB_UI_WARDROBE);
        else
            GameManager.Instance.Notify<UILobby>(UILobby.kNOTIFY.ShowUI);
    }

    public override void Initialization()
    {
        base.Initialization();
        EscapeEvent = true;
        UpdateItem();
    }

    public override void OnEscapeEvent()
    {
        GameManager.Instance.Pop<UIBoutique>();
    }

    public override void Notify(Enum _value)
    {
        switch(ExtensionManager.Parse<kNOTIFY>(_value))
        {
            case kNOTIFY.BuyItem:
                m_bBuyItem = true;
                break;
        }
    }

    private void UpdateItem()
    {
        List <STYLE_ITEM_DATA> listData = DataManager.Instance.GetBoutiqueItemList();
        for(int i = 0, count = listData.Count; i < count; ++i)
        {
            var data = listData[i];
            UIBoutiqueSlot slot = SingletonGameObject<PoolManager>.Instance.Pop<UIBoutiqueSlot>(m_Grid.transform);
            slot.UpdateUI(data);
            m_List.Add(slot);
        }

        // Reset and reposition only after all slots exist, so the grid lays out the full list.
        m_ScollView.ResetPosition();
        m_Grid.Reposition();
    }
}
