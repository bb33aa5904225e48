/*
 * Represents one style-type tab in the shop; it labels itself from the text table and, on press,
 * forwards its type to the callback, which UIStyleShop wires to UpdateTab.
 */
using System;
using Bratara;
using UnityEngine;

public sealed class UIStyleShopTab : H5Object
{
    #region SerializeField

    [SerializeField] private UIToggle m_Toggle;
    [SerializeField] private UILabel  m_LabelOfName;

    #endregion

    #region Variable

    private Action<kSTYLE_TYPE> m_Action;
    private kSTYLE_TYPE m_Tab;

    #endregion

    #region Callback

    public override void DisposeObject()
    {
        PoolManager.Instance.Push<UIStyleShopTab>(CacheGameObject);
    }

    #endregion

    public void UpdateUI(kSTYLE_TYPE _tab, Action<kSTYLE_TYPE> _callback, bool _startCheck)
    {
        m_Tab = _tab;
        m_Action = _callback;

        // The text id follows the type's numeric value, so value 2 reads text 801102.
        m_LabelOfName.text = TextManager.Instance.GetText(801100 + (int)_tab);

        Show();
    }

    public void ToggleTab()
    {
        m_Toggle.value = true;
    }

    public void OnBtn()
    {
        SoundManager.Instance.PlayEffect(kSOUND_EFFECT.Touch);

        m_Action(m_Tab);
    }
}
