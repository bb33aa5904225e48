/*
 * Runs the game's startup in stages, through managers it reaches as singletons. Awake sets up the
 * screen, sound and saved settings, then pushes the logo screen. ReadyToStart sets up resource
 * loading, localized text, pools and the social module, then pushes the network-progress, popup
 * and title screens. LoadInGameResources runs SDK, ad, script and purchase setup once, guarded by
 * m_bFirstInit, and fills the in-game pools on every call. RestartGame tears down managers and,
 * when the game manager's clear coroutine finishes, calls ReadyToStart again, so Awake's setup is
 * never repeated.
 */
using UnityEngine;
using System;

using Bratara;

/// <summary>
/// Scene component whose bundle settings and debug root come from serialized inspector fields.
/// </summary>
public sealed class Initialization : H5Object
{
	// -----------------------------------------------
	// ■ Variable
	// -----------------------------------------------

	[SerializeField]
	private AssetBundleConstants	m_BundleConstants;

	[SerializeField]
	private GameObject				m_RootOfDebug;

	// ---

	private System.Boolean			m_bFirstInit = true;

	// -----------------------------------------------

	private void			Awake()
	{
		// The debug root starts hidden; OnBtnShowLog opens the log list as a pushed screen instead
		// of using this root.
		m_RootOfDebug.SetActive( false );
		// GameManager is initialized before any other call on it, and 720 by 1280 is passed as the
		// default screen size.
		SingletonGameObject<GameManager>.Instance.Initialization();
		SingletonGameObject<GameManager>.Instance.SetDefaultScreenSize( 720.0f, 1280.0f );
		
		// The sound manager gets the tags of its two audio sources and the folder prefixes for BGM
		// and effect clips.
		SingletonGameObject<SoundManager>.Instance.SetAudioSourceForBGMTag( kTAG.AudioSourceForBGM.ToString() );
		SingletonGameObject<SoundManager>.Instance.SetAudioSourceForEffectTag( kTAG.AudioSourceForEffect.ToString() );
		SingletonGameObject<SoundManager>.Instance.SetBGMRootPath( "Sound/BGM/" );
		SingletonGameObject<SoundManager>.Instance.SetEffectRootPath( "Sound/Effect/" );

		// ---
		
		SingletonObject<DataManager>.Instance.Initialization();
		// Config is read only after DataManager.Initialization, so the saved vibrate flag and both
		// volumes are applied here, before the logo screen is pushed.
		CONFIG_DATA configData = SingletonObject<DataManager>.Instance.GetConfigData();
		SingletonObject<UtilManager>.Instance.SetActiveVibrate( configData.VIBRATE );
		SingletonGameObject<SoundManager>.Instance.SetBGMVolume( configData.BGM_VOLUME );
		SingletonGameObject<SoundManager>.Instance.SetEffectVolume( configData.EFFECT_VOLUME );

		// ---

		SingletonGameObject<GameManager>.Instance.SetUIRootTag( kTAG.UIRoot.ToString() );
		// The UI root tag is set before the first Push.
		SingletonGameObject<GameManager>.Instance.Push<UILogo>( Constants.kPREFAB_UI_LOGO, null );
	}

	public override void		DisposeObject() {}

	// ---

	public void					ReadyToStart()
	{
		SingletonGameObject<FirebaseManager>.Instance.InitEditorDatabaseUrl( "https://game-database.example/" );
		SingletonGameObject<AndroidManager>.Instance.Initialization();

		// ---

		SingletonGameObject<ResourceManager>.Instance.SetResourceLoadType( m_BundleConstants.UseBundle );
		SingletonGameObject<ResourceManager>.Instance.SetBundleTargetDirectory( m_BundleConstants.BundleTargetDirectory );
		SingletonGameObject<ResourceManager>.Instance.SetBundleAtlasDirectory( "Atlas" );
		// With an empty saved language, GetConfigLanguage stores Korean, so the text file path
		// becomes "Scripts/Korean".
		SingletonGameObject<TextManager>.Instance.LoadTextFile( "Scripts/" + GetConfigLanguage(), "STRING" );

		// ---

		SingletonGameObject<PoolManager>.Instance.Initialization( kTAG.UIRoot.ToString() );
		SingletonGameObject<PoolManager>.Instance.Create<UIToast>( Constants.kPREFAB_UI_TOAST, 1 );
		SingletonGameObject<PoolManager>.Instance.Create<H5LogSlot>( Constants.kPREFAB_UI_LOG_SLOT, 1 );

		// The kit's Init is called before the wrapper is initialized, with the application
		// identifier as the last argument.
		TwitterKit.Unity.Twitter.Init();
		SingletonObject<H5Twitter>.Instance.Initialization
		(
			"https://social.example/storygame",
			"YOUR_TWITTER_ACCESS_TOKEN",
			"YOUR_TWITTER_ACCESS_TOKEN_SECRET",
			"YOUR_TWITTER_CONSUMER_KEY",
			"YOUR_TWITTER_CONSUMER_SECRET",
			Application.identifier
		);

		// Screens are pushed in this order, with the title screen last.
		SingletonGameObject<GameManager>.Instance.Push<UINetworkProgress>( Constants.kPREFAB_UI_NETWORK_PROGRESS, null );
		SingletonGameObject<GameManager>.Instance.Push<UIPopup>( Constants.kPREFAB_UI_POPUP, null );
		SingletonGameObject<GameManager>.Instance.Push<UITitle>( Constants.kPREFAB_UI_TITLE, null );
	}
	public void					LoadInGameResources()
	{
		// RestartGame never resets this flag, so SDK, ad and purchase setup runs once per process,
		// while the pool creation below runs on every call and refills the pools that RestartGame
		// cleared.
		if( m_bFirstInit )
		{
			// 초기화...
			SingletonGameObject<MetapsManager>.Instance.initialization();
			SingletonGameObject<TapjoyManager>.Instance.initialization();
			SingletonGameObject<AdPopCornManager>.Instance.initialization();

			// 광고 모듈 초기화
			SingletonObject<AdmobManager>.Instance.Initialization( "YOUR_ADMOB_APP_ID" );

			// Each ad unit is registered under a kADMOB_UNIT_NAME key; RestartGame hides the
			// banner by the same BottomOfEpisode key.
			SingletonObject<AdmobManager>.Instance.AddBanner( kADMOB_UNIT_NAME.BottomOfEpisode, "YOUR_ADMOB_BANNER_UNIT_ID", GoogleMobileAds.Api.AdSize.Banner, GoogleMobileAds.Api.AdPosition.Bottom );
			SingletonObject<AdmobManager>.Instance.AddReward( kADMOB_UNIT_NAME.QuestChange, "YOUR_ADMOB_QUEST_CHANGE_UNIT_ID" );
			SingletonObject<AdmobManager>.Instance.AddReward( kADMOB_UNIT_NAME.QuestReduction, "YOUR_ADMOB_QUEST_REDUCTION_UNIT_ID" );
			SingletonObject<AdmobManager>.Instance.AddReward( kADMOB_UNIT_NAME.RewardRuby, "YOUR_ADMOB_REWARD_RUBY_UNIT_ID" );
			SingletonObject<AdmobManager>.Instance.AddReward( kADMOB_UNIT_NAME.ExtendeInventory, "YOUR_ADMOB_EXTEND_INVENTORY_UNIT_ID" );
			SingletonObject<AdmobManager>.Instance.AddInterstitial( kADMOB_UNIT_NAME.FinishEpisode, "YOUR_ADMOB_INTERSTITIAL_UNIT_ID" );

			// ---

			InitAchievement();

			// ---

			SingletonObject<DataManager>.Instance.LoadScripts();

			InitIAP();

			SingletonObject<RemoteConfigManager>.Instance.Initialization();
			// Push notifications follow the PUSH value saved in config.
			SingletonGameObject<FirebaseManager>.Instance.SetPushable( SingletonObject<DataManager>.Instance.GetConfigData().PUSH );

			// The flag is cleared only after every step above; if one of them throws, the next
			// call runs the whole block again.
			m_bFirstInit = false;
		}

		// ---

		SingletonGameObject<PoolManager>.Instance.Create<UIAlbumArtifactSlot>( Constants.kPREFAB_UI_ALBUM_ARTIFACT_SLOT, 5 );
		SingletonGameObject<PoolManager>.Instance.Create<UIAlbumCharacterSlot>( Constants.kPREFAB_UI_ALBUM_CHARACTER_SLOT, 5 );
		SingletonGameObject<PoolManager>.Instance.Create<UIBoutiqueSlot>( Constants.kPREFAB_UI_BOUTIQUE_SLOT, 1 );
		SingletonGameObject<PoolManager>.Instance.Create<UIDecoSlot>( Constants.kPREFAB_UI_DECO_SLOT, 1 );
		SingletonGameObject<PoolManager>.Instance.Create<UIItemSlot>( Constants.kPREFAB_UI_ITEM_SLOT, 5 );
		SingletonGameObject<PoolManager>.Instance.Create<UIMailSlot>( Constants.kPREFAB_UI_MAIL_SLOT, 1 );
		SingletonGameObject<PoolManager>.Instance.Create<UIAssetDirection>( Constants.kPREFAB_UI_ASSET_DIRECTION, 1 );
		SingletonGameObject<PoolManager>.Instance.Create<UIShopSlot>( Constants.kPREFAB_UI_SHOP_SLOT, 5 );
		SingletonGameObject<PoolManager>.Instance.Create<UIShopTab>( Constants.kPREFAB_UI_SHOP_TAB, 5 );
		SingletonGameObject<PoolManager>.Instance.Create<UIStatusSlot>( Constants.kPREFAB_UI_STATUS_SLOT, 5 );
		SingletonGameObject<PoolManager>.Instance.Create<UIStatusEffect>( Constants.kPREFAB_UI_STATUS_EFFECT, 5 );
		SingletonGameObject<PoolManager>.Instance.Create<UIStyleShopSlot>( Constants.kPREFAB_UI_STYLE_SHOP_SLOT, 3 );
		SingletonGameObject<PoolManager>.Instance.Create<UIStyleShopTab>( Constants.kPREFAB_UI_STYLE_SHOP_TAB, 3 );
		SingletonGameObject<PoolManager>.Instance.Create<UILetterCondition>( Constants.kPREFAB_UI_LETTER_CONDITION, 5 );
		SingletonGameObject<PoolManager>.Instance.Create<UIInventoryExtend>( Constants.kPREFAB_UI_INVENTORY_EXTEND, 1 );
		SingletonGameObject<PoolManager>.Instance.Create<UICharacter>( Constants.kPREFAB_UI_CHARACTER, 2 );
		SingletonGameObject<PoolManager>.Instance.Create<UIChoiceSlot>( Constants.kPREFAB_UI_CHOICE_SLOT, 3 );
		SingletonGameObject<PoolManager>.Instance.Create<UIMapPlaceSlot>( Constants.kPREFAB_UI_MAP_PLACE_SLOT, 5 );
		SingletonGameObject<PoolManager>.Instance.Create<UITalkLogSlot>( Constants.kPREFAB_UI_TALK_LOG_SLOT, 5 );
		SingletonGameObject<PoolManager>.Instance.Create<UIWardrobeSlot>( Constants.kPREFAB_UI_WARDROBE_SLOT, 1 );

		// ---

		SingletonGameObject<ScriptManager>.Instance.Initialization();
	}

	private void				InitIAP()
	{
		TextAsset jsonText = SingletonGameObject<ResourceManager>.Instance.LoadBundleResource<TextAsset>( kBUNDLE.Scripts, "Scripts/PRODUCT.json" );
		SingletonGameObject<IAPManager>.Instance.InitProducts( jsonText.text );
	}

	private void		InitAchievement()
	{
	}

	/// <summary>
	/// Returns the saved language when it is non-empty; otherwise sets Korean on the config object
	/// and saves it with encryption type None, so later calls return the saved value.
	/// </summary>
	private string				GetConfigLanguage()
	{
		CONFIG_DATA configData = SingletonObject<DataManager>.Instance.GetConfigData();
		if( !string.IsNullOrEmpty(configData.LANGUAGE) ) return configData.LANGUAGE;

		// ---
		
		configData.LANGUAGE = UnityEngine.SystemLanguage.Korean.ToString();
		SingletonObject<PreferenceManager>.Instance.Save<CONFIG_DATA>( configData, EncryptManager.kTYPE.None );

		// ---

		return configData.LANGUAGE;
	}

	/// <summary>
	/// Order matters: the banner is hidden and the sound and script managers are cleared first, and
	/// the pools and bundle managers are disposed only after the game manager's Clear coroutine
	/// invokes the callback.
	/// </summary>
	public void					RestartGame()
	{
		SingletonObject<AdmobManager>.Instance.HideBanner( kADMOB_UNIT_NAME.BottomOfEpisode );
		SingletonObject<NetworkManager>.Instance.RegistTracker( true );

		// ---

		SingletonGameObject<SoundManager>.Instance.Clear();
		SingletonGameObject<ScriptManager>.Instance.DisposeObject();

		// ---

		StartCoroutine( SingletonGameObject<GameManager>.Instance.Clear( ()=>
		{
			// ---

			SingletonGameObject<PoolManager>.Instance.Clear();
			// Resources and both bundle managers are disposed before ReadyToStart sets the load
			// type and directories again.
			SingletonGameObject<ResourceManager>.Instance.DisposeObject();
			SingletonGameObject<H5LocalBundleManager>.Instance.DisposeObject();
			SingletonGameObject<H5BundleManager>.Instance.DisposeObject();

			// ---

			ReadyToStart();
		} ) );
	}

	public System.Boolean		IsInit()
	{
		// True once the one-time block in LoadInGameResources has completed.
		return( !m_bFirstInit );
	}

	public void					OnBtnShowLog()
	{
		SingletonGameObject<GameManager>.Instance.Push<H5LogList>( Constants.kPREFAB_UI_LOG, null );
	}
	
	// -----------------------------------------------
}
