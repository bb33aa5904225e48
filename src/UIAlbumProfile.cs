/*
 * Lists every character as a pooled slot in a scrolling grid and switches to a profile panel for
 * the tapped character. The list and the profile root are toggled as a pair. Initialization shows
 * the list, OnSelectedSlot hides it and fills the profile, and IsPop reverses that before letting
 * the layer close. UpdateProfile stores the character index that the body, note, appeal and hit-on
 * helpers read. Profile lines pair fixed heading texts with per-character texts looked up by a
 * numeric code built in GetProfileText.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Bratara;

public sealed class UIAlbumProfile : H5Layer
{
    /// <summary>
    /// GetProfileText writes these profile type values into the text code, right after the
    /// character index.
    /// </summary>
    private static readonly int kPROFILE_BASED_TYPE      = 1;
    private static readonly int kPROFILE_NOTE_1_TYPE     = 2;
    private static readonly int kPROFILE_NOTE_2_TYPE     = 3;

    [SerializeField]
    private UIScrollView                        m_ScrollView;
    [SerializeField]
    private UIGrid                              m_Grid;
    [SerializeField]
    private GameObject                          m_RootOfProfile;           
    [SerializeField]
    private UISprite                            m_SpriteOfIcon;          
    [SerializeField]
    private UILabel                             m_LabelOfName;           
    [SerializeField]
    private UILabel                             m_LabelOfBody;           
    [SerializeField]
    private UILabel                             m_LabelOfNote1;
    [SerializeField]
    private UILabel                             m_LabelOfNote2;               
    [SerializeField]
    private UISprite                            m_SpriteOfAppealGauge;
    [SerializeField]
    private UILabel                             m_LabelOfAppealLv;
    [SerializeField]
    private UILabel                             m_LabelHitOn;

    /// <summary>
    /// The character whose profile is shown. It keeps its last value after returning to the list,
    /// and OnBtnProfile and GetCurrentCharIndex read it.
    /// </summary>
    int                                         m_nCharacterIndex;

    /// <summary>
    /// Slots popped from the pool in Initialization. DisposeObject hands each one back and clears
    /// the list, so a later Initialization starts empty.
    /// </summary>
    List<UIAlbumCharacterSlot>                  m_List = new List<UIAlbumCharacterSlot>();

    public override void DisposeObject()
    {
        for(int i = 0, count = m_List.Count; i < count; ++i)
            m_List[i].DisposeObject();
    
        m_List.Clear();
        Hide();
    }
    
    public override void Initialization()
    {
        base.Initialization();
        List<CHARACTER_DATA> listData = DataManager.Instance.CharacterData;

        for(int i = 0, count = listData.Count; i < count; ++i)
        {
            var data = listData[i];
            // One slot is created per character data entry and parented under the grid so that
            // Reposition can lay them out.
            UIAlbumCharacterSlot slot = SingletonGameObject<PoolManager>.Instance.Pop<UIAlbumCharacterSlot>(m_Grid.transform);
            slot.UpdateUI(data, OnSelectedSlot);
            m_List.Add(slot);
        }

        // Reset and reposition only after all slots are added, so the scroll view starts from its
        // initial position with the final layout.
        m_ScrollView.ResetPosition();
        m_Grid.Reposition();
        m_ScrollView.gameObject.SetActive(true);
        m_RootOfProfile.SetActive(false);
        GameManager.Instance.Notify<UIAlbum>(UIAlbum.kNOTIFY.HidePackageBtn);
        Show();
    }

    private void UpdateProfile(int _charIndex)
    {
        // Stored first because every helper below reads m_nCharacterIndex instead of taking the
        // index as a parameter.
        m_nCharacterIndex   = _charIndex;
        // The character index is used directly as the text code for the name.
        m_LabelOfName.text  = SingletonGameObject<TextManager>.Instance.GetText(_charIndex);
        SpriteManager.Instance.SetFaceIcon(m_SpriteOfIcon, _charIndex);
        UpdateBodyProfile();
        UpdateNote1Profile();
        UpdateNote2Profile();

        UpdateAppeal();
        UpdateHitOn();
    }

    private void UpdateBodyProfile()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append(SingletonGameObject<TextManager>.Instance.GetText(830102));
        // Body lines use profile type 1 with indices 2 to 4. For character 5 and index 2, the code
        // is 135102.
        builder.Append(GetProfileText(m_nCharacterIndex, kPROFILE_BASED_TYPE, 2));

        builder.Append(SingletonGameObject<TextManager>.Instance.GetText(830103));
        builder.Append(GetProfileText(m_nCharacterIndex, kPROFILE_BASED_TYPE, 3));

        builder.Append(SingletonGameObject<TextManager>.Instance.GetText(830104));
        builder.Append(GetProfileText(m_nCharacterIndex, kPROFILE_BASED_TYPE, 4));
        m_LabelOfBody.text = builder.ToString();
    }

    private void UpdateNote1Profile()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append(SingletonGameObject<TextManager>.Instance.GetText(830201));
        // Each note section pairs four headings with indices 1 to 4 of its own profile type.
        builder.Append(GetProfileText(m_nCharacterIndex, kPROFILE_NOTE_1_TYPE, 1));

        builder.Append(SingletonGameObject<TextManager>.Instance.GetText(830202));
        builder.Append(GetProfileText(m_nCharacterIndex, kPROFILE_NOTE_1_TYPE, 2));

        builder.Append(SingletonGameObject<TextManager>.Instance.GetText(830203));
        builder.Append(GetProfileText(m_nCharacterIndex, kPROFILE_NOTE_1_TYPE, 3));

        builder.Append(SingletonGameObject<TextManager>.Instance.GetText(830204));
        builder.Append(GetProfileText(m_nCharacterIndex, kPROFILE_NOTE_1_TYPE, 4));

        m_LabelOfNote1.text = builder.ToString();
    }

    private void UpdateNote2Profile()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append(SingletonGameObject<TextManager>.Instance.GetText(830301));
        builder.Append(GetProfileText(m_nCharacterIndex, kPROFILE_NOTE_2_TYPE, 1));

        builder.Append(SingletonGameObject<TextManager>.Instance.GetText(830302));
        builder.Append(GetProfileText(m_nCharacterIndex, kPROFILE_NOTE_2_TYPE, 2));

        builder.Append(SingletonGameObject<TextManager>.Instance.GetText(830303));
        builder.Append(GetProfileText(m_nCharacterIndex, kPROFILE_NOTE_2_TYPE, 3));

        builder.Append(SingletonGameObject<TextManager>.Instance.GetText(830304));
        builder.Append(GetProfileText(m_nCharacterIndex, kPROFILE_NOTE_2_TYPE, 4));

        m_LabelOfNote2.text = builder.ToString();
    }

    private void UpdateAppeal()
    {
        int appeal = SingletonObject<DataManager>.Instance.GetAppeal(m_nCharacterIndex);
        // DataManager turns the raw appeal value into both a gauge fill fraction and a level
        // number.
        float progress = SingletonObject<DataManager>.Instance.GetAppealProgress(appeal);
        m_SpriteOfAppealGauge.fillAmount = progress;

        m_LabelOfAppealLv.text = "Lv." + SingletonObject<DataManager>.Instance.GetAppealLv(appeal);
    }

    private void UpdateHitOn()
    {
        // A fixed pattern around the character index: character 5 gives "135205", which parses to
        // 135205.
        string strCode = string.Format("13{0}205", m_nCharacterIndex);

        m_LabelHitOn.text = SingletonGameObject<TextManager>.Instance.GetText(int.Parse(strCode));
    }

    void OnSelectedSlot(int _charIndex)
    {
        SoundManager.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        // Switches from the list to the profile panel before filling it, then lets UIAlbum update
        // its tabs and package button.
        m_ScrollView.gameObject.SetActive(false);
        m_RootOfProfile.SetActive(true);

        UpdateProfile(_charIndex);
        GameManager.Instance.Notify<UIAlbum>(UIAlbum.kNOTIFY.ShowProfileTab);
        GameManager.Instance.Notify<UIAlbum>(UIAlbum.kNOTIFY.InitProfileTab);
        GameManager.Instance.Notify<UIAlbum>(UIAlbum.kNOTIFY.ShowPackageBtn);
        GameManager.Instance.Notify<UIAlbum>(UIAlbum.kNOTIFY.RefreshPackageBtn);
    }

    public void OnBtnProfile()
    {
        SoundManager.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        // Refills the profile for the character already stored, without changing the selection.
        UpdateProfile(m_nCharacterIndex);
        GameManager.Instance.Notify<UIAlbum>(UIAlbum.kNOTIFY.ShowProfile);
    }

    /// <summary>
    /// While the profile panel is open, closes only that panel and returns false. Returns true when
    /// the list is showing.
    /// </summary>
    public bool IsPop()
    {        
        if(m_RootOfProfile.activeSelf)
        {
            m_RootOfProfile.SetActive(false);
            m_ScrollView.gameObject.SetActive(true);
            GameManager.Instance.Notify<UIAlbum>(UIAlbum.kNOTIFY.HideProfile);
            return false;
        }

        return true;
    }

    private string GetProfileText(int _charCode, int _profileType, int _index)
    {
        // Joins "13", the character, the profile type, a literal 0 and the index. Character 5,
        // type 2, index 3 gives "135203". A two-digit character index lengthens the code, so 12
        // gives 1312203.
        string strCode = string.Format("13{0}{1}0{2}", _charCode, _profileType, _index);
        return SingletonGameObject<TextManager>.Instance.GetText(int.Parse(strCode));
    }

    public int GetCurrentCharIndex()
    {
        return m_nCharacterIndex;
    }
}
