using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Bratara;

/// <summary>
/// 한 화면에 모든 UI를 배치해야하기 때문에 이녀석은 대화창과 타임어택전용으로 사용함.
/// </summary>
public sealed class UITalkBox : H5Layer
{
    public enum kNOTIFY
    {
        EndEffect,
        ClearLog,
        EnableTouchBlock,
        DisableTouchBlock,
        DisposeChoiceSlot,
        Choice,
        EnableEscapeButton,
        ShowFreeTicket,
        HideFreeTicket,
    }

    //대화 타이핑효과 종류
    public enum kTYPING_TYPE
    {
        None,   //없이 바로출력
        Typing, //타이핑 출력
    }

    //--------------------------------------------------------------
    /// <summary>
    /// 이름별 컬러 정보.
    /// 인스펙터에서만 셋팅.
    /// </summary>
    [SerializeField]
    private List<NAME_TAG_COLOR> kNAME_TAG_COLOR;

    /// <summary>
    /// 타이핑 종류
    /// </summary>
    [SerializeField]
    private kTYPING_TYPE m_TypingType;

    /// <summary>
    /// 선택지 출력레이어
    /// </summary>
    [SerializeField]
    private GameObject m_RootOfChoice;

    /// <summary>
    /// 경고창 출력 레이어
    /// </summary>
    [SerializeField]
    private GameObject m_RootOfWarning;

    /// <summary>
    /// 타임어택 출력레이어
    /// </summary>
    [SerializeField]
    private GameObject m_RootOfTimeAttack;

    /// <summary>
    /// 터치 블럭
    /// </summary>
    [SerializeField]
    private GameObject m_RootOfTouchBlock;

    /// <summary>
    /// 힌트 루트
    /// </summary>
    [SerializeField]
    private GameObject m_RootOfHint;

    /// <summary>
    /// 힌트 태그 루트
    /// </summary>
    [SerializeField]
    private GameObject m_RootOfHintTag;

    /// <summary>
    /// 힌트 수량
    /// </summary>
    [SerializeField]
    private UILabel m_LabelOfHintQty;

    /// <summary>
    /// 잔여 시간 표시 스프라이트
    /// </summary>
    [SerializeField]
    private UISprite m_SpriteGuage;

    //잔여 시간 표기 라벨
    [SerializeField]
    private UILabel m_LabelOfRemainTime;

    [SerializeField]
    private GameObject m_RootOfDebug;

    /// <summary>
    /// 그만하기 버튼
    /// </summary>
    [SerializeField]
    private GameObject m_RootOfEscapeBtn;

    /// <summary>
    /// 오토 버튼
    /// </summary>
    [SerializeField]
    private GameObject m_RootOfAutoBtn;

    /// <summary>
    /// 로그 버튼
    /// </summary>
    [SerializeField]
    private GameObject m_RootOfLogBtn;

    //대화창 출력
    [SerializeField]
    private GameObject m_RootOfTalkBox;

    //캐릭터 이름 태그 표시
    [SerializeField]
    private GameObject m_RootNameTag;

    //캐릭터 이름 텍스트
    [SerializeField]
    private UILabel m_LabelName;

    //토크 텍스트 라벨
    [SerializeField]
    private UILabel m_LabelTalk;

    [SerializeField]
    private UILabel m_LabelDebugIndex;

    //오토 라벨
    [SerializeField]
    private UILabel m_LabelOfAuto;

    [SerializeField]
    private UISprite m_SpriteOfNameTagBG;

    //타이핑 대기 시간
    [SerializeField]
    private float kTYPING_END_DELAY = 0.25f;

    //프리온 표시영역
    [SerializeField]
    private GameObject m_RootOfFreeTicket;

    [SerializeField]
    private UILabel m_LabelOfFreeTicket;

    //한글자 타이핑 대기 시간
    [SerializeField]
    private float kTYPING_DELAY = 0.25f;

    //선택지 초기 활성화 딜레이
    [SerializeField]
    private float kCHOICE_ENABLE_DELAY = 0.25f;

    //선택지 중앙 위치
    [SerializeField]
    private float kCHOICE_CENTER_POSITION = -270f;

    //선택지 세로 간격
    [SerializeField]
    private float kCHOICE_CELL_HEIGHT = 90f;

    //선택지 X 위치
    [SerializeField]
    private float kCHOICE_ALIGN_X_POS = 30f;

    //--------------------------------------------------------------

    //대화로그 목록
    private List<TALK_LOG_DATA> m_ListOfTalkLog = new List<TALK_LOG_DATA>();

    //현재 출력중인 문자열
    private string m_sCurrentText;

    //현재 텍스트 타이핑 시간
    private float m_fTypingTime;

    //문자열 캐싱
    private char[] m_arrStringChar;

    //현재 타이핑 포지션
    private int m_nTypingPos;

    //토킹 종료 딜레이
    private float m_fTypingEndDelay;

    //씬 시작하고 경과된 시간.
    private float m_fPlayTime;

    //생성중인 선택지 슬롯들
    private List<UIChoiceSlot> m_ListOfChoiceSlot = new List<UIChoiceSlot>();

    //등장 애니메이션이 끝나지 않은 선택지 수량
    private int m_nEndAnimationCount;

    //타임어택 제한 시간
    private float m_fTimeAttackSec;

    //타임어택 제한 시간 캐싱
    private float m_fTime;

    //타임어택 경고창에서 연출해야할 선택지 목록
    private List<SELECT_DATA> m_ListOfSelectData;

    //가이지 사이즈 캐싱
    private float m_fGuageWidth;

    //힌트 OnOff
    private int m_nHint;

    /// <summary>
    /// 풀 매니저에게 관리될 객체를 반납하기위한 Dispose
    /// </summary>
    public override void DisposeObject()
    {
        m_ListOfTalkLog.Clear();

        if (null != m_ListOfSelectData)
        {
            m_ListOfSelectData.Clear();
        }

        DisposeChoiceSlot();
    }

    public override void Initialization()
    {
        base.Initialization();

        //최상단 레이어 확인 제외
        TopCheckable = false;
        EscapeEvent = true;

        //타임어택 가이지 기본 사이즈 캐싱
        m_fGuageWidth = m_SpriteGuage.width;

        //모든 출력 개체를 비활성 처리
        m_RootOfWarning.SetActive(false);
        m_RootOfTimeAttack.SetActive(false);
        m_RootOfChoice.SetActive(false);
        m_RootOfHint.SetActive(false);
        m_RootOfFreeTicket.SetActive(false);

        Hide();
    }

    public override void OnEscapeEvent()
    {
        OnBtnGiveUp();
    }

    public override void Show()
    {
        base.Show();

        bool display = !SingletonGameObject<TutorialManager>.Instance.IsTutorial();
        m_RootOfAutoBtn.SetActive(display);
        m_RootOfEscapeBtn.SetActive(display);
        m_RootOfLogBtn.SetActive(display);

        UpdateAutoButton();

        //디버그 출력 비활성화.
        m_RootOfDebug.SetActive(false);
    }

    public override void Hide()
    {
        base.Hide();

        m_RootOfTouchBlock.SetActive(false);
        DisposeChoiceSlot();

        //스크립트 진행 시점을 초기화
        m_fPlayTime = 0f;
    }

    public override void Notify(System.Enum _value)
    {
        switch (_value.Parse<kNOTIFY>())
        {
            //타이핑 강제 종료
            case kNOTIFY.EndEffect:
                {
                    // With no typing the text is already shown in full, so there is nothing to
                    // finish.
                    if (kTYPING_TYPE.None == m_TypingType)
                    {
                        return;
                    }

                    // A null cache means typing has already finished or never started; returning
                    // here keeps the end notice from being sent twice.
                    if (null == m_arrStringChar)
                    {
                        return;
                    }

                    // Skipping the effect shows the whole cached text at once, including any
                    // BBCode not yet reached, and sends the same end notice that normal completion
                    // sends.
                    m_sCurrentText = new string(m_arrStringChar);
                    UpdateTalkLabel();

                    //캐싱 내용 제거
                    m_arrStringChar = null;

                    //대화 완료 통지
                    SingletonGameObject<ScriptManager>.Instance.Notify(ScriptManager.kNOTIFY.EndTalkEffect);
                }
                break;

            //대화 내용 전체 비우기
            case kNOTIFY.ClearLog:
                {
                    m_ListOfTalkLog.Clear();
                }
                break;

            //터치 블럭 활성화.
            case kNOTIFY.EnableTouchBlock:
                {
                    m_RootOfTouchBlock.SetActive(true);
                }
                break;

            //터치 블럭 비활성화.
            case kNOTIFY.DisableTouchBlock:
                {
                    m_RootOfTouchBlock.SetActive(false);
                }
                break;

            //선택지 및 타임어택 비활성화
            case kNOTIFY.DisposeChoiceSlot:
                {
                    m_fTimeAttackSec = 0f;
                    m_RootOfHint.SetActive(false);
                    m_RootOfTouchBlock.SetActive(false);
                    m_RootOfTimeAttack.SetActive(false);
                    DisposeChoiceSlot();
                }
                break;

            //선택함
            case kNOTIFY.Choice:
                {
                    m_fTimeAttackSec = 0f;
                    m_RootOfTimeAttack.SetActive(false);
                }
                break;

            case kNOTIFY.EnableEscapeButton:
                {
                    m_RootOfEscapeBtn.SetActive(true);
                }
                break;

            //프리 티켓 출력
            case kNOTIFY.ShowFreeTicket:
                {
                    UpdateFreeTicket();
                }
                break;

            //프리 티켓 숨기기
            case kNOTIFY.HideFreeTicket:
                {
                    m_RootOfFreeTicket.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// 매 프레임 갱신
    /// </summary>
    void Update()
    {
        UpdateTyping();
        UpdateTimeAttack();
    }

    private void UpdateTyping()
    {
        //총 진행 시간 갱신
        m_fPlayTime += Time.deltaTime;

        //타이핑이 끝나고 일정 시간 기다려야하는 경우
        if (0f < m_fTypingEndDelay)
        {
            m_fTypingEndDelay -= Time.deltaTime;

            //타이밍 종료가 다되었다.
            if (0f < m_fTypingEndDelay)
            {
                return;
            }

            //대화 완료 통지.
            SingletonGameObject<ScriptManager>.Instance.Notify(ScriptManager.kNOTIFY.EndTalkEffect);
            return;
        }

        //타이핑 효과가 없는 경우
        if (kTYPING_TYPE.None == m_TypingType)
        {
            return;
        }

        //출력할 텍스트가 없음
        if (null == m_arrStringChar || m_arrStringChar.Length == m_nTypingPos)
        {
            return;
        }

        //타이핑 실행 시간 체크
        m_fTypingTime += Time.deltaTime;
        // The delay is subtracted rather than reset, so leftover time carries into the next
        // letter; at most one character is typed per frame even if several delays have passed.
        if (kTYPING_DELAY < m_fTypingTime)
        {
            m_fTypingTime -= kTYPING_DELAY;
        }
        else
        {
            return;
        }

        // A '[' that starts a colour code or a close tag is copied in one step, so the label never
        // shows half a BBCode tag.
        char InputChar = m_arrStringChar[m_nTypingPos];
        //대괄호 문자 감지
        if (InputChar.Equals('['))
        {
            //[000000ff] 패턴
            int moveIndex = CheckBBCodeOpenSymbol();
            if (moveIndex != m_nTypingPos)
            {
                MoveToIndex(moveIndex);
            }
            //[-] 패턴
            else
            {
                moveIndex = CheckBBCodeCloseSymbol();
                if (moveIndex != m_nTypingPos)
                {
                    // This repeats the call above and returns the same index, since the array and
                    // position have not changed.
                    MoveToIndex(CheckBBCodeCloseSymbol());
                }
                else
                {
                    //BBCode 구문에 해당하지 않음으로 [ 출력!
                    m_sCurrentText += InputChar.ToString();
                    UpdateTalkLabel();
                }
            }
        }
        else
        {
            m_sCurrentText += InputChar.ToString();
            UpdateTalkLabel();
        }

        //타이핑 재생 완료.
        if (m_arrStringChar.Length == ++m_nTypingPos)
        {
            m_arrStringChar = null;
            // In auto modes the end notice waits kTYPING_END_DELAY seconds so the reader sees the
            // whole line; in manual mode it is sent at once.
            if (ScriptManager.kAUTO.None != SingletonGameObject<ScriptManager>.Instance.GetAutoState())
            {
                m_fTypingEndDelay = kTYPING_END_DELAY;
            }
            else
            {
                //대화 완료 통지.
                SingletonGameObject<ScriptManager>.Instance.Notify(ScriptManager.kNOTIFY.EndTalkEffect);
            }
        }
    }

    /// <summary>
    /// 타임어택 잔여 시간 표시
    /// </summary>
    private void UpdateTimeAttack()
    {
        //타임어택 표시중일때만 처리
        if (0f >= m_fTimeAttackSec)
        {
            return;
        }

        //타임어택 창이 비활성 상태면 취소
        if (!m_RootOfTimeAttack.activeSelf)
        {
            return;
        }

        //팝업 표시중이면 카운팅 정지.
        if (SingletonGameObject<GameManager>.Instance.IsActive<UINetworkProgress>())
        {
            return;
        }

        //경과시간 계산
        m_fTimeAttackSec -= Time.deltaTime;

        //가이지 출력
        float GuageRatio = m_fTimeAttackSec / m_fTime;
        m_SpriteGuage.fillAmount = GuageRatio;
        m_LabelOfRemainTime.text = ((int)m_fTimeAttackSec).ToString() + "Sec";

        if (0f < m_fTimeAttackSec)
        {
            return;
        }

        //시간이 종료되었음으로 랜덤으로 선택지 선택.
        int index = Random.Range(0, m_ListOfChoiceSlot.Count);
        m_ListOfChoiceSlot[index].OnBtn();
    }

    /// <summary>
    /// 선택지 슬롯들을 모두 비우고 반납
    /// </summary>
    private void DisposeChoiceSlot()
    {
        for (int i = 0, imax = m_ListOfChoiceSlot.Count; i < imax; i++)
        {
            m_ListOfChoiceSlot[i].DisposeObject();
        }

        m_ListOfChoiceSlot.Clear();
        // Choice slots and the UIAcademySD layer are cleared together, so any disposal of the
        // choices also closes that layer.
        if (SingletonGameObject<GameManager>.Instance.IsActive<UIAcademySD>())
        {
            SingletonGameObject<GameManager>.Instance.Notify<UIAcademySD>(UIAcademySD.kNOTIFY.Destroy);
        }
    }

    //캐릭터 인덱스, 출력 텍스트, 선택지 정보
    public void UpdateTalkUI(int _charCode, string _talk, REWARD_GROUP_DATA _rewardData)
    {
        //캐릭터 이름 태그 표시 영역 처리
        if (0 != _charCode)
        {
            //캐릭터 이름 태그 출력
            m_LabelName.text = SingletonGameObject<TextManager>.Instance.GetText(_charCode);
            m_RootNameTag.SetActive(true);

            // Falls back to the entry with CHAR_CODE 0; the list set in the inspector must contain
            // one, or the colour assignment below fails.
            NAME_TAG_COLOR nameTagColor = kNAME_TAG_COLOR.Find((NAME_TAG_COLOR foundData) => foundData.CHAR_CODE == _charCode);
            if (null == nameTagColor)
            {
                //검출할 실패하면 기본 이름 찾기.
                nameTagColor = kNAME_TAG_COLOR.Find((NAME_TAG_COLOR foundData) => foundData.CHAR_CODE == 0);
            }

            m_SpriteOfNameTagBG.color = nameTagColor.COLOR;
        }
        //이름 태그 비활성
        else
        {
            m_RootNameTag.SetActive(false);
        }

        if (false == string.IsNullOrEmpty(_talk))
        {
            if (null != _rewardData)
            {
                //스테이터스 보상일때
                if (kITEM_TYPE.Status == SingletonObject<DataManager>.Instance.GetItemType(_rewardData.ITEM_CODE_1) && 0 != _rewardData.ITEM_QTY_1)
                {
                    // The sign of the quantity picks the text: positive uses 891001, zero is
                    // excluded above, negative uses 891002.
                    int nTextCode = 0 < _rewardData.ITEM_QTY_1 ? 891001 : 891002;
                    _talk = SingletonGameObject<TextManager>.Instance.GetText(nTextCode);
                    _talk = string.Format(_talk, SingletonGameObject<TextManager>.Instance.GetText(_rewardData.ITEM_CODE_1), _rewardData.ITEM_QTY_1);

                    //두번째 보상이 있을때
                    if (0 != _rewardData.ITEM_CODE_2)
                    {
                        nTextCode = 0 < _rewardData.ITEM_QTY_2 ? 891001 : 891002;
                        string nextItemTalk = SingletonGameObject<TextManager>.Instance.GetText(nTextCode);
                        _talk += "\n";
                        _talk += string.Format(nextItemTalk, SingletonGameObject<TextManager>.Instance.GetText(_rewardData.ITEM_CODE_2), _rewardData.ITEM_QTY_2);
                    }
                }
                else if (_talk.Contains("{0}"))
                {
                    _talk = string.Format(_talk, SingletonGameObject<TextManager>.Instance.GetText(_rewardData.ITEM_CODE_1));
                }
            }


            //타이핑 효과 적용중 아닐때만.
            m_TypingType = (ScriptManager.kAUTO.FastAuto == SingletonGameObject<ScriptManager>.Instance.GetAutoState()) ? kTYPING_TYPE.None : kTYPING_TYPE.Typing;

            //타이핑 효과 없음
            if (m_TypingType == kTYPING_TYPE.None)
            {
                m_sCurrentText = _talk;
                UpdateTalkLabel();

                //다음 스크립트 진행 딜레이를 조정.
                m_fTypingEndDelay = kTYPING_END_DELAY * Constants.kFAST_AUTO_END_DELAY;
            }
            //타이핑 효과 있음
            else
            {
                m_fTypingEndDelay = 0f;
                // The timer starts full so the first character appears on the very next Update
                // instead of after one delay.
                m_fTypingTime = kTYPING_DELAY;
                m_nTypingPos = 0;
                m_sCurrentText = string.Empty;
                UpdateTalkLabel();

                //타이핑 문자열 배열 캐싱
                m_arrStringChar = _talk.ToCharArray();
            }

            //대화 로그에 추가
            TALK_LOG_DATA newData = new TALK_LOG_DATA();
            newData.CHAR_INDEX = _charCode;
            newData.TALK = _talk;
            m_ListOfTalkLog.Add(newData);

            m_RootOfTalkBox.SetActive(true);
        }
        //토크가 없는 경우
        else
        {
            m_RootOfTalkBox.SetActive(false);
        }

        Show();
    }

    /// <summary>
    /// 패싱 티켓 다활성화 처리
    /// </summary>
    private void UpdateFreeTicket()
    {
        int Qty = SingletonObject<DataManager>.Instance.GetItemCount(Constants.kITEM_FREE_CHOICE);
        if (0 != Qty)
        {
            m_LabelOfFreeTicket.text = Qty.ToString();
            m_RootOfFreeTicket.SetActive(true);
        }
        else
        {
            m_RootOfFreeTicket.SetActive(false);
        }
    }

    /// <summary>
    /// 오토버튼이 상태를 표시
    /// </summary>
    private void UpdateAutoButton()
    {
        switch (SingletonGameObject<ScriptManager>.Instance.GetAutoState())
        {
            //오토모드 비활성 상태일때
            case ScriptManager.kAUTO.None:
                m_LabelOfAuto.text = "||";
                break;

            //오토모드 활성 상태일때
            case ScriptManager.kAUTO.Auto:
                m_LabelOfAuto.text = "Auto\nx1";
                break;

            //Fastf오토모드 활성 상태일때
            case ScriptManager.kAUTO.FastAuto:
                m_LabelOfAuto.text = "Auto\nx2";
                break;
        }
    }

    /// <summary>
    /// 선택지 표시
    /// </summary>
    /// <param name="_list">선택지 정보</param>
    /// <param name="_time">제한 시간</param>
    /// <param name="_hintOff">1= 사용 불가, 0 = 사용 가능</param>
    public void UpdateChoiceUI(List<SELECT_DATA> _list, float _time, int _hintOff)
    {
        Show();

        m_LabelOfHintQty.text = SingletonObject<DataManager>.Instance.GetItemCount(Constants.kITEM_HINT).ToString();
        //일단 힌트는 다 꺼놓음
        m_RootOfHint.SetActive(false);
        // A zero time shows the choices right away; any other time first shows the warning and
        // keeps the arguments until OnBtnCheckWarning.
        if (0f == _time)
        {
            m_RootOfWarning.SetActive(false);
            StartCoroutine(ShowChoiceSlot(_list, _time, _hintOff));
        }
        else
        {
            m_nHint = _hintOff;
            m_fTime = _time;
            m_ListOfSelectData = _list;
            m_RootOfWarning.SetActive(true);
        }
    }

    /// <summary>
    /// 선택지 출력및 타임어택 세팅
    /// </summary>
    /// <param name="_list">선택지 목록</param>
    /// <param name="_time">초단위 타임어택 시간</param>
    /// <param name="_hintOff">1= 사용 불가, 0 = 사용 가능</param>
    /// <returns></returns>
    private IEnumerator ShowChoiceSlot(List<SELECT_DATA> _list, float _time, int _hintOff)
    {
        yield return SingletonObject<YieldManager>.Instance.GetYield(kCHOICE_ENABLE_DELAY);

        //사용 가능한 힌트가 있는지 확인해서 활성화.
        bool availableHint = false;
        m_RootOfChoice.SetActive(true);
        // The counter is set before any slot is popped, so CheckTouchable callbacks from slots'
        // appear animations count down from the full number.
        m_nEndAnimationCount = _list.Count;
        int len = m_nEndAnimationCount;
        // sy is the top slot's Y; each next slot sits one cell height lower, centred on
        // kCHOICE_CENTER_POSITION.
        float sy = kCHOICE_CENTER_POSITION + SingletonObject<UtilManager>.Instance.GetFirstObjectPositionY(kCHOICE_CELL_HEIGHT, len);
        for (int i = 0; i < len; i++)
        {
            SELECT_DATA data = _list[i];
            UIChoiceSlot slot = SingletonGameObject<PoolManager>.Instance.Pop<UIChoiceSlot>(m_RootOfChoice.transform);
            slot.UpdateUI(data, CheckTouchable);
            slot.CacheTransform.localPosition = new Vector3(kCHOICE_ALIGN_X_POS, sy - i * kCHOICE_CELL_HEIGHT);

            //사용 가능한 힌트 선택지가 있는지 체크
            if (false == availableHint)
            {
                //가격이 없고 단순 출력 용도가 아닌 선택지 일때
                if (0 == data.PRICE && 0 != data.VALUE)
                {
                    availableHint = true;
                }
            }

            m_ListOfChoiceSlot.Add(slot);
            // Each slot waits kCHOICE_ENABLE_DELAY before the next, so n choices take (n + 1)
            // delays before the hint and timer appear.
            yield return SingletonObject<YieldManager>.Instance.GetYield(kCHOICE_ENABLE_DELAY);
        }

        // The hint shows only when at least one free choice has a nonzero VALUE and the caller
        // allowed hints (0).
        m_RootOfHint.SetActive(availableHint && 0 == _hintOff);
        m_RootOfHintTag.SetActive(m_RootOfHint.activeSelf);

        //타임어택 연출
        if (0f < _time)
        {
            m_fTimeAttackSec = _time;
            m_RootOfTimeAttack.SetActive(true);
            m_SpriteGuage.fillAmount = 1f;
            m_LabelOfRemainTime.text = ((int)m_fTimeAttackSec).ToString() + "Sec";
        }
    }

    //현재 진행 텍스트 출력
    private void UpdateTalkLabel()
    {
        //텍스트 어둡게 처리
        StringBuilder builder = new StringBuilder();
        // The whole line is wrapped in one colour tag; the [-] closes it, so colour codes inside
        // the text nest within it.
        builder.Append("[474747ff]");   //이 색상값으로 어둡게 텍스트 처리.
        builder.Append(m_sCurrentText);
        builder.Append("[-]");
        m_LabelTalk.text = builder.ToString();
    }

    /// <summary>
    /// 그만하기 버튼 이벤트
    /// </summary>
    public void OnBtnGiveUp()
    {
        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);

        //튜토리얼 포기 금지.
        if (true == SingletonGameObject<ScriptManager>.Instance.IsTutorial())
        {
            return;
        }

        //포기하시겠습니까?
        UIPopup popup = SingletonGameObject<GameManager>.Instance.GetObject<UIPopup>();
        popup.UpdateUI(950001);
        popup.UpdateCancelBtn(true, null, Constants.kTEXT_CANCEL);
        popup.UpdateConfirmBtn(true, () =>
        {
            SingletonGameObject<ScriptManager>.Instance.Notify(ScriptManager.kNOTIFY.GiveUp);
        }
        , Constants.kTEXT_CONFIRM);

        popup.Show();
    }

    /// <summary>
    /// 오토 버튼!
    /// </summary>
    public void OnBtnAuto()
    {
        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        // In round 0 an Auto state gets an extra mode change before the usual one, so the button
        // moves past the state that follows Auto.
        if (SingletonObject<DataManager>.Instance.UserData.ROUND == 0)
        {
            if (SingletonGameObject<ScriptManager>.Instance.GetAutoState() == ScriptManager.kAUTO.Auto)
            {
                SingletonGameObject<ScriptManager>.Instance.Notify(ScriptManager.kNOTIFY.ChangeAutoMode);
            }
        }
        SingletonGameObject<ScriptManager>.Instance.Notify(ScriptManager.kNOTIFY.ChangeAutoMode);

        //오토 라벨 갱신
        UpdateAutoButton();
    }

    /// <summary>
    /// 대화로그
    /// </summary>
    public void OnBtnTalkLog()
    {
        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        //대화 로그를 열었을때는 오토모드를 강제적으로 종료
        if (ScriptManager.kAUTO.None != SingletonGameObject<ScriptManager>.Instance.GetAutoState())
        {
            SingletonGameObject<ScriptManager>.Instance.Notify(ScriptManager.kNOTIFY.StopAutoMode);
            UpdateAutoButton();
        }

        SingletonGameObject<GameManager>.Instance.Push<UITalkLog>(Constants.kPREFAB_UI_TALK_LOG, null);

        //입력된 로그(텍스트)를 표시
        UITalkLog talkLog = SingletonGameObject<GameManager>.Instance.GetObject<UITalkLog>();
        talkLog.UpdateUI(m_ListOfTalkLog);
    }

    /// <summary>
    /// 사용할 수 있는 선택지 강제 확정.
    /// </summary>
    public void OnBtnUseHint()
    {
        ITEM_DATA HintData = SingletonObject<DataManager>.Instance.GetItemData(Constants.kITEM_HINT);
        //힌트 상품이 없으면 경고창을 띄우도록 한다.
        if (null == HintData || 0 == HintData.QTY)
        {
            SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
            //정말로 패싱을 사용하시겠습니까?
            UIPopup popup = SingletonGameObject<GameManager>.Instance.GetObject<UIPopup>();
            popup.UpdateUI(900046);
            popup.UpdateCancelBtn(true, null, Constants.kTEXT_CANCEL);
            popup.UpdateConfirmBtn(true, () =>
            {
                SingletonGameObject<GameManager>.Instance.Push<UIShop>(Constants.kPREFAB_UI_SHOP, null);
            }
            , Constants.kTEXT_CONFIRM);

            popup.Show();
            return;
        }

        //네트워크와 연동되었음으로 아이템이 적용되어야 가이드 출력 가능
        SingletonObject<NetworkManager>.Instance.ReqUseItem(HintData.ITEM_CODE, 1, () =>
        {
            SingletonGameObject<SoundManager>.Instance.PlayEffect
            (
                kBUNDLE.Sound,
                kSOUND_EFFECT.Sound07_UP
            );

            //힌트 사용 처리
            SingletonObject<DataManager>.Instance.UseItem(Constants.kITEM_HINT, 1);

            //후보 슬롯 찾기
            UIChoiceSlot foundSlot = null;
            for (int i = 0, imax = m_ListOfChoiceSlot.Count; i < imax; i++)
            {
                UIChoiceSlot slot = m_ListOfChoiceSlot[i];
                SELECT_DATA data = slot.GetData();

                //가격이 있거나 가치가 0인 슬롯은 제외~
                if (0 != data.PRICE || 0 == data.VALUE)
                {
                    continue;
                }

                //인덱스에 해당하는 슬롯 캐싱 처리
                //이미 힌트로 사용된 데이터는 가치확인을 할 필요가없음
                if (null != foundSlot && foundSlot.GetData().VALUE >= data.VALUE)
                {
                    continue;
                }

                foundSlot = slot;
            }

            if (null == foundSlot)
            {
                return;
            }

            //최우선 선택지가 들어감.
            foundSlot.UpdateHintBG();
            m_RootOfHint.SetActive(false);
        });
    }

    /// <summary>
    /// Confirms the time attack warning and starts the stored choices; the escape button stays
    /// hidden during the countdown.
    /// </summary>
    public void OnBtnCheckWarning()
    {
        m_SpriteGuage.fillAmount = 1f;
        m_RootOfEscapeBtn.SetActive(false);
        m_RootOfTimeAttack.SetActive(true);
        m_RootOfWarning.SetActive(false);
        StartCoroutine(ShowChoiceSlot(m_ListOfSelectData, m_fTime, m_nHint));
    }

    private void CheckTouchable()
    {
        //까지지 애니메이션 수량 체크.
        if (0 != --m_nEndAnimationCount)
        {
            return;
        }

        for (int i = 0, imax = m_ListOfChoiceSlot.Count; i < imax; i++)
        {
            m_ListOfChoiceSlot[i].SetTouchable(true);
        }
    }

    //[000000ff] 또는 [-]패턴 검출해 내기 시작부 찾기
    private int CheckBBCodeOpenSymbol()
    {
        int nLen = m_arrStringChar.Length;
        // Checks the six characters after '[' for hex digits.
        int nStartPos = m_nTypingPos + 1;
        int nMaxPos = nStartPos + 6;

        int nChar;
        char InputChar;
        for (int i = nStartPos; i < nMaxPos; i++)
        {
            //배열 인덱스를 초과했다.
            if (i >= nLen)
            {
                return m_nTypingPos;
            }

            InputChar = m_arrStringChar[i];
            nChar = InputChar;
            if (48 <= nChar && nChar <= 57)
            {
                continue;
            }

            if (65 <= nChar && nChar <= 70)
            {
                continue;
            }

            if (97 <= nChar && nChar <= 102)
            {
                continue;
            }

            return m_nTypingPos;
        }

        // The tag closes right after the six digits, or two further on with an alpha: '[' at 10
        // gives the ']' at 17 for "[rrggbb]" or 19 for "[rrggbbaa]", and MoveToIndex copies
        // through it; anything else is no colour tag.
        int nClosePos = System.Array.IndexOf(m_arrStringChar, ']', nMaxPos);
        return (nClosePos == nMaxPos || nClosePos == nMaxPos + 2) ? nClosePos : m_nTypingPos;
    }

    private int CheckBBCodeCloseSymbol()
    {
        int nLen = m_arrStringChar.Length;
        int nCheckPos = m_nTypingPos;
        if (++nCheckPos < nLen)
        {
            //'-' 부호가 아니면 처리 취소
            if (!m_arrStringChar[nCheckPos].Equals('-'))
            {
                return m_nTypingPos;
            }

            // If the text ends right after "[-", the index past the end is still returned.
            if (++nCheckPos < nLen && !m_arrStringChar[nCheckPos].Equals(']'))
            {
                return m_nTypingPos;
            }

            // Returns the index of ']', for example '[' at 5 gives 7; MoveToIndex copies through 7
            // inclusive.
            return nCheckPos;
        }
        else
        {
            return m_nTypingPos;
        }
    }

    private void MoveToIndex(int _checkIndex)
    {
        if (m_nTypingPos == _checkIndex)
        {
            return;
        }

        //텍스트를 스킵 처리해야함.
        StringBuilder builder = new StringBuilder();
        // The copy includes _checkIndex, and m_nTypingPos ends on it; UpdateTyping's ++ then moves
        // past it.
        for (int i = m_nTypingPos; i <= _checkIndex; i++)
        {
            builder.Append(m_arrStringChar[i]);
            m_nTypingPos = i;
        }

        m_sCurrentText += builder.ToString();
        UpdateTalkLabel();
    }
}
