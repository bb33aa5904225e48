/*
 * Runs the wardrobe layer over the lobby. On opening it moves the lobby character to the left and
 * opens the Hair tab. Each tab change returns the old slots to their owner and builds pooled slots
 * for the owned wear items of that style, plus a base slot at the end. Selecting a slot equips the
 * item through ClothesManager, refreshes the equip panel and the slots, and marks the outfit as
 * changed. On escape, the server is asked to apply the outfit only when something changed. On
 * disposal the slots are released and the lobby is restored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Bratara;

public sealed class UIWardrobe : H5Layer
{
    [SerializeField] private GameObject m_RootOfEquipInfo = null;
    [SerializeField] private UILabel m_LabelOfEquipItemName = null;
    [SerializeField] private UILabel m_LabelOfEquipItemDesc = null;

    [SerializeField] private UIScrollView m_ScrollView = null;
    [SerializeField] private UIGrid m_Grid = null;

    [SerializeField] private UILabel m_LabelDyeingItemCount = null;

    /// <summary>
    /// The slots now under m_Grid, in display order. DisposeSlot empties it before each rebuild and
    /// on disposal.
    /// </summary>
    private List<UIWardrobeSlot> m_List = new List<UIWardrobeSlot>();
    
    /// <summary>
    /// Starts as None, so the first UpdateTab(Hair) is never skipped by the same-tab check.
    /// </summary>
    private kSTYLE_TYPE m_StyleType = kSTYLE_TYPE.None;
    /// <summary>
    /// Set by any slot selection and never cleared, so escape sends ReqApplyWearStyle once any
    /// equip has happened.
    /// </summary>
    private bool m_bChangeClothes = false;

    public enum kNOTIFY
    {
        UpdateDyeingTicket = 0,
    }

    public UIWardrobe() { }
    public override void DisposeObject()
    {
        DisposeSlot();

        // 로비UI 복원 (왼쪽에서 가운데로 이동)
        SingletonGameObject<GameManager>.Instance.Notify<UILobby>(UILobby.kNOTIFY.ShowUI);
        SingletonGameObject<GameManager>.Instance.Notify<UILobbyCharacter>(UILobbyCharacter.kNOTIFY.MoveToCenter);
        SingletonGameObject<GameManager>.Instance.Notify<UILobbyCharacter>(UILobbyCharacter.kNOTIFY.RefreshClothes);
        SingletonGameObject<GameManager>.Instance.Notify<UILobbyCharacter>(UILobbyCharacter.kNOTIFY.DefaultDepth);
    }

    public override void Initialization()
    {
        base.Initialization();

        EscapeEvent = true;

        // These notifications are undone by MoveToCenter, RefreshClothes and DefaultDepth in
        // DisposeObject.
        SingletonGameObject<GameManager>.Instance.Notify<UILobbyCharacter>(UILobbyCharacter.kNOTIFY.MoveToLeft);
        SingletonGameObject<GameManager>.Instance.Notify<UILobbyCharacter>(UILobbyCharacter.kNOTIFY.TutorialDepth);
        SingletonGameObject<GameManager>.Instance.Notify<UILobbyCharacter>(UILobbyCharacter.kNOTIFY.DisbleTouchBG);

        UpdateTab(kSTYLE_TYPE.Hair);
        UpdateEquipItemInfo();

        UpdateDyeingTicket();
    }

    public override void OnEscapeEvent()
    {
        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);

        if (m_bChangeClothes)
        {
            // The layer pops only in the success callback, after the server has been asked to
            // apply the style. With no change it pops at once.
            SingletonObject<NetworkManager>.Instance.ReqApplyWearStyle(() =>
            {
                SingletonGameObject<GameManager>.Instance.Pop<UIWardrobe>();
            });
        }
        else
        {
            SingletonGameObject<GameManager>.Instance.Pop<UIWardrobe>();
        }
    }

    public override void Notify(Enum _value)
    {
        kNOTIFY _state = _value.Parse<kNOTIFY>();
        switch (_state)
        {
            case kNOTIFY.UpdateDyeingTicket:
                UpdateDyeingTicket();
                break;
        }
    }

    // 슬롯 제거
    private void DisposeSlot()
    {
        int _max = m_List.Count;
        for (int i = 0; i < _max; ++i)
        {
            // Each slot is told to dispose before the list is cleared, so no reference to a
            // disposed slot remains for the next tab.
            m_List[i].DisposeObject();
        }
        m_List.Clear();
    }

    private void UpdateDyeingTicket()
    {
        m_LabelDyeingItemCount.text = SingletonObject<DataManager>.Instance.GetItemCount(Constants.kITEM_DYEING_TICKET).ToString();
    }

    private void UpdateEquipItemInfo()
    {
        // A code of 0 means nothing is equipped for the current style, and the info panel is
        // hidden.
        int _equipCode = SingletonObject<ClothesManager>.Instance.GetEquipItemCode(m_StyleType);
        if (_equipCode != 0)
        {
            m_LabelOfEquipItemName.text = SingletonGameObject<TextManager>.Instance.GetText(_equipCode);
            m_RootOfEquipInfo.SetActive(true);

            switch (_equipCode)
            {
                // The four base codes are the unequip slots, so they share one fixed text instead
                // of a status description.
                case Constants.kBASED_EQUIP_HAIR:
                case Constants.kBASED_EQUIP_TOP:
                case Constants.kBASED_EQUIP_BOTTOMS:
                case Constants.kBASED_EQUIP_ACC:
                    m_LabelOfEquipItemDesc.text = SingletonGameObject<TextManager>.Instance.GetText(910055);
                    break;
                default:
                    m_LabelOfEquipItemDesc.text = SingletonObject<DataManager>.Instance.GetStyleItemStatusDesc(_equipCode);
                    break;
            }
        }
        else
        {
            m_RootOfEquipInfo.SetActive(false);
        }
    }

    private void UpdateSlotEquipInfo()
    {
        int _max = m_List.Count;
        for (int i = 0; i < _max; ++i)
        {
            m_List[i].UpdateEquipInfo();
        }
    }

    // 탭 클릭
    private void UpdateTab(kSTYLE_TYPE _type)
    {
        // Pressing the open tab again does nothing and keeps its slots and scroll position.
        if (m_StyleType == _type)
        {
            return;
        }

        // 갱신 전에 이전 슬롯을 정리한다.
        DisposeSlot();

        m_StyleType = _type;

        // 현재 착용 아이템 리스트업
        List<ITEM_DATA> _wearItems = SingletonObject<DataManager>.Instance.GetUserWearItems();
        int _max = _wearItems.Count;
        for (int i = 0; i < _max; ++i)
        {
            ITEM_DATA _itemData = _wearItems[i];
            // Keeps only wear items whose clothes TYPE equals the numeric value of the current
            // kSTYLE_TYPE. For Top, only items whose TYPE matches (int)kSTYLE_TYPE.Top make a
            // slot.
            if (SingletonObject<DataManager>.Instance.GetClothesData(_itemData.ITEM_CODE).TYPE != (int)m_StyleType)
            {
                continue;
            }

            UIWardrobeSlot _new = SingletonGameObject<PoolManager>.Instance.Pop<UIWardrobeSlot>(m_Grid.transform);
            _new.UpdateUI(_itemData, m_StyleType, OnSelectedSlot);
            // Each slot GameObject is named after its item code, for example "1234".
            _new.name = _itemData.ITEM_CODE.ToString();
            m_List.Add(_new);
        }

        // 리스트업 끝나고 마지막에 기본 아이템 슬롯을 추가 (해제 용도)
        AddBasedItemSlot();

        // The scroll view is reset only after every slot is in the grid, so its layout covers the
        // full list.
        SingletonObject<UtilManager>.Instance.ResetScrollView(m_ScrollView, m_Grid);

        UpdateEquipItemInfo();
    }

    private void AddBasedItemSlot()
    {
        int _baseCode = 0;
        // Any style outside the four cases leaves the code at 0, and the slot is built with item
        // code 0.
        switch (m_StyleType)
        {
            case kSTYLE_TYPE.Hair:
                _baseCode = Constants.kBASED_EQUIP_HAIR;
                break;

            case kSTYLE_TYPE.Top:
                _baseCode = Constants.kBASED_EQUIP_TOP;
                break;

            case kSTYLE_TYPE.Bottoms:
                _baseCode = Constants.kBASED_EQUIP_BOTTOMS;
                break;

            case kSTYLE_TYPE.Acc:
                _baseCode = Constants.kBASED_EQUIP_ACC;
                break;
        }

        ITEM_DATA _item = new ITEM_DATA();
        _item.ITEM_CODE = _baseCode;

        UIWardrobeSlot _new = SingletonGameObject<PoolManager>.Instance.Pop<UIWardrobeSlot>(m_Grid.transform);
        _new.UpdateUI(_item, m_StyleType, OnSelectedSlot);
        _new.name = _item.ITEM_CODE.ToString();
        m_List.Add(_new);
    }

    public void OnBtnHair()
    {
        UpdateTab(kSTYLE_TYPE.Hair);
    }

    public void OnBtnTop()
    {
        UpdateTab(kSTYLE_TYPE.Top);
    }

    public void OnBtnBottom()
    {
        UpdateTab(kSTYLE_TYPE.Bottoms);
    }

    public void OnBtnAcc()
    {
        UpdateTab(kSTYLE_TYPE.Acc);
    }

    public void OnSelectedSlot(ITEM_DATA _data, bool _equipDyeing)
    {
        // The touch sound plays before the null check, so even a slot without data gives feedback.
        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);

        if (_data == null)
        {
            return;
        }

        SingletonObject<ClothesManager>.Instance.Equip(_data.ITEM_CODE, m_StyleType, _equipDyeing);

        // The panel and every slot are refreshed after Equip, so the marks follow the new equip
        // state.
        UpdateEquipItemInfo();
        UpdateSlotEquipInfo();

        m_bChangeClothes = true;

        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Sound11_DressUP);
    }
}
