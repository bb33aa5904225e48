/*
 * Offers two ways to swap the current quest for a random one: watching a rewarded ad, or paying
 * the cash item at the configured retry price. Initialization works out how many seconds remain
 * until the ad may be watched again, based on the stored AD_VIEW_DT. Update counts that down once
 * per accumulated second while AD_VIEW_DT is nonzero, and UpdateRemainTime shows it as mm:ss. When
 * the countdown reaches zero, UpdateRemainTime clears AD_VIEW_DT. Both swap paths send a network
 * request whose success handler reaches Refresh, which pops this popup and tells UIQuest to
 * refresh; DisposeObject tells UIQuest to show the ad refresh time.
 */
using Bratara;
using UnityEngine;

public sealed class UIQuestRefreshPopup : H5Layer
{//begin of class definition

    /// <summary>広告を見た際のメッセージを表示するラベル.</summary>
    [SerializeField] UILabel m_LabelOfMessage;
    /// <summary>広告視聴後のテキストを表示するラベル.</summary>
    [SerializeField] UILabel m_LabelOfAdTime;
    /// <summary>ルビーを使う場合のラベル.</summary>
    [SerializeField] UILabel m_LabelOfPrice;

    /// <summary>広告を見ている場合に残っている広告の時間</summary>
    double m_dRemainAdTime;
    /// <summary>広告を見ている場合にどのくらい時間が経ったか.</summary>
    float m_fTick;

    //============================================================

    public override void DisposeObject()
    {//begin of DisposeObject

        // 통보 처리.
        SingletonGameObject<GameManager>.Instance.Notify<UIQuest>(UIQuest.kNOTIFY.ShowAdRefreshTime);

    }//end of DisposeObject

    public override void Initialization()
    {//begin of Initialization

        base.Initialization();

        EscapeEvent = true;

        m_LabelOfMessage.text = SingletonGameObject<TextManager>.Instance.GetText(911007);
        m_LabelOfPrice.text = SingletonObject<DataManager>.Instance.GetIValue(Constants.kIVALUE_QUEST_RETRY_CHOICE_PRICE).ToString();

        MY_QUEST_DATA questData = SingletonObject<DataManager>.Instance.UserData.QUEST;
        int iAdDelay = SingletonObject<DataManager>.Instance.GetIValue(Constants.kIVALUE_QUEST_AD_DELAY);
        long lCurrentUTCTime = SingletonObject<NetworkManager>.Instance.GetCurrentUTCTime();
        // The remaining time is the delay in seconds minus elapsed seconds, e.g. delay 600 and 150
        // elapsed gives 450.
        double dElapsedSec = SingletonObject<UtilManager>.Instance.GetDifferentSec(lCurrentUTCTime, questData.AD_VIEW_DT);
        // This goes negative when more than the delay has passed, for example delay 600 with 700
        // elapsed gives -100. UpdateRemainTime then shows zeros and resets the cooldown.
        m_dRemainAdTime = iAdDelay - dElapsedSec;

        // Run once here so the label is correct before the first Update tick, and so a cooldown
        // that has already expired is cleared immediately.
        UpdateRemainTime();

    }//end of Initialization

    public override void OnEscapeEvent()
    {//begin of OnEscapeEvent

        SingletonGameObject<GameManager>.Instance.Pop<UIQuestRefreshPopup>();

    }//end of OnEscapeEvent

    void Update()
    {//begin of Update

        // Zero means no cooldown is running. Once UpdateRemainTime resets the value to zero, the
        // countdown stops and the expiry text stays on screen.
        if (SingletonObject<DataManager>.Instance.UserData.QUEST.AD_VIEW_DT == 0)
        { return; }

        m_fTick += Time.deltaTime;
        if (1.0f <= m_fTick)
        {
            // Subtracting instead of resetting keeps the fractional remainder, so 1.03 leaves 0.03
            // toward the next second.
            m_fTick -= 1.0f;
            m_dRemainAdTime -= 1.0f;
            UpdateRemainTime();
        }

    }//end of Update

    void UpdateRemainTime()
    {//begin of UpdateRemainTime

        int iTotalSec = (int)(m_dRemainAdTime);
        // The cast truncates toward zero and hours are dropped. For example, 3725 gives (125 / 60)
        // = 2 minutes and 5 seconds, shown as "02:05". Negative values yield negative parts that
        // Max clamps to 00.
        int iMinute = (iTotalSec % 3600) / 60;
        int iSec = (iTotalSec % 60);

        var builder = new System.Text.StringBuilder();
        builder.Append(Mathf.Max(0, iMinute).ToString("00"));
        builder.Append(":");
        builder.Append(Mathf.Max(0, iSec).ToString("00"));
        m_LabelOfAdTime.text = builder.ToString();

        if (m_dRemainAdTime <= 0.0d)
        {
            SingletonObject<DataManager>.Instance.UserData.QUEST.AD_VIEW_DT = 0L;
            m_LabelOfAdTime.text = SingletonGameObject<TextManager>.Instance.GetText(900051);
        }

    }//end of UpdateRemainTime

    public void OnBtnAdView()
    {//begin of OnBtnAdView

        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);

        MY_QUEST_DATA myQuestData = SingletonObject<DataManager>.Instance.UserData.QUEST;
        // While the cooldown is running, the ad button does nothing.
        if (myQuestData.AD_VIEW_DT != 0L)
        { return; }

        // Runs after the reward ad. It picks a random quest, passing the current QUEST_INDEX, and
        // requests the change with Refresh as the completion.
        SingletonObject<AdmobManager>.Instance.ShowReward(kADMOB_UNIT_NAME.QuestChange, () =>
            {
                SingletonObject<AnalyticsManager>.Instance.LogEvent(kTRACKING_NAME.Change_Quest_Ad_View);

                QUEST_DATA questData = SingletonObject<DataManager>.Instance.GetRandomQuestData(myQuestData.QUEST_INDEX);
                SingletonObject<NetworkManager>.Instance.ReqChangeQuestWithAd(questData.INDEX, Refresh);
            });

    }//end of OnBtnAdView

    public void OnBtnUseRuby()
    {//begin of OnBtnUseRuby

        int iRetryPreice = SingletonObject<DataManager>.Instance.GetIValue(Constants.kIVALUE_QUEST_RETRY_CHOICE_PRICE);
        // If HasMoney reports too little of the cash item, the swap stops here.
        if (!SingletonObject<DataManager>.Instance.HasMoney(Constants.kITEM_CASH, iRetryPreice, true))
        { return; }

        MY_QUEST_DATA questData = SingletonObject<DataManager>.Instance.UserData.QUEST;
        QUEST_DATA data = SingletonObject<DataManager>.Instance.GetRandomQuestData(questData.QUEST_INDEX);
        SingletonObject<NetworkManager>.Instance.ReqChangeQuestWithRuby(data.INDEX, () =>
            {
                SingletonGameObject<SoundManager>.Instance.PlayEffect(kBUNDLE.Sound, kSOUND_EFFECT.Sound04_Purchase);
                SingletonObject<AnalyticsManager>.Instance.LogEvent(kTRACKING_NAME.Change_Quest_Use_Ruby);
                Refresh();
            });

    }//end of OnBtnUseRuby

    void Refresh()
    {//begin of Refresh

        OnEscapeEvent();

        SingletonGameObject<GameManager>.Instance.Notify<UIQuest>(UIQuest.kNOTIFY.Refresh);

    }//end of Refresh

}//end of class definition
