/*
 * Draws one pooled shop row for a single product record and handles buying it. UIShop pops a slot
 * from the pool and calls UpdateUI with the data and a sold-out flag; DisposeObject clears the
 * data and pushes the slot back. OnBtnPurchase branches three ways: Free-tab products open an
 * offerwall after a permission check, KRW products go through the IAPManager store flow, and other
 * pay codes are checked with HasMoney. Store and currency purchases both end in Purchase, whose
 * success handler tells UIShop to re-check limited items, which may rebuild every slot.
 */
using Bratara;
using UnityEngine;

public sealed class UIShopSlot : H5Object
{//begin of class definition

    /// <summary>상품 아이콘.</summary>
    [SerializeField] UISprite m_SpriteOfIcon;
    /// <summary>상품 이름.</summary>
    [SerializeField] UILabel m_LabelOfName;
    /// <summary>상품 부가 설명.</summary>
    [SerializeField] UILabel m_LabelOfSub;
    /// <summary>상품 설명.</summary>
    [SerializeField] UILabel m_LabelOfDesc;
    /// <summary>구매 가격.</summary>
    [SerializeField] UILabel m_LabelOfPrice;
    /// <summary>구매 아이콘.</summary>
    [SerializeField] UISprite m_SpriteOfPayIcon;
    /// <summary>해당 상품을 판매하지 않는 연출.</summary>
    [SerializeField] GameObject m_RootOfSoldOut;
    /// <summary>복원 가능한 아이템 안내.</summary>
    [SerializeField] UILabel m_LabelOfNotice;
    /// <summary>광고 제거 Root.</summary>
    [SerializeField] GameObject m_RootOfRemoveAds;

    /// <summary>자신이 나타내는 상품 데이터.</summary>
    BASED_PRODUCT_DATA m_Data;
    //============================================================

    public override void DisposeObject()
    {//begin of DisposeObject

        // After disposal GetData returns null, so a pooled slot keeps no product from its last
        // use.
        m_Data = null;

        SingletonGameObject<PoolManager>.Instance.Push<UIShopSlot>(CacheGameObject);

    }//end of DisposeObject

    /// <summary>상품 데이터에 대한 UI를 갱신한다.</summary>
    public void UpdateUI(BASED_PRODUCT_DATA _data, bool _soldOut)
    {//begin of UpdateUI

        m_Data = _data;

        // Free-tab products share the sprite "FreeCharge"; every other product uses the sprite
        // named by its CODE digits.
        m_SpriteOfIcon.spriteName = _data.TYPE == (int)UIShop.kTAB.Free ? "FreeCharge" : m_Data.CODE.ToString();
        m_SpriteOfIcon.MakePixelPerfect();

        // Text ids are derived from CODE: for CODE 5003 the name is 5003, the description 50030
        // and the sub text 50031.
        m_LabelOfName.text = SingletonGameObject<TextManager>.Instance.GetText(m_Data.CODE);
        m_LabelOfSub.text = SingletonGameObject<TextManager>.Instance.GetText((m_Data.CODE * 10) + 1);
        m_LabelOfDesc.text = SingletonGameObject<TextManager>.Instance.GetText(m_Data.CODE * 10);

        // Non-KRW prices show the pay icon with PRICE. KRW prices hide the icon and show PRICE_KR
        // with a won sign, or nothing when PRICE_KR is 0.
        if (m_Data.PAY_CODE != (int)kPRODUCT_PAY.KRW)
        {
            m_SpriteOfPayIcon.enabled = true;
            m_LabelOfPrice.text = m_Data.PRICE.ParseToCashFormat();
        }
        else
        {
            m_SpriteOfPayIcon.enabled = false;
            m_LabelOfPrice.text = (m_Data.PRICE_KR == 0) ? string.Empty : string.Format("￦{0}", m_Data.PRICE_KR.ParseToCashFormat());
        }

        // Every branch sets the badge explicitly because a pooled slot would otherwise keep the
        // state from its previous product.
        if (SingletonObject<DataManager>.Instance.IsReviewVersion() == false && m_Data.REWARD != null)
        {
            var removeAdsData = m_Data.REWARD.Find(foundData => foundData.ITEM_CODE == Constants.kITEM_REMOVE_ADS);
            if (removeAdsData != null)
            {
                m_RootOfRemoveAds.SetActive(true);
            }
            else
            {
                m_RootOfRemoveAds.SetActive(false);
            }
        }
        else
        {
            m_RootOfRemoveAds.SetActive(false);
        }

        // This active flag is also the sold-out state read by IsSoldOut and OnBtnPurchase.
        m_RootOfSoldOut.SetActive(_soldOut);
        UpdateRestoreItem();
        Show();

    }//end of UpdateUI

    /// <summary>자신의 상품을 구매시도 한다.</summary>
    public void OnBtnPurchase()
    {//begin of OnBtnPurchase

        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);

        if (m_RootOfSoldOut.activeSelf)
        { return; }

        // A purchase still marked incomplete blocks any new purchase.
        if (SingletonObject<NetworkManager>.Instance.CheckIncompletePurchase())
        { return; }

        // Free products pick their offerwall by CODE, and Tapjoy skips the Android permission
        // call. Free products always return here and never reach Purchase.
        if (((UIShop.kTAB)m_Data.TYPE).Parse<UIShop.kTAB>() == UIShop.kTAB.Free)
        {
            switch (m_Data.CODE)
            {
                case Constants.kOFFERWALL_METAPS:
                    SingletonGameObject<AndroidManager>.Instance.CallMethod("checkMetapsPermission", (_success) => CheckAndroidPermission(_success));
                    break;
                case Constants.kOFFERWALL_TAPJOY:
                    CheckAndroidPermission(true);
                    break;
                case Constants.kOFFERWALL_ADPOPCORN:
                    SingletonGameObject<AndroidManager>.Instance.CallMethod("checkAdPopCornPermission", (_success) => CheckAndroidPermission(_success));
                    break;
                case Constants.kVIDEO_AD:
                    ShowRewardVideo();
                    break;
            }
            return;
        }

        long lCurrentUTCTime = SingletonObject<NetworkManager>.Instance.GetCurrentUTCTime();

        if (m_Data.PAY_CODE == (int)kPRODUCT_PAY.KRW)
        {
            // 다른 로딩 연출과 겹치지 않도록 한다.
            SingletonGameObject<GameManager>.Instance.Show<UINetworkProgress>();

            int productID = SingletonObject<DataManager>.Instance.GetCurrentPlatformPurchaseID(m_Data);
            // The store callback hides the progress UI only on error. Duplicates already recorded
            // for the product and transaction are dropped before Purchase.
            SingletonGameObject<IAPManager>.Instance.ReqPurchase(
                (_error, _productID, _transactionID, _dt, _payload) =>
                {
                    if (_error == true)
                    {
                        SingletonGameObject<GameManager>.Instance.Hide<UINetworkProgress>();
                        return;
                    }

                    // 중복 구매 시도 확인하기.
                    if (SingletonObject<DataManager>.Instance.HasPurchase(_productID, _transactionID))
                    { return; }

                    Purchase(_transactionID, _dt, _payload);
                },
                productID.ToString(),
                SingletonObject<DataManager>.Instance.Payload);
        }
        else
        {
            if (SingletonObject<DataManager>.Instance.HasMoney(m_Data.PAY_CODE, m_Data.PRICE, true) == true)
            {
                // An empty transaction id is what later tells Purchase to deduct the in-game
                // currency.
                Purchase(string.Empty, lCurrentUTCTime, string.Empty);
            }
        }

    }//end of OnBtnPurchase

    void UpdateRestoreItem()
    {//begin of UpdateRestoreItem

        bool show = false;

        // A null REWARD list counts as empty, so the notice stays hidden.
        int dataCount = m_Data.REWARD != null ? m_Data.REWARD.Count : 0;
        for (int i = 0; i < dataCount; ++i)
        {
            BASED_ITEM_DATA iData = m_Data.REWARD[i];
            if (!SingletonObject<DataManager>.Instance.IsRestoreItem(iData.ITEM_CODE))
            { continue; }

            show = true;
            break;
        }

        // The notice is shown if at least one reward item is restorable.
        m_LabelOfNotice.enabled = show;

    }//end of UpdateRestoreItem

    void Purchase(string _transactionID, long _dt, string _payload)
    {//begin of Purchase

        int productID = SingletonObject<DataManager>.Instance.GetCurrentPlatformPurchaseID(m_Data);
        SingletonObject<NetworkManager>.Instance.ReqPurchase(m_Data, _transactionID, _dt, false, () =>
            {
                SingletonObject<AnalyticsManager>.Instance.LogEventFirstPurchase(this.m_Data.ANDROID_ID);

                SingletonObject<DataManager>.Instance.AddPurchase(productID);

                // A nonempty transaction id marks a store purchase, so the stored entry is deleted
                // by payload. Otherwise PRICE of PAY_CODE is deducted.
                if (!string.IsNullOrEmpty(_transactionID))
                {
                    SingletonGameObject<IAPManager>.Instance.DeletePurchaseProduct(_payload);
                }
                else
                {
                    int iOriginCount = SingletonObject<DataManager>.Instance.GetItemCount(m_Data.PAY_CODE);
                    SingletonObject<DataManager>.Instance.UseItem(m_Data.PAY_CODE, m_Data.PRICE);
                }

                UIPopup eUIPopup = SingletonGameObject<GameManager>.Instance.GetObject<UIPopup>();
                eUIPopup.UpdateUI(900019);
                eUIPopup.UpdateCancelBtn(false, null, 0);
                eUIPopup.UpdateConfirmBtn(true, null, 900001);
                eUIPopup.Show();

                SingletonGameObject<GameManager>.Instance.Notify<UIAsset>(UIAsset.kNOTIFY.Refresh);
                // UIShop may dispose and rebuild every slot, this one included, if a limited
                // product can no longer be bought.
                SingletonGameObject<GameManager>.Instance.Notify<UIShop>(UIShop.kNOTIFY.CheckLimitedItem);
                SingletonGameObject<SoundManager>.Instance.PlayEffect(kBUNDLE.Sound, kSOUND_EFFECT.Sound04_Purchase);
            });

    }//end of Purchase

    void CheckAndroidPermission(bool _success)
    {//begin of CheckAndroidPermission

        // A denied permission ends here. Tapjoy arrives with true directly from OnBtnPurchase.
        if (!_success)
        { return; }

        switch (m_Data.CODE)
        {
            case Constants.kOFFERWALL_METAPS:
                SingletonGameObject<MetapsManager>.Instance.Show();
                break;
            case Constants.kOFFERWALL_TAPJOY:
                SingletonGameObject<TapjoyManager>.Instance.Show();
                break;
            case Constants.kOFFERWALL_ADPOPCORN:
                SingletonGameObject<AdPopCornManager>.Instance.Show();
                break;
        }

    }//end of CheckAndroidPermission

    /// <summary>
    /// UIShop.CheckLimitedItem reads this; it is null after DisposeObject.
    /// </summary>
    public BASED_PRODUCT_DATA GetData()
    {
        return m_Data;
    }

    void ShowRewardVideo()
    {
    }

    public bool IsSoldOut()
    {//begin of IsSoldOut

        // UIShop prefixes slot names with "A_" or "B_" by this value, so the grid sorts sold-out
        // rows last.
        return m_RootOfSoldOut.activeSelf;

    }//end of IsSoldOut

}//end of class definition
