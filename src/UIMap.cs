/*
 * Drives the world map screen: it picks one of two map layouts from the current day, shows place
 * slots and counts down a limited hint timer. Initialization chooses the layout, sets up the
 * UIAsset bar so its escape button calls back here, and decides which hint indicator to show.
 * Place slots are pooled UIMapPlaceSlot objects kept in one list, which every layout change and
 * every sub-place close disposes first. Escape unwinds in order: the lobby character overlay, then
 * an open sub-place grid on Map1, then a fade back to the lobby.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Bratara;

#pragma warning disable 0219
#pragma warning disable 0414
#pragma warning disable 0618

public sealed class UIMap : H5Layer
{
    public enum kNOTIFY { ShowMap1, ShowMap2, Weekday, CloseSubPlace }
    
    [SerializeField]
    private UITexture           m_TextureOfMap              = null;

    [SerializeField]
    private GameObject          m_RootOfPlace               = null;

    [SerializeField]
    private GameObject          m_RootOfPlaceButton         = null;

    [SerializeField]
    private UITexture           m_TextureOfNight            = null;
    
    
    [SerializeField]
    private UILabel             m_LabelOfHint               = null;

    [SerializeField]
    private GameObject          m_RootOfHint                = null;

    [SerializeField]
    private GameObject          m_RootOfLimitedHint         = null;

    [SerializeField]
    private UILabel             m_LabelOfLimitedHintTime    = null;
    
    
    private List<UIMapPlaceSlot> m_List                     = new List<UIMapPlaceSlot>();
    private kMAP_TYPE           m_MapType                   = kMAP_TYPE.Map1;

    /// <summary>
    /// Seconds left on the limited hint; Update counts them down and the label shows them.
    /// </summary>
    private int                 m_nRemainLimitedHint        = 0;
    /// <summary>
    /// Frame time accumulated toward the next whole second.
    /// </summary>
    private float               m_fTick                     = 0f;
    

    /// <summary>
    /// Serialized grid spacing for sub-place slots. Both values default to 0, so the inspector
    /// values decide the layout, and at 0 every slot lands on the same point.
    /// </summary>
    [SerializeField]
    private float               kCELL_WIDTH         = 0f;

    [SerializeField]
    private float               kCELL_HEIGHT        = 0f;
    
    
    #region Override
    /// <summary>
    /// Returns all place slots to the pool and disables the UIAsset escape button that the map
    /// setup enabled.
    /// </summary>
    public override void DisposeObject()
    {
        DisposePlaceSlot();

        GameManager.Instance.Notify<UIAsset>(UIAsset.kNOTIFY.DisableEscapeButton);
    }

    public override void Initialization()
    {
        base.Initialization();
        EscapeEvent     = true;


        
        
        SoundManager.Instance.PlayBGM(kSOUND_BGM.Map);

        var date        = DataManager.Instance.Date;
        // The day count decides the layout, Map1 or Map2.
        if (DataManager.Instance.GetMapType(date.DAYS) == kMAP_TYPE.Map1)
            ShowMap1();
        else
            ShowMap2();


        // Three cases: a running limited hint shows the countdown; otherwise, while the character
        // hint is still unused, the hint item count shows; otherwise both hint roots are hidden.
        m_nRemainLimitedHint    = DataManager.Instance.GetRemainLimitedHintTime();
        if (m_nRemainLimitedHint > 0)
        {
            m_RootOfHint.SetActive(false);
            m_RootOfLimitedHint.SetActive(true);
            m_LabelOfLimitedHintTime.enabled    = true;
            UpdateRemainLimitedHint();
        }
        else if (DataManager.Instance.UsedCharacterHint() == false)
        {
            m_RootOfHint.SetActive(true);
            m_RootOfLimitedHint.SetActive(false);
            m_LabelOfHint.text  = DataManager.Instance.GetItemCount(Constants.kITEM_HINT).ToString();
        }
        else
        {
            m_RootOfHint.SetActive(false);
            m_RootOfLimitedHint.SetActive(false);
        }
    }
    
    public override void OnEscapeEvent()
    {
        SoundManager.Instance.PlayEffect(kSOUND_EFFECT.Touch);

        // Order matters: an open lobby character overlay is hidden first, then an open sub-place
        // grid on Map1 is closed, and only then is the map itself left.
        if (GameManager.Instance.IsActive<UILobbyCharacter>() == true)
        {
            GameManager.Instance.Hide<UILobbyCharacter>();
            return;
        }

        if (m_MapType == kMAP_TYPE.Map1 && m_RootOfPlaceButton.activeSelf == true)
        {
            Notify(kNOTIFY.CloseSubPlace);
            return;
        }

        // Acts only when the callback reports fadeOut as true; the map is then popped and the
        // lobby shown behind the fade.
        SpriteManager.Instance.BeginFade(fadeOut =>
        {
            if (fadeOut == false)
                return;

            GameManager.Instance.Notify<UIAsset>(UIAsset.kNOTIFY.DisableEscapeButton);

            GameManager.Instance.Pop<UIMap>();
            GameManager.Instance.Show<UILobby>();
        }, UIFade.kNOTIFY.FadeOutIn);
    }

    public override void Notify(Enum _value)
    {
        switch (_value.Parse<kNOTIFY>())
        {
        case kNOTIFY.ShowMap1:
            ShowMap1();
            break;

        case kNOTIFY.ShowMap2:
            ShowMap2();
            break;

        case kNOTIFY.Weekday:
            UpdateWeekday();
            break;

        case kNOTIFY.CloseSubPlace:
            DisposePlaceSlot();
            break;
        }
    }



    /// <summary>
    /// Takes at most one second off per frame and carries the remainder. For example, frames of 0.4
    /// s reach 1.2 on the third frame, which takes one second off and leaves 0.2.
    /// </summary>
    private void Update()
    {
        if (m_nRemainLimitedHint <= 0)
            return;

        m_fTick             += Time.deltaTime;
        if (m_fTick < 1f)
            return;

        m_fTick             -= 1f;
        --m_nRemainLimitedHint;
        UpdateRemainLimitedHint();
    }
    #endregion
    
    #region Custom
    /// <summary>
    /// Formats the seconds as hh:mm:ss; for example, 3725 gives 1, 2 and 5, shown as 01:02:05. At 0
    /// the countdown hides and the normal hint root shows.
    /// </summary>
    private void UpdateRemainLimitedHint()
    {
        int limit                           = m_nRemainLimitedHint;

        int hour                            = limit / 3600;
        int minute                          = limit % 3600 / 60;
        int second                          = limit % 60;
        
        StringBuilder sb                        = new StringBuilder();
        sb.Append(Mathf.Max(0, hour).ToString("00"));
        sb.Append(":");
        sb.Append(Mathf.Max(0, minute).ToString("00"));
        sb.Append(":");
        sb.Append(Mathf.Max(0, second).ToString("00"));

        m_LabelOfLimitedHintTime.text       = sb.ToString();

        if (m_nRemainLimitedHint <= 0)
        {
            m_LabelOfLimitedHintTime.enabled    = false;
            m_RootOfHint.SetActive(true);
            m_RootOfLimitedHint.SetActive(false);
        }
    }
    
    /// <summary>
    /// Also hides the sub-place button root, which OnEscapeEvent reads to tell whether a grid is
    /// open.
    /// </summary>
    private void DisposePlaceSlot()
    {
        for (int i = 0, max = m_List.Count; i < max; ++i)
            m_List[i].DisposeObject();

        m_List.Clear();
        
        m_RootOfPlaceButton.SetActive(false);
    }
    
    
    private void ShowMap1()
    {
        DisposePlaceSlot();
        

        UIAsset asset               = GameManager.Instance.GetObject<UIAsset>();
        asset.Show();
        asset.Notify(UIAsset.kNOTIFY.EnableEscapeButton);
        asset.SetEscapeCallback(OnEscapeEvent);


        var state                   = DataManager.Instance.UserData.DAY_OF_TIME.Parse<kDAY_OF_TIME>();
        // Only Morning and Day count as day; any other state enables the night overlay.
        bool day                    = ((state == kDAY_OF_TIME.Morning) || (state == kDAY_OF_TIME.Day)) ? true : false;
        m_TextureOfNight.enabled    = !day;

        SpriteManager.Instance.SetMap(m_TextureOfMap, false);


        
        m_RootOfPlace.SetActive(true);

        m_MapType                   = kMAP_TYPE.Map1;
    }

    private void ShowMap2()
    {
        DisposePlaceSlot();


        UIAsset asset               = GameManager.Instance.GetObject<UIAsset>();
        asset.Show();
        asset.Notify(UIAsset.kNOTIFY.EnableEscapeButton);
        asset.SetEscapeCallback(OnEscapeEvent);

        var state                   = DataManager.Instance.UserData.DAY_OF_TIME.Parse<kDAY_OF_TIME>();
        bool day                    = ((state == kDAY_OF_TIME.Morning) || (state == kDAY_OF_TIME.Day)) ? true : false;
        m_TextureOfNight.enabled    = !day;

        // Map2 shows main place 5's sub-places straight away and hides the main place root, so
        // escape on Map2 goes directly to the fade.
        UpdateSubPlace(5);
        
        SpriteManager.Instance.SetMap(m_TextureOfMap, true);


        
        m_RootOfPlace.SetActive(false);

        m_MapType                   = kMAP_TYPE.Map2;
    }



    private void UpdateWeekday()
    {
        UILobbyCharacter character  = GameManager.Instance.GetObject<UILobbyCharacter>();
        character.Show();
        character.Notify(UILobbyCharacter.kNOTIFY.MoveToTutorial);
        character.UpdateTutorial(9004, null);
    }
    



    /// <summary>
    /// Lays out the open sub-places in two columns, appending to m_List without clearing it. Even
    /// indices go to -w/2 and odd ones to +w/2. Rows start at ((count - 1) / 2) * h/2 with integer
    /// division and step down by h: five places give rows at h, 0 and -h, and four give h/2 and
    /// -h/2.
    /// </summary>
    private void UpdateSubPlace(int _main)
    {
        var array                   = DataManager.Instance.GetMainPlaceOpenData(_main);
        int count                   = array.Count;
        float x                     = -(kCELL_WIDTH * 0.5f);
        float y                     = ((count - 1) / 2) * (kCELL_HEIGHT * 0.5f);
        for (int i = 0; i < count; ++i)
        {
            float px                = x + ((i % 2 == 1) ? kCELL_WIDTH : 0);
            float py                = y - ((i / 2) * kCELL_HEIGHT);

            PLACE_OPEN_DATA data    = array[i];

            var slot                = PoolManager.Instance.Pop<UIMapPlaceSlot>(m_RootOfPlaceButton.transform);
            slot.UpdateUI(data);
            slot.CacheTransform.localPosition   = new Vector3(px, py);
            
            m_List.Add(slot);
        }

        m_RootOfPlaceButton.SetActive(true);
    }
    #endregion
    
    #region Event
    public void OnBtnRoyalPalace()
    {
        SoundManager.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        UpdateSubPlace(1);
    }

    public void OnBtnVillage()
    {
        SoundManager.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        UpdateSubPlace(3);
    }

    public void OnBtnAcademy()
    {
        SoundManager.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        UpdateSubPlace(2);
    }

    public void OnBtnHome()
    {
        OnEscapeEvent();
    }



    /// <summary>
    /// Without a hint item, a popup offers the shop. Otherwise the server request runs and, on
    /// success, hides the hint root and has every place slot redraw its character hint.
    /// </summary>
    public void OnBtnHint()
    {
        if (DataManager.Instance.HasItem(Constants.kITEM_HINT, 1) == false)
        {
            SoundManager.Instance.PlayEffect(kSOUND_EFFECT.Touch);

            UIPopup ui      = GameManager.Instance.GetObject<UIPopup>();
            ui.UpdateUI(900046);
            ui.UpdateCancelBtn(true, null, Constants.kTEXT_CANCEL);
            ui.UpdateConfirmBtn(true, () => GameManager.Instance.Push<UIShop>(Constants.kPREFAB_UI_SHOP), Constants.kTEXT_CONFIRM);
            ui.Show();

            return;
        }


        NetworkManager.Instance.ReqUseCharHint(() =>
        {
            SoundManager.Instance.PlayEffect(kBUNDLE.Sound, kSOUND_EFFECT.Sound07_UP);
            m_RootOfHint.SetActive(false);

            for (int i = 0, max = m_List.Count; i < max; ++i)
                m_List[i].UpdateCharacterHint();
        });
    }

    #endregion
}
