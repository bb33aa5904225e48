/*
 * Displays and drives the single timed quest held in the user's QUEST data through three states.
 * Ready means not started, and the quest type can be refreshed; Ing means running, with a
 * countdown that an ad or rubies can shorten; Finished means the reward can be claimed. UpdateUI
 * is the hub: it derives both remaining times from the server's UTC time against the stored start
 * and ad-view timestamps, picks the state, and is re-run after each server response and whenever
 * the app regains focus. Update advances the cached countdowns once per second. Claiming the
 * reward requests a new random quest and resets the quest fields back to Ready.
 */
using System;
using System.Text;
using UnityEngine;


/// <summary> 퀘스트 정보  </summary>
public sealed class UIQuest : Bratara.H5Layer
{
    public enum kSTATE : int            // markOn : 퀘스트 수행 상황
    {
        Ready, Ing, Finished,
    }

    public enum kNOTIFY : int
    {
        Refresh,            // 퀘스트 새로고침
        ShowAdRefreshTime,  // 새로고침 시간 보여준다
    }

    // Serialize Fields..
    [SerializeField] private UITexture m_TextureBG = null;              // 배경 이미지
    [SerializeField] private UILabel m_LabelOfState = null;             // 현재 퀘스트 상태
    [SerializeField] private UILabel m_LabelOfRemainTime = null;        // 퀘스트를 완료하기 까지 남은 시간
    [SerializeField] private UILabel m_LabelOfTip = null;               // 현재 퀘스트 상태 별 app에서 사용자에게 알리고자 함
    [SerializeField] private UILabel m_LabelOfReductionOfAd = null;     // 광고로 감소 시킬 수 있는 시간
    [SerializeField] private UILabel m_LabelOfReductionOfRuby = null;   // 루비로 감소 시킬 수 있는 시간

    [SerializeField] private GameObject m_RootOfProgressButton = null;  // 진행 관련 버튼 루트
    [SerializeField] private GameObject m_RootOfActionButton = null;    // 수행 관련 버튼 루트
    [SerializeField] private UISprite m_SpriteOfActionBtn = null;       // 수행 버튼 배경
    [SerializeField] private UILabel m_LabelOfAction = null;            // 버튼

    // 퀘스트 새로고침 UI
    [SerializeField] private GameObject m_RootOfRefresh = null;         // 롤러 시계 이미지 활성화를 위한 루트
    [SerializeField] private GameObject m_RootOfRefreshTime = null;     // 새로고치를 위해 광고를 수행하고 보상을 받기까지 남은 시간
    [SerializeField] private UILabel m_LabelOfRefresh = null;           // 새로고침시간

    // Local Variables..
    private float m_fTick;
    /// <summary>
    /// Seconds until the quest completes. UpdateUI recomputes it from timestamps, and while Ing it
    /// is decremented once per second.
    /// </summary>
    private double m_dRemainTime;
    /// <summary>
    /// Seconds left in the ad cooldown since the last ad view. It counts down in every state.
    /// </summary>
    private double m_dRemainAdTime;

    /// <summary>
    /// Selects which countdown Update runs. UpdateReady, UpdateIng and UpdateFinished each set it
    /// at their end.
    /// </summary>
    private kSTATE m_State; // 현재 퀘스트 진행 상황


    #region Override Methods..

    public override void DisposeObject()
    {
        Bratara.SingletonGameObject<Bratara.GameManager>.Instance.RemoveApplicationFocusEvent(UpdateApplicationFocus);
        Bratara.SingletonGameObject<Bratara.GameManager>.Instance.Notify<UILobby>(UILobby.kNOTIFY.ShowUI);
    }

    public override void Initialization()
    {
        base.Initialization();
        EscapeEvent = true;

        // Removed again in DisposeObject. Regaining focus recomputes both times from the server
        // clock, so time spent away is not lost by the per-second countdown.
        Bratara.SingletonGameObject<Bratara.GameManager>.Instance.AddApplicationFocusEvent(UpdateApplicationFocus);

        // The layer stays hidden until UpdateUI calls Show. When no quest is assigned yet, that
        // happens only after the server confirms the choice.
        Hide();

        // A QUEST_INDEX of 0 means no quest is assigned, so one is picked and sent to the server
        // first.
        if (Bratara.SingletonObject<DataManager>.Instance.UserData.QUEST.QUEST_INDEX == 0)
        {
            ChoiceQuestIndex();
            return;
        }

        UpdateUI();
    }

    public override void OnEscapeEvent()
    {
        Bratara.SingletonGameObject<Bratara.SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        Bratara.SingletonGameObject<Bratara.GameManager>.Instance.Pop<UIQuest>();
    }

    public override void Notify(Enum _value)
    {
        kNOTIFY type = Bratara.ExtensionManager.Parse<kNOTIFY>(_value);
        switch (type)
        {
            case kNOTIFY.Refresh: UpdateReady(); break;
            // Re-activates the remaining-time root that OnBtnRefresh hid before pushing the
            // refresh popup.
            case kNOTIFY.ShowAdRefreshTime: m_RootOfRefreshTime.SetActive(true); break;
        }
    }

    private void Update()
    {
        // Ready and Finished both run UpdateChangeAdTime, so the ad cooldown keeps counting while
        // no quest is running.
        if (m_State == kSTATE.Ing)
        {
            UpdateReductionAdTime();
        }
        else
        {
            UpdateChangeAdTime();
        }
    }

    #endregion


    #region Methods..

    private void UpdateChangeAdTime()
    {
        m_fTick += Time.deltaTime;
        // Example: a tick of 0.98 plus a 0.05 frame gives 1.03, so one second is consumed and 0.03
        // carries over. At most one second is consumed per frame, even after a long frame.
        if (m_fTick < 1.0f)
            return;
        m_fTick -= 1.0f;

        // The cooldown is decremented before the AD_VIEW_DT check, so it keeps falling even when
        // no label update follows.
        m_dRemainAdTime--;

        if (Bratara.SingletonObject<DataManager>.Instance.UserData.QUEST.AD_VIEW_DT == 0)
            return;

        // Minutes use % 3600, which drops whole hours, so 3725 seconds shows 02:05. Negative parts
        // are clamped to 00 by Mathf.Max.
        int nTotalSec = (int)m_dRemainAdTime;
        int nMinute = (nTotalSec % 3600) / 60;
        int nSec = (nTotalSec % 60);

        StringBuilder text = new StringBuilder();
        text.Append(Mathf.Max(0, nMinute).ToString("00"));
        text.Append(":");
        text.Append(Mathf.Max(0, nSec).ToString("00"));
        m_LabelOfRefresh.text = text.ToString();

        // At zero, AD_VIEW_DT is cleared locally. This stops further label updates here and lets
        // OnBtnReductionWithAd accept a new ad.
        if (m_dRemainAdTime <= 0)
        {
            // markOnChange : 끝나면 0 세팅냄.
            Bratara.SingletonObject<DataManager>.Instance.UserData.QUEST.AD_VIEW_DT = 0;
            m_LabelOfRefresh.text = Bratara.SingletonGameObject<Bratara.TextManager>.Instance.GetText(900051);
        }
    }

    /// <summary> 광고로 감소 시킬 수 </summary>
    private void UpdateReductionAdTime()
    {
        m_fTick += Time.deltaTime;
        if (m_fTick < 1.0f)
            return;
        m_fTick -= 1.0f;

        // Both counters advance together while the quest runs; the ad cooldown's label is handled
        // separately in UpdateRemainAdViewTime.
        m_dRemainTime--;
        m_dRemainAdTime--;

        UpdateRemainTime();
        UpdateRemainAdViewTime();
    }

    private void UpdateApplicationFocus(bool _active)
    {
        if (_active == false)
            return;

        // 포커스가 들어 왔을 시 시도할 이벤트
        UpdateUI();
    }

    /// <summary> 남은 시간 업데이트 </summary>
    private void UpdateRemainTime()
    {
        // Example: 3725 seconds gives 1 hour, 2 minutes and 5 seconds, shown as 01:02:05.
        int nTotalSec = (int)m_dRemainTime;
        int nHour = nTotalSec / 3600;
        int nMinute = (nTotalSec % 3600) / 60;
        int nSec = (nTotalSec % 60);

        StringBuilder text = new StringBuilder();
        text.Append(Mathf.Max(0, nHour).ToString("00"));
        text.Append(":");
        text.Append(Mathf.Max(0, nMinute).ToString("00"));
        text.Append(":");
        text.Append(Mathf.Max(0, nSec).ToString("00"));
        m_LabelOfRemainTime.text = text.ToString();

        // The ruby price is re-derived every second because it shrinks as m_dRemainTime drops.
        m_LabelOfReductionOfRuby.text = GetEssentialPrice().ToString();


        // Switching to Finished changes m_State, so Update stops running this countdown.
        if (m_dRemainTime <= 0)
        {
            // 퀘스트 완료
            UpdateFinished();
        }
    }

    /// <summary> 남은 광고 시청 시간 업데이트 </summary>
    private void UpdateRemainAdViewTime()
    {
        // With AD_VIEW_DT at 0 there is no cooldown, and the label keeps the text UpdateIng set.
        if (Bratara.SingletonObject<DataManager>.Instance.UserData.QUEST.AD_VIEW_DT == 0)
            return;

        int nTotalSec = (int)m_dRemainAdTime;
        int nMinute = (nTotalSec % 3600) / 60;
        int nSec = (nTotalSec % 60);

        StringBuilder text = new StringBuilder();
        text.Append(Mathf.Max(0, nMinute).ToString("00"));
        text.Append(":");
        text.Append(Mathf.Max(0, nSec).ToString("00"));
        m_LabelOfReductionOfAd.text = text.ToString();

        if (m_dRemainAdTime <= 0)
        {
            // markOn : 끝나면 0 세팅냄.
            Bratara.SingletonObject<DataManager>.Instance.UserData.QUEST.AD_VIEW_DT = 0;
            m_LabelOfReductionOfAd.text = Bratara.SingletonGameObject<Bratara.TextManager>.Instance.GetText(911003);
        }
    }

    /// <summary> UI 정보 갱신 </summary>
    private void UpdateUI()
    {
        Bratara.MY_QUEST_DATA data = Bratara.SingletonObject<DataManager>.Instance.UserData.QUEST;
        // A nonzero STDT means the quest has been started on the server.
        if (data.STDT != 0)
        {
            int nMaxQuestTime = Bratara.SingletonObject<DataManager>.Instance.GetIValue(Constants.kIVALUE_QUEST_TIME);                   // 퀘스트 수행 시간
            int nAdReductionTime = Bratara.SingletonObject<DataManager>.Instance.GetIValue(Constants.kIVALUE_QUEST_AD_REDUCTION);         // 광고 시청시 시간 감소
            int nAdDelayTime = Bratara.SingletonObject<DataManager>.Instance.GetIValue(Constants.kIVALUE_QUEST_AD_DELAY);           // 광고 시청가능시간까지의 딜레이

            long nCurDate = Bratara.SingletonObject<NetworkManager>.Instance.GetCurrentUTCTime();

            double dDifferent = Bratara.SingletonObject<Bratara.UtilManager>.Instance.GetDifferentSec(nCurDate, data.STDT);
            // Example: a quest time of 3600, 1000 seconds elapsed and 2 ads at 300 each gives 3600
            // - 1000 - 600 = 2000 seconds left.
            m_dRemainTime = nMaxQuestTime - dDifferent - (nAdReductionTime * data.AD_COUNT);

            // 광고 시청 가능시간에 대한 텀으로 인한 처리 부분
            double dAdDifferent = Bratara.SingletonObject<Bratara.UtilManager>.Instance.GetDifferentSec(nCurDate, data.AD_VIEW_DT);
            // The cooldown remaining is the configured delay minus the seconds elapsed since the
            // last ad view.
            m_dRemainAdTime = nAdDelayTime - dAdDifferent;

            // A nonzero USE_RUBY means rubies were paid, which finishes the quest whatever time
            // remains.
            if (m_dRemainTime <= 0 || data.USE_RUBY != 0)
            {
                UpdateFinished();
            }
            else
            {
                UpdateIng();
            }

            // Refreshing the quest type is offered only before the quest starts; UpdateReady turns
            // it back on.
            m_RootOfRefresh.SetActive(false);
        }
        else
        {
            UpdateReady();
        }

        UpdateTypeTexture();

        Show();
    }

    private void UpdateTypeTexture()
    {
        Bratara.MY_QUEST_DATA data = Bratara.SingletonObject<DataManager>.Instance.UserData.QUEST;
            // The texture path is built from QUEST_INDEX and loaded from the Quest bundle.
            string strPath = string.Format("Textures/Quest/QUEST_{0}.png", data.QUEST_INDEX);
        m_TextureBG.mainTexture = Bratara.SingletonGameObject<Bratara.ResourceManager>.Instance.LoadBundleResource<Texture2D>(kBUNDLE.Quest.ToString(), strPath);
    }

    private void UpdateReady()
    {
        // 텍스트
        m_LabelOfState.text = Bratara.SingletonGameObject<Bratara.TextManager>.Instance.GetText(911001);
        m_LabelOfTip.text = Bratara.SingletonGameObject<Bratara.TextManager>.Instance.GetText(911005);

        m_LabelOfAction.text = Bratara.SingletonGameObject<Bratara.TextManager>.Instance.GetText(900036); // 모험 떠나기
        m_LabelOfRemainTime.text = string.Empty;
        m_LabelOfRefresh.text = Bratara.SingletonGameObject<Bratara.TextManager>.Instance.GetText(900051);

        // 이미지
        m_SpriteOfActionBtn.spriteName = "BTN_B";

        // 활성화
        m_RootOfActionButton.SetActive(true);
        m_RootOfProgressButton.SetActive(false);
        m_RootOfRefresh.SetActive(true);

        // 광고 지연시간 남은 부분 갱신
        {
            // 광고 지연 시간값 가져오기
            int nSec = Bratara.SingletonObject<DataManager>.Instance.GetIValue(Constants.kIVALUE_QUEST_AD_DELAY);
            long nCurDate = Bratara.SingletonObject<NetworkManager>.Instance.GetCurrentUTCTime();
            Bratara.MY_QUEST_DATA data = Bratara.SingletonObject<DataManager>.Instance.UserData.QUEST;

            double dAdDifferent = Bratara.SingletonObject<Bratara.UtilManager>.Instance.GetDifferentSec(nCurDate, data.AD_VIEW_DT);
            m_dRemainAdTime = nSec - dAdDifferent;

            // Setting the tick to 1 makes the immediate UpdateChangeAdTime call consume a second
            // at once, filling the label without waiting a frame. It also takes one second off
            // m_dRemainAdTime.
            m_fTick = 1.0f;

            UpdateTypeTexture();
            UpdateChangeAdTime();
        }

        m_State = kSTATE.Ready;
    }

    private void UpdateIng()
    {
        // 텍스트
        m_LabelOfState.text = Bratara.SingletonGameObject<Bratara.TextManager>.Instance.GetText(911000); // 모험 중
        m_LabelOfTip.text = Bratara.SingletonGameObject<Bratara.TextManager>.Instance.GetText(911004);
        m_LabelOfReductionOfAd.text = Bratara.SingletonGameObject<Bratara.TextManager>.Instance.GetText(911003); // 광고로 감소 시킬 수 있는 시간
        // This base-price label is overwritten by UpdateRemainTime just below with
        // GetEssentialPrice, which is shown without cash formatting.
        m_LabelOfReductionOfRuby.text = Bratara.ExtensionManager.ParseToCashFormat(Bratara.SingletonObject<DataManager>.Instance.GetIValue(Constants.kIVALUE_QUEST_REDUCTION_RUBY_PRICE));

        // 활성화
        m_RootOfProgressButton.SetActive(true);
        m_RootOfActionButton.SetActive(false);

        UpdateRemainTime();

        UpdateRemainAdViewTime();

        m_State = kSTATE.Ing;
    }

    /// <summary> 퀘스트 종료 </summary>
    private void UpdateFinished()
    {
        m_LabelOfState.text = Bratara.SingletonGameObject<Bratara.TextManager>.Instance.GetText(911002);
        m_LabelOfTip.text = Bratara.SingletonGameObject<Bratara.TextManager>.Instance.GetText(911006);
        m_LabelOfRemainTime.text = string.Empty;
        m_LabelOfAction.text = Bratara.SingletonGameObject<Bratara.TextManager>.Instance.GetText(910006);    // 보상 받기

        m_SpriteOfActionBtn.spriteName = "BTN_A";

        m_RootOfProgressButton.SetActive(false);
        m_RootOfActionButton.SetActive(true);

        m_State = kSTATE.Finished;
    }

    #endregion


    #region Click Event Methods..

    /// <summary> AD 로 퀘스트 완료 시간 축소 </summary>
    public void OnBtnReductionWithAd()
    {
        Bratara.SingletonGameObject<Bratara.SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);

        Bratara.MY_QUEST_DATA myQuestData = Bratara.SingletonObject<DataManager>.Instance.UserData.QUEST;
        // An ad can be watched only when no cooldown is running.
        if (myQuestData.AD_VIEW_DT != 0)
        {
            return;
        }

        // The server request runs only from the reward callback. On response, the ad count and the
        // server-returned view time are stored, and UpdateUI recomputes both countdowns from them.
        // A false result means no ad was shown, and a toast is displayed instead.
        bool bResult = Bratara.SingletonObject<Bratara.AdmobManager>.Instance.ShowReward(
            kADMOB_UNIT_NAME.QuestReduction,
            delegate ()
            {
                Bratara.SingletonObject<NetworkManager>.Instance.ReqReductionQuest(true, 0, delegate (long _dt)
                {
                    Bratara.SingletonObject<Bratara.AnalyticsManager>.Instance.LogEvent(kTRACKING_NAME.Reduction_Quest_Ad_View);

                    myQuestData.AD_COUNT++;
                    myQuestData.AD_VIEW_DT = _dt;

                    UpdateUI();
                });
            }
        );

        if (bResult == false)
        {
            Bratara.UIToast toast = Bratara.SingletonGameObject<Bratara.PoolManager>.Instance.Pop<Bratara.UIToast>();
            toast.Show(900013);
        }
    }

    /// <summary> 퀘스트 시작하기 버튼 </summary>
    private void OnBtnStart()
    {
        // Storing the server's start timestamp and clearing AD_VIEW_DT makes UpdateUI take the
        // started path.
        Bratara.SingletonObject<NetworkManager>.Instance.ReqStartQuest(delegate (long _dt)
        {
            Bratara.MY_QUEST_DATA info = Bratara.SingletonObject<DataManager>.Instance.UserData.QUEST;
            info.STDT = _dt;
            info.AD_VIEW_DT = 0;
            UpdateUI();
        });
    }

    /// <summary> 루비로 퀘스트 완료 시간 축소 </summary>
    public void OnBtnReductionWithRuby()
    {
        // The price is fixed at click time and captured by the confirm callback. The same amount
        // is therefore sent, deducted and stored even if the countdown moves on while the popup is
        // open.
        int nReductionPrice = GetEssentialPrice();
        if (Bratara.SingletonObject<DataManager>.Instance.HasMoney(Constants.kITEM_CASH, nReductionPrice, true) == false)
        {
            // 재화가 부족하다
            return;
        }

        string strValue = Bratara.SingletonGameObject<Bratara.TextManager>.Instance.GetTextFormat(900056, nReductionPrice.ToString());

        UIPopup popup = Bratara.SingletonGameObject<Bratara.GameManager>.Instance.GetObject<UIPopup>();
        popup.UpdateUI(strValue);
        popup.UpdateCancelBtn(true, null, Constants.kTEXT_CANCEL);
        popup.UpdateConfirmBtn(true, delegate ()
        {
            Bratara.SingletonObject<NetworkManager>.Instance.ReqReductionQuest(false, nReductionPrice, delegate (long _dt)
            {
                Bratara.SingletonGameObject<Bratara.SoundManager>.Instance.PlayEffect(kBUNDLE.Sound, kSOUND_EFFECT.Sound04_Purchase);

                Bratara.SingletonObject<Bratara.AnalyticsManager>.Instance.LogEvent(kTRACKING_NAME.Reduction_Quest_Use_Ruby, "Ruby", nReductionPrice);

                Bratara.SingletonObject<DataManager>.Instance.UseItem(Constants.kITEM_CASH, nReductionPrice);
                // Storing the price in USE_RUBY makes UpdateUI treat the quest as finished.
                Bratara.SingletonObject<DataManager>.Instance.UserData.QUEST.USE_RUBY = nReductionPrice;
                UpdateUI();

                Bratara.SingletonGameObject<Bratara.GameManager>.Instance.Notify<UIAsset>(UIAsset.kNOTIFY.UpdateCash);
            });
        }, Constants.kTEXT_CONFIRM);
        popup.Show();
    }

    /// <summary> 퀘스트 시작 또는 보상 받기 </summary>
    public void OnBtnAction()
    {
        // In Ready this starts the quest. Otherwise it claims the reward; UpdateIng hides the
        // action root, so the button is only reachable in Ready or Finished.
        if (m_State == kSTATE.Ready)
        {
            OnBtnStart();
            return;
        }

        // The next quest is picked before the request. On success every quest field is reset, so
        // UpdateUI shows Ready for the new quest.
        Bratara.QUEST_DATA newData = Bratara.SingletonObject<DataManager>.Instance.GetRandomQuestData(0);
        Bratara.SingletonObject<NetworkManager>.Instance.ReqObtainQuest(newData.INDEX, delegate ()
        {
            Bratara.SingletonGameObject<Bratara.SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);

            // 퀘스트 갱신에 성공했다
            Bratara.MY_QUEST_DATA data = Bratara.SingletonObject<DataManager>.Instance.UserData.QUEST;
            data.QUEST_INDEX = newData.INDEX;
            data.STDT = 0;
            data.AD_COUNT = 0;
            data.AD_VIEW_DT = 0;
            data.USE_RUBY = 0;

            UpdateUI();
            Bratara.SingletonGameObject<Bratara.PoolManager>.Instance.Pop<Bratara.UIToast>().Show(900019);
        });
    }

    /// <summary> 퀘스트 유형 갱신하기 binding on button event </summary>
    public void OnBtnRefresh()
    {
        m_RootOfRefreshTime.SetActive(false);
        Bratara.SingletonGameObject<Bratara.GameManager>.Instance.Push<UIQuestRefreshPopup>(Constants.kPREFAB_UI_QUEST_REFRESH_POPUP, null);
    }

    #endregion

    /// <summary> 초기 퀘스트 인원 임의로 선정 </summary>
    private void ChoiceQuestIndex()
    {
        Bratara.QUEST_DATA data = Bratara.SingletonObject<DataManager>.Instance.GetRandomQuestData(0);


        // The index is saved only after the server confirms, and UpdateUI then shows the layer.
        Bratara.SingletonObject<NetworkManager>.Instance.ReqChoiceQuest(data.INDEX, delegate ()
        {
            Bratara.SingletonObject<DataManager>.Instance.UserData.QUEST.QUEST_INDEX = data.INDEX;
            UpdateUI();
        });
    }

    /// <summary> 루비로 축소할 경우 소모될 금액 가져오기 </summary>
    private int GetEssentialPrice()
    {
        // Example: 2000 seconds left, a reduction unit of 600 and a unit price of 5 give 2000 /
        // 600 truncated to 3, so 15 rubies. Below one unit, including zero or negative time,
        // Mathf.Max still charges one unit's price.
        int nCount = (int)(m_dRemainTime / Bratara.SingletonObject<DataManager>.Instance.GetIValue(Constants.kIVALUE_QUEST_RUBY_REDUCTION));
        return Mathf.Max(1, nCount) * Bratara.SingletonObject<DataManager>.Instance.GetIValue(Constants.kIVALUE_QUEST_REDUCTION_RUBY_PRICE);
    }
}
