/*
 * Drives the lobby screen: initialization refreshes the alarm badges and the room decoration
 * textures, asks the network layer to recover incomplete purchases, requests attendance, shows the
 * layer and starts the tutorial if one is running. Show brings up the asset bar and the lobby
 * character, sets the night window, boutique, quest and package visibility from DataManager state,
 * and plays the lobby music. Each frame outside the tutorial, it hides the UI after
 * kUI_ANIMATION_TIME seconds without a press, shows it again on the next press, and rechecks the
 * quest badge about once per second. The menu buttons share one guard, then hide the UI and push
 * another layer.
 */
using Bratara;
using UnityEngine;

public sealed class UILobby : H5Layer
{
	public enum kNOTIFY
	{
		CheckNewMail,		//메일 확인
		CheckTutorial,		//튜토리얼 확인
		RefreshDeco,		//장식 갱신
		ShowUI,				//UI 보이기
		HideUI,				//UI 숨기기
		Boutique,			//부티크 이동
		ShowAriRoom,		//아리룸 켜기
		HideAriRoom,		//아리룸 끄기
		RefreshPackage,		//패키지 갱신
	}

	static readonly string						kANIMATION_SHOW_UI = "ShowLobbyUI";
	static readonly string						kANIMATION_HIDE_UI = "HideLobbyUI";

	/// <summary>
	/// Seconds without a left-button press before the lobby and the asset bar play their hide
	/// animations; it is serialized, so the inspector value replaces the 5.
	/// </summary>
	[SerializeField] float						kUI_ANIMATION_TIME = 5f;

	[SerializeField] Animation					m_Animation;
	[SerializeField] UISprite					m_SpriteOfQuestAlarm;
	[SerializeField] UISprite					m_SpriteOfMailAlarm;
	[SerializeField] UITexture					m_TextureOfBed;
	[SerializeField] UITexture					m_TextureOfCarpet;
	[SerializeField] UITexture					m_TextureOfProps;
	[SerializeField] UITexture					m_TextureOfPictureFrame;
	[SerializeField] UITexture					m_TextureOfWallPaper;
	[SerializeField] UITexture					m_TextureOfNightWindow;
	[SerializeField] GameObject					m_RootOfMenu;
	[SerializeField] GameObject					m_BoutiqueButton;
	[SerializeField] GameObject					m_RootOfQuestButton;
	[SerializeField] GameObject					m_RootOfPackage;
	
	/// <summary>
	/// Collects frame time so the quest badge is rechecked about once per second instead of every
	/// frame.
	/// </summary>
	float										m_fTick;
	/// <summary>
	/// Seconds since the last press while the UI is shown; each press resets it to zero.
	/// </summary>
	float										m_fUnTouchedTime;
	/// <summary>
	/// Records whether the show or the hide transition played last, so each transition fires once
	/// instead of every frame.
	/// </summary>
	bool										m_bShowUI = true;

	/// <summary>
	/// Cached result of the last CheckTutorial call; while it is true, Update skips auto-hide and
	/// the quest badge.
	/// </summary>
	bool										m_bTutorial;


	public override void DisposeObject()
	{
	}

	public override void Initialization()
	{
		base.Initialization();

		// 이벤트 설정
		EscapeEvent = true;

		// 갱신
		UpdateAlarm();
		UpdateDeco();

		// 미완료 결제 복구
		SingletonObject<NetworkManager>.Instance.CheckIncompletePurchase();

		// 튜토리얼 초기화
		SingletonGameObject<TutorialManager>.Instance.Initialization();
		// Runs after the tutorial manager is initialized, because the attendance callback asks
		// that manager whether a tutorial is running.
		CheckAttendance();

		// 보이기
		Show();

		// 튜토리얼 체크
		CheckTutorial();

		// Focus gain goes to UnRegistLocalPush and focus loss to RegistLocalPush; each
		// Initialization call adds another such callback.
		SingletonGameObject<GameManager>.Instance.AddApplicationFocusEvent((_focus) =>
		{
			if (_focus)
			{
				UnRegistLocalPush();
			}
			else
			{
				RegistLocalPush();
			}
		});
	}

	//-------------------------------------------------------------------------
	// 뒤로가기 버튼 이벤트
	//-------------------------------------------------------------------------
	public override void OnEscapeEvent()
	{
		// Exit confirmation: confirm registers local pushes first and then kills the app, while
		// cancel passes no callback.
		UIPopup popup = SingletonGameObject<GameManager>.Instance.GetObject<UIPopup>();
		popup.UpdateUI(900000);
		popup.UpdateCancelBtn(true, null, Constants.kTEXT_CANCEL);
		popup.UpdateConfirmBtn(true, () => 
		{
			RegistLocalPush();
			SingletonObject<UtilManager>.Instance.KillApp();
		}, Constants.kTEXT_CONFIRM);
		popup.Show();
	}

	//-------------------------------------------------------------------------
	// 레이어 보이기
	//-------------------------------------------------------------------------
	public override void Show()
	{
		base.Show();

		// 재화
		SingletonGameObject<GameManager>.Instance.Show<UIAsset>();

		// 캐릭터
		SingletonGameObject<GameManager>.Instance.Show<UILobbyCharacter>();
		// The event shop tag is requested only after the asset layer has been shown above.
		SingletonGameObject<GameManager>.Instance.Notify<UIAsset>(UIAsset.kNOTIFY.ShowEventShopTag);

		// 배경
		kDAY_OF_TIME time = SingletonObject<DataManager>.Instance.UserData.DAY_OF_TIME.Parse<kDAY_OF_TIME>();
		// Only Morning and Day count as daytime; any other time of day turns on the night window
		// texture.
		bool isMorning = time == kDAY_OF_TIME.Morning || time == kDAY_OF_TIME.Day;
		DATE_DATA date = SingletonObject<DataManager>.Instance.Date;
		kDAY_OF_TIME dateTime = date.TIME.Parse<kDAY_OF_TIME>();

		// 새벽창문
		m_TextureOfNightWindow.enabled = isMorning ? false : true;

		// 부티크
        m_BoutiqueButton.SetActive(SingletonObject<DataManager>.Instance.IsBoutique());

		// 퀘스트
		bool enableQuest = date.DAYS >= SingletonObject<DataManager>.Instance.GetIValue(Constants.kIVALUE_QUEST_ENABLE) ? true : false;
		// The quest button appears only once the day count reaches the configured threshold; with
		// a threshold of 3, it is hidden on days 0 to 2 and shown from day 3.
		m_RootOfQuestButton.SetActive(enableQuest);

		// 메뉴
		m_RootOfMenu.SetActive(true);

		// 로비 BGM
		SingletonGameObject<SoundManager>.Instance.PlayBGM(kSOUND_BGM.Lobby);

		// 패키지 갱신
		UpdatePackage();

		// 체크
		CheckCDN();

		// 갱신
		UpdateAlarm();
	}

	/// <summary>
	/// Hides the same asset and character layers that Show brings up, which keeps the three layers
	/// in step.
	/// </summary>
	public override void Hide()
	{
		base.Hide();

		// 배경
		SingletonGameObject<GameManager>.Instance.Hide<UIAsset>();
		SingletonGameObject<GameManager>.Instance.Hide<UILobbyCharacter>();
	}

	/// <summary>
	/// Other layers also call this method; UIMail sends ShowUI when it is disposed, and the lobby
	/// sends HideUI to itself before it pushes a layer.
	/// </summary>
	public override void Notify(System.Enum _value) 
	{
		switch (_value.Parse<kNOTIFY>())
		{
		case kNOTIFY.CheckNewMail:		UpdateAlarm();														break;	// 메일 확인
		case kNOTIFY.CheckTutorial:		CheckTutorial();													break;	// 튜토리얼 확인
		case kNOTIFY.RefreshDeco:		UpdateDeco();														break;	// 장식 갱신
		// ShowUI and HideUI only cross-fade the animation and leave m_bShowUI alone; only
		// UpdateUnTouchedTime changes that flag.
		case kNOTIFY.ShowUI:			m_Animation.CrossFade(kANIMATION_SHOW_UI);							break;	// 보이기
		case kNOTIFY.HideUI:			m_Animation.CrossFade(kANIMATION_HIDE_UI);							break;	// 숨기기
		case kNOTIFY.Boutique:			SingletonGameObject<DirectionManager>.Instance.ShowBoutique();		break;	// 부티크
		case kNOTIFY.ShowAriRoom:		UpdateAriRoom(true);												break;	// 아리룸 켜기
		case kNOTIFY.HideAriRoom:		UpdateAriRoom(false);												break;	// 아리룸 끄기
		case kNOTIFY.RefreshPackage:	UpdatePackage();                                                    break;  // 패키지 갱신
		}
	}

	//-------------------------------------------------------------------------
	// 갱신
	//-------------------------------------------------------------------------
	void Update()
	{
		// During the tutorial the UI never auto-hides, and the quest badge changes only through
		// UpdateAlarm.
		if (m_bTutorial)
		{
			return;
		}

		// UI 체크
		UpdateUnTouchedTime();

		// 퀘스트 알림
		m_fTick += Time.deltaTime;
		if (m_fTick < 1f)
		{
			return;
		}
		// Subtracting one instead of zeroing keeps the leftover fraction; a tick of 1.03 becomes
		// 0.03, so the one-second cadence does not drift.
		--m_fTick;

		// The badge lights once the remaining quest time is zero or negative, and that includes
		// the cases with no quest data or no start time.
		m_SpriteOfQuestAlarm.enabled = GetQuestRemainingSeconds() <= 0 ? true : false;
	}

	void UpdateUnTouchedTime()
	{
		// Idle time counts only while the lobby is the top layer, so time spent under another
		// layer is not added and the timer keeps its value.
		if (!SingletonGameObject<GameManager>.Instance.IsTop<UILobby>())
		{
			return;
		}

		// 입력 시간
		if (Input.GetMouseButtonDown(0))
		{
			// Any press restarts the idle count, but the show animations play only if the UI was
			// hidden.
			m_fUnTouchedTime = 0;

			if (m_bShowUI)
			{
				return;
			}

			SingletonGameObject<GameManager>.Instance.Notify<UIAsset>(UIAsset.kNOTIFY.PlayShowAnimation);
			Notify(kNOTIFY.ShowUI);
			m_bShowUI = true;
		}
		// 미입력 시간
		else
		{
			if (!m_bShowUI)
			{
				return;
			}

			// Idle time grows only while the UI is shown; with the default of 5, the hide fires on
			// the first frame where the total reaches 5.
			m_fUnTouchedTime += Time.deltaTime;
			if (m_fUnTouchedTime >= kUI_ANIMATION_TIME)
			{
				SingletonGameObject<GameManager>.Instance.Notify<UIAsset>(UIAsset.kNOTIFY.PlayHideAnimation);
				Notify(kNOTIFY.HideUI);
				m_bShowUI = false;
			}
		}
	}

	/// <summary>
	/// Refreshes both badges at once, without waiting for the one-second tick that Update uses.
	/// </summary>
	void UpdateAlarm()
	{
		// 퀘스트 알림
		m_SpriteOfQuestAlarm.enabled = GetQuestRemainingSeconds() <= 0 ? true : false;

		// 메일 알림
		m_SpriteOfMailAlarm.enabled = SingletonObject<DataManager>.Instance.IsNewMail();
	}

	/// <summary>
	/// Applies the user's saved item codes to the five room textures. A bed code of 0 then gets the
	/// basic bed texture from the Deco bundle, which overrides the first SetTexture call for that
	/// slot.
	/// </summary>
	void UpdateDeco()
	{
		CURRENT_DECO_DATA data = SingletonObject<DataManager>.Instance.UserData.DECO_DATA;
		SingletonObject<SpriteManager>.Instance.SetTexture(m_TextureOfBed, data.BED);
		SingletonObject<SpriteManager>.Instance.SetTexture(m_TextureOfCarpet, data.CARPET);
		SingletonObject<SpriteManager>.Instance.SetTexture(m_TextureOfProps, data.PROPS);
		SingletonObject<SpriteManager>.Instance.SetTexture(m_TextureOfPictureFrame, data.FRAME);
		SingletonObject<SpriteManager>.Instance.SetTexture(m_TextureOfWallPaper, data.WALL_PAPER);

		// 기본 침대
		if (data.BED == 0)
		{
			SingletonObject<SpriteManager>.Instance.SetTexture(kBUNDLE.Deco, m_TextureOfBed, "Basic/Deco_Bed");
		}
	}

	/// <summary>
	/// Shows an item on the texture for its style type without saving anything; any type outside
	/// the five cases leaves texture null and returns. RefreshDeco brings back the saved look.
	/// </summary>
	public void UpdatePreview(kSTYLE_TYPE _type, int _itemCode)
	{
		UITexture texture = null;
		switch (_type)
		{
		case kSTYLE_TYPE.WallPaper:     texture = m_TextureOfWallPaper; break;
		case kSTYLE_TYPE.FloorPaper:    texture = m_TextureOfCarpet;    break;
		case kSTYLE_TYPE.Deco:          texture = m_TextureOfProps;     break;
		case kSTYLE_TYPE.Bed:           texture = m_TextureOfBed;       break;
		case kSTYLE_TYPE.Frame:         texture = m_TextureOfPictureFrame; break;
		}

		if (texture == null)
		{
			return;
		}

		SingletonObject<SpriteManager>.Instance.SetTexture(texture, _itemCode);
	}

	/// <summary>
	/// Showing turns on this layer's object and hides the menu. Hiding brings the menu back and
	/// turns the object off only when no tutorial is running, so during the tutorial the lobby
	/// stays visible.
	/// </summary>
	void UpdateAriRoom(bool _show)
	{
		if (_show)
		{
			CacheGameObject.SetActive(true);
			m_RootOfMenu.SetActive(false);
		}
		else
		{
			if (SingletonGameObject<TutorialManager>.Instance.IsTutorial())
			{
				CacheGameObject.SetActive(true);
				m_RootOfMenu.SetActive(true);
			}
			else
			{
				CacheGameObject.SetActive(false);
				m_RootOfMenu.SetActive(true);
			}
		}
	}

    /// <summary>
    /// The package root shows only when the event package has a purchase count of zero, and it is
    /// always hidden during the tutorial.
    /// </summary>
    void UpdatePackage()
    {
        // 이벤트 튜토리얼 라인일때는 패키지 숨김
        if (SingletonGameObject<TutorialManager>.Instance.IsTutorial())
        {
            m_RootOfPackage.SetActive(false);
            return;
        }

        int count = SingletonObject<DataManager>.Instance.GetPurchasedCount(Constants.kIAP_PACKACGE_EVENT);
        m_RootOfPackage.SetActive(count == 0 ? true : false);
    }

	/// <summary>
	/// Each menu button plays the touch sound first. It then goes on only if a tutorial is running
	/// or the lobby is the top layer, so outside the tutorial, presses made while another layer is
	/// on top are ignored.
	/// </summary>
	public void OnBtnStatus()
	{
		SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
		if (!SingletonGameObject<TutorialManager>.Instance.IsTutorial() && 
			!SingletonGameObject<GameManager>.Instance.IsTop<UILobby>())
		{
			return;
		}

		Notify(kNOTIFY.HideUI);
		// The status button also moves the lobby character left before it pushes the status layer.
		SingletonGameObject<GameManager>.Instance.Notify<UILobbyCharacter>(UILobbyCharacter.kNOTIFY.MoveToLeft);
        SingletonGameObject<GameManager>.Instance.Push<UIStatus>(Constants.kPREFAB_UI_STATUS);
	}

	public void OnBtnWearInventory()
	{
		SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
		if (!SingletonGameObject<TutorialManager>.Instance.IsTutorial() && 
			!SingletonGameObject<GameManager>.Instance.IsTop<UILobby>())
		{
			return;
		}

		Notify(kNOTIFY.HideUI);
        SingletonGameObject<GameManager>.Instance.Push<UIWardrobe>(Constants.kPREFAB_UI_WARDROBE);
	}

	public void OnBtnDecoInventory()
	{
		SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
		if (!SingletonGameObject<TutorialManager>.Instance.IsTutorial() && 
			!SingletonGameObject<GameManager>.Instance.IsTop<UILobby>())
		{
			return;
		}

		Notify(kNOTIFY.HideUI);
        SingletonGameObject<GameManager>.Instance.Push<UIDeco>(Constants.kPREFAB_UI_DECO);
	}

	public void OnBtnInventory()
	{
		SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
		if (!SingletonGameObject<TutorialManager>.Instance.IsTutorial() && 
			!SingletonGameObject<GameManager>.Instance.IsTop<UILobby>())
		{
			return;
		}

		Notify(kNOTIFY.HideUI);
        SingletonGameObject<GameManager>.Instance.Push<UIInventory>(Constants.kPREFAB_UI_INVENTORY);
	}

	public void OnBtnAlbum()
	{
		SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
		if (!SingletonGameObject<TutorialManager>.Instance.IsTutorial() && 
			!SingletonGameObject<GameManager>.Instance.IsTop<UILobby>())
		{
			return;
		}

		Notify(kNOTIFY.HideUI);
        SingletonGameObject<GameManager>.Instance.Push<UIAlbum>(Constants.kPREFAB_UI_ALBUM);
	}

	public void OnBtnShop()
	{
		SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
		if (!SingletonGameObject<TutorialManager>.Instance.IsTutorial() && 
			!SingletonGameObject<GameManager>.Instance.IsTop<UILobby>())
		{
			return;
		}

		Notify(kNOTIFY.HideUI);
		SingletonGameObject<GameManager>.Instance.Push<UIStyleShop>(Constants.kPREFAB_UI_STYLE_SHOP);
	}

	public void OnBtnMap()
	{
		SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
		if (!SingletonGameObject<TutorialManager>.Instance.IsTutorial() && 
			!SingletonGameObject<GameManager>.Instance.IsTop<UILobby>())
		{
			return;
		}

		// 튜토리얼
		if (SingletonGameObject<TutorialManager>.Instance.IsTutorial())
		{
			// In the tutorial the map button hides the lobby and advances the tutorial script
			// instead of checking episodes.
			SingletonGameObject<GameManager>.Instance.Hide<UILobby>();
			SingletonGameObject<ScriptManager>.Instance.MoveToNext();
			return;
		}

		// 부티크 체크
		if (SingletonObject<DataManager>.Instance.IsBoutique())
		{
			// When the boutique is available, a popup sends cancel to the wardrobe and confirm on
			// to CheckEpisode.
			UIPopup popup = SingletonGameObject<GameManager>.Instance.GetObject<UIPopup>();
			popup.UpdateUI(900059);
			popup.SetEscapeEvent(true);
			popup.UpdateCancelBtn(true, OnBtnWearInventory, 900061);
			popup.UpdateConfirmBtn(true, CheckEpisode, 900060);
			popup.Show();
			return;
		}

		// 에피소드 체크
		CheckEpisode();
	}

	public void OnBtnQuest()
	{
		SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
		if (!SingletonGameObject<TutorialManager>.Instance.IsTutorial() && 
			!SingletonGameObject<GameManager>.Instance.IsTop<UILobby>())
		{
			return;
		}

		Notify(kNOTIFY.HideUI);
        SingletonGameObject<GameManager>.Instance.Push<UIQuest>(Constants.kPREFAB_UI_QUEST);
	}

	public void OnBtnMail()
	{
		SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
		if (!SingletonGameObject<TutorialManager>.Instance.IsTutorial() && 
			!SingletonGameObject<GameManager>.Instance.IsTop<UILobby>())
		{
			return;
		}

		Notify(kNOTIFY.HideUI);
		SingletonGameObject<GameManager>.Instance.Push<UIMail>(Constants.kPREFAB_UI_MAIL);
	}

	public void OnBtnBoutique()
	{
		SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
		if (!SingletonGameObject<TutorialManager>.Instance.IsTutorial() && 
			!SingletonGameObject<GameManager>.Instance.IsTop<UILobby>())
		{
			return;
		}

		Notify(kNOTIFY.HideUI);
		SingletonGameObject<DirectionManager>.Instance.ShowBoutique();
	}

    public void OnBtnPackage()
    {
        SingletonGameObject<SoundManager>.Instance.PlayEffect(kSOUND_EFFECT.Touch);
        if (!SingletonGameObject<TutorialManager>.Instance.IsTutorial() &&
            !SingletonGameObject<GameManager>.Instance.IsTop<UILobby>())
        {
            return;
        }

        // Unlike the other buttons, this one pushes the shop without hiding the lobby UI first.
        SingletonGameObject<GameManager>.Instance.Push<UIShop>(Constants.kPREFAB_UI_SHOP);
    }

	/// <summary>
	/// Remaining time is the quest time minus the seconds elapsed since STDT minus the reduction
	/// times AD_COUNT. For time 3600, 1000 seconds elapsed, a reduction of 600 and an AD_COUNT of
	/// 2, the result is 3600 - 1000 - 1200 = 1400. Missing data or an STDT of 0 returns 0, which
	/// callers treat as ready, and the result can be negative.
	/// </summary>
	double GetQuestRemainingSeconds()
	{
		MY_QUEST_DATA data = SingletonObject<DataManager>.Instance.UserData.QUEST;
		if (data == null)
		{
			return 0;
		}

		if (data.STDT == 0)
		{
			return 0;
		}

		int time = SingletonObject<DataManager>.Instance.GetIValue(Constants.kIVALUE_QUEST_TIME);
		int adReductionTime = SingletonObject<DataManager>.Instance.GetIValue(Constants.kIVALUE_QUEST_AD_REDUCTION);

		long utc = SingletonObject<NetworkManager>.Instance.GetCurrentUTCTime();
		double secDiff = SingletonObject<UtilManager>.Instance.GetDifferentSec(utc, data.STDT);
		double left = time - secDiff - (adReductionTime * data.AD_COUNT);

		return left;
	}

	/// <summary>
	/// Sends the attendance request only when DataManager reports a new attendance. When the
	/// response arrives, a popup with only a confirm button is shown unless a tutorial is running.
	/// </summary>
	void CheckAttendance()
	{
		if (!SingletonObject<DataManager>.Instance.IsNewAttendance())
		{
			return;
		}

		SingletonObject<NetworkManager>.Instance.ReqAttendance(() =>
		{
			if (SingletonGameObject<TutorialManager>.Instance.IsTutorial())
			{
				return;
			}

			UIPopup popup = SingletonGameObject<GameManager>.Instance.GetObject<UIPopup>();
			popup.UpdateUI(900003);
			popup.UpdateCancelBtn(false, null, 0);
			popup.UpdateConfirmBtn(true, null, Constants.kTEXT_CONFIRM);
			popup.Show();
		});
	}

	/// <summary>
	/// Caches the tutorial state. When a tutorial is on, it shows the tutorial input layer with the
	/// cursor off and touch ignoring on, then plays the tutorial script. When it is off, it
	/// refreshes the loud speaker and pops the tutorial input layer if that layer exists.
	/// </summary>
	void CheckTutorial()
	{
		m_bTutorial = SingletonGameObject<TutorialManager>.Instance.IsTutorial();
		if (m_bTutorial)
		{
			SingletonGameObject<GameManager>.Instance.Show<UITutorialInput>();
			SingletonGameObject<GameManager>.Instance.Notify<UITutorialInput>(UITutorialInput.kNOTIFY.DisableCursor);
			SingletonGameObject<GameManager>.Instance.Notify<UITutorialInput>(UITutorialInput.kNOTIFY.EnableTouchIgnore);
			SingletonGameObject<ScriptManager>.Instance.PlayTutorial(kEVENT_TYPE.Tutorial);
		}
		else
		{
			SingletonGameObject<GameManager>.Instance.Notify<UILoudSpeaker>(UILoudSpeaker.kNOTIFY.New);
			if (SingletonGameObject<GameManager>.Instance.HasKey<UITutorialInput>() )
			{
				SingletonGameObject<GameManager>.Instance.Pop<UITutorialInput>();
			}
		}
	}

	void CheckCDN()
	{
	}

	//=========================================================================
	// 푸시
	//=========================================================================
	void UnRegistLocalPush()
	{
		
	}

	void RegistLocalPush()
	{
		CONFIG_DATA data = SingletonObject<DataManager>.Instance.GetConfigData();
		// Returns at once when pushes are turned off in the config data.
		if (!data.PUSH)
		{
			return;
		}

		double remainingSeconds = GetQuestRemainingSeconds();
		string title = SingletonGameObject<TextManager>.Instance.GetText(900101);
		string message = SingletonGameObject<TextManager>.Instance.GetText(9001010);
	}

	/// <summary>
	/// Tries each direction in a fixed priority order and stops at the first one that reports it
	/// started; only when none starts does it move to the map. Changing the order changes which
	/// direction wins when several are available.
	/// </summary>
	void CheckEpisode()
	{
		// following
		if (SingletonGameObject<DirectionManager>.Instance.PlayFollowingData())
		{
			return;
		}

		// 썬모닝
		if (SingletonGameObject<DirectionManager>.Instance.PlaySundayMorning())
		{
			return;
		}

		// 메인이벤트
		if (SingletonGameObject<DirectionManager>.Instance.PlayMainEvent())
		{
			return;
		}

		// 먼모닝
		if (SingletonGameObject<DirectionManager>.Instance.PlayWeekMorning())
		{
			return;
		}

		// 굿나잇
		if (SingletonGameObject<DirectionManager>.Instance.PlayGoodNight())
		{
			return;
		}

		SingletonGameObject<DirectionManager>.Instance.MoveToMap();
	}
}
