/*
 * Base for popups with a confirm and a cancel button: derived classes set each button's
 * visibility, text code and callback through UpdateConfirmBtn and UpdateCancelBtn, SortButton then
 * lays the buttons out from their active state, and the button handlers play a sound, hide the
 * popup and run the stored callback. DisposeObject drops both callbacks.
 */
using Bratara;
using System;
using UnityEngine;

public abstract class UIBasedPopup : H5Layer
{
    [SerializeField]
    protected Vector2 m_vPosOfConfirmBtn;
    [SerializeField]
    protected Vector2 m_vPosOfCancelBtn;

    [SerializeField]
    protected GameObject m_RootOfButtonConfirm;
    [SerializeField]
    protected GameObject m_RootOfButtonCancel;

    [SerializeField]
    protected UILabel m_LabelTitle;
    [SerializeField]
    protected UILabel m_LabelConfirm;
    [SerializeField]
    protected UILabel m_LabelCancel;

    protected Action m_ActionOfConfirm;
    protected Action m_ActionOfCancel;

    #region Initialize
    public override void DisposeObject()
    {
        m_ActionOfConfirm = null;
        m_ActionOfCancel = null;
    }
    #endregion Initialize

    /// <summary>
    /// The callback is stored even when the button is hidden; the label is looked up in TextManager
    /// only when the button is shown, so a hidden button keeps its old text.
    /// </summary>
    public virtual void UpdateConfirmBtn( bool _active, Action _callback = null, int _textCode = 0 )
    {
        m_ActionOfConfirm = _callback;

        if (false == _active)
        {
            m_RootOfButtonConfirm.SetActive( _active );

            return;
        }

        m_LabelConfirm.text = SingletonGameObject<TextManager>.Instance.GetText( _textCode );

        m_RootOfButtonConfirm.SetActive( _active );
    }

    public virtual void UpdateCancelBtn( bool _active, Action _callback = null, int _textCode = 0 )
    {
        m_ActionOfCancel = _callback;

        if (false == _active)
        {
            m_RootOfButtonCancel.SetActive( _active );

            return;
        }

        m_LabelCancel.text = SingletonGameObject<TextManager>.Instance.GetText( _textCode );

        m_RootOfButtonCancel.SetActive( _active );

    }

    /// <summary>
    /// Reads activeSelf, so it must run after the Update calls that show or hide the buttons; with
    /// neither button active, nothing moves.
    /// </summary>
    protected void SortButton()
    {
        if (true == m_RootOfButtonConfirm.activeSelf && true == m_RootOfButtonCancel.activeSelf)
        {
            m_RootOfButtonConfirm.transform.localPosition = m_vPosOfConfirmBtn;
            m_RootOfButtonCancel.transform.localPosition = m_vPosOfCancelBtn;
        }
        else if (m_RootOfButtonConfirm.activeSelf != m_RootOfButtonCancel.activeSelf)
        {
            GameObject singleButton = (true == m_RootOfButtonConfirm.activeSelf) ? m_RootOfButtonConfirm : m_RootOfButtonCancel;

            // When the two slots differ in x, the lone button goes to their x midpoint at
            // confirm's y: confirm 200 and cancel -100 give 50, while 150 and -150 give 0.
            if (m_vPosOfConfirmBtn.x != m_vPosOfCancelBtn.x)
            {
                if (Mathf.Abs(m_vPosOfConfirmBtn.x) != Mathf.Abs(m_vPosOfCancelBtn.x))
                {
                    float _conf = m_vPosOfConfirmBtn.x * 0.5f;
                    float _cancel = m_vPosOfCancelBtn.x * 0.5f;

                    singleButton.transform.localPosition = new Vector3( _conf + _cancel, m_vPosOfConfirmBtn.y );
                }
                else
                {
                    singleButton.transform.localPosition = new Vector3( 0.0f, m_vPosOfConfirmBtn.y );
                }
            }
            else if (m_vPosOfConfirmBtn.y != m_vPosOfCancelBtn.y)
            {
                // Otherwise, if only y differs, the same midpoint rule applies vertically at
                // confirm's x; identical slots leave the button where it is.
                if (Mathf.Abs( m_vPosOfConfirmBtn.y ) != Mathf.Abs( m_vPosOfCancelBtn.y ))
                {
                    float _conf = m_vPosOfConfirmBtn.y * 0.5f;
                    float _cancel = m_vPosOfCancelBtn.y * 0.5f;

                    singleButton.transform.localPosition = new Vector3( m_vPosOfConfirmBtn.x, _conf + _cancel );
                }
                else
                {
                    singleButton.transform.localPosition = new Vector3( m_vPosOfConfirmBtn.x, 0.0f );
                }
            }
        }
    }

    #region Event
    public virtual void OnBtnConfirm()
    {
        SingletonGameObject<SoundManager>.Instance.PlayEffect( kSOUND_EFFECT.Confirm );

        // Hide runs before the callback, and a null callback only hides the popup.
        Hide();

        m_ActionOfConfirm?.Invoke();
    }

    public virtual void OnBtnCancel()
    {
        SingletonGameObject<SoundManager>.Instance.PlayEffect( kSOUND_EFFECT.Cancel );

        Hide();

        m_ActionOfCancel?.Invoke();
    }
    #endregion Event
}
