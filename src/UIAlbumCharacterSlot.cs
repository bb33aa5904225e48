/*
 * One character entry in the album list, showing face, name, appeal level and gauge, and flags for
 * coming soon and sending. Appeal values come from DataManager. The gauge and level tint are
 * lerped from a faint white toward the character's configured color as the level nears the
 * maximum. A click passes the character index to the callback given in UpdateUI unless a check
 * blocks it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Bratara;

public sealed class UIAlbumCharacterSlot : H5Object
{
    /// <summary>
    /// Per-character tint colors set in the inspector; a character with no entry stays white.
    /// </summary>
    [SerializeField]
    private List<NAME_TAG_COLOR> kAPPEAL_COLOR;

    [SerializeField]
    private UISprite m_SpriteOfIcon;

    [SerializeField]
    private UISprite m_SpriteOfUnknown;

    [SerializeField]
    private UISprite m_SpriteOfGuage;

    [SerializeField]
    private UISprite m_SpriteOfAppealLv;

    [SerializeField]
    private UILabel m_LabelOfName;

    [SerializeField]
    private GameObject m_RootOfFrame;

    [SerializeField]
    private GameObject m_RootOfComingSoon;

    [SerializeField]
    private UILabel m_LabelOfAppealLv;

    [SerializeField]
    private GameObject m_RootOfSending;

    private CHARACTER_DATA m_Data;
    private Action<int> m_Action;

    public override void DisposeObject()
    {
        SingletonGameObject<PoolManager>.Instance.Push<UIAlbumCharacterSlot>(CacheGameObject);
    }

    public void UpdateUI(CHARACTER_DATA _data, Action<int> _callback)
    {
        m_Data      = _data;
        m_Action    = _callback;

        SingletonObject<SpriteManager>.Instance.SetFaceIcon(m_SpriteOfIcon, m_Data.INDEX);

        // An ENABLE equal to kFalse marks the character as unavailable: the frame hides, coming
        // soon shows, and the name is left blank.
        bool enabled            = ((int)kENABLE.kFalse == m_Data.ENABLE) ? false : true;
        m_RootOfFrame.SetActive(enabled);
        m_RootOfComingSoon.SetActive(false == enabled);

        m_LabelOfName.text      = (m_RootOfComingSoon.activeSelf) ? string.Empty : SingletonGameObject<TextManager>.Instance.GetText(m_Data.INDEX);
        MY_CHARACTER_DATA chr   = SingletonObject<DataManager>.Instance.UserData.CHARACTER.Find(charData =>
        {
            return charData.INDEX == _data.INDEX;
        });

        // Sending shows when the user owns this character and DAYS is not past its DAY: DAYS 5
        // with DAY 5 gives true, while DAY 4 gives false.
        bool isSending          = (null != chr && SingletonObject<DataManager>.Instance.UserData.DAYS <= chr.DAY) ? true : false;
        m_RootOfSending.SetActive(isSending);

    //  Lv
        int appealPoint         = SingletonObject<DataManager>.Instance.GetAppeal(m_Data.INDEX);
        int appealLv            = SingletonObject<DataManager>.Instance.GetAppealLv(appealPoint);
        m_LabelOfAppealLv.text  = SingletonObject<DataManager>.Instance.GetAppealLv(appealPoint).ToString();

    //  Gage
        float appealPercent     = SingletonObject<DataManager>.Instance.GetAppealProgress(appealPoint);
        m_SpriteOfGuage.fillAmount = appealPercent;

        int appealMaxLv         = SingletonObject<DataManager>.Instance.GetMaxAppealLv();
        NAME_TAG_COLOR tagColor = kAPPEAL_COLOR.Find(foundData =>
        {
            return foundData.CHAR_CODE == m_Data.INDEX;
        });

        if (null == tagColor)
        {
            m_SpriteOfAppealLv.color = Color.white;
            m_SpriteOfGuage.color = Color.white;
        }
        else
        {
            // The lerp starts from white at alpha 100/255, with level over max level as the
            // factor, so level 2 of 4 lands halfway to the tag color.
            Color src = new Color(1f, 1f, 1f, 100f / 255f);
            Color dst = Color.Lerp(src, tagColor.COLOR, appealLv / (float)appealMaxLv);

            m_SpriteOfAppealLv.color = dst;
            m_SpriteOfGuage.color = dst;
        }

        // Available slots get "A_" and a two-digit index, so 7 becomes "A_07"; unavailable ones
        // get "B_" and the plain index, "B_7".
        name                    = (m_RootOfFrame.activeSelf) ? "A_" + m_Data.INDEX.ToString("00") : "B_" + m_Data.INDEX.ToString();

        Show();
    }

//    EVENT
    public void OnBtn()
    {
        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);

        // A coming-soon slot ignores the click once the sound has played.
        if (m_RootOfComingSoon.activeSelf)
        {
            return;
        }

        // A sending character is blocked only when no UIAlbum exists; inside the album it can
        // still be selected.
        if (false == SingletonGameObject<GameManager>.Instance.HasKey<UIAlbum>() &&
            m_RootOfSending.activeSelf)
        {
            return;
        }

        m_Action(m_Data.INDEX);
    }
}
