/*
 * Scrolls loud speaker messages one at a time. Each message is popped from DataManager, shown as
 * nick and text, and moved left at kSPEED units per second until it passes its target x, and then
 * the next message is popped. New notifications are ignored while a message is scrolling. When
 * there is no message or a tutorial is running, the root is hidden and scrolling stops.
 */
using UnityEngine;
using Bratara;

public sealed class UILoudSpeaker : H5Layer
{
	public enum kNOTIFY
	{
		New		// 새로운 정보 확인
	}

	[SerializeField] float						kSPEED = 5f;
	[SerializeField] Vector3					kINIT_POS;

	[SerializeField] Transform					m_TransOfRoot;
	[SerializeField] UISprite					m_SpriteOfBG;
	[SerializeField] UILabel					m_LabelOfMessage;

	bool										m_bScrolling;	// 스크롤 진행 여부
	LOUD_SPEAKER_DATA							m_Data;
	float										m_fTargetX;


	public override void DisposeObject()
	{
		m_Data = null;
	}

	public override void Initialization()
	{
		base.Initialization();

		TopCheckable = false;	// Top에 상관없이 진행

		UpdateNewMessage();
	}

	public override void Notify(System.Enum _value)
	{
		if (_value.Parse<kNOTIFY>() != kNOTIFY.New)
		{
			return;
		}

		// 스크롤중일 경우 무시
		if (m_bScrolling)
		{
			return;
		}

		UpdateNewMessage();
	}

	void Update()
	{
		if (!m_bScrolling)
		{
			return;
		}

		// 스크롤
		float addPos = Time.deltaTime * kSPEED;
		m_TransOfRoot.localPosition -= new Vector3(addPos, 0f);

		if (m_fTargetX > m_TransOfRoot.localPosition.x )
		{
			UpdateNewMessage();
		}
	}

	void UpdateNewMessage()
	{
		m_Data = SingletonObject<DataManager>.Instance.PopLoudSpeaker();
		if (SingletonGameObject<TutorialManager>.Instance.IsTutorial() ||
			m_Data == null)
		{
			m_TransOfRoot.gameObject.SetActive(false);
			m_bScrolling = false;
			return;
		}

		m_LabelOfMessage.text = string.Format("{0}: {1}", m_Data.NICK, m_Data.MESSAGE);
		m_SpriteOfBG.SetDimensions(m_LabelOfMessage.width + 35, 48);
		// The target is the mirror of the start x minus the label width; a start of 400 and a
		// width of 300 give -700, so the whole label travels past the opposite side.
		m_fTargetX = -kINIT_POS.x - m_LabelOfMessage.width;

		m_TransOfRoot.localPosition = kINIT_POS;
		m_TransOfRoot.gameObject.SetActive(true);
		m_bScrolling = true;
	}
}
