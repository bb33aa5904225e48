using System.Collections.Generic;
using Bratara;
using UnityEngine;

/// <summary>
/// Tabbed shop layer; it owns pooled tab and slot objects and must return them to the pool on
/// dispose.
/// </summary>
public sealed class UIShop : H5Layer
{//begin of class definition

    public enum kNOTIFY
    {
        ShowPackageTab,
        ShowCashTab,
        ShowFreeTab,
        CheckLimitedItem,
    }

    public enum kTAB
    {
        None = -1,
        Package,
        Cash,
        Free,
        Item,
        Coupon,
    }

    /// <summary>스크롤 뷰.</summary>
    [SerializeField] UIScrollView m_ScrollView;
    /// <summary>스크롤 뷰의 Grid.</summary>
    [SerializeField] UIGrid m_Grid;
    /// <summary>탭이 그려질 Root.</summary>
    [SerializeField] GameObject m_RootOfTab;
    /// <summary>탭 버튼의 너비.</summary>
    [SerializeField] float kTAB_CELL_WIDTH = 130.0f;
    /// <summary>쿠폰을 사용할 때 필요한 UI가 출력되고 있는 Root.</summary>
    [SerializeField] UIShopCoupon m_RootOfCoupon;
    /// <summary>구매한 아이템 복원 Root.</summary>
    [SerializeField] GameObject m_RootOfRestoreBtn;

    /// <summary>활성화된 탭 식별자.</summary>
    kTAB m_Tab = kTAB.None;
    /// <summary>존재하는 탭 List.</summary>
    List<UIShopTab> m_ListOfTab = new List<UIShopTab>();
    /// <summary>활성화된 슬롯들.</summary>
    List<UIShopSlot> m_List = new List<UIShopSlot>();

    //============================================================

    public override void DisposeObject()
    {// begin of DisposeObject

        // 슬롯 비활성화.
        DisposeSlot();
        // 탭 비활성화.
        DisposeTab();

        // 로비 오픈 상태라면.
        if (SingletonGameObject<GameManager>.Instance.IsActive<UILobby>() == true)
        {
            // The lobby package display may have changed after purchases made in the shop.
            SingletonGameObject<GameManager>.Instance.Notify<UILobby>(UILobby.kNOTIFY.RefreshPackage);
        }

    }// end of DisposeObject

    public override void Initialization()
    {//begin of Initialization

        base.Initialization();

        EscapeEvent = true;

        // 탭 생성.
        CreateTab();
        // 첫번째 탭이 선택된 상태에서 시작.
        UpdateTab(m_ListOfTab[0].GetTab());

        // The coupon panel and the restore button start hidden; UpdateTab only toggles the coupon
        // panel for the first tab.
        m_RootOfCoupon.Hide();
        m_RootOfRestoreBtn.SetActive(false);

    }//end of Initialization

    public override void OnEscapeEvent()
    {//begin of OnEscapeEvent

        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        SingletonGameObject<GameManager>.Instance.Pop<UIShop>();

    }//end of OnEscapeEvent

    public override void Notify(System.Enum _value)
    {//begin of Notify

        switch (_value.Parse<kNOTIFY>())
        {
            // 패키지 상품탭을 보여준다.
            case kNOTIFY.ShowPackageTab: UpdateTab(kTAB.Package); break;
            // 젬 상품탭을 보여준다.
            case kNOTIFY.ShowCashTab: UpdateTab(kTAB.Cash); break;
            // 프리 상품탭을 보여준다.
            case kNOTIFY.ShowFreeTab: UpdateTab(kTAB.Free); break;
            // 리미티드 아이템의 구매가 가능한지 체크한다.
            case kNOTIFY.CheckLimitedItem: CheckLimitedItem(); break;
        }

    }//end of Notify

    /// <summary>슬롯들을 비활성화 한다.</summary>
    void DisposeSlot()
    {//begin of DisposeSlot

        for (int i = 0, iCount = m_List.Count; i < iCount; ++i)
        { m_List[i].DisposeObject(); }
        m_List.Clear();

    }//end of DisposeSlot

    /// <summary>탭들을 비활성화 한다.</summary>
    void DisposeTab()
    {//begin of DisposeTab

        for (int i = 0, iCount = m_ListOfTab.Count; i < iCount; ++i)
        { m_ListOfTab[i].DisposeObject(); }
        m_ListOfTab.Clear();

    }//end of DisposeTab

    /// <summary>탭을 생성한다.</summary>
    void CreateTab()
    {//begin of CreateTab

        // 탭 VALUE를 가져온다.
        for (kTAB eIndex = kTAB.Package; eIndex <= kTAB.Coupon; ++eIndex)
        {
            // The Free tab is omitted in the review version, so tab order and count differ between
            // builds.
            if (SingletonObject<DataManager>.Instance.IsReviewVersion() && eIndex == kTAB.Free)
            { continue; }

            // 탭을 생성한 후에 탭안에 있는 UILabel에 값을 넣는다.
            UIShopTab eTab = SingletonGameObject<PoolManager>.Instance.Pop<UIShopTab>(m_RootOfTab.transform);
            eTab.UpdateUI(eIndex, UpdateTab);
            eTab.SetSelected(false);
            m_ListOfTab.Add(eTab);
        }

        // When the remote flag is on, the Free tab is moved to the front, which also makes it the
        // tab Initialization selects first.
        var bNotChurnValue = SingletonObject<RemoteConfigManager>.Instance.GetBooleanValue(kREMOTE_CONFIG.NotChurn);
        if (bNotChurnValue == true)
        {
            int iTargetIndex = m_ListOfTab.FindIndex(foundData => foundData.GetTab() == kTAB.Free);
            if (iTargetIndex >= 0)
            {
                UIShopTab target = m_ListOfTab[iTargetIndex];
                m_ListOfTab.RemoveAt(iTargetIndex);
                m_ListOfTab.Insert(0, target);
            }
        }

        // 생성된 탭의 위치를 잡아준다.
        float fStartX = SingletonObject<UtilManager>.Instance.GetFirstObjectPositionX(kTAB_CELL_WIDTH, m_ListOfTab.Count);
        for (int i = 0, iCount = m_ListOfTab.Count; i < iCount; ++i)
        {
            // Tabs are laid out left to right from a start X computed for the total count, e.g.
            // with width 130 each tab sits 130 to the right of the previous.
            float fX = fStartX + (i * kTAB_CELL_WIDTH);
            m_ListOfTab[i].CacheTransform.localPosition = new Vector3(fX, 0.0f);
        }

    }//end of CreateTab

    /// <summary>선택된 탭을 변경한다.</summary>
    void UpdateTab(kTAB _tab)
    {//begin of UpdateTab

        // 이전과 동일하다면.
        if (m_Tab == _tab) { return; }

        // 이전 것을 중지 시킨다.
        if (m_Tab != kTAB.None)
        { SelectedTab(m_Tab, false); }

		// 갱신 이전 슬롯들을 비활성시킨다.
		DisposeSlot();
		// 현재 탭을 변경한다.
		m_Tab = _tab;

        // The coupon tab has no product slots; it only shows the coupon input panel.
        if (m_Tab != kTAB.Coupon)
        {
            // 새로운 슬롯을 생성한다.
            UpdateProduct();

            m_RootOfCoupon.Hide();
        }
        else
        {
            m_RootOfCoupon.Show();
        }

        // 새로운 것을 결과 처리.
        SelectedTab(m_Tab, true);

    }//end of UpdateTab

    /// <summary>상품들을 갱신한다.</summary>
    void UpdateProduct()
    {//begin of UpdateProduct

        // 현재 서버 시간을 가져온다.
        long lCurrentUTCTime = SingletonObject<NetworkManager>.Instance.GetCurrentUTCTime();

        // 선택된 탭 정보를 만족하는 상품 데이터만 가져온다.
        List<BASED_PRODUCT_DATA> listData = SingletonObject<DataManager>.Instance.ProductData.FindAll(productData =>
                productData.TYPE == (int)m_Tab);

        // 리스트의 순서를 정렬한다.
        listData.Sort((_x, _y) =>
        {
            if (_x.SORT_ORDER > _y.SORT_ORDER)
            { return 1; }
            if (_x.SORT_ORDER < _y.SORT_ORDER)
            { return -1; }
            return 0;

        });

        // 조건을 만족하는 슬롯들만 출력되다록 처리됨.
        int iCount = listData.Count;
        for (int i = 0; i < iCount; ++i)
        {
            BASED_PRODUCT_DATA iData = listData[i];
            if (iData.ENABLE == (int)kENABLE.kFalse)
            { continue; }

            // Products outside their start and end time window are not shown at all, while
            // exhausted ones are shown as sold out.
            if (SingletonObject<UtilManager>.Instance.IsValidTime(iData.STDT, lCurrentUTCTime, iData.EDDT) == false)
            { continue; }

            bool bSoldOut = !SingletonObject<DataManager>.Instance.IsValidProduct(SingletonObject<DataManager>.Instance.GetCurrentPlatformPurchaseID(iData), iData.LIMITED_PURCHASE_QTY, iData.DAILY_LIMITED_PURCHASE_QTY);

            UIShopSlot eSlot = SingletonGameObject<PoolManager>.Instance.Pop<UIShopSlot>(m_Grid.transform);
            eSlot.UpdateUI(iData, bSoldOut);
            // The name is a two-digit sort order because the grid sorts children by name; this
            // assumes sort orders below 100 sort correctly as text.
            eSlot.name = iData.SORT_ORDER.ToString("00");

            m_List.Add(eSlot);
        }

        // sold out 된 상품이 뒤로 가도록 처리 한다.
        iCount = m_List.Count;
        for (int i = 0; i < iCount; ++i)
        {
            UIShopSlot eSlot = m_List[i];
            // Prefixing A_ or B_ puts sold-out slots after the available ones while keeping sort
            // order within each group.
            eSlot.name = eSlot.IsSoldOut() ? "B_" + eSlot.name : "A_" + eSlot.name;
        }

        // The scroll position is reset before repositioning so a new tab does not open mid-scroll.
        m_ScrollView.ResetPosition();
        m_Grid.Reposition();

    }//end of UpdateProduct

    /// <summary>리미티드 아이템이 구매 불가능해졌는지 체크한다.</summary>
    void CheckLimitedItem()
    {//begin of CheckLimitedItem

        // After a purchase, the whole list is rebuilt only when some limited product has just
        // become unavailable, then the loop stops because m_List was replaced.
        for (int i = 0, iCount = m_List.Count; i < iCount; ++i)
        {
            BASED_PRODUCT_DATA data = m_List[i].GetData();
            // 구매 제한이 없는 상품은 건너뛴다.
            if (data.LIMITED_PURCHASE_QTY == 0 && data.DAILY_LIMITED_PURCHASE_QTY == 0)
            { continue; }

            if (SingletonObject<DataManager>.Instance.IsValidProduct(SingletonObject<DataManager>.Instance.GetCurrentPlatformPurchaseID(data), data.LIMITED_PURCHASE_QTY, data.DAILY_LIMITED_PURCHASE_QTY))
            { continue; }

            // 갱신 이전 슬롯들을 비활성시킨다.
            DisposeSlot();

            // 새로운 슬롯을 생성한다.
            UpdateProduct();
            break;
        }

    }//end of CheckLimitedItem

    /// <summary>구매한 아이템 복원 버튼.</summary>
    public void OnBtnRestorePurchase()
    {//begin of OnBtnRestorePurchase

        SingletonGameObject<IAPManager>.Instance.RestoreTransaction(_productID =>
            {

                BASED_PRODUCT_DATA _data = SingletonObject<DataManager>.Instance.GetProductData(_productID);
                // Restored IDs with no matching product data are ignored.
                if (_data == null)
                { return; }

                string payload = "Restore_" + SingletonObject<DataManager>.Instance.Payload;
                long lCurrentUTCTime = SingletonObject<NetworkManager>.Instance.GetCurrentUTCTime();
                int productID = SingletonObject<DataManager>.Instance.GetCurrentPlatformPurchaseID(_data);
                SingletonObject<NetworkManager>.Instance.ReqPurchase(_data, payload, lCurrentUTCTime, true, () =>
                    {
                        // Only one completion popup is shown even if several restored products
                        // complete.
                        if (SingletonGameObject<GameManager>.Instance.IsActive<UIPopup>() == true)
                        { return; }

                        UIPopup eUIPopup = SingletonGameObject<GameManager>.Instance.GetObject<UIPopup>();
                        eUIPopup.UpdateUI(900019);
                        eUIPopup.UpdateCancelBtn(false, null, 0);
                        eUIPopup.UpdateConfirmBtn(true, null, 900001);
                        eUIPopup.Show();
                    });
            });

    }//end of OnBtnRestorePurchase

    /// <summary>탭의 선택 표시를 변경한다.</summary>
    void SelectedTab(kTAB _tab, bool _enable)
    {//begin of SelectedTab

        // Find returns null for a tab that was not created, such as Free in the review version, so
        // selecting it would throw.
        UIShopTab eUIShopTab = m_ListOfTab.Find(foundData => foundData.GetTab() == _tab);
        eUIShopTab.SetSelected(_enable);

    }//end of SelectedTab

}//end of class definition
