/*
 * Runs scripted episodes as a sequence of talk lines. A Play* entry point stores a direction
 * record, and LoadCurrentEpisodeScript reads that episode's line table and its localized text
 * table into dictionaries keyed by INDEX. MoveToNext then steps through the lines, skipping any
 * whose conditions fail and drawing each shown line: talk box, background, characters, sound and
 * effects. Update advances every frame, from a tap or from auto mode, but waits while any effect
 * is running; a choice parks the state until MoveToChoice jumps into the chosen branch.
 * PlayFollowingData resumes a saved episode by replaying earlier lines to rebuild the scene, and
 * UpdateApplicationFocus saves progress when focus is lost. FinishEpisode reports the end to the
 * server, and DisposeCurrentEpisode tears the scene down and picks the next screen.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Bratara;
using GoogleMobileAds.Api;
using SimpleJSON;

/// <summary>
/// Singleton that keeps one episode's state across frames: the loaded tables, the current line
/// index, the flow state and the effect flags.
/// </summary>
public sealed class ScriptManager : SingletonGameObject<ScriptManager>
{
    /// <summary>
    /// ChangeAutoMode cycles None, Auto, FastAuto and back to None. Update handles Auto and
    /// FastAuto alike; only None differs.
    /// </summary>
    public enum kAUTO
    {
        None = 0,
        Auto = 1,
        FastAuto = 2,
    }

    /// <summary>
    /// Messages handled by Notify. The four End* values clear a busy flag that IsEffectProgress
    /// checks, so advancing can resume.
    /// </summary>
    public enum kNOTIFY
    {
        EndScreenEffect = 0,
        EndTalkEffect = 1,
        EndTutorialAction = 2,
        EndAnimationEffect = 3,
        GiveUp = 4,
        ChangeAutoMode = 5,
        StopAutoMode = 6,
        FinishEpisode = 7,
    }

    /// <summary>
    /// None means no episode is running: IsPlay is false, Update ignores input and losing focus
    /// saves nothing. Update advances only in Talk and ChoiceTalk. Choice waits for MoveToChoice.
    /// ChoiceTalk marks lines inside a chosen branch, and MoveToNext drops back to Talk when the
    /// branch ends.
    /// </summary>
    public enum kSTATE
    {
        None = 0,
        Talk = 1,
        Choice = 2,
        ChoiceTalk = 3,
    }

    /// <summary>
    /// Line table keyed by EPISODE_DATA.INDEX. Numbering starts at 1, because loading resets
    /// m_nIndex to 0 and the first MoveToNext asks for index 1. A duplicate INDEX makes
    /// Dictionary.Add throw while loading.
    /// </summary>
    private Dictionary<int, EPISODE_DATA> m_DicEpisode = new Dictionary<int, EPISODE_DATA>();

    /// <summary>
    /// Localized text keyed by the same INDEX as the line table. GetScript returns an empty string
    /// for an index with no text.
    /// </summary>
    private Dictionary<int, SCRIPT_DATA> m_DicScript = new Dictionary<int, SCRIPT_DATA>();

    private DIRECTION_SEQ_DATA m_CurrentDirectionData;

    /// <summary>
    /// Index of the line last reached. MoveToNext sets it before looking the line up, so after the
    /// last line it can point one past the table.
    /// </summary>
    private int m_nIndex;

    private kAUTO m_Auto;

    private kSTATE m_State;

    /// <summary>
    /// Busy flags, set when an effect starts and cleared through Notify or DisposeEffectState.
    /// While any is set, auto mode waits and a tap asks the views to finish their effects instead
    /// of advancing.
    /// </summary>
    private bool m_bScreenEffect;
    private bool m_bTalkEffect;
    private bool m_bTutorialAction;
    private bool m_bAniEffect;

    /// <summary>
    /// The three character views are popped from the pool in InitCharacterDepth and disposed in
    /// DisposeCharacter. Update and IsEffectProgress use them without null checks, so they must
    /// exist while an episode runs.
    /// </summary>
    private UICharacter m_CharAri;

    private UICharacter m_Character1;

    private UICharacter m_Character2;

    /// <summary>
    /// Choice options read from SELECT.json once, in Initialization. UpdateTalkBox groups them by
    /// SELECT_CODE.
    /// </summary>
    private List<SELECT_DATA> m_ListSelect = new List<SELECT_DATA>();

    /// <summary>
    /// Set when the line reached has ESCAPE 1. From then on every MoveToNext returns false, so the
    /// next advance ends the episode.
    /// </summary>
    private bool m_bEscapeScript;

    private kEVENT_TYPE m_EventType;

    private kENDING_TYPE m_EndingType;

    /// <summary>
    /// Tells DisposeCurrentEpisode that the player quit. When set, no main event is chained and the
    /// lobby is shown.
    /// </summary>
    private bool m_bGiveUp;

    private Camera m_Camera;

    /// <summary>
    /// The character index and ending index of the ending being played. FinishEpisode uses them to
    /// find the character-specific ending that follows a common one.
    /// </summary>
    private int m_nEndingCharIndex;
    private int m_nEndingIndex;

    /// <summary>
    /// Album replay of an ending. While set, focus loss saves nothing, AddReward counts nothing and
    /// no finished-ending request is sent.
    /// </summary>
    private bool m_bEndingReplay;

    /// <summary>
    /// Filters SUB_EVENT lines in MoveToNext. When true, lines with SUB_EVENT 1 play and lines with
    /// other nonzero values are skipped. When false, it is the other way round.
    /// </summary>
    private bool m_bClearSubEvent;

    /// <summary>
    /// Palace-entry reward. A non-null value means it was already looked up for this episode. The
    /// flag stays set while AssessRewardEffect runs, which holds advancing.
    /// </summary>
    private ASSESS_REWARD_DATA m_AssessRewardData;
    private bool m_bAssessRewardEffect;

    public ScriptManager()
        : base()
    { 
    }

    /// <summary>
    /// Removes the focus handler first, so no save is requested after teardown. Then it releases
    /// the characters, clears the tables and destroys the object at once.
    /// </summary>
    public override void DisposeObject()
    {
        GameManager.Instance.RemoveApplicationFocusEvent(UpdateApplicationFocus);

        m_CurrentDirectionData = null;

        DisposeCharacter();

        m_DicScript.Clear();
        m_ListSelect.Clear();

		UnityEngine.Object.DestroyImmediate(CacheGameObject);
	}

	/// <summary>
	/// The main camera is used by Update for its touch test. The choice list loads once here, and
	/// the illustration UI is pushed only if it is not already registered.
	/// </summary>
	public override void Initialization()
    {
        m_Camera = UtilManager.Instance.FindObject<Camera>(kTAG.MainCamera.ToString());

        LoadSelect();

        GameManager.Instance.Push<UIBackground>(Constants.kPREFAB_UI_BACKGROUND);
        GameManager.Instance.Push<UIScreenEffect>(Constants.kPREFAB_UI_SCREEN_EFFECT);
        GameManager.Instance.Push<UITalkBox>(Constants.kPREFAB_UI_TALK_BOX);

        if (!GameManager.Instance.HasKey<UIIllustration>())
        {
            GameManager.Instance.Push<UIIllustration>(Constants.kPREFAB_UI_INGAME_ILLUSTRATION);
        }
    }

    /// <summary>
    /// The enum value is parsed to kNOTIFY, and values with no case are ignored.
    /// </summary>
    public override void Notify(Enum _value)
    {
        switch (_value.Parse<kNOTIFY>())
        {
            case kNOTIFY.EndScreenEffect:
                {
                    m_bScreenEffect = false;
                }
                break;
            case kNOTIFY.EndTalkEffect:
                {
                    m_bTalkEffect = false;
                }
                break;
            case kNOTIFY.EndTutorialAction:
                {
                    // Does not simply clear the flag: if the next line also needs tutorial input
                    // (ACTIVE nonzero), the flag stays set.
                    m_bTutorialAction = CheckNextTutorialData();
                }
                break;
            case kNOTIFY.EndAnimationEffect:
                {
                    m_bAniEffect = false;
                }
                break;
            case kNOTIFY.GiveUp:
                {
                    // Order matters here. The give-up flag must be set before
                    // DisposeCurrentEpisode so the fade callback returns to the lobby. The save
                    // through UpdateApplicationFocus(false) must run while m_State is not yet
                    // None, because DisposeCurrentEpisode sets it to None and the save would then
                    // be skipped.
                    m_bGiveUp = true;

                    UpdateApplicationFocus(false);

                    DisposeCurrentEpisode();
                }
                break;
            case kNOTIFY.ChangeAutoMode:
                {
                    ChangeAutoMode();
                }
                break;
            case kNOTIFY.StopAutoMode:
                {
                    SetAutoState(kAUTO.None);
                }
                break;
            case kNOTIFY.FinishEpisode:
                {
                    FinishEpisode();
                }
                break;
        }
    }

    /// <summary>
    /// Pops fresh character views for each episode start. Character2 is drawn one depth above
    /// Character1, and the Ari view sits in its fixed slot one depth above the talk box.
    /// </summary>
    private void InitCharacterDepth()
    {
        m_Character1 = PoolManager.Instance.Pop<UICharacter>();
        m_Character1.Initialization();

        m_Character2 = PoolManager.Instance.Pop<UICharacter>();
        m_Character2.Initialization();
        m_Character2.UpdateDepth(m_Character1.Depth + 1);

        UITalkBox talkBox = GameManager.Instance.GetObject<UITalkBox>();

        m_CharAri = PoolManager.Instance.Pop<UICharacter>();
        m_CharAri.Initialization();
        m_CharAri.UpdatePosition(kCHAR_POS.Ari);
        m_CharAri.UpdateDepth(talkBox.Depth + 1);
    }

    /// <summary>
    /// Clears every busy flag so a new scene does not start blocked by an effect left from the
    /// previous one.
    /// </summary>
    private void DisposeEffectState()
    {
        m_bScreenEffect = false;
        m_bTalkEffect = false;
        m_bTutorialAction = false;
        m_bAniEffect = false;
        m_bAssessRewardEffect = false;
    }

    /// <summary>
    /// Each view is disposed only if present and then nulled, so calling this twice does nothing
    /// the second time.
    /// </summary>
    private void DisposeCharacter()
    {
        if(m_CharAri != null)
        {
            m_CharAri.DisposeObject();
            m_CharAri = null;
        }

        if(m_Character1 != null)
        {
            m_Character1.DisposeObject();
            m_Character1 = null;
        }

        if(m_Character2 != null)
        {
            m_Character2.DisposeObject();
            m_Character2 = null;
        }
    }

    /// <summary>
    /// Teardown used when an episode ends and before an ending starts. Unregistering focus stops
    /// saves, and clearing the palace reward lets the next episode show it again.
    /// </summary>
    private void DisposeUI()
    {
        GameManager.Instance.RemoveApplicationFocusEvent(UpdateApplicationFocus);

        m_AssessRewardData = null;

        DisposeEffectState();
        DisposeCharacter();

        GameManager.Instance.Hide<UIBackground>();
        GameManager.Instance.Hide<UIScreenEffect>();
        GameManager.Instance.Hide<UITalkBox>();
        GameManager.Instance.Hide<UIIllustration>();

        GameManager.Instance.Notify<UITalkBox>(UITalkBox.kNOTIFY.ClearLog);
        GameManager.Instance.Notify<UILobby>(UILobby.kNOTIFY.HideAriRoom);
    }

    /// <summary>
    /// Three calls in a row return to None.
    /// </summary>
    private void ChangeAutoMode()
    {
        switch (m_Auto)
        {
            case kAUTO.None:
                {
                    m_Auto = kAUTO.Auto;
                }
                break;
            case kAUTO.Auto:
                {
                    m_Auto = kAUTO.FastAuto;
                }
                break;
            case kAUTO.FastAuto:
                {
                    m_Auto = kAUTO.None;
                }
                break;
        }
    }

    /// <summary>
    /// Polled every frame, but acts only in Talk or ChoiceTalk, so a pending choice is answered
    /// through the choice UI rather than by tapping.
    /// </summary>
    private void Update()
    {
        if(m_State != kSTATE.Talk && m_State != kSTATE.ChoiceTalk)
        {
            return;
        }

        // In auto mode it waits for every effect, then advances. When MoveToNext returns false
        // (end of script, escape, or a missing HAS_ITEM_CODE item), auto mode is switched off and
        // the next tap finishes the episode.
        if (GetAutoState() != kAUTO.None)
        {
            if (IsEffectProgress())
            {
                return;
            }

            if (MoveToNext())
            {
                return;
            }

            SetAutoState(kAUTO.None);
        }
        else if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.LeftArrow))
        {
            // Input is ignored while a popup is on top or a fade is active.
            if (GameManager.Instance.IsTop<UIPopup>() ||
                GameManager.Instance.IsActive<UIFade>())
            {
                return;
            }
            // Outside the tutorial, a tap on which GetTouchObject finds an object under the main
            // camera is not used to advance.
            if (!SingletonGameObject<TutorialManager>.Instance.IsTutorial() &&
            UtilManager.Instance.GetTouchObject(m_Camera) != null)
            {
                return;
            }

            // The first tap during an effect asks every view to end its effect, and the line is
            // not advanced on that tap.
            if (IsEffectProgress())
            {
                m_CharAri.Notify(UICharacter.kNOTIFY.EndEffect);
                m_Character1.Notify(UICharacter.kNOTIFY.EndEffect);
                m_Character2.Notify(UICharacter.kNOTIFY.EndEffect);
                GameManager.Instance.Notify<UITalkBox>(UITalkBox.kNOTIFY.EndEffect);
                GameManager.Instance.Notify<UIScreenEffect>(UIScreenEffect.kNOTIFY.EndEffect);
            }
            else
            {
				// At the end of the script, IsEnterThePlaceReward may start the reward sequence
				// and swallow this tap. Once the sequence is done it returns false, because
				// m_AssessRewardData is set, so the following tap reaches FinishEpisode.
				if (MoveToNext())
				{
					return;
				}

                if(IsEnterThePlaceReward())
                {
                    return;
                }

                FinishEpisode();
            }
        }
    }

    /// <summary>
    /// Picks the tutorial direction whose INDEX matches the user's TUTORIAL value. At a value of 0
    /// or below, the tutorial input overlay is hidden first.
    /// </summary>
    public void PlayTutorial(kEVENT_TYPE _type)
    {
        int tutorialIndex = SingletonObject<DataManager>.Instance.UserData.TUTORIAL;

        DIRECTION_SEQ_DATA directionData = SingletonObject<DataManager>.Instance.TutorialDirectionData.Find(
            foundData => foundData.INDEX == tutorialIndex
        );

        if (tutorialIndex <= 0)
        {
            GameManager.Instance.Hide<UITutorialInput>();
        }

        Play(directionData, _type);
    }

    /// <summary>
    /// The sub-event check runs once here, and MoveToNext then uses its result for every SUB_EVENT
    /// line. A SUB_EVENT_TYPE of 0 means no sub-event lines play.
    /// </summary>
    public void PlayMainEvent(MAIN_DIRECTION_SEQ_DATA _data)
    {
        if (_data.SUB_EVENT_TYPE != 0)
        {
            m_bClearSubEvent = SingletonObject<DataManager>.Instance.CheckClearSubEvent(_data.SUB_EVENT_TYPE, _data.SUB_EVENT_QTY);
        }
        else
        {
            m_bClearSubEvent = false;
        }

        Play(_data, kEVENT_TYPE.MainEvent);
    }

    public void PlaySubEvent(SUB_DIRECTION_SEQ_DATA _data)
    {
        Play(_data, kEVENT_TYPE.SubEvent);
    }

    public void PlayEventTalk(EVENT_DIRECTION_SEQ_DATA _data)
    {
        Play(_data, kEVENT_TYPE.EventTalk);
    }

    /// <summary>
    /// An ending can start in the middle of another episode (from UpdateTalkBox or FinishEpisode),
    /// so the current scene is torn down first.
    /// </summary>
    public void PlayEnding(ENDING_DIRECTION_SEQ_DATA _data, kENDING_TYPE _endingType)
    {
        DisposeUI();

        Play(_data, kEVENT_TYPE.Ending, _endingType);
    }

    /// <summary>
    /// Looks up the ending's character from the ending index and stores both, so FinishEpisode can
    /// chain the replay from the common part into the character-specific part.
    /// </summary>
    public void PlayEndingReplay(kENDING_TYPE _type, int _endingIndex)
    {
        DisposeUI();

        m_nEndingCharIndex = SingletonObject<DataManager>.Instance.GetEndingCharacterIndex(_endingIndex);
        m_nEndingIndex = _endingIndex;

        ENDING_DIRECTION_SEQ_DATA data = SingletonObject<DataManager>.Instance.GetEndingDirectionData(_type, m_nEndingCharIndex, m_nEndingIndex);

        Play(data, kEVENT_TYPE.Ending, _type, true);
    }

    public void PlayAcademy(int _week)
    {
        CLASS_DIRECTION_SEQ_DATA data = SingletonObject<DataManager>.Instance.GetClassDirectionData(_week);

        Play(data, kEVENT_TYPE.Academy);
    }

    /// <summary>
    /// The direction is chosen from the user's current day, time of day and the main and sub place.
    /// </summary>
    public void PlayNormal(int _mainPlace, int _subPlace)
    {
        USER_DATA userData = SingletonObject<DataManager>.Instance.UserData;

        NORMAL_DIRECTION_SEQ_DATA data = SingletonObject<DataManager>.Instance.GetNormalDirectionData(userData.DAYS, userData.DAY_OF_TIME, _mainPlace, _subPlace);

        Play(data, kEVENT_TYPE.NormalTalk);
    }

    /// <summary>
    /// Resumes a saved episode. Unlike Play, the banner check here looks only at the ad-removal
    /// item. The scene is rebuilt by walking the lines from 1 up to the saved index without the
    /// skip checks or reward counting of MoveToNext.
    /// </summary>
    public void PlayFollowingData(FOLLOWING_DATA _data)
    {
        if (!SingletonObject<DataManager>.Instance.HasItem(Constants.kITEM_REMOVE_ADS, 1))
        {
            SingletonObject<AdmobManager>.Instance.ShowBanner(kADMOB_UNIT_NAME.BottomOfEpisode, AdPosition.Bottom);
        }

        GameManager.Instance.Hide<UILobby>();

        m_EventType = _data.EVENT_TYPE.Parse<kEVENT_TYPE>();
        m_EndingType = _data.ENDING_TYPE.Parse<kENDING_TYPE>();

        m_CurrentDirectionData = SingletonObject<DataManager>.Instance.GetDirectionData(m_EventType, _data.SCRIPT_INDEX);

        // 메인 이벤트는 PlayMainEvent 와 같이 서브 이벤트 클리어 여부로 분기한다.
        MAIN_DIRECTION_SEQ_DATA mainData = m_CurrentDirectionData as MAIN_DIRECTION_SEQ_DATA;
        // False for any direction that is not a main event.
        m_bClearSubEvent = mainData != null && mainData.SUB_EVENT_TYPE != 0 && SingletonObject<DataManager>.Instance.CheckClearSubEvent(mainData.SUB_EVENT_TYPE, mainData.SUB_EVENT_QTY);

        // A resumed episode is never a replay, because replays are never saved.
        m_bEndingReplay = false;

        SoundManager.Instance.StopBGM(true);

        GameManager.Instance.Show<UIAsset>();

        InitCharacterDepth();

        m_Auto = kAUTO.None;
        m_bEscapeScript = false;

        if (!LoadCurrentEpisodeScript())
        {
            return;
        }

        // Reset only after the tables have loaded.
        m_bGiveUp = false;
        
        // Clamps a saved index past the end of the episode to the last entry; for example, with 40
        // episode lines and a saved INDEX of 55, playback resumes at 40.
        m_nIndex = m_DicEpisode.Count < _data.INDEX ? m_DicEpisode.Count : _data.INDEX;

        // The clamped index must be a key of the table, or the indexer throws.
        EPISODE_DATA episode = m_DicEpisode[m_nIndex];
        // The state at the resume point: a choice line gives Choice, SCRIPT_TYPE 0 gives Talk, and
        // any other type means the line is inside a branch (ChoiceTalk).
        if (episode.SELECT_CODE != 0)
        {
            m_State = kSTATE.Choice;
        }
        else
        {
            m_State = episode.SCRIPT_TYPE == 0 ? kSTATE.Talk : kSTATE.ChoiceTalk;
        }

        // Kept because the replay loop below can change m_State while walking earlier lines.
        kSTATE resumeState = m_State;

        // Scene accumulators. Each one keeps the last non-empty or nonzero value seen up to the
        // resume line.
        string bgm = string.Empty;
        string bg = string.Empty;

        int nCharCode1 = 0;
        int nBody1 = 0;
        int nFace1 = 0;
        int nMark1 = 0;
        int nMask1 = 0;
        kCHAR_POS charPosition1 = kCHAR_POS.Left;
        int nStandingEffect1 = 0;

        int nCharCode2 = 0;
        int nBody2 = 0;
        int nFace2 = 0;
        int nMark2 = 0;
        int nMask2 = 0;
        kCHAR_POS charPosition2 = kCHAR_POS.Left;
        int nStandingEffect2 = 0;

        int nAriCode = 0;
        int nAriFace = 0;
        int nAriMark = 0;
        int nAriStandingEffec = 0;

        int nBgAri = 0;

        for (int loop = 1; loop <= m_nIndex; loop++)
        {
            EPISODE_DATA value;
            if (!m_DicEpisode.TryGetValue(loop, out value))
            {
                continue;
            }

            // Applies the same ChoiceTalk to Talk fall-back as MoveToNext while replaying. The replay
            // walks every branch, not only the one taken, so the resumed entry takes back the state
            // set for it above.
            if(m_State == kSTATE.ChoiceTalk)
            {
                EPISODE_DATA prevData = GetEpisodeData(loop - 1);
                if(value.SCRIPT_TYPE == 0 || (prevData.SCRIPT_TYPE != 0 && prevData.SCRIPT_TYPE != value.SCRIPT_TYPE))
                {
                    m_State = kSTATE.Talk;

                    if(value.SCRIPT_TYPE != 0)
                    {
                        int idx = loop;
                        while(true)
                        {
                            EPISODE_DATA nextData = GetEpisodeData(++idx);
                            if(nextData == null)
                            {
                                break;
                            }

                            if(nextData.SCRIPT_TYPE == 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(value.BGM))
            {
                bgm = value.BGM;
            }

            // A background of "0" counts as no change, the same as empty.
            if (!string.IsNullOrEmpty(value.BG) && !string.Equals(value.BG, "0"))
            {
                bg = value.BG;
            }

            if (value.BG_ARI != 0)
            {
                nBgAri = value.BG_ARI == 2 ? 0 : value.BG_ARI;
            }

            if (value.CHA_CODE != 0)
            {
                nCharCode1 = value.CHA_CODE;
                nBody1 = value.CHA_BODY;
                nFace1 = value.CHA_FACE;
                nMark1 = value.CHA_MARK;
                nMask1 = value.CHA_MASK;
                charPosition1 = value.CHA_POSITION;
                nStandingEffect1 = value.STANDING_EFFECT;
            }
            else
            {
                nCharCode1 = 0;
            }

            if (value.CHA_CODE_2 != 0)
            {
                nCharCode2 = value.CHA_CODE_2;
                nBody2 = value.CHA_BODY_2;
                nFace2 = value.CHA_FACE_2;
                nMark2 = value.CHA_MARK_2;
                nMask2 = value.CHA_MASK_2;
                charPosition2 = value.CHA_POSITION_2;
                nStandingEffect2 = value.STANDING_EFFECT_2;
            }
            else
            {
                nCharCode2 = 0;
            }

            if (value.CHA_ARI != 0)
            {
                nAriCode = value.CHA_ARI;
                nAriFace = value.CHA_FACE_ARI;
                nAriMark = value.CHA_MARK_ARI;
                nAriStandingEffec = value.STANDING_EFFECT_ARI;
            }
            else
            {
                nAriCode = 0;
            }

            // Only the resume line is drawn: talk box, background, characters, room and sound, all
            // from the accumulated values.
            if (loop == m_nIndex)
            {
                m_State = resumeState;

                // The line's reward was counted when it was shown and saved with it, so it is only shown.
                UpdateTalkBox(value.NAME_CODE, SingletonObject<DataManager>.Instance.GetEpisodeRewardData(value.REWARD_GROUP), value.SELECT_CODE, value.TIME, value.HINT);
                UpdateBG(bg);

                // VIB is multiplied by 1000 and truncated, so 0.25 becomes 250.
                UtilManager.Instance.Vibrator((long)(value.VIB * 1000f));

                m_Character1.UpdateUI(nCharCode1, nBody1, nFace1, nMark1, charPosition1, nStandingEffect1, nMask1);
                m_Character2.UpdateUI(nCharCode2, nBody2, nFace2, nMark2, charPosition2, nStandingEffect2, nMask2);

                // The Ari view always gets body 1 and mask 0.
                m_CharAri.UpdateUI(nAriCode, 1, nAriFace, nAriMark, kCHAR_POS.Ari, nAriStandingEffec, 0);
                UpdateAriRoom(nBgAri);

                // "1" stops the music. Any other value, including empty when no line set one, is
                // passed to PlayBGM.
                if (string.Equals(bgm, "1"))
                {
                    SoundManager.Instance.StopBGM(true);
                }
                else
                {
                    SoundManager.Instance.PlayBGM(kBUNDLE.Sound.ToString(), bgm);
                }

                SoundManager.Instance.PlayEffect(kBUNDLE.Sound.ToString(), value.SOUND);
            }

            // Runs for every replayed line. On the resume line it follows the accumulated UpdateUI
            // calls, so the characters end with that line's own fields.
            UpdateCharacter(value);
        }

        // Registered only once the scene is rebuilt, so focus loss saves progress again.
        GameManager.Instance.AddApplicationFocusEvent(UpdateApplicationFocus);
    }

    /// <summary>
    /// Resets the index to 0 and reloads both tables from scratch. The line table comes from
    /// Scripts/&lt;DIRECTION_FILE&gt;.json, because the second format argument is empty. It returns
    /// true once both tables are filled.
    /// </summary>
    private bool LoadCurrentEpisodeScript()
    {
        m_nIndex = 0;
        m_DicEpisode.Clear();

        {
            string sFile = string.Format("Scripts/{0}{1}.json", m_CurrentDirectionData.DIRECTION_FILE, "");

            TextAsset text = ResourceManager.Instance.LoadBundleResource<TextAsset>(kBUNDLE.Scripts, sFile);

            JSONArray array = JSON.Parse(text.text).AsArray;
            int count = array.Count;
            for (int loop = 0; loop < count; ++loop)
            {
                EPISODE_DATA data = JsonUtility.FromJson<EPISODE_DATA>(array[loop].ToString());
                m_DicEpisode.Add(data.INDEX, data);
            }
        }

        {
            m_DicScript.Clear();
            
            CONFIG_DATA config = SingletonObject<DataManager>.Instance.GetConfigData();

            // The text table is read from a folder per language, for example
            // Scripts/<LANGUAGE>/<SCRIPT_FILE>.json, and shares its INDEX keys with the line
            // table.
            string sFile = string.Format("Scripts/{0}/{1}", config.LANGUAGE, m_CurrentDirectionData.SCRIPT_FILE);
            TextAsset text = ResourceManager.Instance.LoadBundleResource<TextAsset>(kBUNDLE.Scripts, sFile + ".json");
            JSONArray array = JSON.Parse(text.text).AsArray;
            int count = array.Count;
            for (int loop = 0; loop < count; ++loop)
            {
                SCRIPT_DATA data = JsonUtility.FromJson<SCRIPT_DATA>(array[loop].ToString());
                m_DicScript.Add(data.INDEX, data);
            }
        }

        return true;
    }

    private void Play(DIRECTION_SEQ_DATA _data, kEVENT_TYPE _type, kENDING_TYPE _endingType = kENDING_TYPE.None, bool _endingReplay = false)
    {
        SoundManager.Instance.StopBGM(true);

        if (!SingletonGameObject<TutorialManager>.Instance.IsTutorial() &&
            !SingletonObject<DataManager>.Instance.HasItem(Constants.kITEM_REMOVE_ADS, 1))
        {
            SingletonObject<AdmobManager>.Instance.ShowBanner(kADMOB_UNIT_NAME.BottomOfEpisode, AdPosition.Bottom);
        }

        m_CurrentDirectionData = _data;

        m_EventType = _type;
        m_EndingType = _endingType;

        m_bEndingReplay = _endingReplay;

        // In the tutorial, what stays visible depends on the tutorial type. Every other event
        // hides the lobby.
        if (m_EventType == kEVENT_TYPE.Tutorial)
        {
            var type = SingletonGameObject<TutorialManager>.Instance.GetTutorialType();
            if(type == TutorialManager.kTUTORIAL.Prol)
            {
                GameManager.Instance.Hide<UILobby>();
                GameManager.Instance.Show<UIAsset>();
            }
            else if(type == TutorialManager.kTUTORIAL.Mail)
            {
                GameManager.Instance.Show<UILobby>();
                GameManager.Instance.Show<UIAsset>();
                GameManager.Instance.Hide<UILobbyCharacter>();
            }
            else
            {
                GameManager.Instance.Hide<UILobbyCharacter>();
            }
        }
        else
        {
            GameManager.Instance.Hide<UILobby>();

            GameManager.Instance.Show<UIAsset>();
        }

        InitCharacterDepth();

        m_Auto = kAUTO.None;
        m_bEscapeScript = false;
        // m_bClearSubEvent is not reset here. PlayMainEvent sets it before calling Play, and other
        // paths keep the earlier value.
        m_bGiveUp = false;

        if (!LoadCurrentEpisodeScript())
        {
            return;
        }

        m_State = kSTATE.Talk;

        MoveToNext();

        GameManager.Instance.AddApplicationFocusEvent(UpdateApplicationFocus);

        SingletonObject<AnalyticsManager>.Instance.LogEventEpisodeStart();
    }

    /// <summary>
    /// Registered as the focus handler. It acts only on focus loss during a running, non-replay
    /// episode.
    /// </summary>
    private void UpdateApplicationFocus(bool _active)
    {
        if (m_bEndingReplay)
        {
            return;
        }

        if (_active)
        {
            return;
        }

        // Saves progress only while an episode is running and the app loses focus; the server
        // stores the direction, event, ending type, line index and the rewards counted so far for
        // PlayFollowingData to resume.
        if (m_State == kSTATE.None)
        {
            return;
        }

        SingletonObject<NetworkManager>.Instance.ReqSaveCurrentEpisode(m_CurrentDirectionData.INDEX, (int)m_EventType, (int)m_EndingType, m_nIndex);
    }

    /// <summary>
    /// Appends to the list without clearing it, so it relies on running once, from Initialization.
    /// </summary>
    private void LoadSelect()
    {
        TextAsset text = ResourceManager.Instance.LoadBundleResource<TextAsset>(kBUNDLE.Scripts, "Scripts/SELECT.json");
        
        JSONArray array = JSON.Parse(text.text).AsArray;
        int count = array.Count;
        for (int loop = 0; loop < count; ++loop)
        {
            SELECT_DATA data = JsonUtility.FromJson<SELECT_DATA>(array[loop].ToString());
            m_ListSelect.Add(data);
        }
    }

    /// <summary>
    /// Sets the state to None first, so Update stops and a focus loss during the server request
    /// saves nothing.
    /// </summary>
    private void FinishEpisode()
    {
        m_State = kSTATE.None;

        // A common character ending chains into the character-specific one. A replay restarts
        // through PlayEndingReplay. Otherwise, if such an ending exists, PlayEnding gets the enum
        // value after CharCommon.
        if(m_EventType == kEVENT_TYPE.Ending && m_EndingType == kENDING_TYPE.CharCommon)
        {
            ENDING_DIRECTION_SEQ_DATA data = null;
            if (m_bEndingReplay)
            {
                data = SingletonObject<DataManager>.Instance.GetEndingDirectionData(kENDING_TYPE.CharInherent, m_nEndingCharIndex, m_nEndingIndex);

                PlayEndingReplay(kENDING_TYPE.CharInherent, m_nEndingIndex);

                return;
            }
            else
            {
                data = SingletonObject<DataManager>.Instance.GetEndingDirectionData(kENDING_TYPE.CharInherent, m_nEndingCharIndex);
                if (data != null)
                {
                    PlayEnding(data, ++m_EndingType);

                    return;
                }
            }
        }

        // A replayed ending closes locally. A real one is reported first, and
        // DisposeCurrentEpisode runs as the callback.
        if (m_EventType == kEVENT_TYPE.Ending)
        {
            if (m_bEndingReplay)
            {
                DisposeCurrentEpisode();
            }
            else
            {
                SingletonObject<NetworkManager>.Instance.ReqFinishedEnding(m_CurrentDirectionData.INDEX, DisposeCurrentEpisode);
            }
        }
        else
        {
            // Event types not listed, such as Tutorial or Academy, report direction index 0.
            int directionIndex = 0;
            switch (m_EventType)
            {
                case kEVENT_TYPE.MainEvent:
                case kEVENT_TYPE.EventTalk:
                case kEVENT_TYPE.NormalTalk:
                case kEVENT_TYPE.Ending:
                case kEVENT_TYPE.SubEvent:
                    directionIndex = m_CurrentDirectionData.INDEX;
                    break;
            }

            // m_AssessRewardData is null here unless the palace reward was looked up during this
            // episode.
            SingletonObject<NetworkManager>.Instance.ReqFinishedTodo(directionIndex, m_AssessRewardData, DisposeCurrentEpisode, m_EventType);
        }
    }
    
    /// <summary>
    /// The tutorial tears down at once and goes back to the lobby's tutorial check. Every other
    /// event fades, and the teardown and next screen happen inside the fade callback, which
    /// proceeds only when it receives true.
    /// </summary>
    private void DisposeCurrentEpisode()
    {
        SingletonObject<AdmobManager>.Instance.HideBanner(kADMOB_UNIT_NAME.BottomOfEpisode);

        m_State = kSTATE.None;

        if (IsTutorial())
        {
            DisposeUI();

            if (!SingletonGameObject<TutorialManager>.Instance.IsTutorial())
            {
                GameManager.Instance.Show<UILobby>();
            }

            GameManager.Instance.Notify<UILobby>(UILobby.kNOTIFY.CheckTutorial);
        }
        else
        {
            SpriteManager.Instance.BeginFade((value) =>
            {
                if (!value)
                {
                    return;
                }

                DisposeUI();

                // After a normal finish, any pending main event plays straight away instead of
                // returning to the lobby or map, except on a Sunday morning, which starts from the
                // lobby with the letter.
                if (!m_bGiveUp && m_EventType != kEVENT_TYPE.Ending && !SingletonObject<DataManager>.Instance.IsBoutique() &&
                    !(SingletonObject<DataManager>.Instance.Date.IsSunday() && SingletonObject<DataManager>.Instance.Date.TIME == (int)kDAY_OF_TIME.Morning))
                {
                    var directionData = SingletonObject<DataManager>.Instance.GetMainDirectionData();
                    if (directionData != null)
                    {
                        PlayMainEvent(directionData);

                        return;
                    }
                }

                // Quitting or finishing a replay shows the lobby and logs an escape. A replay also
                // asks the lobby to show its UI again.
                if (m_bGiveUp || m_bEndingReplay)
                {
                    SingletonObject<AnalyticsManager>.Instance.LogEventEpisodeEscape();

                    GameManager.Instance.Show<UILobby>();

                    if (m_bEndingReplay)
                    {
                        GameManager.Instance.Notify<UILobby>(UILobby.kNOTIFY.ShowUI);
                    }
                }
                else if (m_EventType == kEVENT_TYPE.Ending)
                {
                    // A finished ending shows the item from the first entry of FOLLOWING.REWARD,
                    // so that list must not be empty.
                    var followingData = SingletonObject<DataManager>.Instance.UserData.FOLLOWING;

                    GameManager.Instance.Push<UIItemObtain>(Constants.kPREFAB_UI_ITEM_OBTAIN);
                    var itemObtain = GameManager.Instance.GetObject<UIItemObtain>();
                    itemObtain.UpdateEndingUI(followingData.REWARD[0].ITEM_CODE);
                }
                else if(SingletonObject<DataManager>.Instance.IsBoutique())
                {
                    GameManager.Instance.Show<UILobby>();
                    GameManager.Instance.Notify<UILobby>(UILobby.kNOTIFY.Boutique);
                }
                else
                {
                    // Otherwise the time of day picks the next screen: the lobby in the morning,
                    // the map by day and in the afternoon, and the good-night direction at night.
                    DATE_DATA date = SingletonObject<DataManager>.Instance.Date;

                    switch (date.TIME.Parse<kDAY_OF_TIME>())
                    {
                        case kDAY_OF_TIME.Morning:
                            {
                                GameManager.Instance.Show<UILobby>();
                            }
                            break;
                        case kDAY_OF_TIME.Day:
                            {
                                GameManager.Instance.Push<UIMap>(Constants.kPREFAB_UI_MAP);
                            }
                            break;
                        case kDAY_OF_TIME.Afternoon:
                            {
                                GameManager.Instance.Push<UIMap>(Constants.kPREFAB_UI_MAP);
                            }
                            break;
                        case kDAY_OF_TIME.Night:
                            {
                                SingletonGameObject<DirectionManager>.Instance.PlayGoodNight();
                            }
                            break;
                    }
                }
            }, UIFade.kNOTIFY.FadeOutIn, 1f);
        }
    }

    /// <summary>
    /// Marks the talk effect as busy, then shows the text for m_nIndex rather than a parameter, so
    /// callers must set the index first. For a choice line, it filters the options and switches to
    /// Choice.
    /// </summary>
    private void UpdateTalkBox(int _nameCode, REWARD_GROUP_DATA _rewardItem, int _selectCode, float _time, int _hintOff)
    {
        m_bTalkEffect = true;

        UITalkBox talkBox = GameManager.Instance.GetObject<UITalkBox>();

        string script = GetScript(m_nIndex);
        talkBox.UpdateTalkUI(_nameCode, script, _rewardItem);

        if (_selectCode != 0)
        {
            List<SELECT_DATA> list = m_ListSelect.FindAll(select => select.SELECT_CODE == _selectCode);
            if (list == null)
            {
                return;
            }

            // Only when the group contains ending options are they checked. Options with
            // ENDING_CHOICE 0 are always kept.
            SELECT_DATA findEnding = list.Find(foundData => foundData.ENDING_CHOICE != 0);
            if(findEnding != null)
            {
                list = GetPossibleEndingList(list);

                // The list is empty only when every option was an ending choice and all were
                // filtered out. In that case the common ending 1 starts with type End, replacing
                // the whole scene.
                if(list.Count == 0)
                {
                    ENDING_DIRECTION_SEQ_DATA endingData = SingletonObject<DataManager>.Instance.GetEndingDirectionData(kENDING_TYPE.CharCommon, 1);
                    PlayEnding(endingData, kENDING_TYPE.End);
                    return;
                }
            }

            talkBox.UpdateChoiceUI(list, _time, _hintOff);

            if(m_EventType == kEVENT_TYPE.Academy)
            {
                GameManager.Instance.Push<UIAcademySD>(Constants.kPREFAB_UI_INGAME_ACADEMY_SD);
            }

            // Update stops advancing until MoveToChoice moves on.
            m_State = kSTATE.Choice;
        }
    }

    /// <summary>
    /// Empty or "0" keeps the current background.
    /// </summary>
    private void UpdateBG(string _bgName)
    {
        if (string.IsNullOrEmpty(_bgName) || string.Equals(_bgName, "0"))
        {
            return;
        }

        UIBackground background = GameManager.Instance.GetObject<UIBackground>();
        background.UpdateUI(_bgName);
    }

    /// <summary>
    /// Unlike the resume replay, each shown line passes its character fields as they are, zero
    /// codes included.
    /// </summary>
    private void UpdateCharacter(EPISODE_DATA _data)
    {
        m_Character1.UpdateUI(_data.CHA_CODE, _data.CHA_BODY, _data.CHA_FACE, _data.CHA_MARK, _data.CHA_POSITION, _data.STANDING_EFFECT, _data.CHA_MASK);
        m_Character2.UpdateUI(_data.CHA_CODE_2, _data.CHA_BODY_2, _data.CHA_FACE_2, _data.CHA_MARK_2, _data.CHA_POSITION_2, _data.STANDING_EFFECT_2, _data.CHA_MASK_2);

        m_CharAri.UpdateUI(_data.CHA_ARI, 1, _data.CHA_FACE_ARI, _data.CHA_MARK_ARI, kCHAR_POS.Ari, _data.STANDING_EFFECT_ARI, 0);
    }

    /// <summary>
    /// 0 leaves the room unchanged, 1 shows it and any other value hides it.
    /// </summary>
    private void UpdateAriRoom(int _bgAri)
    {
        if(_bgAri == 0)
        {
            return;
        }

        UILobby.kNOTIFY notify = _bgAri == 1 ? UILobby.kNOTIFY.ShowAriRoom : UILobby.kNOTIFY.HideAriRoom;
        GameManager.Instance.Notify<UILobby>(notify);
    }

    /// <summary>
    /// 0 hides the illustration. Otherwise advancing is held until EndAnimationEffect arrives.
    /// </summary>
    private void UpdateIllustration(int _illustration)
    {
        if(_illustration == 0)
        {
            GameManager.Instance.Hide<UIIllustration>();
            return;
        }

        m_bAniEffect = true;

        UIIllustration ui = GameManager.Instance.GetObject<UIIllustration>();
        ui.UpdateUI(_illustration);
    }

    /// <summary>
    /// A line with ACTIVE nonzero places the tutorial input at its target with its delay and holds
    /// advancing until EndTutorialAction.
    /// </summary>
    private void UpdateUserActiveEvent(EPISODE_DATA _data)
    {
        if(_data.ACTIVE == 0)
        {
            m_bTutorialAction = false;
        }
        else
        {
            m_bTutorialAction = true;

            UITutorialInput ui = GameManager.Instance.GetObject<UITutorialInput>();
            ui.UpdateUI(_data.TARGET_X, _data.TARGET_Y, _data.DELAY);
            ui.Show();
        }
    }

    /// <summary>
    /// 0 hides the screen effect. Otherwise advancing is held until EndScreenEffect arrives.
    /// </summary>
    private void UpdateScreenEffect(int _screenEffect, float _during)
    {
        if(_screenEffect == 0)
        {
            GameManager.Instance.Hide<UIScreenEffect>();
            return;
        }

        m_bScreenEffect = true;

        UIScreenEffect screenEffect = GameManager.Instance.GetObject<UIScreenEffect>();
        screenEffect.UpdateUI(_screenEffect, _during);
    }

    /// <summary>
    /// Returns true while the sequence runs or when it has just started, and false once it has been
    /// shown or when no reward applies. The reward comes from FOLLOWING.ENTER_THE_PALACE, where 0
    /// means none.
    /// </summary>
    public bool IsEnterThePlaceReward()
    {
        if(m_bAssessRewardEffect)
        {
            return true;
        }
        else if(m_AssessRewardData != null)
        {
            return false;
        }

        FOLLOWING_DATA followingData = SingletonObject<DataManager>.Instance.UserData.FOLLOWING;
        if (followingData == null || followingData.ENTER_THE_PALACE == 0)
        {
            return false;
        }

        m_AssessRewardData = SingletonObject<DataManager>.Instance.GetAssessRewardData(followingData.ENTER_THE_PALACE);
        if (m_AssessRewardData == null)
        {
            return false;
        }
        
        m_bAssessRewardEffect = true;
        StartCoroutine(AssessRewardEffect());

        return true;
    }

    /// <summary>
    /// Plays up to three steps in order, each waiting for its UI callback: affection value, status
    /// changes (built from both type/value pairs, only when the first type is nonzero) and an item.
    /// Clearing the flag at the end lets the next tap finish the episode.
    /// </summary>
    private IEnumerator AssessRewardEffect()
    {
        bool isPlaying = false;

        if(m_AssessRewardData.VALUE != 0)
        {
            isPlaying = true;

            GameManager.Instance.Push<UIGoodFeeling>(Constants.kPREFAB_UI_GOOD_FEELING);
            var goodFeeling = GameManager.Instance.GetObject<UIGoodFeeling>();
            goodFeeling.UpdateUI(3, m_AssessRewardData.VALUE, () =>
            {
                isPlaying = false;
            });

            while (isPlaying)
            {
                yield return null;
            }
        }

        if (m_AssessRewardData.STATUS_TYPE_1 != 0)
        {
            isPlaying = true;

            ITEM_ATTRIBUTE_DATA statusData = new ITEM_ATTRIBUTE_DATA();
            statusData.SetStatus(m_AssessRewardData.STATUS_TYPE_1, m_AssessRewardData.STATUS_VALUE_1);
            statusData.SetStatus(m_AssessRewardData.STATUS_TYPE_2, m_AssessRewardData.STATUS_VALUE_2);

            GameManager.Instance.Push<UIStatusDirection>(Constants.kPREFAB_UI_STATUS_DIRECTION);
            var statusDirection = GameManager.Instance.GetObject<UIStatusDirection>();
            statusDirection.UpdateUI(statusData, () =>
            {
                isPlaying = false;
            });

            while (isPlaying)
            {
                yield return null;
            }
        }

        if (m_AssessRewardData.ITEM_CODE != 0)
        {
            isPlaying = true;

            var message = string.Format(TextManager.Instance.GetText(881001), TextManager.Instance.GetText(m_AssessRewardData.ITEM_CODE));

            GameManager.Instance.Push<UIItemObtain>(Constants.kPREFAB_UI_ITEM_OBTAIN);
            var itemObtain = GameManager.Instance.GetObject<UIItemObtain>();
            itemObtain.UpdateUI(m_AssessRewardData.ITEM_CODE, message, () =>
            {
                isPlaying = false;
            });

            while (isPlaying)
            {
                yield return null;
            }
        }
        m_bAssessRewardEffect = false;
        yield return null;
    }

    public void MoveToChoice(int _index)
    {
        // state 는 choice talk 로 해줘야 string 들어갈때 칸 수정 가능
        m_State = kSTATE.ChoiceTalk;

        MoveToNext(_index + 1);
    }

    /// <summary>
    /// Advances one line past the current one.
    /// </summary>
    public bool MoveToNext()
    {
        return MoveToNext(m_nIndex + 1);
    }

    /// <summary>
    /// Returns true when a line was shown or an ending was started. It returns false once the
    /// escape flag is set, past the last line, or when HAS_ITEM_CODE is missing. A skipped line
    /// recurses to the next index, so a run of skipped lines nests one call per line.
    /// </summary>
    public bool MoveToNext(int _nextIndex)
    {
        if (m_bEscapeScript)
        {
            return false;
        }

        int prevIndex = m_nIndex;
        m_nIndex = _nextIndex;

        if (m_DicEpisode.TryGetValue(m_nIndex, out EPISODE_DATA value))
        {
            // Read before the skip checks, so a line with ESCAPE 1 ends the script even when it is
            // skipped itself: the recursive call returns false at once.
            m_bEscapeScript = value.ESCAPE == 1 ? true : false;

            // 선택지의 선택 후 내레이션에 말풍선이 다시 출력되는 문제 수정
            if (m_State == kSTATE.ChoiceTalk)
            {
                EPISODE_DATA prevData = GetEpisodeData(prevIndex);
                // The branch ends on narration (SCRIPT_TYPE 0) or on a change of branch type. For
                // example, after a type 2 line, a type 3 line on 21 is the other branch, so the
                // scan jumps to the next type 0 line, say 30. It returns false if there is none.
                if (value.SCRIPT_TYPE == 0 || (prevData.SCRIPT_TYPE != 0 && prevData.SCRIPT_TYPE != value.SCRIPT_TYPE))
                {
                    m_State = kSTATE.Talk;

                    if (value.SCRIPT_TYPE != 0)
                    {
                        int idx = m_nIndex;
                        while (true)
                        {
                            EPISODE_DATA nextData = GetEpisodeData(++idx);
                            if(nextData == null)
                            {
                                return false;
                            }

                            if (nextData.SCRIPT_TYPE == 0)
                            {
                                return MoveToNext(idx);
                            }
                        }
                    }
                }
            }

            // Skips the line if the status, sub-event, appeal level, owned item or equipped item
            // condition fails. Each skip moves on from the updated m_nIndex.
            if(value.HIGH_STS != 0 && !SingletonObject<DataManager>.Instance.IsHigherStatus(value.HIGH_STS))
            {
                return MoveToNext();
            }

            if (value.SUB_EVENT != 0)
            {
                if (m_bClearSubEvent &&
                    value.SUB_EVENT != 1)
                { 
                    return MoveToNext();
                }

                if (!m_bClearSubEvent &&
                    value.SUB_EVENT == 1)
                {
                    return MoveToNext();
                }
            }

            if(value.APPEAL_LV != 0)
            {
                int appealCode = SingletonObject<DataManager>.Instance.GetAppeal(value.APPEAL_CHA_CODE);
                int appealLv = SingletonObject<DataManager>.Instance.GetAppealLv(appealCode);

                if(appealLv < value.APPEAL_LV)
                {
                    return MoveToNext();
                }
            }

            if (value.ITEM_CODE != 0 && !SingletonObject<DataManager>.Instance.HasItem(value.ITEM_CODE, 1))
            {
                return MoveToNext();
            }

            if(value.EQUIP_ITEM_CODE != 0)
            {
                if(!SingletonObject<ClothesManager>.Instance.IsEquip(value.EQUIP_ITEM_CODE))
                {
                    return MoveToNext();
                }
            }
            
            // Runs before the HAS_ITEM_CODE check, so the tutorial input can show even on a line
            // that stops there.
            UpdateUserActiveEvent(value);

            // Stops on this line. To Update this looks like the end of the script, so it goes on
            // to the reward check and FinishEpisode.
            if(value.HAS_ITEM_CODE != 0 && !SingletonObject<DataManager>.Instance.HasItem(value.HAS_ITEM_CODE, 1))
            {
                return false;
            }

            // The reward is counted each time the line is reached, before it is drawn.
            REWARD_GROUP_DATA rewardItem = AddReward(value.REWARD_GROUP);

            // The talk box is updated before the check below, because UpdateTalkBox may start an
            // ending that reloads m_DicEpisode.
            UpdateScreenEffect(value.SCREEN_EFFECT, value.SCREEN_EFFECT_TIME);
            UpdateTalkBox(value.NAME_CODE, rewardItem, value.SELECT_CODE, value.TIME, value.HINT);

            // A choice whose ending options were all filtered out has started the ending instead;
            // the rest of this entry is not drawn over it.
            if (GetEpisodeData(m_nIndex) != value)
            {
                return true;
            }

            UtilManager.Instance.Vibrator((long)(value.VIB * 1000f));

            if (string.Equals(value.BGM, "1"))
            {
                SoundManager.Instance.StopBGM(true);
            }
            else
            {
                SoundManager.Instance.PlayBGM(kBUNDLE.Sound.ToString(), value.BGM);
            }

            SoundManager.Instance.PlayEffect(kBUNDLE.Sound.ToString(), value.SOUND);

            UpdateBG(value.BG);
            UpdateCharacter(value);
            UpdateAriRoom(value.BG_ARI);
            UpdateIllustration(value.ILLUSTRATION);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns null when there is no group or no data. Otherwise both item and quantity pairs are
    /// added to the following-reward counters, except during a replay.
    /// </summary>
    private REWARD_GROUP_DATA AddReward(int _rewardGroup)
    {
        if(_rewardGroup == 0)
        {
            return null;
        }

        REWARD_GROUP_DATA data = SingletonObject<DataManager>.Instance.GetEpisodeRewardData(_rewardGroup);
        if(data == null)
        {
            return null;
        }

        // An album replay shows the reward line but is not saved, so nothing is counted.
        if(m_bEndingReplay)
        {
            return data;
        }

        SingletonObject<DataManager>.Instance.AddFollowingRewardQTY(data.ITEM_CODE_1, data.ITEM_QTY_1);
        SingletonObject<DataManager>.Instance.AddFollowingRewardQTY(data.ITEM_CODE_2, data.ITEM_QTY_2);

        return data;
    }

    public EPISODE_DATA GetEpisodeData(int _index)
    {
        if (m_DicEpisode.TryGetValue(_index, out EPISODE_DATA data))
        {
            return data;
        }

        return null;
    }

    public string GetScript(int _index)
    {
        if (m_DicScript.TryGetValue(_index, out SCRIPT_DATA data))
        {
            return data.SCRIPT;
        }

        return string.Empty;
    }

    /// <summary>
    /// Busy if any character view is running its own effect or any busy flag is set.
    /// </summary>
    private bool IsEffectProgress()
    {
        if (m_Character1.IsEffect() || m_Character2.IsEffect() || m_CharAri.IsEffect())
        {
            return true;
        }

        if(m_bScreenEffect)
        {
            return true;
        }

        if(m_bTalkEffect)
        {
            return true;
        }

        if(m_bTutorialAction)
        {
            return true;
        }

        if(m_bAniEffect)
        {
            return true;
        }

        if(m_bAssessRewardEffect)
        {
            return true;
        }

        return false;
    }

    public bool IsPlay()
    {
        return m_State == kSTATE.None ? false : true;
    }

    /// <summary>
    /// Reads m_CurrentDirectionData without a null check, so an episode must have been started.
    /// GetCurrentFileName below returns null instead.
    /// </summary>
    public bool TryGetDebugData(out string _fileName, out int _index)
    {
        _fileName = m_CurrentDirectionData.DIRECTION_FILE;
        _index = m_nIndex;

        return true;
    }

    public string GetDebugIndex()
    {
        return string.Format("{0} : {1}", m_CurrentDirectionData.DIRECTION_FILE, m_nIndex);
    }

    public int GetCurrentIndex()
    {
        return m_nIndex;
    }

    public string GetCurrentFileName()
    {
        return m_CurrentDirectionData?.DIRECTION_FILE;
    }

    public kAUTO GetAutoState()
    {
        return m_Auto;
    }

    private void SetAutoState(kAUTO _auto)
    {
        m_Auto = _auto;
    }

    public bool IsTutorial()
    {
        return m_EventType == kEVENT_TYPE.Tutorial ? true : false;
    }

    /// <summary>
    /// Stores the character index first, so FinishEpisode can find the character-specific ending
    /// after the common one.
    /// </summary>
    public void CheckEnding(int _charIndex)
    {
        m_nEndingCharIndex = _charIndex;

        ENDING_DIRECTION_SEQ_DATA endingDirectionData = SingletonObject<DataManager>.Instance.GetEndingDirectionData(kENDING_TYPE.CharCommon, m_nEndingCharIndex);
        PlayEnding(endingDirectionData, kENDING_TYPE.CharCommon);
    }

    private bool CheckNextTutorialData()
    {
        if (m_DicEpisode.TryGetValue(m_nIndex + 1, out EPISODE_DATA value))
        {
            return value.ACTIVE == 0 ? false : true;
        }

        return false;
    }

    /// <summary>
    /// Keeps every non-ending option, and each ending option whose character-specific ending has a
    /// CHAR_CODE other than 1.
    /// </summary>
    private List<SELECT_DATA> GetPossibleEndingList(List<SELECT_DATA> _list)
    {
        List<SELECT_DATA> list = new List<SELECT_DATA>();
        int count = _list.Count;
        for(int loop = 0; loop < count; ++loop)
        {
            SELECT_DATA data = _list[loop];
            if(data.ENDING_CHOICE == 0)
            {
                list.Add(data);
                continue;
            }

            ENDING_DIRECTION_SEQ_DATA endingData = SingletonObject<DataManager>.Instance.GetEndingDirectionData(kENDING_TYPE.CharInherent, data.ENDING_CHOICE);
            if(endingData.CHAR_CODE != 1)
            {
                list.Add(data);
            }
        }

        return list;
    }
}
