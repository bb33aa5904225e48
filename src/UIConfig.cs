/*
 * Settings layer. Initialization copies the stored CONFIG_DATA into sliders, toggles and the
 * sign-out root. Each handler then writes its change into the object GetConfigData returns and
 * applies it right away through SoundManager or UtilManager. The push flag is the exception: it is
 * only stored, and it reaches FirebaseManager when the layer is disposed. Dispose also saves the
 * config data. The mail, FAQ, sign-out, debug-date and drop buttons each run their own action.
 * Sign-out and drop end by clearing auto-login, signing out and restarting through the tagged
 * Initialization object.
 */
using UnityEngine;


using Bratara;

public sealed class UIConfig : H5Layer 
{
  [SerializeField]
  private UIToggle m_ToggleVibrate;
  [SerializeField]
  private UIToggle m_TogglePush;
  [SerializeField]
  private GameObject m_RootOfSignOutButton;
  [SerializeField]
  private UISlider m_SliderOfBgmVolume;
  [SerializeField]
  private UISlider m_SliderOfEffectVolume;
  [SerializeField]
  private GameObject m_RootOfDebug;
  [SerializeField]
  private UIInput m_InputOfDay;

  /// <summary>
  /// Saving happens only here. Changes made through the handlers stay in the object from
  /// GetConfigData until the layer is disposed.
  /// </summary>
  public override void DisposeObject()
  {
    CONFIG_DATA config_data = SingletonObject<DataManager>.Instance.GetConfigData();
    SingletonObject<PreferenceManager>.Instance.Save(config_data, EncryptManager.kTYPE.None);
    // The PUSH value set by OnTogglePush is applied only at this point.
    SingletonGameObject<FirebaseManager>.Instance.SetPushable(config_data.PUSH);
  }

  public override void Initialization()
  {
    base.Initialization();

    EscapeEvent = true;

    CONFIG_DATA config_data = SingletonObject<DataManager>.Instance.GetConfigData();
    m_SliderOfBgmVolume.value     = config_data.BGM_VOLUME;
    m_SliderOfEffectVolume.value  = config_data.EFFECT_VOLUME;
    m_ToggleVibrate.value         = config_data.VIBRATE;
    m_TogglePush.value            = config_data.PUSH;
    // The sign-out button is shown only while AUTO_LOGIN is set.
    m_RootOfSignOutButton.SetActive(config_data.AUTO_LOGIN);
    // The debug root always starts hidden.
    m_RootOfDebug.SetActive(false);
  }

  public override void OnEscapeEvent()
  {
    SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
    SingletonGameObject<GameManager>.Instance.Pop<UIConfig>();
  }

  public void OnSliderBGM(float _per)
  {
    CONFIG_DATA config_data = SingletonObject<DataManager>.Instance.GetConfigData();
    // When the slider reports the value already stored, no volume call is made.
    if (_per == config_data.BGM_VOLUME)
      return;
    
    config_data.BGM_VOLUME = _per;
    SingletonGameObject<SoundManager>.Instance.SetBGMVolume(_per);
  }

  public void OnSliderEffect(float _per)
  {
    CONFIG_DATA config_data = SingletonObject<DataManager>.Instance.GetConfigData();
    if (_per == config_data.EFFECT_VOLUME)
      return;
    
    config_data.EFFECT_VOLUME = _per;
    SingletonGameObject<SoundManager>.Instance.SetEffectVolume(_per);
  }

  public void OnToggleVibrate(bool _on)
  {
    // The touch sound plays even when the toggle value turns out to be unchanged, because it comes
    // before the equality check.
    SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);

    CONFIG_DATA config_data = SingletonObject<DataManager>.Instance.GetConfigData();
    if (config_data.VIBRATE == _on)
      return;

    config_data.VIBRATE = _on;
    SingletonObject<UtilManager>.Instance.SetActiveVibrate(config_data.VIBRATE);
  }

  public void OnTogglePush(bool _on)
  {
    SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);

    CONFIG_DATA config_data = SingletonObject<DataManager>.Instance.GetConfigData();
    if (config_data.PUSH == _on)
      return;

    // Push is stored only here. DisposeObject passes it to FirebaseManager.SetPushable.
    config_data.PUSH = _on;
  }

  public void OnBtnMail()
  {
    SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);

    string _title = SingletonGameObject<TextManager>.Instance.GetText(900006);
    string _body  = SingletonGameObject<TextManager>.Instance.GetText(900004);
    string _body2 = SingletonGameObject<TextManager>.Instance.GetText(900005);

    CONFIG_DATA config_data = SingletonObject<DataManager>.Instance.GetConfigData();
    // LOGIN_TYPE is stored as an int, so it is parsed to kLOGIN_TYPE to give its enum name for the
    // mail.
    string _loginType = ExtensionManager.Parse<kLOGIN_TYPE>(config_data.LOGIN_TYPE).ToString();
    // SendToMail receives the three texts, the UUID from FirebaseManager, the login type name and
    // the bundle version.
    SingletonObject<UtilManager>.Instance.SendToMail(_title, _body, _body2, SingletonGameObject<FirebaseManager>.Instance.GetUUID(), _loginType, config_data.BUNDLE_VERSION);
  }

  public void OnBtnFAQ()
  {
    SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);

    Application.OpenURL("http://support.example/FAQ");
  }

  public void OnBtnSignOut()
  {
    SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);

    // A Google login asks for confirmation through a popup first. Every other login type signs out
    // at once.
    if (SingletonObject<DataManager>.Instance.GetConfigData().LOGIN_TYPE == (int)kLOGIN_TYPE.Google)
    {
      UIPopup _popup = SingletonGameObject<GameManager>.Instance.GetObject<UIPopup>();
      _popup.UpdateUI(900054);
      _popup.UpdateCancelBtn(true, null, Constants.kTEXT_CANCEL);
      _popup.UpdateConfirmBtn(true, delegate()
      {
        // The confirm delegate clears auto-login, signs out of FirebaseManager, then finds the
        // Initialization object by its tag and restarts the game.
        SingletonObject<DataManager>.Instance.SetAutoLogin(false, kLOGIN_TYPE.None);
        SingletonGameObject<FirebaseManager>.Instance.SignOut();
        Initialization _initialization = SingletonObject<UtilManager>.Instance.FindObject<Initialization>(kTAG.Initialization.ToString());
        _initialization.RestartGame();
      }, Constants.kTEXT_CONFIRM);
      _popup.Show();
    }
    else
    {
      // These are the same three steps as the confirm delegate above, run without a popup.
      SingletonObject<DataManager>.Instance.SetAutoLogin(false, kLOGIN_TYPE.None);
      SingletonGameObject<FirebaseManager>.Instance.SignOut();

      Initialization _initialization = SingletonObject<UtilManager>.Instance.FindObject<Initialization>(kTAG.Initialization.ToString());
      _initialization.RestartGame();
    }
  }

  public void OnSliderClickSound()
  {
    SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
  }

  public void OnDebugChangeDate()
  {
    if (string.IsNullOrEmpty(m_InputOfDay.value))
      return;

    // Empty input is skipped above, but non-numeric text makes int.Parse throw a FormatException,
    // so no request is sent. The number is passed as a day offset.
    int _plusDay = int.Parse(m_InputOfDay.value);
    SingletonObject<NetworkManager>.Instance.ReqDebugChangeDate(_plusDay);
  }

  public void OnBtnDrop()
  {
    // The delegate given to the packet runs the same clear, sign-out and restart sequence as
    // OnBtnSignOut.
    FBSetDBPacket _packet = new FBSetDBPacket(null, delegate()
    {
      SingletonObject<DataManager>.Instance.SetAutoLogin(false, kLOGIN_TYPE.None);
      SingletonGameObject<FirebaseManager>.Instance.SignOut();

      Initialization _initialization = SingletonObject<UtilManager>.Instance.FindObject<Initialization>(kTAG.Initialization.ToString());
      _initialization.RestartGame();
    });
    // The path is built from the users root followed by this user's UUID segment. An empty string
    // is then set as the value at that node.
    _packet.AddPath(Constants.kROOT_USERS);
    _packet.AddPathForUUID();
    _packet.SetValue(string.Empty);
    SingletonGameObject<FirebaseManager>.Instance.AddPacket(_packet);
  }
}
