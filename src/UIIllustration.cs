/*
 * Illustration layer used in two modes. UpdateUI, for episodes, fades a new image in over
 * kFADE_IN_TIME at the episode panel depth. UpdateAlbumUI shows the image at once at the diary
 * depth, with share controls. In both modes ScriptManager receives EndAnimationEffect once the
 * image is fully opaque: when Update finishes the fade, when an EndEffect notification cuts it
 * short, or immediately when no fade runs. Sharing loads the image from a bundle, posts it through
 * TwitterManager and requests the share reward if it has not been given yet.
 */
using UnityEngine;

using System;

using Bratara;

public sealed class UIIllustration : H5Layer 
{
  [SerializeField]
  private UITexture m_Texture;
  [SerializeField]
  private GameObject m_RootOfShared;
  [SerializeField]
  private GameObject m_RootOfSharedBonus;
  [SerializeField]
  private BoxCollider m_BoxColliderOfTexture;
  [SerializeField]
  private UIButton m_ButtonOfTexture;
  [SerializeField]
  private UILabel m_LabelOfReward;

  // Depth
  [SerializeField]
  private int kEPISODE_DEPTH = 5;
  [SerializeField]
  private int kDIARY_DEPTH = 20;

  // Fade Controll
  [SerializeField]
  private float kFADE_IN_TIME = 1.0f;
  private bool m_bFadeEffect;
  private float m_fFadeTime;
  /// <summary>
  /// This is the last image that was faded in. Showing the same id again skips the fade. Hide
  /// resets it to 0, and album mode never sets it.
  /// </summary>
  private int m_nPrevIllustration;
  private int m_nIllustration;

  // Notify
  public enum kNOTIFY 
  { 
    EndEffect,
  }

  public override void DisposeObject()
  {
  }

  public override void Initialization()
  {
    base.Initialization();

    // Episode mode keeps TopCheckable off, and album mode turns it on.
    TopCheckable = false;
    Hide();
  }

  public override void Hide()
  {
    // Clearing the previous id here means the same illustration fades in again after the layer has
    // been hidden.
    m_Texture.mainTexture = null;
    m_nPrevIllustration   = 0;

    base.Hide();
  }

  public override void Notify(Enum _value)
  {
    switch(ExtensionManager.Parse<kNOTIFY>(_value))
    {
      case kNOTIFY.EndEffect:
      {
        // Cutting the fade short snaps the image to full alpha and sends the same notification as
        // a fade that runs to its end.
        m_Texture.alpha = 1.0f;
        m_bFadeEffect   = false;
        SingletonGameObject<ScriptManager>.Instance.Notify(ScriptManager.kNOTIFY.EndAnimationEffect);
      }
      break;
    }
  }

  private void Update()
  {
    if (m_bFadeEffect == false)
      return;

    m_fFadeTime -= Time.deltaTime;
    // Alpha rises as the remaining time falls. With a fade time of 1.0 and 0.25 seconds left,
    // alpha is 0.75.
    m_Texture.alpha = 1.0f - (m_fFadeTime / kFADE_IN_TIME);

    if (m_fFadeTime <= 0.0f)
    {
      m_bFadeEffect = false;
      SingletonGameObject<ScriptManager>.Instance.Notify(ScriptManager.kNOTIFY.EndAnimationEffect);
    }
  }

  public void UpdateUI(int _illustration)
  {
    // Texture
    m_nIllustration = _illustration;
    SingletonObject<SpriteManager>.Instance.SetIllustration(m_Texture, m_nIllustration);

    // Fade
    if (m_nPrevIllustration != m_nIllustration)
    {
      m_Texture.alpha = 0.0f;
      m_bFadeEffect   = true;
      m_fFadeTime     = kFADE_IN_TIME;
      m_nPrevIllustration = m_nIllustration;
    }
    else
    {
      m_bFadeEffect     = false;
      m_Texture.alpha   = 1.0f;
      SingletonGameObject<ScriptManager>.Instance.Notify(ScriptManager.kNOTIFY.EndAnimationEffect);
    }

    // Set Episode
    m_Texture.enabled = true;
    m_RootOfShared.SetActive(false);
    m_RootOfSharedBonus.SetActive(false);
    // Episode mode disables the texture's collider and button, so taps on the image do nothing.
    m_BoxColliderOfTexture.enabled  = false;
    m_ButtonOfTexture.enabled       = false;
    GetPanel().depth = kEPISODE_DEPTH;
    TopCheckable = false;
    Show();
  }

  public void UpdateAlbumUI(int _illustration)
  {
    // Texture
    m_nIllustration = _illustration;
    SingletonObject<SpriteManager>.Instance.SetIllustration(m_Texture, m_nIllustration);
    
    // Set Album
    m_bFadeEffect   = false;
    m_Texture.alpha = 1.0f;
    SingletonGameObject<ScriptManager>.Instance.Notify(ScriptManager.kNOTIFY.EndAnimationEffect);
    // The reward label shows an IValue from DataManager.
    m_LabelOfReward.text  = SingletonObject<DataManager>.Instance.GetIValue(Constants.kIVALUE_SHARED_ILLUSTRATION).ToString();
    m_RootOfShared.SetActive(true);
    // The bonus marker shows only while this illustration has not been shared yet.
    m_RootOfSharedBonus.SetActive(!SingletonObject<DataManager>.Instance.HasSharedIllu(_illustration));
    m_BoxColliderOfTexture.enabled  = true;
    m_ButtonOfTexture.enabled       = true;
    GetPanel().depth = kDIARY_DEPTH;
    TopCheckable = true;
    Show();
  }

  public void OnBtnSharedIllu()
  {
    SingletonGameObject<GameManager>.Instance.Show<UINetworkProgress>();

    // The bundle path is built from the illustration id, for example 12 becomes
    // Textures/Illustration/12.png.
    string _path = string.Format("Textures/Illustration/{0}.png", m_nIllustration);
    Texture _img = SingletonGameObject<ResourceManager>.Instance.LoadBundleResource<Texture>(kBUNDLE.Illustration, _path);
    // The as-cast passes null to Tweet when the loaded texture is not a Texture2D.
    SingletonObject<TwitterManager>.Instance.Tweet(m_nIllustration, (_img as Texture2D), delegate(bool _success)
    {
      // On failure the progress layer is hidden and a toast is shown.
      if (_success == false)
      {
        SingletonGameObject<GameManager>.Instance.Hide<UINetworkProgress>();
        UIToast _toast = SingletonGameObject<PoolManager>.Instance.Pop<UIToast>();
        _toast.Show(900013);
        return;
      }

      // An illustration already shared earns no second reward request. Only the progress layer is
      // hidden.
      if (SingletonObject<DataManager>.Instance.HasSharedIllu(m_nIllustration) == true)
        SingletonGameObject<GameManager>.Instance.Hide<UINetworkProgress>();
      else
      {
        SingletonObject<NetworkManager>.Instance.ReqSharedIllustration(m_nIllustration, delegate()
        {
          // Once the reward request answers, the bonus marker is hidden and the progress layer
          // closes.
          m_RootOfSharedBonus.SetActive(false);
          SingletonGameObject<GameManager>.Instance.Hide<UINetworkProgress>();
        });
      }
    });
  }
}
