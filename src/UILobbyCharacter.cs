using System;
using UnityEngine;
using Bratara;

public sealed class UILobbyCharacter : H5Layer
{
    #region Field

    [SerializeField]
    private int         kDEFAULT_PANEL_DEPTH;               //대화 캐릭터 패널 기본 심도 값
    [SerializeField]
    private int         kTUTORIAL_PANEL_DEPTH;              //대화 캐릭터 패널 심도 값 (튜토리얼용)
    [SerializeField]
    private Vector2     kTUTORIAL_CHAR_POS;                 //대화 캐릭터 위치 값 (튜토리얼용)
    [SerializeField]
    private Vector2     kTUTORIAL_TALK_BOX_POS;             //대화 캐릭터 말풍선 위치 값 (튜토리얼용)
    [SerializeField]
    private Vector2     kLOBBY_CHAR_POS;                    //대화 캐릭터 위치 값 (로비용)
    [SerializeField]
    private Vector2     kLOBBY_TALK_BOX_POS;                //대화 캐릭터 말풍선 위치 값 (로비용)

    [SerializeField]
    private GameObject  m_RootOfTalkBox;
    [SerializeField]
    private GameObject  m_RootOfTouchPanel;
    [SerializeField]
    private UISprite    m_SpriteOfTouchBG;
    [SerializeField]
    private UILabel     m_LabelOfMessage;                   //튜토리얼 대화 캐릭터 말풍선 메세지 Label

    #endregion

    private Action      m_TutorialCallback;
    private UICharacter m_Character;

    #region Override Method

    public override void DisposeObject()
    {
        if(m_Character != null)
        {
            m_Character.DisposeObject();
            m_Character = null;
        }

    }

    /// <summary>
    /// 초기화
    /// </summary>
    public override void Initialization()
    {
        base.Initialization();

        EscapeEvent = false;                            //Esc키 체크 불가
        TopCheckable = false;                           //최 상단 체크 불가
        m_RootOfTouchPanel.SetActive(false);            //대화 스킵 터치 패널 비활성화
        m_RootOfTalkBox.SetActive(false);               //말풍선 비활성화
    }

    /// <summary>
    /// 활성화
    /// </summary>
    public override void Show()
    {
        base.Show();

        if(m_Character == null)
        {
            // The character is taken from the pool on the first Show only. Hide gives it back, so
            // every Show after a Hide creates it again.
            m_Character = SingletonGameObject<PoolManager>.Instance.Pop<UICharacter>(CacheTransform);
            m_Character.UpdateUI(kCHAR_INDEX.Arieta, 1, 0);
        }
        m_Character.UpdatePosition(kCHAR_POS.Center);
        UpdateTip();
    }

    /// <summary>
    /// 비활성화
    /// </summary>
    public override void Hide()
    {
        base.Hide();

        if(m_Character != null)
        {
            m_Character.DisposeObject();
            m_Character = null;
        }

        m_TutorialCallback = null;
        // Hide resets the depth and background colour that the tutorial notifications may have
        // changed.
        GetPanel().depth = kDEFAULT_PANEL_DEPTH;
        m_SpriteOfTouchBG.color = new Color(0f, 0f, 0f, 0.5f);
        m_RootOfTouchPanel.SetActive(false);            //대화 스킵 터치 패널 비활성화
        m_RootOfTalkBox.SetActive(false);               //말풍선 비활성화
    }

    public override void Notify(Enum _value)
    {
        switch (_value.Parse<kNOTIFY>())
        {
            case kNOTIFY.MoveToLeft:
                Notify(kNOTIFY.AlphaTouchBG);
                if(m_Character != null)
                {
                    m_Character.UpdatePosition(kCHAR_POS.Left);
                }
                m_RootOfTalkBox.SetActive(false);
                break;
            case kNOTIFY.MoveToCenter:
                m_RootOfTouchPanel.SetActive(false);
                if (m_Character != null)
                {
                    m_Character.UpdatePosition(kCHAR_POS.Center);
                }
                UpdateTip();
                break;
            case kNOTIFY.DisableTalkBox:                         //말풍선 Off
                m_RootOfTalkBox.SetActive(false);
                break;
            case kNOTIFY.MoveToTutorial:
                UpdateMoveToTutorial();
                break;
            case kNOTIFY.AlphaTouchBG:
                m_SpriteOfTouchBG.color = new Color(0f,0f,0f, 0.5f);
                m_RootOfTouchPanel.SetActive(true);
                break;
            case kNOTIFY.BlackTouchBG:
                m_SpriteOfTouchBG.color = Color.black;
                m_RootOfTouchPanel.SetActive(true);
                break;
            case kNOTIFY.DisbleTouchBG:
                m_RootOfTouchPanel.SetActive(false);
                break;
            case kNOTIFY.RefreshClothes:
                // The character is null after Hide; the next Show dresses it anew.
                if (m_Character != null)
                {
                    m_Character.UpdateUI(kCHAR_INDEX.Arieta, 1, 0);
                }
                break;
            case kNOTIFY.DefaultDepth:
                if (m_Character != null)
                {
                    m_Character.UpdateDepth(kDEFAULT_PANEL_DEPTH);
                }
                break;
            case kNOTIFY.TutorialDepth:
                if (m_Character != null)
                {
                    m_Character.UpdateDepth(kTUTORIAL_PANEL_DEPTH);
                }
                break;
            case kNOTIFY.ShowTip:
                UpdateTip();
                break;
            case kNOTIFY.HideTop:
                m_RootOfTalkBox.SetActive(false);
                break;
        }
    }
#endregion

    /// <summary>
    /// 다음 대사  연출 선택 로비 튜토리얼을 위해 대화 캐릭터 위치 변경 
    /// </summary>
    private void UpdateMoveToTutorial()
    {
        
        GetPanel().depth = kTUTORIAL_PANEL_DEPTH;                          //Event Panel, BG Image 최상위로 변경
        // The character is drawn one depth above the tutorial panel so that it stays above the
        // dark touch background.
        m_Character.UpdateDepth(kTUTORIAL_PANEL_DEPTH + 1);
        m_Character.CacheTransform.localPosition = kTUTORIAL_CHAR_POS;              //대화 캐릭터 위치 로비 튜토리얼 위치로 변경
        m_RootOfTalkBox.transform.localPosition = kTUTORIAL_TALK_BOX_POS;           //대화 캐릭터 말풍선 위치 로비 튜토리얼 위치로 변경
        m_RootOfTouchPanel.SetActive(true);                                         //대화 캐릭터 터치 패널 활성화
    }
    
    /// <summary>
    /// 튜토리얼 말풍선 위치 및 대사 업데이트
    /// </summary>
    public void UpdateTutorial(int _textCode, Action _callback)
    {
        // The callback is kept until Hide clears it, so each tap calls it again until it is
        // replaced.
        m_TutorialCallback = _callback;
        m_RootOfTalkBox.SetActive(true);
        m_LabelOfMessage.text = SingletonGameObject<TextManager>.Instance.GetText(_textCode);
    }

    public void UpdateTip()
    {
        // The upper bound is exclusive for the int overload, so the tip codes are 1001 to 1050.
        int tipCode = UnityEngine.Random.RandomRange(1001, 1051);
        m_LabelOfMessage.text = SingletonGameObject<TextManager>.Instance.GetText(tipCode);
        m_RootOfTalkBox.transform.localPosition = kLOBBY_TALK_BOX_POS;              //대화 캐릭터 말풍선 위치 로비 위치로 변경
        m_RootOfTalkBox.SetActive(true);
    }

    public void UpdateMessage(string _message)
    {
        m_RootOfTalkBox.SetActive(true);
        m_LabelOfMessage.text = _message;
    }

    /// <summary>
    /// 버튼 함수
    /// </summary>
    public void OnBtn()
    {
        // The button does nothing without a tutorial callback, so taps during tips are ignored.
        if(m_TutorialCallback == null)
        {
            return;
        }

        //효과음
        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);

        //대화창이 넘어갔을 때 입력을 막기위해 콜백함수에서 nullptr 체크
        m_TutorialCallback.Invoke();
    }


    public enum kNOTIFY
    {
        MoveToLeft,
        MoveToCenter,
        DisableTalkBox,
        MoveToTutorial,
        AlphaTouchBG,
        BlackTouchBG,
        DisbleTouchBG,
        RefreshClothes,
        DefaultDepth,
        TutorialDepth,
        ShowTip,
        HideTop,
    }
}
