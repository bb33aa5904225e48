/*
 * Runs the title screen. On start it hides the sign-in and start roots, pushes UIValidClient, and
 * plays the title music. When UIValidClient is popped it sends ValidClient back, which either
 * signs in with the stored login type or shows the sign-in buttons. A later GetAllComplete leads,
 * directly or through UINotice, to ExitNotice, which shows the start root. From then on a tap on
 * empty space, released while no other layer, popup or network progress is in the way, loads
 * in-game resources and replaces this layer with UIPrologue.
 */
using System;
using UnityEngine;

using Bratara;

public sealed class UITitle : H5Layer
{
    /// <summary>
    /// Holds the sign-in buttons. It is shown only by the ValidClient case when auto-login is off,
    /// or by SignInFail. While it is active, taps do not start the game.
    /// </summary>
    [SerializeField] private GameObject m_RootOfButtons = null;
    /// <summary>
    /// Shown only by ExitNotice. OnBtnStart returns early while it is hidden, so it gates whether a
    /// tap can start the game.
    /// </summary>
    [SerializeField] private GameObject m_RootOfStart = null;

    [SerializeField] private GameObject m_RootOfGoogle = null;
    [SerializeField] private GameObject m_RootOfFacebook = null;

    private Camera m_Camera = null;

    /// <summary>
    /// Values received through Notify. Other layers send ValidClient and ExitNotice, and
    /// GetAllComplete and SignInFail come from the sign-in flow.
    /// </summary>
    public enum kNOTIFY
    {
        GetAllComplete = 0,
        ExitNotice,
        ValidClient,
        SignInFail,
    }

    public UITitle() { }
    public override void DisposeObject() { }

    public override void Initialization()
    {
        base.Initialization();

        EscapeEvent = true;

        // Both roots begin hidden, so nothing can be pressed or tapped until the client check and
        // sign-in flow turn one of them on.
        m_RootOfButtons.SetActive(false);
        m_RootOfStart.SetActive(false);

        m_Camera = SingletonObject<UtilManager>.Instance.FindObject<Camera>(kTAG.MainCamera.ToString());

        // While UIValidClient is still registered, Update ignores every tap. Its disposal is what
        // notifies this layer with ValidClient.
        SingletonGameObject<GameManager>.Instance.Push<UIValidClient>(Constants.kPREFAB_UI_VALID_CLIENT, null);

        SingletonGameObject<SoundManager>.Instance.PlayBGM(kSOUND_BGM.Title);

        // Only the Google sign-in button is offered; the Facebook root is always switched off
        // here.
        m_RootOfFacebook.SetActive(false);
        m_RootOfGoogle.SetActive(true);
    }

    public override void OnEscapeEvent()
    {
        UIPopup _popup = SingletonGameObject<GameManager>.Instance.GetObject<UIPopup>();
        _popup.UpdateUI(900000);
        // Cancel gets a null callback, so it only closes the popup. Confirm ends the application.
        _popup.UpdateCancelBtn(true, null, Constants.kTEXT_CANCEL);
        _popup.UpdateConfirmBtn(true, () => SingletonObject<UtilManager>.Instance.KillApp(), Constants.kTEXT_CONFIRM);
        _popup.Show();
    }

    public override void Notify(Enum _value)
    {
        kNOTIFY _state = _value.Parse<kNOTIFY>();
        switch (_state)
        {
            case kNOTIFY.GetAllComplete:
                // The buttons are hidden once everything is loaded, so a finished sign-in cannot
                // be started again.
                m_RootOfButtons.SetActive(false);
                if (SingletonObject<DataManager>.Instance.IsReviewVersion())
                {
                    // When IsReviewVersion is true, UINotice is skipped and the start root is
                    // shown at once by calling Notify with ExitNotice.
                    Notify(kNOTIFY.ExitNotice);
                }
                else
                {
                    SingletonGameObject<GameManager>.Instance.Push<UINotice>(Constants.kPREFAB_UI_NOTICE, null);
                }
                break;

            // 검수 요청 알림 창이 닫히면 Start 뜸
            case kNOTIFY.ExitNotice:
                m_RootOfStart.SetActive(true);
                break;

            // UIValidClient 에서 Pop 되었을 때 자동로그인 체크
            case kNOTIFY.ValidClient:
                CheckAutoLogin();
                break;

            // 로그인 실패했을 경우엔...
            case kNOTIFY.SignInFail:
            // 무조건 로그인 버튼들이 출력
                m_RootOfButtons.SetActive(true);
                break;
        }
    }

    private void Update()
    {
        // Only the frame on which the primary mouse button or touch is released goes on to the
        // checks below.
        if (!Input.GetMouseButtonUp(0))
        {
            return;
        }
        
        // 해당 UI 가 Top 이 아니라면 동작 금지
        if (!SingletonGameObject<GameManager>.Instance.IsTop<UITitle>())
        {
            return;
        }

        // 네트워크 중이면 터치 생성 하지 않는다.
        if (SingletonGameObject<GameManager>.Instance.IsActive<UINetworkProgress>())
        {
            return;
        }

        // UIValidClient Pop 전까지 터치 생성 금지
        if (SingletonGameObject<GameManager>.Instance.HasKey<UIValidClient>())
        {
            return;
        }

        // 공용 팝업이 열려있을 경우 동작 금지
        if (SingletonGameObject<GameManager>.Instance.IsActive<UIPopup>())
        {
            return;
        }

        // 로그인 버튼이 보여있을 경우 어떤 버튼으로 어떻게 로그인할지 결정하지 않았으므로 터치 동작 금지
        if (m_RootOfButtons.activeSelf)
        {
            return;
        }

        // 카메라로 부터 터치 레이어의 오브젝트를 찾는다.
        GameObject _obj = SingletonObject<UtilManager>.Instance.GetTouchObject(m_Camera);
        if (_obj != null)
        {
            return;
        }

        OnBtnStart(); 
    }

    private void OnBtnStart()
    {
        // 해당 오브젝트가 출력되지 않았을 경우 동작 금지
        if (m_RootOfStart.activeSelf == false)
        {
            return;
        }
        
        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);

        // The in-game resources start loading before this layer is popped and the prologue is
        // pushed.
        Initialization _bootStrap = SingletonObject<UtilManager>.Instance.FindObject<Initialization>(kTAG.Initialization.ToString());
        _bootStrap.LoadInGameResources();

        // The title is popped first, so UIPrologue is pushed onto the stack without UITitle
        // beneath it.
        SingletonGameObject<GameManager>.Instance.Pop<UITitle>();
        SingletonGameObject<GameManager>.Instance.Push<UIPrologue>(Constants.kPREFAB_UI_PROLOGUE, null);
    }

    public void OnBtnSignInGoogle()
    {
        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        SingletonObject<NetworkManager>.Instance.ReqSignIn(kLOGIN_TYPE.Google);
    }

    public void OnBtnSignInFacebook()
    {
        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        SingletonObject<NetworkManager>.Instance.ReqSignIn(kLOGIN_TYPE.Facebook);
    }

    public void OnBtnSignInTwitter()
    {
        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        SingletonObject<NetworkManager>.Instance.ReqSignIn(kLOGIN_TYPE.Twitter);
    }

    public void OnBtnSignInGuest()
    {
        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);

        // Guest sign-in asks for confirmation first. The request is sent only from the confirm
        // callback, while Cancel just closes the popup.
        UIPopup _popup = SingletonGameObject<GameManager>.Instance.GetObject<UIPopup>();
        _popup.UpdateUI(900053);
        _popup.UpdateCancelBtn(true, null, Constants.kTEXT_CANCEL);
        _popup.UpdateConfirmBtn(true, () =>
        {
            SingletonObject<NetworkManager>.Instance.ReqSignIn(kLOGIN_TYPE.Guest);
        }, Constants.kTEXT_CONFIRM);

        _popup.Show();
    }

    // 로컬 데이터에 자동로그인 했던 기록을 불러와 처리
    private void CheckAutoLogin()
    {
        CONFIG_DATA _local = SingletonObject<DataManager>.Instance.GetConfigData();
        // With AUTO_LOGIN set, the stored LOGIN_TYPE string is parsed to kLOGIN_TYPE and sent
        // straight away, and the buttons stay hidden. Otherwise the user must choose a button.
        if (_local.AUTO_LOGIN)
        {
            SingletonObject<NetworkManager>.Instance.ReqSignIn(_local.LOGIN_TYPE.Parse<kLOGIN_TYPE>());
        }
        else
        {
            m_RootOfButtons.SetActive(true);
        }
    }
}
