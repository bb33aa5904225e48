using System;
using Bratara;
using UnityEngine;

/// <summary>
/// Pooled tab button that reports its kTAB back through the callback given in UpdateUI.
/// </summary>
public sealed class UIShopTab : H5Object
{//begin of class definition

    /// <summary>선택되었는지 여부를 확인하는 표시.</summary>
    [SerializeField] UISprite m_SpriteOfSelected;
    /// <summary>자신이 어떤 탭을 나타내는 Label.</summary>
    [SerializeField] UILabel m_Label;
    /// <summary>버튼을 터치하는 시점 이벤트 등록.</summary>
    Action<UIShop.kTAB> m_Callback;

    /// <summary>자신이 표시하는 탭 식별자.</summary>
    UIShop.kTAB m_Tab;

    //============================================================

    public override void DisposeObject()
    {//begin of DisposeObject

        SingletonGameObject<PoolManager>.Instance.Push<UIShopTab>(CacheGameObject);

    }//end of DisposeObject

    /// <summary>인자값으로 명시된 정보로 UI를 갱신한다.</summary>
    public void UpdateUI(UIShop.kTAB _tab, Action<UIShop.kTAB> _callback)
    {//begin of UpdateUI

        m_Tab = _tab;
        m_Callback = _callback;

        int iTextValue = 0;
        // Any tab not listed keeps text ID 0.
        switch (_tab)
        {
            case UIShop.kTAB.Package: iTextValue = 912001; break;
            case UIShop.kTAB.Cash: iTextValue = 912002; break;
            case UIShop.kTAB.Free: iTextValue = 912003; break;
            case UIShop.kTAB.Item: iTextValue = 900062; break;
            case UIShop.kTAB.Coupon: iTextValue = 912005; break;
        }
        m_Label.text = SingletonGameObject<TextManager>.Instance.GetText(iTextValue);

        Show();

    }//end of UpdateUI

    /// <summary>자신이 선택되었다는 표시를 활성화/비활성화 한다.</summary>
    public void SetSelected(bool _selected)
    {//begin of SetSelected

        m_SpriteOfSelected.enabled = _selected;

    }//end of SetSelected

    /// <summary>자신이 나타내는 탭 정보를 반환한다.</summary>
    public UIShop.kTAB GetTab()
    {//begin of GetTab

        return m_Tab;

    }//end of GetTab

    /// <summary>버튼을 터치 할 경우 이벤트.</summary>
    public void OnBtn()
    {//begin of OnBtn

        // UpdateUI must have been called first, otherwise the callback is null.
        m_Callback.Invoke(m_Tab);

    }//end of OnBtn

}//end of class definition
