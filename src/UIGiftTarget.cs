/*
 * Lists every character that accepts gifts as a pooled UIAlbumCharacterSlot row. Picking one sends
 * the item currently selected in UIInventory to that character through ReqSendGift. When the
 * request answers, it plays the letter sound, tells UIInventory to check the used item and pops
 * this layer. Dispose returns the rows to the pool.
 */
using UnityEngine;

using Bratara;

public sealed class UIGiftTarget : H5Layer 
{
  [SerializeField]
  private UIScrollView m_ScrollView;
  [SerializeField]
  private UIGrid m_Grid;

  private System.Collections.Generic.List<UIAlbumCharacterSlot> m_List = new System.Collections.Generic.List<UIAlbumCharacterSlot>();

  public override void DisposeObject()
  {
    for (int _i = 0, _size = m_List.Count; _i < _size; ++_i)
      m_List[_i].DisposeObject();
    m_List.Clear();
    // The list is dropped after its slots are returned, so this instance cannot fill rows again.
    m_List = null;
  }

  public override void Initialization()
  {
    base.Initialization();

    EscapeEvent = true;

    UpdateCharacters();
  }

  public override void OnEscapeEvent()
  {
    SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
    SingletonGameObject<GameManager>.Instance.Pop<UIGiftTarget>();
  }

  private void UpdateCharacters()
  {
    System.Collections.Generic.List<CHARACTER_DATA> _lCharData = SingletonObject<DataManager>.Instance.CharacterData;
    for (int _i = 0, _size = _lCharData.Count; _i < _size; ++_i)
    {
      CHARACTER_DATA _charData = _lCharData[_i];
      // ENABLE_GIFT of 0 excludes a character, and any other value includes it.
      if (_charData.ENABLE_GIFT == 0)
        continue;

      UIAlbumCharacterSlot _slot = SingletonGameObject<PoolManager>.Instance.Pop<UIAlbumCharacterSlot>(m_Grid.transform);
      _slot.UpdateUI(_charData, OnSelectedSlot);
      m_List.Add(_slot);
    }

    // The scroll position and grid layout are reset once all rows are in place.
    m_ScrollView.ResetPosition();
    m_Grid.Reposition();
  }

  private void OnSelectedSlot(int _charIndex)
  {
    // 선택된 물건 가지고 와서
    UIInventory _ui_inven = SingletonGameObject<GameManager>.Instance.GetObject<UIInventory>();
    // This needs UIInventory to exist with an item selected, because its ITEM_CODE is read right
    // away.
    ITEM_DATA _selectedItem = _ui_inven.GetSelectedData();
    SingletonObject<NetworkManager>.Instance.ReqSendGift(_charIndex, _selectedItem.ITEM_CODE, () =>
    {
      SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Sound13_Letter);
      SingletonGameObject<GameManager>.Instance.Notify<UIInventory>(UIInventory.kNOTIFY.CheckUseItem);
      SingletonGameObject<GameManager>.Instance.Pop<UIGiftTarget>();
    });
  }
}
