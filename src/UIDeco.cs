/*
 * Decoration picker. Each tab lists the style items of one kSTYLE_TYPE as pooled UIDecoSlot rows.
 * Picking a row either previews the item on UILobby or toggles it in the user's CURRENT_DECO_DATA
 * and marks a change. On escape, a pending change is sent with ReqApplyDecoStyle before the layer
 * pops. Dispose returns the rows to the pool, tells UILobby to refresh its deco and show its UI,
 * and shows the UILobbyCharacter that Initialization hid.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

using Bratara;

public sealed class UIDeco : H5Layer 
{
  [SerializeField]
  private UIScrollView m_ScrollView;
  [SerializeField]
  private UIGrid m_Grid;

  /// <summary>
  /// This is the tab whose rows are currently listed. UpdateTab compares against it to skip
  /// rebuilding the same tab.
  /// </summary>
  private kSTYLE_TYPE m_StyleType;
  /// <summary>
  /// Set only by a non-preview selection. It decides whether escape sends the apply request before
  /// popping.
  /// </summary>
  private bool m_bChange;

  private List<UIDecoSlot> m_List = new List<UIDecoSlot>();

  public override void DisposeObject()
  {
    DisposeSlot();
    SingletonGameObject<GameManager>.Instance.Notify<UILobby>(UILobby.kNOTIFY.RefreshDeco);
    SingletonGameObject<GameManager>.Instance.Notify<UILobby>(UILobby.kNOTIFY.ShowUI);
    SingletonGameObject<GameManager>.Instance.Show<UILobbyCharacter>();
  }

  public override void Initialization()
  {
    base.Initialization();

    EscapeEvent = true;
    UpdateTab(kSTYLE_TYPE.WallPaper);
    SingletonGameObject<GameManager>.Instance.Hide<UILobbyCharacter>();
  }

  public override void OnEscapeEvent()
  {
    SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
    // The pop waits for the network callback, so the layer stays open until the server answers.
    if (m_bChange)
    {
      SingletonObject<NetworkManager>.Instance.ReqApplyDecoStyle(delegate()
      {
        SingletonGameObject<GameManager>.Instance.Pop<UIDeco>();
      });
    }
    else
      SingletonGameObject<GameManager>.Instance.Pop<UIDeco>();
  }

  private void DisposeSlot()
  {
    // Each slot's DisposeObject pushes the slot back into the PoolManager, so the list is then
    // only cleared.
    for (int _i = 0, _size = m_List.Count; _i < _size; ++_i)
      m_List[_i].DisposeObject();
    m_List.Clear();
  }

  private void UpdateTab(kSTYLE_TYPE _type)
  {
    SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);

    if (m_StyleType == _type)
      return;

    DisposeSlot();
    m_StyleType = _type;

    // The first filter keeps items whose TYPE field equals the tab's style type.
    IEnumerator<STYLE_ITEM_DATA> _iter = SingletonObject<DataManager>.Instance.StyleItemData.Where(delegate (STYLE_ITEM_DATA whereData)
    {
      return whereData.TYPE == (int)m_StyleType;
    }).GetEnumerator();
    while (_iter.MoveNext())
    {
      STYLE_ITEM_DATA _data = _iter.Current;
      // This second check also skips items whose item code maps to a different style type in
      // DataManager, even when their TYPE field matched.
      if (SingletonObject<DataManager>.Instance.GetItemStyleType(_data.ITEM_CODE) != m_StyleType)
        continue;
      UIDecoSlot _slot = SingletonGameObject<PoolManager>.Instance.Pop<UIDecoSlot>(m_Grid.transform);
      _slot.UpdateUI(_data, OnSelectedSlot);
      // Each slot is named after its item code.
      _slot.name = _data.ITEM_CODE.ToString();
      m_List.Add(_slot);
    }
    // The scroll view and grid are reset after all rows are added.
    SingletonObject<UtilManager>.Instance.ResetScrollView(m_ScrollView, m_Grid);
  }

  public void OnBtnWallPaper()
  {
    UpdateTab(kSTYLE_TYPE.WallPaper);
  }

  public void OnBtnFloorPaper()
  {
    UpdateTab(kSTYLE_TYPE.FloorPaper);
  }

  public void OnBtnBed()
  {
    UpdateTab(kSTYLE_TYPE.Bed);
  }

  public void OnBtnDeco()
  {
    UpdateTab(kSTYLE_TYPE.Deco);
  }

  public void OnBtnFrame()
  {
    UpdateTab(kSTYLE_TYPE.Frame);
  }

  public void OnSelectedSlot(STYLE_ITEM_DATA _data, bool _preview)
  {
    SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);

    if (_data == null)
      return;

    if (_preview == true)
    {
      UILobby _ui_lobby = SingletonGameObject<GameManager>.Instance.GetObject<UILobby>();
      _ui_lobby.UpdatePreview(m_StyleType, _data.ITEM_CODE);
    }
    else
    {
      int _itemCode = _data.ITEM_CODE;
      CURRENT_DECO_DATA _userDeco = SingletonObject<DataManager>.Instance.UserData.DECO_DATA;
      switch (m_StyleType)
      {
        // Choosing the item already in place clears that spot to 0, and any other item replaces
        // it. For example, WALL_PAPER 5 with item 5 chosen gives 0, and with item 7 chosen gives
        // 7. FloorPaper writes CARPET and Deco writes PROPS.
        case kSTYLE_TYPE.WallPaper: _userDeco.WALL_PAPER = (_userDeco.WALL_PAPER == _itemCode) ? 0 : _itemCode; break;
        case kSTYLE_TYPE.FloorPaper: _userDeco.CARPET = (_userDeco.CARPET == _itemCode) ? 0 : _itemCode; break;
        case kSTYLE_TYPE.Deco: _userDeco.PROPS = (_userDeco.PROPS == _itemCode) ? 0 : _itemCode; break;
        case kSTYLE_TYPE.Bed: _userDeco.BED = (_userDeco.BED == _itemCode) ? 0 : _itemCode; break;
        case kSTYLE_TYPE.Frame: _userDeco.FRAME = (_userDeco.FRAME == _itemCode) ? 0 : _itemCode; break;
      }
      SingletonGameObject<GameManager>.Instance.Notify<UILobby>(UILobby.kNOTIFY.RefreshDeco);
      m_bChange = true;
    }
  }
}
