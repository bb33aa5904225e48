/*
 * Drives the tile that buys the next inventory step, either by watching a reward ad or by paying
 * cash. UpdateUI takes the next step's INVENTORY_DATA and picks the ad or price presentation from
 * its ADS value, and OnBtn opens the matching popup. Both paths end in ExtendInventory, which asks
 * the server and, on success, raises the stored step and tells UIInventory to rebuild. That
 * rebuild releases this tile back to the pool.
 */
using UnityEngine;

using Bratara;

/// <summary>
/// Class UIInventoryExtend
/// </summary>
public sealed class UIInventoryExtend : H5Object
{
    [SerializeField]    private GameObject              m_RootOfPrice;
    [SerializeField]    private UILabel                 m_LabelOfPrice;
    [SerializeField]    private UILabel                 m_LabelOfDesc;

    /// <summary>
    /// Data for the step that would be bought, not for the current one.
    /// </summary>
    private INVENTORY_DATA                              m_Data;

    //===============================================================================
    //
    //===============================================================================
    public override void DisposeObject()
    {
        m_Data = null;

        PoolManager.Instance.Push<UIInventoryExtend>(CacheGameObject);
    }

    public void UpdateUI(INVENTORY_DATA _data)
    {
        m_Data = _data;


        // A nonzero ADS means the step can be unlocked by an ad, so the price row is hidden.
        if (m_Data.ADS != 0)
        {
            m_LabelOfDesc.text = TextManager.Instance.GetText(  820005);
            m_RootOfPrice.SetActive( false);
        }
        else
        {
            m_LabelOfPrice.text = ExtensionManager.ParseToCashFormat(m_Data.PRICE);
            m_LabelOfDesc.text = TextManager.Instance.GetText(  820004);
            m_RootOfPrice.SetActive(true);
        }

        Show();
    }

    public void OnBtn()
    {
        SoundManager.Instance.PlayEffect(kSOUND_EFFECT.Touch);

        if (m_Data.ADS != 0)
            OnBtnWithAds();
        else
            OnBtnWithRuby();
    }

    private void OnBtnWithAds()
    {       
        UIPopup popup = GameManager.Instance.GetObject<UIPopup>();
        popup.UpdateUI(900048);

        popup.SetEscapeEvent(true);
        // In the ad popup the cancel button (label 911003) plays the reward video, while the ruby
        // button pays PRICE instead.
        popup.UpdateCancelBtn(true, delegate ()
        {
            bool showVideo = AdmobManager.Instance.ShowReward(kADMOB_UNIT_NAME.ExtendeInventory, delegate()
            {
                ExtendInventory(true);
            });

            // check ready for reward
            if (showVideo == false)
            {
                // ShowReward returned false, meaning no video was started; the toast informs the
                // player and nothing is extended.
                PoolManager.Instance.Pop<UIToast>().Show(900013);
            }
				
        }, 911003);

        popup.UpdateRubyBtn(m_Data.PRICE, delegate ()
        {
            if (DataManager.Instance.HasMoney( Constants.kITEM_CASH, m_Data.PRICE, true) == false)
                return;
            
            ExtendInventory(false);
        });

        popup.Show();
        popup.SortRubyButton();
    }

    private void OnBtnWithRuby()
    {        
        // check
        if (DataManager.Instance.HasMoney( Constants.kITEM_CASH, m_Data.PRICE, true) == false)
            return;

        string content = string.Format( TextManager.Instance.GetText( 920001), m_Data.PRICE);
        UIPopup popup = GameManager.Instance.GetObject<UIPopup>();
        popup.UpdateUI( content);
        popup.UpdateCancelBtn(true, null, Constants.kTEXT_CANCEL );
        popup.UpdateConfirmBtn(true, delegate ()
        {
            ExtendInventory(false);
        }, Constants.kTEXT_CONFIRM);
        popup.Show();
    }

    private void ExtendInventory( bool _showAds)
    {
        NetworkManager.Instance.ReqExtendInventory(m_Data, _showAds, delegate ()
        {
            kTRACKING_NAME name = _showAds ? kTRACKING_NAME.Shop_AD_Inventory : kTRACKING_NAME.Shop_Ruby_Inventory;
            AnalyticsManager.Instance.LogEvent(name);

            // The step is raised before the ExtendSlot notification, because
            // UIInventory.UpdateItems reads INVENTORY_STEP to size the rebuilt grid.
            DataManager.Instance.UserData.INVENTORY_STEP++;

            // Cash is deducted locally only on the paid path; the ad path costs nothing.
            if (_showAds == false)
                DataManager.Instance.UseItem(Constants.kITEM_CASH, m_Data.PRICE);

            GameManager.Instance.Notify<UIInventory>(UIInventory.kNOTIFY.ExtendSlot);
            GameManager.Instance.Notify<UIAsset>(UIAsset.kNOTIFY.UpdateCash);
        });
    }
}
