/*
 * One pooled row for a style item. UpdateUI stores the item and the owner's callback, then fills
 * the name, description and icon. It shows the buy and preview controls only when the item is not
 * owned, and the sell button only when more than one is owned. Tapping the row passes the item to
 * the callback with preview false, unless the buy button is showing, in which case it goes to the
 * buy popup. Buying and selling each confirm through a UIPopup before a NetworkManager request.
 */
using System;

using UnityEngine;

using Bratara;

public sealed class UIDecoSlot : H5Object 
{
  [SerializeField]
  private UISprite m_SpriteOfIcon;
  [SerializeField]
  private UILabel m_LabelOfName;
  [SerializeField]
  private UILabel m_LabelOfDesc;
  [SerializeField]
  private GameObject m_RootOfBuyButton;
  [SerializeField]
  private GameObject m_RootOfPreview;
  [SerializeField]
  private UILabel m_LabelOfPrice;
  [SerializeField]
  private GameObject m_RootOfSellBtn;

  private STYLE_ITEM_DATA m_Data;
  private Action<STYLE_ITEM_DATA, bool> m_Action;

  public override void DisposeObject()
  {
    // Data and callback are cleared before the object returns to the pool, so a reused row keeps
    // no link to its previous owner.
    m_Data    = null;
    m_Action  = null;
    SingletonGameObject<PoolManager>.Instance.Push<UIDecoSlot>(CacheGameObject);
  }

  public void UpdateUI(STYLE_ITEM_DATA _data, Action<STYLE_ITEM_DATA, bool> _callback)
  {
    m_Data    = _data;
    m_Action  = _callback;

    m_LabelOfName.text        = SingletonGameObject<TextManager>.Instance.GetText(m_Data.ITEM_CODE);
    m_LabelOfDesc.text        = SingletonObject<DataManager>.Instance.GetStyleItemStatusDesc(m_Data.ITEM_CODE);
    SingletonObject<SpriteManager>.Instance.SetItemIcon(m_SpriteOfIcon, m_Data.ITEM_CODE);
    // HasItem with a count of 1 decides ownership. Only an unowned item shows its price, formatted
    // as cash.
    if (SingletonObject<DataManager>.Instance.HasItem(_data.ITEM_CODE, 1) == false)
    {
      m_RootOfBuyButton.SetActive(true);
      m_RootOfPreview.SetActive(true);
      m_LabelOfPrice.text     = _data.PRICE.ParseToCashFormat();
    }
    else
    {
      m_RootOfBuyButton.SetActive(false);
      m_RootOfPreview.SetActive(false);
    }

    int _count = SingletonObject<DataManager>.Instance.GetItemCount(m_Data.ITEM_CODE);    
    // For example, a count of 2 shows the sell button and a count of 1 hides it, so the last copy
    // cannot be sold from this row.
    m_RootOfSellBtn.SetActive((_count > 1) ? true : false);

    Show();
  }

  public void OnBtn()
  {
    SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);

    // The buy button's active state serves as the not-owned flag for this tap.
    if (m_RootOfBuyButton.activeSelf == true)
    {
      OnBtnBuy();
      return;
    }

    m_Action(m_Data, false);
  }

  public void OnBtnBuy()
  {
    SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);

    // When HasMoney reports too little cash, no popup is opened.
    if (SingletonObject<DataManager>.Instance.HasMoney(Constants.kITEM_CASH, m_Data.PRICE, true) == false)
      return;

    string _message = SingletonGameObject<TextManager>.Instance.GetTextFormat(900011, new int[] {m_Data.ITEM_CODE});
    UIPopup _popup = SingletonGameObject<GameManager>.Instance.GetObject<UIPopup>();
    _popup.UpdateUI(_message);
    _popup.UpdateCancelBtn(true, null, 900010);
    _popup.UpdateConfirmBtn(true, BuyStyleItem, 900009);
    _popup.Show();
  }

  public void OnBtnPreview()
  {
    SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
    m_Action(m_Data, true);
  }

  public void OnBtnSell()
  {
    SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);

    string _message = SingletonGameObject<TextManager>.Instance.GetTextFormat(900068, m_Data.PRICE.ToString());
    UIPopup _popup = SingletonGameObject<GameManager>.Instance.GetObject<UIPopup>();
    _popup.UpdateUI(_message);
    _popup.UpdateCancelBtn(true, null, Constants.kTEXT_CANCEL);
    _popup.UpdateConfirmBtn(true, delegate()
    {
      SingletonObject<NetworkManager>.Instance.ReqSellItem(m_Data.ITEM_CODE, m_Data.PRICE, delegate ()
      {
        // After a sale, UpdateUI runs again with the same item and callback to refresh the
        // ownership controls and the sell button.
        UpdateUI(m_Data, m_Action);
      });
    }, 900069);
    _popup.Show();
  }

  private void BuyStyleItem()
  {
    SingletonObject<NetworkManager>.Instance.ReqBuyStyleItem(m_Data.ITEM_CODE, m_Data.PRICE, delegate ()
    {
      SingletonObject<AnalyticsManager>.Instance.LogEvent(kTRACKING_NAME.Interior_Buy_Use_Ruby);
      // After a purchase, only the buy and preview roots are hidden, which matches the owned
      // layout UpdateUI sets.
      m_RootOfBuyButton.SetActive(false);
      m_RootOfPreview.SetActive(false);
    });
  }
}
