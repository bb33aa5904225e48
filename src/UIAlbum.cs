/*
 * Album screen with three tabs, profile, illustration and artifact, each a child layer that is
 * initialized when chosen and disposed when left; m_Type holds the open tab. Children and slots
 * call back through Notify with kNOTIFY values. These switch between the default and profile tab
 * bars, reset or show the profile, and show, hide or refresh the package button. Escape closes the
 * album only when the open tab's IsPop returns true. Closing disposes every child and tells the
 * lobby to show its UI.
 */
using System;
using UnityEngine;

using Bratara;

public sealed class UIAlbum : H5Layer
{
    public enum kNOTIFY
    {
        ShowProfileTab      = 0,
        HideProfile         = 1,
        InitProfileTab,
        ShowProfile,
        ShowPackageBtn,
        HidePackageBtn,
        RefreshPackageBtn,
    }

    public enum kTYPE
    {
        None                = 0,
        Profile             = 1,
        Illustration,
        Artifact,
    }

    [SerializeField]
    private GameObject m_RootOfDefaultTabs;

    [SerializeField]
    private GameObject m_RootOfProfileTabs;

    [SerializeField]
    private UIAlbumProfile m_AlbumProfile;

    [SerializeField]
    private UIAlbumIllustration m_AlbumIllustration;

    [SerializeField]
    private UIAlbumArtifact m_AlbumArtifact;

    [SerializeField]
    private UIToggle m_ToggleProfile;

    [SerializeField]
    private GameObject m_RootOfPackage;

    [SerializeField]
    private UISprite m_SpriteOfPackageFace;

    /// <summary>
    /// The open tab; None (0) until the first toggle, so the first OnToggleTab has nothing to
    /// dispose.
    /// </summary>
    private kTYPE m_Type;

    /// <summary>
    /// Disposes all three children whichever tab is open, then hides and tells the lobby to show
    /// its UI.
    /// </summary>
    public override void DisposeObject()
    {
        m_AlbumProfile.DisposeObject();
        m_AlbumIllustration.DisposeObject();
        m_AlbumArtifact.DisposeObject();

        Hide();
        SingletonGameObject<GameManager>.Instance.Notify<UILobby>(UILobby.kNOTIFY.ShowUI);
    }

    /// <summary>
    /// All three child objects are deactivated before OnToggleProfile opens the profile tab.
    /// </summary>
    public override void Initialization()
    {
        base.Initialization();

        m_RootOfDefaultTabs.SetActive(true);
        m_RootOfProfileTabs.SetActive(false);

        EscapeEvent = true;

        m_AlbumIllustration.CacheGameObject.SetActive(false);
        m_AlbumProfile.CacheGameObject.SetActive(false);
        m_AlbumArtifact.CacheGameObject.SetActive(false);

        OnToggleProfile();
    }

    /// <summary>
    /// If the open tab's IsPop returns false, escape does nothing here. With m_Type None, the album
    /// closes at once.
    /// </summary>
    public override void OnEscapeEvent()
    {
        switch(m_Type)
        {
        case kTYPE.Profile      :
            if (false == m_AlbumProfile.IsPop())
            {
                return;
            }
            break;
        case kTYPE.Illustration :
            if (false == m_AlbumIllustration.IsPop())
            {
                return;
            }
            break;
        case kTYPE.Artifact     :
            if (false == m_AlbumArtifact.IsPop())
            {
                return;
            }
            break;
        }

        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        SingletonGameObject<GameManager>.Instance.Pop<UIAlbum>();
    }

    public override void Notify(Enum _value)
    {
        switch(_value.Parse<kNOTIFY>())
        {
        case kNOTIFY.ShowProfileTab     :
            m_RootOfDefaultTabs.SetActive(false);
            m_RootOfProfileTabs.SetActive(true);
            break;
        // Reinitializes the profile child, disposes the illustration child and restores the
        // default tab bar. m_Type is set to Profile without disposing the artifact child.
        case kNOTIFY.HideProfile        :
            m_Type = kTYPE.Profile;
            m_AlbumProfile.DisposeObject();
            m_AlbumProfile.Initialization();

            m_AlbumIllustration.DisposeObject();

            m_RootOfDefaultTabs.SetActive(true);
            m_RootOfProfileTabs.SetActive(false);
            break;
        case kNOTIFY.InitProfileTab     :
            m_ToggleProfile.Set(true, true);
            break;
        // Shows the profile child and disposes the illustration child, but leaves the tab bars as
        // they are.
        case kNOTIFY.ShowProfile        :
            m_Type = kTYPE.Profile;
            m_AlbumProfile.Show();

            m_AlbumIllustration.DisposeObject();
            break;
        case kNOTIFY.ShowPackageBtn     : m_RootOfPackage.SetActive(true);      break;
        case kNOTIFY.HidePackageBtn     : m_RootOfPackage.SetActive(false);     break;
        case kNOTIFY.RefreshPackageBtn  : UpdatePackageButton();                break;
        }
    }

    /// <summary>
    /// Runs after OnToggleTab has disposed the previous tab, so the character index is read from
    /// the profile child even when that child was just disposed.
    /// </summary>
    private void UpdateIllustration()
    {
        int currentCharIndex = m_AlbumProfile.GetCurrentCharIndex();

        m_AlbumIllustration.Initialization();
        m_AlbumIllustration.UpdateUI(currentCharIndex);
    }

    /// <summary>
    /// The button face is the mini-game face of the profile's current character, drawn without
    /// pixel-perfect resizing so it keeps the button's size.
    /// </summary>
    private void UpdatePackageButton()
    {
        int currentCharIndex = m_AlbumProfile.GetCurrentCharIndex();

        SingletonObject<SpriteManager>.Instance.SetMiniGameFace(m_SpriteOfPackageFace, currentCharIndex, false);
    }

    public void OnToggleProfile()
    {
        OnToggleTab(kTYPE.Profile);
    }
    
    public void OnToggleIllustration()
    {
        OnToggleTab(kTYPE.Illustration);
    }

    public void OnToggleArtifact()
    {
        OnToggleTab(kTYPE.Artifact);
    }

    /// <summary>
    /// The touch sound plays even when the tab is already open; only a real change disposes the old
    /// tab and sets up the new one.
    /// </summary>
    private void OnToggleTab(kTYPE _type)
    {
        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        
        if (m_Type == _type)    return;

        switch (m_Type)
        {
        case kTYPE.Profile      : m_AlbumProfile.DisposeObject();       break;
        case kTYPE.Illustration : m_AlbumIllustration.DisposeObject();  break;
        case kTYPE.Artifact     : m_AlbumArtifact.DisposeObject();      break;
        }

        m_Type = _type;

        switch(m_Type)
        {
        case kTYPE.Profile      : m_AlbumProfile.Initialization();       break;
        case kTYPE.Illustration : UpdateIllustration();                  break;
        case kTYPE.Artifact     : m_AlbumArtifact.Initialization();      break;
        }
    }

    /// <summary>
    /// Closes the album before pushing the shop.
    /// </summary>
    public void OnBtnBuyPackage()
    {
        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);

        SingletonGameObject<GameManager>.Instance.Pop<UIAlbum>();
        SingletonGameObject<GameManager>.Instance.Push<UIShop>(Constants.kPREFAB_UI_SHOP);
    }
}
