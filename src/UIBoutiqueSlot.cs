/*
 * A pooled boutique entry that shows an item's icon, name and description, plus either a sold-out
 * mark or the price. Tapping an item that is not owned and that the player can afford opens a
 * confirmation popup. Confirming sends the purchase request. When the request succeeds, the slot
 * redraws itself from the same data and tells UIBoutique that a purchase happened.
 */
using UnityEngine;
using Bratara;

public sealed class UIBoutiqueSlot : H5Object
{
    [SerializeField]
    private int kTEXTURE_MAX_WIDTH;
    [SerializeField]
    private int kTEXTURE_MAX_HEIGHT;

    [SerializeField]
    private UISprite    m_SpriteOfIcon;
    [SerializeField]
    private GameObject  m_RootOfSoldOut;
    [SerializeField]
    private UILabel     m_LabelOfName;
    [SerializeField]
    private UILabel     m_LabelOfDesc;
    [SerializeField]
    private UILabel     m_LabelOfPrice;

    STYLE_ITEM_DATA m_Data;
    
    public override void DisposeObject()
    {
        m_Data = null;
        SingletonGameObject<PoolManager>.Instance.Push<UIBoutiqueSlot>(CacheGameObject);
    }

    public void UpdateUI(STYLE_ITEM_DATA _data)
    {
        m_Data = _data;

        SpriteManager.Instance.SetItemIcon(m_SpriteOfIcon, m_Data.ITEM_CODE);
        m_LabelOfName.text = SingletonGameObject<TextManager>.Instance.GetText(m_Data.ITEM_CODE);
        m_LabelOfDesc.text = DataManager.Instance.GetStyleItemStatusDesc(m_Data.ITEM_CODE);

        // HasItem with a count of 1 decides the sold-out state. In that case the price label is
        // hidden; otherwise it is filled and shown.
        if(DataManager.Instance.HasItem(m_Data.ITEM_CODE, 1))
        {
            m_RootOfSoldOut.SetActive(true);
            m_LabelOfPrice.cachedGameObject.SetActive(false);
        }
        else
        {
            m_RootOfSoldOut.SetActive(false);
            m_LabelOfPrice.text = ExtensionManager.ParseToCashFormat(m_Data.PRICE);
            m_LabelOfPrice.cachedGameObject.SetActive(true);
        }

        Show();
    }

    public void OnBtn()
    {
        SoundManager.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        // Taps on owned items play the sound and stop. The money check runs before the popup, so
        // no popup opens when that check fails.
        if(DataManager.Instance.HasItem(m_Data.ITEM_CODE, 1))
            return;
            
        if(DataManager.Instance.HasMoney(Constants.kITEM_CASH, m_Data.PRICE, true) == false)
            return;
        
        string message = SingletonGameObject<TextManager>.Instance.GetTextFormat(900011, new int[]{m_Data.ITEM_CODE});
        UIPopup popup = GameManager.Instance.GetObject<UIPopup>();
        popup.UpdateUI(message);
        popup.UpdateCancelBtn(true, null, 900010);
        popup.UpdateConfirmBtn(true, ()=>BuyItem(), 900009);
        popup.Show();
    }

    private void BuyItem()
    {
        SingletonObject<NetworkManager>.Instance.ReqBuyStyleItem(m_Data.ITEM_CODE, m_Data.PRICE, ()=>{
            SingletonObject<AnalyticsManager>.Instance.LogEvent(kTRACKING_NAME.Clothes_Buy_Use_Ruby);
            // Redrawing from the stored data refreshes the sold-out mark and price once the
            // purchase request has completed.
            UpdateUI(m_Data);
            GameManager.Instance.Notify<UIBoutique>(UIBoutique.kNOTIFY.BuyItem);
        });
    }
}
