using System.Collections.Generic;
using System.Text;
using Bratara;
using UnityEngine;

/// <summary>
/// Status panel that lists one slot per kSTATUS value and reports stat changes to the lobby
/// character.
/// </summary>
public sealed class UIStatus : H5Layer
{//begin of class definition

	public enum kANIMATION
	{
		SlideIn,
		SlideOut,
	}

	public enum kNOTIFY
	{
		CheckChangedValue,
		EscapeUI,
	}

	/// <summary>팝업 연출 컴포넌트.</summary>
	[SerializeField] Animation m_AnimationOfPopup;
    /// <summary>상태창이 생성될 시작 Y값.</summary>
    [SerializeField] float kSTART_Y_POSITION = 200.0f;
    /// <summary>상태창 뷰간 간격.</summary>
    [SerializeField] float kCELL_HEIGHT = 120.0f;
    /// <summary>생성된 상태 슬롯들.</summary>
    List<UIStatusSlot> m_List = new List<UIStatusSlot>();

	//============================================================

	public override void DisposeObject()
    {//begin of DisposeObject

        for (int i = 0, iCount = m_List.Count; i < iCount; ++i)
        { m_List[i].DisposeObject(); }
        m_List.Clear();

        Hide();
		SingletonGameObject<GameManager>.Instance.Notify<UILobby>(UILobby.kNOTIFY.ShowUI);

	}//end of DisposeObject

	public override void Initialization()
	{//begin of Initialization

		base.Initialization();

        EscapeEvent = true;

        UpdateStatus();

		// 팝업 연출 애니메이션 재생.
		m_AnimationOfPopup.Play(kANIMATION.SlideIn.ToString());

        if (SingletonGameObject<TutorialManager>.Instance.GetTutorialType() == TutorialManager.kTUTORIAL.RoundOff)
        {
            SingletonGameObject<ScriptManager>.Instance.MoveToNext();
        }

	}//end of Initialization

	public override void OnEscapeEvent()
	{//begin of OnEscapeEvent

		// Escape is ignored while an animation plays, so the slide-in cannot be cut short and the
		// slide-out cannot be restarted.
		if (m_AnimationOfPopup.isPlaying)
		{ return; }

		SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);

		m_AnimationOfPopup.Play(kANIMATION.SlideOut.ToString());

		EscapeUI();

	}//end of OnEscapeEvent

	public override void Notify(System.Enum _value)
	{//begin of Notify

		switch (_value.Parse<kNOTIFY>())
		{
			// 수치가 변경된 것이 있다면 출력해준다.
			case kNOTIFY.CheckChangedValue: CheckChangedValue(); break;
			// UI를 종료시킨다.
			case kNOTIFY.EscapeUI: EscapeUI(); break;
		}

	}//end of Notify

    void EscapeUI()
    {//begin of EscapeUI

        SingletonGameObject<GameManager>.Instance.Notify<UILobbyCharacter>(UILobbyCharacter.kNOTIFY.MoveToCenter);

    }//end of EscapeUI

    void UpdateStatus()
    {//begin of UpdateStatus

        System.Array arrayEnums = System.Enum.GetValues(typeof(kSTATUS));
        for (int i = 0, iCount = arrayEnums.Length; i < iCount; ++i)
        {
            int iCode = (int)arrayEnums.GetValue(i);
            // These two codes are skipped, but the position below still uses i, so their rows stay
            // as empty gaps.
            if (iCode == (int)kSTATUS.Sum || iCode == (int)kSTATUS.Average)
            { continue; }

            UIStatusSlot eSlot = SingletonGameObject<PoolManager>.Instance.Pop<UIStatusSlot>(CacheTransform);
            eSlot.UpdateUI(iCode);
            // Rows go downward from the start Y, e.g. with 200 and 120 the third enum value sits
            // at -40.
            eSlot.CacheTransform.localPosition = new Vector3(0.0f, kSTART_Y_POSITION - (i * kCELL_HEIGHT));
            m_List.Add(eSlot);
        }

    }//end of UpdateStatus

    public void PopUI()
	{//begin of PopUI

		SingletonGameObject<GameManager>.Instance.Pop<UIStatus>();

	}//end of PopUI

	void CheckChangedValue()
	{//begin of CheckChangedValue

        StringBuilder builder = new StringBuilder();
        for (int i = 0, iCount = m_List.Count; i < iCount; ++i)
        {
            UIStatusSlot eSlot = m_List[i];

            int iChangedValue = eSlot.GetChangedValue();
            // Unchanged stats are left out, and positive and negative changes use different text
            // templates.
            if (iChangedValue == 0) { continue; }

            if (builder.Length != 0)
            { builder.Append("\n"); }

            var sStatusName = SingletonGameObject<TextManager>.Instance.GetText(eSlot.GetStatusCode());
            var text = SingletonGameObject<TextManager>.Instance.GetText(iChangedValue > 0 ? 891001 : 891002);
            text = string.Format(text, sStatusName, iChangedValue);
            builder.Append(text);
        }

        // The lobby character is only updated when at least one value changed and it is currently
        // active.
        if (builder.Length == 0) { return; }

		if (SingletonGameObject<GameManager>.Instance.IsActive<UILobbyCharacter>())
		{
			var eUILobbyCharacter = SingletonGameObject<GameManager>.Instance.GetObject<UILobbyCharacter>();
			eUILobbyCharacter.UpdateMessage(builder.ToString());
		}	
        
	}//end of CheckChangedValue

}//end of class definition
