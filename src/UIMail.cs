/*
 * Mail list layer. During initialization the popup stays hidden until the server request to clean
 * obtained mail returns; the callback then cleans the local list, shows the popup, rebuilds the
 * list and checks the mail tutorial. A rebuild disposes every slot, takes a pooled slot for each
 * mail that DataManager reports as displayable, and names each slot by its position. Closing
 * disposes the slots and tells the lobby to show its UI again.
 */
using System.Collections.Generic;
using UnityEngine;
using Bratara;

public sealed class UIMail : H5Layer
{
	public enum kNOTIFY
	{
		Refresh,	// 메일 리스트 갱신
	}

	[SerializeField] GameObject					m_RootOfPopup;

	[SerializeField] UIScrollView				m_ScrollView;
	[SerializeField] UIGrid						m_Grid;
	[SerializeField] GameObject					m_RootOfEmpty;

	List<UIMailSlot>							m_List = new List<UIMailSlot>();	// 슬롯 리스트


	public override void DisposeObject()
	{
		// 슬롯 삭제
		DisposeSlot();

		SingletonGameObject<GameManager>.Instance.Notify<UILobby>(UILobby.kNOTIFY.ShowUI);
	}

	public override void Initialization()
	{
		base.Initialization();

		EscapeEvent = true;
		m_RootOfPopup.SetActive(false);

		// 이미 획득 처리한 메일 획득
		SingletonObject<NetworkManager>.Instance.ReqCleanMail(() => 
		{
			// 메일 리스트 반영
			SingletonObject<DataManager>.Instance.CleanMail();

			// 보이기
			m_RootOfPopup.SetActive(true);
			UpdateMailList();

			// 튜토리얼 확인
			CheckTutorial();
		});
	}

	//-------------------------------------------------------------------------
	// 뒤로가기 버튼 이벤트
	//-------------------------------------------------------------------------
	public override void OnEscapeEvent()
	{
		SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
		SingletonGameObject<GameManager>.Instance.Pop<UIMail>();
	}

	public override void Notify(System.Enum _value)
	{
		switch (_value.Parse<kNOTIFY>())
		{
		case kNOTIFY.Refresh:	UpdateMailList();	break;
		}
	}

	/// <summary>
	/// Calls DisposeObject on every slot before the list is cleared, so a rebuild never keeps old
	/// slots.
	/// </summary>
	void DisposeSlot()
	{
		for (int i = 0, max = m_List.Count; i < max; i++)
		{
			m_List[i].DisposeObject();
		}
		m_List.Clear();
	}

	void UpdateMailList()
	{
		DisposeSlot();

		List<MAIL_DATA> list = SingletonObject<DataManager>.Instance.UserData.MAIL;
		if (list == null)
		{
			m_RootOfEmpty.SetActive(true);
			return;
		}

		for (int i = 0, max = list.Count; i < max; i++)
		{
			MAIL_DATA data = list[i];

			// 표시정보
			if (!SingletonObject<DataManager>.Instance.IsEnableGiftMail(data))
			{
				continue;
			}

			// 생성 및 갱신
			UIMailSlot slot = SingletonGameObject<PoolManager>.Instance.Pop<UIMailSlot>(m_Grid.transform);
			slot.UpdateUI(data);
			// Names count down from the list size; with 12 mails the first slot is 012 and the
			// last is 001, padded to three digits so text order matches number order.
			slot.name = (max - i).ToString("000");
			m_List.Add(slot);
		}

		m_ScrollView.ResetPosition();
		m_Grid.Reposition();
		// The empty marker also shows when every mail was filtered out, not only when the list is
		// null.
		m_RootOfEmpty.SetActive(m_List.Count == 0);
	}

	void CheckTutorial()
	{
		if (SingletonGameObject<TutorialManager>.Instance.GetTutorialType() != TutorialManager.kTUTORIAL.Mail)
		{
			return;
		}

		// 다이아 아이템 생성
		ITEM_DATA temp = new ITEM_DATA();
		{
			temp.ITEM_CODE = Constants.kTUTORIAL_ITEM;	// 다이아
			temp.QTY = 1;
		}

		// 메일 팝업 데이터 생성
		MAIL_DATA data = new MAIL_DATA();
		{
			data.TYPE = 7;
			data.REWARD = new List<ITEM_DATA>();
			data.REWARD.Add(temp);
		}

		// 메일 보상 팝업 생성
		SingletonGameObject<GameManager>.Instance.Push<UIMailPopup>(Constants.kPREFAB_UI_MAIL_POPUP);
		UIMailPopup mailPopUp = SingletonGameObject<GameManager>.Instance.GetObject<UIMailPopup>();
		mailPopUp.UpdateUI(data);
		SingletonGameObject<ScriptManager>.Instance.MoveToNext();
	}

	/// <summary>
	/// Collects only mail with nothing left to claim. A mail with a non-empty reward list and an
	/// OBTAIN_DT of 0 is kept, and no request is sent when no mail qualifies.
	/// </summary>
	public void OnBtnRemoveAll()
	{
		List<MAIL_DATA> list = new List<MAIL_DATA>();

		for (int i = 0, max = m_List.Count; i < max; i++)
		{
			MAIL_DATA data = m_List[i].GetData();
			if (data.REWARD != null && data.REWARD.Count > 0 && data.OBTAIN_DT == 0)
			{
				continue;
			}

			// 제거 리스트 포함
			list.Add(data);
		}

		// 제거 목록이 없을 경우
		if (list.Count == 0)
		{
			return;
		}

		// 메일 제거
		SingletonObject<NetworkManager>.Instance.ReqRemoveMail(list.ToArray());
	}
}
