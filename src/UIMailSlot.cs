/*
 * Renders one row of the mail list and opens the full mail popup when the row is tapped. UpdateUI
 * picks title and message text by mail type, falling back to the mail's own strings, and shows a
 * new marker while OPEN_DT is 0. OnBtnShow first asks the server to mark the mail opened. Only on
 * success does it stamp OPEN_DT, hide the marker and push UIMailPopup with the same MAIL_DATA
 * object.
 */
using System.Text;
using UnityEngine;
using Bratara;

#pragma warning disable 0219
#pragma warning disable 0414
#pragma warning disable 0618

public sealed class UIMailSlot : H5Object
{
    [SerializeField]
    private UILabel m_LabelOfTitle  = null;

    [SerializeField]
    private UILabel m_LabelOfDesc   = null;

    [SerializeField]
    private GameObject m_RootOfNew  = null;
    

    private MAIL_DATA m_MailData    = null;
    
    /// <summary>
    /// Serialized maximum number of characters kept from the message's first line before "..." is
    /// added.
    /// </summary>
    [SerializeField]
    private int         kSUB_STRING_LENGTH  = 50;
    
    
    #region Override
    /// <summary>
    /// Returns the row's GameObject to PoolManager after dropping the mail reference.
    /// </summary>
    public override void DisposeObject()
    {
        m_MailData  = null;
        
        PoolManager.Instance.Push<UIMailSlot>(CacheGameObject);
    }
    #endregion

    #region Custom
    public void UpdateUI(MAIL_DATA _data)
    {
        m_MailData  = _data;

        switch (m_MailData.TYPE.Parse<kMAIL_TYPE>())
        {
        case kMAIL_TYPE.QuestReward:
            UpdateText(891006, 8910060);
            break;

        case kMAIL_TYPE.Attendance:
            UpdateText(891007, 8910070);
            break;
            
        case kMAIL_TYPE.InApp:
            UpdateText(891008, 8910080);
            break;

        case kMAIL_TYPE.Coupon:
            UpdateText(891009, 8910090);
            break;

        case kMAIL_TYPE.NotEnoughInven:
            UpdateText(891010, 8910100);
            break;

        case kMAIL_TYPE.EpisodeReward:
            // Here the episode reward text is shown as it is, without the item code formatting
            // that the popup applies.
            UpdateText(891011, 8910110);
            break;
            
        default:
            UpdateBasicType();
            break;
        }

        m_RootOfNew.SetActive(m_MailData.OPEN_DT == 0 ? true : false);
        CacheGameObject.SetActive(true);
    }
    
    
    
    private void UpdateTitle(string _title)
    {
        StringBuilder sb    = new StringBuilder();
        sb.Append("[000000]");
        sb.Append(_title);
        sb.Append("[-]");

        m_LabelOfTitle.text     = sb.ToString();
    }

    private void UpdateMessage(string _message)
    {
        StringBuilder sb    = new StringBuilder();
        sb.Append("[000000]");

        // Split always returns at least one element, so only the first line is kept. For a first
        // line of 60 characters with the limit at 50, the first 50 characters plus "..." are
        // shown.
        var strings         = _message.Split('\n');
            _message        = (strings == null || strings.Length == 0) ? _message : strings[0];
        if (_message.Length > kSUB_STRING_LENGTH)
        {
            sb.Append(_message.Substring(0, kSUB_STRING_LENGTH) + "...");
        }
        else
        {
            sb.Append(_message);
        }

        sb.Append("[-]");

        m_LabelOfDesc.text      = sb.ToString();
    }



    private void UpdateBasicType()
    {
        UpdateTitle(m_MailData.TITLE);

        UpdateMessage(m_MailData.MESSAGE);
    }

    private void UpdateText(int _titleCode, int _messageCode)
    {
        UpdateTitle(TextManager.Instance.GetText(_titleCode));
        UpdateMessage(TextManager.Instance.GetText(_messageCode));
    }
    #endregion
    
    #region Event
    public void OnBtnShow()
    {
        NetworkManager.Instance.ReqOpenMail(m_MailData, () =>
        {
            SoundManager.Instance.PlayEffect(kSOUND_EFFECT.Touch);
            
            m_RootOfNew.SetActive(false);
            // The popup receives the same object, so the new OPEN_DT is seen both by the popup and
            // by this row.
            m_MailData.OPEN_DT      = NetworkManager.Instance.GetCurrentUTCTime();

            GameManager.Instance.Push<UIMailPopup>(Constants.kPREFAB_UI_MAIL_POPUP);

            UIMailPopup ui          = GameManager.Instance.GetObject<UIMailPopup>();
            ui.UpdateUI(m_MailData);



            if (TutorialManager.Instance.GetTutorialType() == TutorialManager.kTUTORIAL.Mail)
                ScriptManager.Instance.MoveToNext();
        });
    }
    
    
    public MAIL_DATA GetData()
    {
        return  m_MailData;
    }
    #endregion
}
