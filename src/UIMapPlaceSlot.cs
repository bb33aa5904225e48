/*
 * Represents one sub-place button on the map: it shows the place's name, a lock outside its open
 * day range, and an optional character hint. Tapping an unlocked slot tries a sub event, then an
 * event, and otherwise plays the place's normal script and pops the map.
 */
using System.Text;
using UnityEngine;
using Bratara;

#pragma warning disable 0219
#pragma warning disable 0414
#pragma warning disable 0618

public sealed class UIMapPlaceSlot : H5Object
{
    [SerializeField]
    private UILabel         m_Label                 = null;

    [SerializeField]
    private GameObject      m_RootOfLock            = null;

    [SerializeField]
    private GameObject      m_RootOfCharacterHint   = null;

    [SerializeField]
    private UISprite        m_SpriteOfFace          = null;

    [SerializeField]
    private UILabel         m_LabelOfEvent          = null;

    [SerializeField]
    private GameObject      m_RootOfAppealEvent     = null;


    private PLACE_OPEN_DATA m_Data                  = null;
    
    
    
    #region Override
    public override void DisposeObject()
    {
        m_Data      = null;

        PoolManager.Instance.Push<UIMapPlaceSlot>(CacheGameObject);
    }
    #endregion
    
    #region Custom
    public void UpdateUI(PLACE_OPEN_DATA _data)
    {
        m_Data  = _data;


        var sb      = new StringBuilder();
        sb.Append(m_Data.MAIN_PLACE.ToString("00"));
        sb.Append(m_Data.SUB_PLACE.ToString("00"));
        // The text id joins 70 with the two-digit main and sub place numbers; for example, main 1
        // and sub 3 give 700103.
        m_Label.text            = TextManager.Instance.GetText(int.Parse(string.Format("70{0}", sb)));


        var date                = DataManager.Instance.Date;
        // The slot is unlocked only when the current day lies within START and END, both
        // inclusive.
        m_RootOfLock.SetActive(m_Data.START <= date.DAYS && date.DAYS <= m_Data.END ? false : true);

        UpdateCharacterHint();


        Show();
    }

    public void UpdateCharacterHint()
    {
        int id              = 0;
        kEVENT_TYPE type    = kEVENT_TYPE.None;
        // A hint shows only after the character hint was used and a character is found at this
        // place. A SubEvent shows the event label instead of a face; other types show the face,
        // with the appeal marker only for EventTalk.
        if (DataManager.Instance.UsedCharacterHint() == true &&
            DataManager.Instance.TryGetCharacterInPlace(m_Data.MAIN_PLACE, m_Data.SUB_PLACE, ref id, ref type) == true)
        {
            if (type == kEVENT_TYPE.SubEvent)
            {
                m_LabelOfEvent.enabled      = true;
                m_SpriteOfFace.enabled      = false;
                m_RootOfAppealEvent.SetActive(false);
            }
            else
            {
                m_RootOfAppealEvent.SetActive(type == kEVENT_TYPE.EventTalk ? true : false);
                
                m_LabelOfEvent.enabled      = false;
                SpriteManager.Instance.SetMiniGameFace(m_SpriteOfFace, id, true);
            }

            m_RootOfCharacterHint.SetActive(true);
        }
        else
        {
            m_RootOfCharacterHint.SetActive(false);
            m_RootOfAppealEvent.SetActive(false);
        }
    }
    #endregion
    
    #region Event
    public void OnBtn()
    {
        SoundManager.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        

        // The lock root's active state, set in UpdateUI, serves as the lock check.
        if (m_RootOfLock.activeSelf == true)
            return;


        if (DirectionManager.Instance.PlaySubEvent(m_Data.MAIN_PLACE, m_Data.SUB_PLACE) == true)
            return;

        if (DirectionManager.Instance.PlayEvent(m_Data.MAIN_PLACE, m_Data.SUB_PLACE) == true)
            return;


        // The map is popped only on this normal path; when an event plays, the map stays open.
        ScriptManager.Instance.PlayNormal(m_Data.MAIN_PLACE, m_Data.SUB_PLACE);
        GameManager.Instance.Pop<UIMap>();
    }
    #endregion
}
