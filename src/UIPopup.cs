/*
 * Message popup built on the shared popup base, with an optional ruby-price button whose press
 * runs the confirm action.
 */
using Bratara;
using UnityEngine;

public sealed class UIPopup : UIBasedPopup
{
    [SerializeField] private GameObject m_RootOfRubyButton = default;
    [SerializeField] private UILabel m_LabelOfPrice = default;
    
    private bool m_bEscapeEvent = default;

    public override void Initialization()
    {
        base.Initialization();

        EscapeEvent = true;
        Hide();
    }

    /// <summary>
    /// Escape confirms when no cancel button shows. Otherwise, with the escape flag set, it plays
    /// the cancel sound and hides without running the cancel action; without the flag it acts as
    /// the cancel button.
    /// </summary>
    public override void OnEscapeEvent()
    {
        if (m_RootOfButtonCancel.activeSelf == false)
        {
            OnBtnConfirm();
        }
        else if (m_bEscapeEvent)
        {
            SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Cancel);
            Hide();
        }
        else
        {
            OnBtnCancel();
        }
    }

    public override void Show()
    {
        SortButton();

        base.Show();
    }

    public void UpdateUI(int _titleTextCode)
    {
        // Resets the escape flag, so SetEscapeEvent must come after this overload; the string
        // overload keeps the flag as it is.
        m_bEscapeEvent = false;
        var titleText = SingletonGameObject<TextManager>.Instance.GetText(_titleTextCode);

        UpdateUI(titleText);
    }

    public void UpdateUI(string _text)
    {
        // Hides both buttons and the ruby button; callers enable the ones they need afterwards.
        UpdateConfirmBtn(false, null, 0);
        UpdateCancelBtn(false, null, 0);
        m_RootOfRubyButton.SetActive(false);

        m_LabelTitle.text = _text;
    }

    public void UpdateRubyBtn(int _price, System.Action _callback)
    {
        m_ActionOfConfirm = _callback;
        m_LabelOfPrice.text = _price.ToString();
        m_RootOfRubyButton.SetActive(true);
    }

    public void SetEscapeEvent(bool _active)
    {
        m_bEscapeEvent = _active;
    }
    
    public void SortRubyButton()
    {
        m_RootOfButtonConfirm.transform.localPosition = m_vPosOfConfirmBtn;
        m_RootOfButtonCancel.transform.localPosition = m_vPosOfCancelBtn;
    }
}
