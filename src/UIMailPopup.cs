/*
 * Shows one mail in a popup and lets the player claim its attached items or delete it. UpdateUI
 * fills the title, message and expiry from MAIL_DATA, pops one pooled item slot per reward and
 * lays them out in a row. It then sets the confirm and delete button sprites by whether the
 * rewards are already claimed. OnBtnConfirm sends one of four claim requests. Three of their
 * success callbacks set OBTAIN_DT to 1 and call UpdateUI again, so the slots are rebuilt dimmed
 * before the rest of the callback runs. The slot list and the mail data are the state these steps
 * share.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Bratara;

#pragma warning disable 0219
#pragma warning disable 0414
#pragma warning disable 0618

public sealed class UIMailPopup : H5Layer
{
    [SerializeField]
    private UIScrollView        m_ScrollView            = null;

    [SerializeField]
    private UILabel             m_LabelOfTitle          = null;

    [SerializeField]
    private UILabel             m_LabelOfMessage        = null;

    [SerializeField]
    private UILabel             m_LabelOfExpire         = null;

    [SerializeField]
    private UISprite            m_SpriteOfDeleteButton  = null;

    [SerializeField]
    private UISprite            m_SpriteOfConfirmButton = null;
    
    
    /// <summary>
    /// Item slots popped from PoolManager for the current mail, in REWARD order, so index i matches
    /// REWARD[i]. They are disposed and the list is cleared before every rebuild and on dispose.
    /// </summary>
    private List<UIItemSlot>    m_ListOfItemSlot        = new List<UIItemSlot>();
    private MAIL_DATA           m_MailData              = null;

    
    /// <summary>
    /// Serialized, so the inspector value replaces 143 at runtime; it is used both as the slot
    /// spacing and as the step in the centring math in UpdateUI.
    /// </summary>
    [SerializeField]
    private float               kSLOT_CELL_WIDTH        = 143f;

    [SerializeField]
    private float               kSLOT_Y_POSITION        = -220f;
    
    
    
    #region Override
    /// <summary>
    /// Disposes every reward slot, drops the mail reference and asks the lobby to recheck new mail,
    /// so the lobby's mail state follows whatever was claimed or removed while the popup was open.
    /// </summary>
    public override void DisposeObject()
    {
        for (int i = 0, max = m_ListOfItemSlot.Count; i < max; ++i)
            m_ListOfItemSlot[i].DisposeObject();

        m_ListOfItemSlot.Clear();
        m_MailData  = null;

        GameManager.Instance.Notify<UILobby>(UILobby.kNOTIFY.CheckNewMail);
    }

    public override void Initialization()
    {
        base.Initialization();
        EscapeEvent     = true;
    }

    /// <summary>
    /// Escape is ignored during the mail tutorial, so the popup can only be left through the
    /// tutorial's button path.
    /// </summary>
    public override void OnEscapeEvent()
    {
        if (TutorialManager.Instance.GetTutorialType() == TutorialManager.kTUTORIAL.Mail)
            return;

        SoundManager.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        GameManager.Instance.Pop<UIMailPopup>();
    }
    #endregion
    
    #region Custom
    
    
    /// <summary>
    /// Can be called again on the same mail because old slots are disposed first; the claim
    /// callbacks rely on this when they call it after setting OBTAIN_DT.
    /// </summary>
    public void UpdateUI(MAIL_DATA _data)
    {
        m_MailData  = _data;

        for (int i = 0, max = m_ListOfItemSlot.Count; i < max; ++i)
            m_ListOfItemSlot[i].DisposeObject();
        m_ListOfItemSlot.Clear();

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
            // Unlike the other types, the message is formatted with the first reward's item code,
            // so this type needs at least one entry in REWARD.
            UpdateRewardText(891011, 8910110);
            break;

        default:
            UpdateBasicType();
            break;
        }

        // The expiry line is shown only when both the start and end times are nonzero; otherwise
        // the label is cleared so text from a previous mail does not remain.
        if (m_MailData.STDT != 0 && m_MailData.EDDT != 0)
        {
            string  expire  = TextManager.Instance.GetText(910004);
            DateTime eddt              = UtilManager.Instance.ParseToLocalTime(m_MailData.EDDT);

            m_LabelOfExpire.text    = string.Format(expire, eddt.ToString("yyyy-MM-dd HH:mm:ss"));
        }
        else
            m_LabelOfExpire.text    = string.Empty;
        
        
        // With no rewards the delete button is lit, the confirm button is dimmed and no slots are
        // created, which OnBtnConfirm later reads as nothing to claim.
        if (m_MailData.REWARD == null || m_MailData.REWARD.Count == 0)
        {
            UpdateButtonSprite(false);
            return;
        }

        
        int count                   = m_MailData.REWARD.Count;
        for (int i = 0; i < count; ++i)
        {
            UIItemSlot slot     = PoolManager.Instance.Pop<UIItemSlot>(m_ScrollView.transform);
            slot.UpdateUI(m_MailData.REWARD[i], false);
            // Slots are dimmed once OBTAIN_DT is nonzero, that is, once the rewards were claimed.
            slot.SetBlackOut(m_MailData.OBTAIN_DT == 0 ? false : true);

            m_ListOfItemSlot.Add(slot);
        }

        // More than four slots start at a fixed x of -210 and run to the right; for example, five
        // slots at 143 spacing sit at -210, -67, 76, 219 and 362.
        if (count > 4)
        {
            for (int i = 0; i < count; ++i)
                m_ListOfItemSlot[i].CacheTransform.localPosition    = new Vector3(-210f + (i * kSLOT_CELL_WIDTH), kSLOT_Y_POSITION);
        }
        else
        {
            // Up to four slots use integer halves of count. Three slots give x = 1 * -143 = -143,
            // so -143, 0, 143. Two give 60 - 143 = -83, so -83 and 60. Four give 60 - 286 = -226,
            // so -226, -83, 60, 203. One slot sits at 0.
            float x                     = (count % 2 != 0) ? (count / 2) * -kSLOT_CELL_WIDTH : 60f - (count / 2) * kSLOT_CELL_WIDTH;
            for (int i = 0; i < count; ++i)
                m_ListOfItemSlot[i].CacheTransform.localPosition    = new Vector3(x + i * kSLOT_CELL_WIDTH, kSLOT_Y_POSITION);
        }
        
        // Unclaimed rewards light the confirm button and dim delete.
        UpdateButtonSprite(m_MailData.OBTAIN_DT == 0);
    }
    
    
    
    /// <summary>
    /// Exactly one of the two buttons is lit at a time: true lights confirm, false lights delete.
    /// </summary>
    private void UpdateButtonSprite(bool _isObtainItem)
    {
        m_SpriteOfConfirmButton.spriteName  = _isObtainItem ? "BTN_ON" : "BTN_OFF";
        m_SpriteOfDeleteButton.spriteName   = _isObtainItem ? "BTN_OFF" : "BTN_ON";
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

    private void UpdateRewardText(int _titleCode, int _messageCode)
    {
        UpdateTitle(TextManager.Instance.GetText(_titleCode));

        string message      = TextManager.Instance.GetTextFormat(_messageCode, m_MailData.REWARD[0].ITEM_CODE);
        UpdateMessage(message);
    }



    /// <summary>
    /// Wraps the text in NGUI color markup, an opening color tag and the closing [-] tag.
    /// </summary>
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
        sb.Append(_message);
        sb.Append("[-]");

        m_LabelOfMessage.text   = sb.ToString();
    }
    #endregion
    
    #region Event
    /// <summary>
    /// During the mail tutorial this closes both this popup and the mail list and advances the
    /// script without sending any remove request.
    /// </summary>
    public void OnBtnDelete()
    {
        SoundManager.Instance.PlayEffect(kSOUND_EFFECT.Touch);

        if (TutorialManager.Instance.GetTutorialType() == TutorialManager.kTUTORIAL.Mail)
        {
            GameManager.Instance.Pop<UIMailPopup>();
            GameManager.Instance.Pop<UIMail>();

            ScriptManager.Instance.MoveToNext();
            return;
        }



        // A mail whose rewards exist and are not yet claimed cannot be deleted; the click is
        // ignored.
        if (m_ListOfItemSlot.Count != 0 && m_MailData.OBTAIN_DT == 0)
            return;


        NetworkManager.Instance.ReqRemoveMail(m_MailData);
    }

    /// <summary>
    /// Nothing is sent when the mail has no reward slots or OBTAIN_DT shows it was already claimed.
    /// </summary>
    public void OnBtnConfirm()
    {
        SoundManager.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        
        if (m_ListOfItemSlot.Count == 0)
            return;

        if (m_MailData.OBTAIN_DT != 0)
            return;



        kMAIL_TYPE eType    = m_MailData.TYPE.Parse<kMAIL_TYPE>();
        if (eType == kMAIL_TYPE.QuestReward)
            ObtainQuestReward();
        else
            ObtainAttachItem();
    }
    #endregion
    
    #region Custom
    /// <summary>
    /// Only the first reward's item code is used, to look up gacha reward data that is sent with
    /// the claim request.
    /// </summary>
    private void ObtainQuestReward()
    {
        var rewardData  = DataManager.Instance.GetGachaRewardData(m_MailData.REWARD[0].ITEM_CODE);
        NetworkManager.Instance.ReqObtainGachaMail(m_MailData, rewardData, () =>
        {
            // Setting OBTAIN_DT before UpdateUI makes the rebuilt slots dimmed and the buttons
            // flipped. The item is added locally, and the obtain screen opened, only if an
            // inventory slot remains for it.
            m_MailData.OBTAIN_DT    = 1;
            UpdateUI(m_MailData);

            if (DataManager.Instance.IsRemainInventorySlot(rewardData) == true)
            {
                DataManager.Instance.AddItem(rewardData.ITEM_CODE, rewardData.QTY);


                GameManager.Instance.Notify<UIAsset>(UIAsset.kNOTIFY.Refresh);
                GameManager.Instance.Push<UIItemObtain>(Constants.kPREFAB_UI_ITEM_OBTAIN);
                UIItemObtain        item    = GameManager.Instance.GetObject<UIItemObtain>();

                item.UpdateUI(rewardData, 900050);
            }
            
            // Slot 0 here is the new slot built by UpdateUI above, not the one that was shown when
            // the button was pressed.
            m_ListOfItemSlot[0].SetBlackOut(true);
            UpdateButtonSprite(false);
        });
    }
    
    private void ObtainAttachItem()
    {
        // Inventory space is checked for all rewards together before any request; if there is not
        // enough, a toast shows and nothing is sent.
        var items       = m_MailData.REWARD.ToArray();
        if (DataManager.Instance.IsRemainInventorySlot(items) == false)
        {
            PoolManager.Instance.Pop<UIToast>().Show(900022);
            return;
        }


        // In the mail tutorial a fixed tutorial item is requested instead of the mail, and
        // OBTAIN_DT is left unchanged.
        if (TutorialManager.Instance.GetTutorialType() == TutorialManager.kTUTORIAL.Mail)
        {
            NetworkManager.Instance.ReqObtainItem(Constants.kTUTORIAL_ITEM, 1, () =>
            {
                UpdateButtonSprite(false);
                ScriptManager.Instance.MoveToNext();
            });
            return;
        }

        // A nonzero LIMITED_MIN routes to a separate request whose callback adds no items locally;
        // it only marks the mail claimed and shows a toast.
        if (m_MailData.LIMITED_MIN != 0)
        {
            NetworkManager.Instance.ReqObtainLimitedHintItem(m_MailData, () =>
            {
                m_MailData.OBTAIN_DT    = 1;
                UpdateUI(m_MailData);

                UpdateButtonSprite(false);
                PoolManager.Instance.Pop<UIToast>().Show(8910410);
            });
            return;
        }

        NetworkManager.Instance.ReqObtainMail(m_MailData, () =>
        {
            m_MailData.OBTAIN_DT    = 1;
            UpdateUI(m_MailData);

            for (int i = 0, size = m_MailData.REWARD.Count; i < size; ++i)
            {
                var item    = m_MailData.REWARD[i];
                // With RESTORE set, any item the player already holds at least one of is skipped:
                // it is not added and its slot is not dimmed again here. For example, a RESTORE
                // mail granting an item already held once adds nothing for that entry.
                if (m_MailData.RESTORE != 0 && DataManager.Instance.GetItemCount(item.ITEM_CODE) >= 1)
                    continue;

                
                DataManager.Instance.AddItem(item.ITEM_CODE, item.QTY);
                // Index i is valid because UpdateUI just rebuilt one slot per REWARD entry in the
                // same order.
                m_ListOfItemSlot[i].SetBlackOut(true);
            }



            GameManager.Instance.Notify<UIAsset>(UIAsset.kNOTIFY.Refresh);

            if (TutorialManager.Instance.GetTutorialType() == TutorialManager.kTUTORIAL.Mail)
            {
                GameManager.Instance.Pop<UIMailPopup>();
                GameManager.Instance.Pop<UIMail>();
                ScriptManager.Instance.MoveToNext();
            }
            UpdateButtonSprite(false);
        });
    }
    #endregion
}
