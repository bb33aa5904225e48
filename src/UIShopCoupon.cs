using Bratara;
using UnityEngine;

/// <summary>
/// Coupon entry panel shown only while the Coupon tab is active.
/// </summary>
public sealed class UIShopCoupon : H5Object
{//begin of class definition

    /// <summary>입력된 문자를 확인하는 Label.</summary>
    [SerializeField] UILabel m_LabelOfCode;

    //============================================================

    public override void DisposeObject()
    {
    }

    public override void Show()
    {
        base.Show();

        m_LabelOfCode.text = string.Empty;
    }

    public override void Hide()
    {
        base.Hide();

        // Hiding clears cached coupon data so a later visit starts fresh.
        SingletonObject<DataManager>.Instance.ClearCouponData();
    }

    /// <summary>입력된 쿠폰을 확인한다.</summary>
    public void OnBtnSummit()
    {//begin of OnBtnSummit

        string sCode = m_LabelOfCode.text.Trim();
        // The code must be non-empty after trimming, exactly kCOUPON_LENGTH long and only
        // English letters and digits.
        if (string.IsNullOrEmpty(sCode) || sCode.Length != Constants.kCOUPON_LENGTH || !sCode.IsEnglishAndNumber())
        {
            SingletonGameObject<PoolManager>.Instance.Pop<UIToast>().Show(900023);
            return;
        }

        // Codes already used locally are rejected before any network request.
        if (SingletonObject<DataManager>.Instance.HasUsedCoupon(sCode, null))
        {
            SingletonGameObject<PoolManager>.Instance.Pop<UIToast>().Show(900025);
            return;
        }

        SingletonObject<NetworkManager>.Instance.ReqGetCouponData(sCode);

    }//end of OnBtnSummit

}//end of class definition
