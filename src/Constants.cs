/// <summary>
/// 상수 데이터를 관리하는 클래스
/// </summary>
public static partial class Constants
{
    /// <summary>
    /// These are static readonly fields, unlike the const members in the other part of this partial
    /// class. They are read at run time, so they can't be used in switch case labels or attribute
    /// arguments.
    /// </summary>
    public static readonly string kiOS_CDN_PREFERENCE = "BundleDownload";

	/// <summary>
	/// Kept as an int, so any version check made with it is an integer comparison rather than a
	/// parsed version string.
	/// </summary>
	public static readonly int kVERSION_CODE = 7; // 게임 서버 버젼 

    /// <summary>
    /// Only the number of characters in a coupon code is fixed here; no allowed character set is
    /// stated.
    /// </summary>
    public static readonly int kCOUPON_LENGTH = 12;

//  서브이벤트 : 고정 기간 습득 이벤트
    public static readonly int kBEGIN_MONTH = 9;                                                            // 이벤트 시작 날짜
    /// <summary>
    /// Pairs with the month value on the line above. Month and day are separate ints rather than a
    /// DateTime, so no year is fixed here.
    /// </summary>
    public static readonly int kBEGIN_DAY   = 1;

    /// <summary>
    /// Held as a length in days rather than as a month and day, which is why the early-year window
    /// needs the cross-year handling noted beside it.
    /// </summary>
    public static readonly int kENDING_DAY  = 61;                                                           // 이벤트 축약 날짜 (1월 1일 ~ 3월 2일 사이에는 계산을 위해 12.31일꺼와 교차해야함)

    /// <summary>
    /// A float, so fractional values are allowed; its unit is not stated alongside it.
    /// </summary>
    public static readonly float kFAST_AUTO_END_DELAY = 0.1f;
    public static readonly int kMAX_CHARACTER = 100;
    
    public static readonly int kSUB_PLACE_EVENT = 99;                                                     // 서브이벤트 장소 코드
    
    #region Prefabs
    /// <summary>
    /// The paths are relative, carry no file extension, and sit under Prefabs/UI with one subfolder
    /// per area. Moving or renaming a prefab asset means editing the matching string, since nothing
    /// checks these at compile time.
    /// </summary>
    public static readonly string kPREFAB_UI_ALBUM = "Prefabs/UI/Album/UIAlbum"; 
    public static readonly string kPREFAB_UI_LOGO = "Prefabs/UI/Logo/UILogo";
    public static readonly string kPREFAB_UI_BACKGROUND = "Prefabs/UI/Background/UIBackground";
    public static readonly string kPREFAB_UI_SCREEN_EFFECT = "Prefabs/UI/Background/UIScreenEffect";
    public static readonly string kPREFAB_UI_BOUTIQUE = "Prefabs/UI/Boutique/UIBoutique";
    public static readonly string kPREFAB_UI_LOBBY_CHARACTER = "Prefabs/UI/Character/UILobbyCharacter";
    public static readonly string kPREFAB_UI_NETWORK_PROGRESS = "Prefabs/UI/Common/UINetworkProgress";
    public static readonly string kPREFAB_UI_MAIN_MENU = "Prefabs/UI/Common/UIMainMenu"; 
    public static readonly string kPREFAB_UI_POPUP = "Prefabs/UI/Common/UIPopup";
    public static readonly string kPREFAB_UI_FADE = "Prefabs/UI/Common/UIFade";
    public static readonly string kPREFAB_UI_GOOD_FEELING = "Prefabs/UI/Common/UIGoodFeeling";
    public static readonly string kPREFAB_UI_ASSET = "Prefabs/UI/Common/UIAsset";
    public static readonly string kPREFAB_UI_ITEM_DETAIL = "Prefabs/UI/Common/UIItemDetail";
    public static readonly string kPREFAB_UI_TUTORIAL_INPUT = "Prefabs/UI/Common/UITutorialInput";
    public static readonly string kPREFAB_UI_ITEM_OBTAIN = "Prefabs/UI/Common/UIItemObtain";
    public static readonly string kPREFAB_UI_CONFIG = "Prefabs/UI/Config/UIConfig";
    public static readonly string kPREFAB_UI_DECO = "Prefabs/UI/Deco/UIDeco";
    public static readonly string kPREFAB_UI_RECOMMENDATION = "Prefabs/UI/Event/UIRecommendation";
    public static readonly string kPREFAB_UI_INGAME_ACADEMY_SD = "Prefabs/UI/InGame/UIAcademySD";
    public static readonly string kPREFAB_UI_INGAME_ILLUSTRATION = "Prefabs/UI/InGame/UIIllustration";
    public static readonly string kPREFAB_UI_INVENTORY = "Prefabs/UI/Inventory/UIInventory";
    public static readonly string kPREFAB_UI_GIFT_TARGET = "Prefabs/UI/Inventory/UIGiftTarget";
    public static readonly string kPREFAB_UI_TITLE = "Prefabs/UI/Title/UITitle";
    public static readonly string kPREFAB_UI_NOTICE = "Prefabs/UI/Notice/UINotice";
    public static readonly string kPREFAB_UI_PROLOGUE = "Prefabs/UI/Prologue/UIPrologue";
    public static readonly string kPREFAB_UI_LETTER = "Prefabs/UI/Letter/UILetter";
    public static readonly string kPREFAB_UI_LOBBY = "Prefabs/UI/Lobby/UILobby";
    public static readonly string kPREFAB_UI_LOUD_SPEAKER = "Prefabs/UI/LoudSpeaker/UILoudSpeaker";
    public static readonly string kPREFAB_UI_MAIL = "Prefabs/UI/Mail/UIMail";
    public static readonly string kPREFAB_UI_MAIL_POPUP = "Prefabs/UI/Mail/UIMailPopup";
    public static readonly string kPREFAB_UI_MAP = "Prefabs/UI/Map/UIMap";
    public static readonly string kPREFAB_UI_QUEST = "Prefabs/UI/Quest/UIQuest";
    public static readonly string kPREFAB_UI_QUEST_REFRESH_POPUP = "Prefabs/UI/Quest/UIQuestRefreshPopup";
    public static readonly string kPREFAB_UI_SHOP = "Prefabs/UI/Shop/UIShop";
    public static readonly string kPREFAB_UI_STATUS = "Prefabs/UI/Status/UIStatus";
    public static readonly string kPREFAB_UI_STATUS_DIRECTION = "Prefabs/UI/Status/UIStatusDirection";
    public static readonly string kPREFAB_UI_STYLE_SHOP = "Prefabs/UI/StyleShop/UIStyleShop";
    public static readonly string kPREFAB_UI_TALK_BOX = "Prefabs/UI/TalkBox/UITalkBox";
    public static readonly string kPREFAB_UI_TALK_LOG = "Prefabs/UI/TalkBox/UITalkLog";
    public static readonly string kPREFAB_UI_VALID_CLIENT = "Prefabs/UI/ValidClient/UIValidClient";
    public static readonly string kPREFAB_UI_WARDROBE = "Prefabs/UI/Wardrobe/UIWardrobe";
    public static readonly string kPREFAB_UI_LOG = "Prefabs/UI/Debug/UILog";
    public static readonly string kPREFAB_UI_LOG_SLOT = "Prefabs/UI/Debug/UILogSlot";
    public static readonly string kPREFAB_UI_ALBUM_ARTIFACT_SLOT = "Prefabs/UI/Album/UIAlbumArtifactSlot";
    public static readonly string kPREFAB_UI_ALBUM_CHARACTER_SLOT = "Prefabs/UI/Album/UIAlbumCharacterSlot";
    public static readonly string kPREFAB_UI_BOUTIQUE_SLOT = "Prefabs/UI/Boutique/UIBoutiqueSlot";
    public static readonly string kPREFAB_UI_CHARACTER = "Prefabs/UI/Character/UICharacter";
    public static readonly string kPREFAB_UI_CHOICE_SLOT = "Prefabs/UI/Choice/UIChoiceSlot";
    public static readonly string kPREFAB_UI_TOAST = "Prefabs/UI/Common/UIToast";
    public static readonly string kPREFAB_UI_ITEM_SLOT = "Prefabs/UI/Common/UIItemSlot";
    public static readonly string kPREFAB_UI_DECO_SLOT = "Prefabs/UI/Deco/UIDecoSlot";
    public static readonly string kPREFAB_UI_NOTICE_SLOT = "Prefabs/UI/Notice/UINoticeSlot";
    public static readonly string kPREFAB_UI_MAIL_SLOT = "Prefabs/UI/Mail/UIMailSlot";
    public static readonly string kPREFAB_UI_ASSET_DIRECTION = "Prefabs/UI/Common/UIAssetDirection";
    public static readonly string kPREFAB_UI_SHOP_SLOT = "Prefabs/UI/Shop/UIShopSlot";
    public static readonly string kPREFAB_UI_SHOP_TAB = "Prefabs/UI/Shop/UIShopTab";
    public static readonly string kPREFAB_UI_STATUS_SLOT = "Prefabs/UI/Status/UIStatusSlot";
    public static readonly string kPREFAB_UI_STATUS_EFFECT = "Prefabs/UI/Status/UIStatusEffect";
    public static readonly string kPREFAB_UI_STYLE_SHOP_SLOT = "Prefabs/UI/StyleShop/UIStyleShopSlot";
    public static readonly string kPREFAB_UI_STYLE_SHOP_TAB = "Prefabs/UI/StyleShop/UIStyleShopTab";
    public static readonly string kPREFAB_UI_LETTER_CONDITION = "Prefabs/UI/Letter/UILetterCondition";
    public static readonly string kPREFAB_UI_INVENTORY_EXTEND = "Prefabs/UI/Inventory/UIInventoryExtend";
    public static readonly string kPREFAB_UI_MAP_PLACE_SLOT= "Prefabs/UI/Map/UIMapPlaceSlot";
    public static readonly string kPREFAB_UI_TALK_LOG_SLOT = "Prefabs/UI/TalkBox/UITalkLogSlot";
    public static readonly string kPREFAB_UI_WARDROBE_SLOT = "Prefabs/UI/Wardrobe/UIWardrobeSlot";
    #endregion Prefabs

    #region Server
    /// <summary>
    /// Plain key strings. Changing a value changes the key used everywhere the constant is read,
    /// while every use in code still compiles unchanged.
    /// </summary>
    public static readonly string kROOT_COUPON = "COUPON";

    public static readonly string kROOT_LOUD_SPEAKER = "LOUD_SPEAKER";

    public static readonly string kROOT_SERVER = "SERVER_DATA";
    public static readonly string kROOT_USERS = "USERS";
    public static readonly string kROOT_MAIL = "MAIL_DATA";

    /// <summary>
    /// Holds a full storage address rather than a single key name, unlike the other entries in this
    /// region.
    /// </summary>
    public static readonly string kROOT_FIRESTORE = "gs://game-storage.example";
    #endregion Server

    #region Datatable constants
    /// <summary>
    /// Integer codes that have to match entries in the data tables. They are looked up, not
    /// computed, so each must exist in the table that reads it.
    /// </summary>
    public static readonly int kTEXT_CONFIRM = 900001;
    public static readonly int kTEXT_CANCEL = 900002;

    public static readonly int kTUTORIAL_ITEM = 121017;

    /// <summary>
    /// These item codes and the const codes in the other part of this partial class are all plain
    /// ints. Nothing in the type system stops one kind of code from being passed where another is
    /// expected.
    /// </summary>
    public static readonly int kITEM_CASH = 110002;
    public static readonly int kITEM_REMOVE_ADS = 110003;
    public static readonly int kITEM_GIFT_TICKET = 110007;
    public static readonly int kITEM_DYEING_TICKET = 110008;
    public static readonly int kITEM_DOUBLE_ATTENDANCE = 220001;
    public static readonly int kITEM_FREE_CHOICE = 810024;
    public static readonly int kITEM_HINT = 810025;

    public static readonly int kIAP_PACKACGE_EVENT = 810109;

    /// <summary>
    /// Small distinct indices from 3 to 20 rather than six-digit codes, so each kIVALUE_ name
    /// resolves to its own entry.
    /// </summary>
    public static readonly int kIVALUE_LIKED_GIFT_REWARD_RATE = 3;
    public static readonly int kIVALUE_NORMAL_GIFT_REWARD_RATE = 4;
    public static readonly int kIVALUE_DISLIKED_GIFT_REWARD_RATE = 5;
    public static readonly int kIVALUE_ATTENDANCE_REWARD_QTY = 6;
    public static readonly int kIVALUE_MAX_RECOMMENDATION = 9;
    public static readonly int kIVALUE_QUEST_AD_REDUCTION = 10;
    public static readonly int kIVALUE_QUEST_AD_DELAY = 11;
    public static readonly int kIVALUE_QUEST_TIME = 12;
    public static readonly int kIVALUE_QUEST_REDUCTION_RUBY_PRICE = 13;
    public static readonly int kIVALUE_QUEST_RUBY_REDUCTION = 14;
    public static readonly int kIVALUE_QUEST_RETRY_CHOICE_PRICE = 15;
    public static readonly int kIVALUE_QUEST_CHANGE_WITH_AD_DELAY = 16;
    public static readonly int kIVALUE_QUEST_ENABLE = 17;
    public static readonly int kIVALUE_CDN = 18;
    public static readonly int kIVALUE_CHAR_HINT = 19;
    public static readonly int kIVALUE_SHARED_ILLUSTRATION = 20;

    /// <summary>
    /// Two small ints for the tutorial mail. Their units are not stated alongside them, so check
    /// the reading code before changing either.
    /// </summary>
    public static readonly int kTUTORIAL_MAIL_DAYS = 8;
    public static readonly int kTUTORIAL_MAIL_TIME = 1;
    #endregion
}
