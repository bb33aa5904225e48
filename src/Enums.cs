/// <summary>
/// 게임 공용 열거형. Where data or the server stores the number, the number is fixed here; where the
/// name is a key (bundles, tags, logs, analytics, remote config, clips), the name is what counts.
/// </summary>
public enum kSTYLE_TYPE { None = -1, All = 0, Hair = 1, Top = 2, Bottoms = 3, Acc = 4, Eyebrow = 5, WallPaper = 6, FloorPaper = 7, Deco = 8, Bed = 9, Frame = 10 }

public enum kITEM_TYPE { None, Money, QuestItem, BonusItem, Deco, Wear, SpecialWear, RandomBox, Status, TalkTicket }

public enum kEVENT_TYPE { None = 0, Tutorial = 1, MainEvent = 2, SubEvent = 3, EventTalk = 4, Ending = 5, Academy = 6, NormalTalk = 7 }

public enum kENDING_TYPE { None = 0, CharCommon = 1, CharInherent = 2, End = 3 }

public enum kCHAR_POS { Left = 1, Center = 2, Right = 3, Ari = 4 }

public enum kCHAR_INDEX { Arieta = 1 }

public enum kLOGIN_TYPE { None = 0, Google = 1, Facebook = 2, Twitter = 3, Guest = 4 }

/// <summary>Values are the status item codes.</summary>
public enum kSTATUS { Intellect = 190001, Charm = 190002, Sociality = 190003, Sensitivity = 190004, Mental = 190005, Sum = 190006, Average = 190007 }

public enum kSTATUS_LIST { Intellect = 190001, Charm = 190002, Sociality = 190003, Sensitivity = 190004, Mental = 190005, All = 190006 }

public enum kMAP_TYPE { Map1 = 1, Map2 = 2, Type1 = Map1, Type2 = Map2 }

public enum kLOG { ObtainLimitedHintItem, ObtainAttendance, ObtainIAP, ObtainCoupon, ObtainFreeCharging, ChangeQuest, QuestComplete, EndingDT, BuyShopItem, ObtainRandomBox, BuyStyleItem, ObtainSellItem, BuyChoice, ExtensionInventory }

public enum kBUNDLE { Atlas, BG, Clothes, Deco, Illustration, Map, Prologue, Quest, Scripts, Sound }

public enum kTAG { Initialization, MainCamera, UIRoot, AudioSourceForBGM, AudioSourceForEffect }

public enum kDAY_OF_THE_WEEK { Monday = 0, Tuesday = 1, Wendsday = 2, Thursday = 3, Friday = 4, Saturday = 5, Sunday = 6 }

public enum kDAY_OF_TIME { Morning = 1, Day = 2, Afternoon = 3, Night = 4 }

/// <summary>Stored in MAIL_DATA.TYPE; a quest's reward mail is one type under both names.</summary>
public enum kMAIL_TYPE { Item = 0, QuestReward = 1, Quest = QuestReward, Attendance = 2, InApp = 3, Coupon = 4, NotEnoughInven = 5, EpisodeReward = 6, FreeCharging = 7, FollowerKimu = 8, Tutorial = 9, Fyber = 10, Shop = 11 }

public enum kENTER_THE_PALACE_GRADE { None = 0, Good = 1, Normal = 2, Bad = 3 }

public enum kSOUND_EFFECT { None, Touch, Confirm, Cancel, Sound03_Success, Sound04_Purchase, Sound07_UP, Sound08_DOWN, Sound11_DressUP, Sound13_Letter }

public enum kSOUND_BGM { Title, Lobby, Map }

public enum kTRACKING_NAME { First_Purchase, Episode_Start, Episode_Escape, Episode_End, Hint_Use, Hint_Not_Used, Choice_Buy, Reduction_Quest_Ad_View, Reduction_Quest_Use_Ruby, Change_Quest_Ad_View, Change_Quest_Use_Ruby, Clothes_Buy_Use_Ruby, Interior_Buy_Use_Ruby, Shop_AD_Inventory, Shop_Ruby_Inventory }

public enum kADMOB_UNIT_NAME { BottomOfEpisode, QuestChange, QuestReduction, RewardRuby, ExtendeInventory, FinishEpisode }

public enum kREMOTE_CONFIG { NotChurn }

/// <summary>PRODUCT.PAY_CODE: a store price; any other value is the item code paid with.</summary>
public enum kPRODUCT_PAY { KRW = 1 }

public enum kENABLE { kFalse = 0, kTrue = 1 }
