/*
 * Drives one dialogue choice button. UpdateUI fills the label and payment badge and locks input.
 * Once SetTouchable(true) unlocks it, OnBtn either buys a priced choice not yet owned, by free
 * ticket or cash, or sends the choice itself. After a choice the server callback plays a sound and
 * starts RewardEffect. That runs the bond, status and item effects one after another, then
 * EndEffect moves the script on and tells the talk box to dispose the choice slots.
 */
using UnityEngine;
using System.Collections;
using System;
using Bratara;

public sealed class UIChoiceSlot : H5Object
{
    [SerializeField]
    private UILabel         m_Label;                        
    [SerializeField]
    private GameObject      m_RootOfHint;

    [SerializeField]
    private float kSTATUS_EFFECT_BOTTOM_POS = 50;
    [SerializeField]
    private float kSTATUS_CELL_HEIGHT = 80;
    [SerializeField]
    private GameObject m_RootOfPaymentInfo;
    [SerializeField]
    private GameObject m_RootOfPrice;
    [SerializeField]
    private UILabel m_LabelOfPrice;
    [SerializeField]
    private GameObject m_RootOfFreeTicket;
    

    
    /// <summary>
    /// Set by UpdateUI and invoked directly by EndShowAnimation, so UpdateUI must run before the
    /// show animation ends.
    /// </summary>
    private Action          m_EndAnimation;
    /// <summary>
    /// While false, OnBtn only plays the touch sound. UpdateUI resets it, and only SetTouchable
    /// turns it on.
    /// </summary>
    private bool            m_bTouchable;
    private SELECT_DATA     m_Data;

    public override void DisposeObject()
    {
        m_Data = null;
        SingletonGameObject<PoolManager>.Instance.Push<UIChoiceSlot>(CacheGameObject);
    }


    public void UpdateUI(SELECT_DATA _data, Action _endAnimationCallback)
    {
        m_bTouchable = false;

        m_Data = _data;
        m_EndAnimation = _endAnimationCallback;
        // Wraps the script text in an NGUI colour tag, so the label renders it in that hex colour
        // until the closing [-].
        m_Label.text = string.Format("[765050]{0}[-]", SingletonGameObject<ScriptManager>.Instance.GetScript(m_Data.INDEX_BUTTON));    

        m_RootOfHint.SetActive(false);
        UpdatePaymentUI();
        Show();
    }

    public void UpdatePaymentUI()
    {
        // There are three states. If the choice is priced and HasSelect does not report it, the
        // slot shows a price or the free ticket. If it is priced and already owned, the payment
        // root stays up without a price. If it is free, the payment root is hidden.
        if (m_Data.PRICE != 0 && SingletonObject<DataManager>.Instance.HasSelect(m_Data.SELECT_CODE) == false)
        {
            bool haveTicket = SingletonObject<DataManager>.Instance.HasItem(Constants.kITEM_FREE_CHOICE, 1);
            if(haveTicket == true)
            {
                m_LabelOfPrice.enabled = false;
                m_RootOfFreeTicket.SetActive(true);
                // The talk box is told to show the free ticket on every pass through this branch,
                // including the refresh after a failed or repeated check.
                SingletonGameObject<GameManager>.Instance.Notify<UITalkBox>(UITalkBox.kNOTIFY.ShowFreeTicket);
            }
            else
            {
                m_LabelOfPrice.text = m_Data.PRICE.ParseToCashFormat();
                m_LabelOfPrice.enabled = true;
                m_RootOfFreeTicket.SetActive(false);
            }
            m_RootOfPaymentInfo.SetActive(true);
            m_RootOfPrice.SetActive(true);
            
        }
        else if(m_Data.PRICE != 0)
        {
            m_RootOfPaymentInfo.SetActive(true);
            m_RootOfPrice.SetActive(false);
        }
        else
        {
            m_RootOfPaymentInfo.SetActive(false);
        }
    }

    public void UpdateHintBG()
    {
        m_RootOfHint.SetActive(true);
    }
    


    public void OnBtn()
    {
        if (m_bTouchable == false)
        {
            SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
            return;
        }


        // This is the same test as UpdatePaymentUI. A successful purchase reruns UpdatePaymentUI,
        // which moves the slot to the owned state, so the player must tap again to actually
        // choose.
        if (m_Data.PRICE != 0 &&
            SingletonObject<DataManager>.Instance.HasSelect(m_Data.SELECT_CODE) == false)
        {
            bool haveTicket = SingletonObject<DataManager>.Instance.HasItem(Constants.kITEM_FREE_CHOICE, 1);
            // A ticket skips the cash check. Without one, the tap is ignored unless HasMoney
            // confirms the price.
            if(!haveTicket && SingletonObject<DataManager>.Instance.HasMoney(Constants.kITEM_CASH, m_Data.PRICE, true) == false)
            {
                return;
            }


            //구매처리
            SingletonObject<NetworkManager>.Instance.ReqBuySelect(m_Data, haveTicket, () =>
            {
                SingletonObject<AnalyticsManager>.Instance.LogEventBuyChoice(m_Data.INDEX);
                //구매 완료 처리
                SingletonGameObject<SoundManager>.Instance.PlayEffect(kBUNDLE.Sound, kSOUND_EFFECT.Sound04_Purchase);
                UpdatePaymentUI();
                // haveTicket is captured before the request, so the ticket is hidden based on the
                // state at tap time.
                if (haveTicket)
                {
                    SingletonGameObject<GameManager>.Instance.Notify<UITalkBox>(UITalkBox.kNOTIFY.HideFreeTicket);
                }
            });
        }
        else
        {
            //선택지 선택 처리
            SingletonObject<NetworkManager>.Instance.ReqChoice(m_Data, () =>
            {
                SingletonObject<AnalyticsManager>.Instance.LogEventUseHint(m_Data.INDEX, m_RootOfHint.activeSelf);

                kSOUND_EFFECT effect = kSOUND_EFFECT.None;
                // Picks the sound from VALUE: for example 15 gives UP, 0 to 10 gives Success, and
                // -3 gives DOWN.
                if (m_Data.VALUE > 10)
                {
                    effect = kSOUND_EFFECT.Sound07_UP;
                }
                else if (m_Data.VALUE >= 0)
                {
                    effect = kSOUND_EFFECT.Sound03_Success;
                }
                else
                {
                    effect = kSOUND_EFFECT.Sound08_DOWN;
                }
                SingletonGameObject<SoundManager>.Instance.PlayEffect(kBUNDLE.Sound, effect);

                StartCoroutine(RewardEffect());
            });
        }
        
        

        
    }

    private IEnumerator RewardEffect()
    {
        // Shared by every stage. A stage sets it true, the effect's callback clears it, and the
        // loop yields one frame at a time until then. This keeps the effects strictly sequential.
        // A stage whose value is zero is skipped.
        bool isPlaying = false;

        SingletonGameObject<GameManager>.Instance.Notify<UITalkBox>(UITalkBox.kNOTIFY.Choice);
        //유대감
        if(m_Data.VALUE != 0)
        {
            isPlaying = true;

            SingletonGameObject<GameManager>.Instance.Push<UIGoodFeeling>(Constants.kPREFAB_UI_GOOD_FEELING, null);
            UIGoodFeeling goodFeelingEffect = SingletonGameObject<GameManager>.Instance.GetObject<UIGoodFeeling>();
            goodFeelingEffect.UpdateUI(m_Data.TARGET, m_Data.VALUE, () =>
            {
                isPlaying = false;
            });

            //연출 끝날 때까지 대기
            while (isPlaying) { yield return null; }
        }
        

        //스테이터스
        if(m_Data.STATUS_VALUE_1 != 0)
        {
            isPlaying = true;

            //스테이터스 연출 준비
            ITEM_ATTRIBUTE_DATA statusData = new ITEM_ATTRIBUTE_DATA();
            // Only STATUS_VALUE_1 gates this stage. The second type and value pair is passed in as
            // it is, even when it is zero.
            statusData.SetStatus(m_Data.STATUS_TYPE_1, m_Data.STATUS_VALUE_1);
            statusData.SetStatus(m_Data.STATUS_TYPE_2, m_Data.STATUS_VALUE_2);

            SingletonGameObject<GameManager>.Instance.Push<UIStatusDirection>(Constants.kPREFAB_UI_STATUS_DIRECTION, null);
            UIStatusDirection statusDirection = SingletonGameObject<GameManager>.Instance.GetObject<UIStatusDirection>();
            statusDirection.UpdateUI(statusData,()=> { isPlaying = false; });

            //연출 끝날 때까지 대기
            while (isPlaying) { yield return null; }
        }
           
    

        //아이템
        if(m_Data.ITEM_CODE != 0)
        {
            isPlaying = true;

            // Text 881001 serves as the format string, with the item's name placed at {0}.
            string message = string.Format(SingletonGameObject<TextManager>.Instance.GetText(881001), SingletonGameObject<TextManager>.Instance.GetText(m_Data.ITEM_CODE));

            SingletonGameObject<GameManager>.Instance.Push<UIItemObtain>(Constants.kPREFAB_UI_ITEM_OBTAIN, null);
            UIItemObtain itmObt = SingletonGameObject<GameManager>.Instance.GetObject<UIItemObtain>();
            itmObt.UpdateUI(m_Data.ITEM_CODE, message, () =>{ isPlaying = false; });

            //연출 끝날 때까지 대기
            while (isPlaying) { yield return null; }
        }

        // Runs only after every started effect has reported back through its callback.
        EndEffect();
    }

    private void EndEffect()
    {
        
        SingletonGameObject<GameManager>.Instance.Notify<UITalkBox>(UITalkBox.kNOTIFY.EnableEscapeButton);
        // Both branches end by disposing the choice slots. An ending choice goes to CheckEnding,
        // and any other choice jumps the script to the line after this choice's INDEX.
        if (m_Data.ENDING_CHOICE != 0)
        {
            //선택으로 엔딩 진입 체크
            SingletonGameObject<ScriptManager>.Instance.CheckEnding(m_Data.ENDING_CHOICE);
            SingletonGameObject<GameManager>.Instance.Notify<UITalkBox>(UITalkBox.kNOTIFY.DisposeChoiceSlot);
        }
        else
        {
            //같은 대사 분기점 중 동일 로그 중 선택한 선택지 다음 대사로 이동
            SingletonGameObject<ScriptManager>.Instance.MoveToChoice(m_Data.INDEX);

            SingletonGameObject<GameManager>.Instance.Notify<UITalkBox>(UITalkBox.kNOTIFY.DisposeChoiceSlot);
        }
    }

    public SELECT_DATA GetData()
    {
        return m_Data;
    }

    /// <summary>
    /// 선택지 연출 끝남
    /// </summary>
    public void EndShowAnimation()
    {
        // This is the hook the show animation calls when it ends. The owner's callback decides
        // when touch is enabled.
        m_EndAnimation();
    }

    /// <summary>
    /// 연출 끝난 다음 터치할 수 있도록
    /// </summary>
    /// <param name="_touchable"></param>
    public void SetTouchable(bool _touchable)
    {
        m_bTouchable = _touchable;
    }
}
