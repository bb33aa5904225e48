/*
 * Holds the game's design tables and the current player's save data, and answers queries and
 * changes against both. Initialization loads the local config. LoadScripts fills each table list
 * from JSON files in the Scripts bundle. SetUserData and SetServerData rebuild the player and
 * server state from server JSON. Nearly every query assumes SetUserData has already run, because
 * it reads or mutates m_UserData directly. A few assessment and normal-talk lookups reread their
 * JSON file on every call instead of caching it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using UnityEngine;
using SimpleJSON;
using Bratara;

/// <summary>
/// 데이터 메니저 클래스
/// </summary>
public sealed class DataManager : SingletonObject<DataManager>
{
    //유저 데이터
    USER_DATA m_UserData;

    /// <summary>
    /// Only SetServerData assigns this field, so ServerData and IsReviewVersion need that call to
    /// have run first.
    /// </summary>
    SERVER_DATA m_ServerData;

    /// <summary>
    /// Initialization loads this object, and SetAutoLogin changes and saves it. GetConfigData
    /// returns this same object rather than a copy.
    /// </summary>
    CONFIG_DATA m_ConfigData;

    // 퀘스트 데이터
    private List<QUEST_DATA> m_ListOfQuestData = new List<QUEST_DATA>();

    // 샵 데이터
    private List<SHOP_DATA> m_ListOfShopData = new List<SHOP_DATA>();

    // 미니게임 보상 데이터
    private List<MINI_GAME_REWARD_DATA> m_ListMiniGameRewardData = new List<MINI_GAME_REWARD_DATA>();

    // 능력치 데이터
    private List<STATUS_DATA> m_ListOfStatusData = new List<STATUS_DATA>();

    // 상품 데이터
    private List<BASED_PRODUCT_DATA> m_ListOfProductData = new List<BASED_PRODUCT_DATA>();

    // 아이템 속성 데이터
    private List<ITEM_ATTRIBUTE_DATA> m_ListOfItemAttributeData = new List<ITEM_ATTRIBUTE_DATA>();
    // 아이템 Int value 데이터
    private List<IVALUE_DATA> m_ListOfIValueData = new List<IVALUE_DATA>();
    // 아이템 float value 데이터
    private List<FVALUE_DATA> m_ListOfFValueData = new List<FVALUE_DATA>();
    // 캐릭터 데이터
    private List<CHARACTER_DATA> m_ListOfCharacterData = new List<CHARACTER_DATA>();
    // 스타일 아이템 데이터
    private List<STYLE_ITEM_DATA> m_ListOfStyleItemData = new List<STYLE_ITEM_DATA>();
    // 확성기 데이터.
    private List<LOUD_SPEAKER_DATA> m_ListOfLoudSpeakerData = new List<LOUD_SPEAKER_DATA>();
    // 날짜 데이터.
    private DATE_DATA m_DateData = new DATE_DATA();
    // 에피소드 보상 데이터
    private List<REWARD_GROUP_DATA> m_ListEpisodeRewardData = new List<REWARD_GROUP_DATA>();
    // 튜토리얼 연출 정보
    private List<DIRECTION_SEQ_DATA> m_ListTutorialDirectionSeq = new List<DIRECTION_SEQ_DATA>();
    // 기초수업 연출 정보
    private List<CLASS_DIRECTION_SEQ_DATA> m_ListClassDirectionSeq = new List<CLASS_DIRECTION_SEQ_DATA>();
    // 메인 이벤트 연출 정보.
    private List<MAIN_DIRECTION_SEQ_DATA> m_ListMainDirectionSeq = new List<MAIN_DIRECTION_SEQ_DATA>();
    // 서브 이벤트 연출 정보.
    private List<SUB_DIRECTION_SEQ_DATA> m_ListSubDirectionSeq = new List<SUB_DIRECTION_SEQ_DATA>();
    // 이벤트 연출 정보.
    private List<EVENT_DIRECTION_SEQ_DATA> m_ListEventDirectionSeq = new List<EVENT_DIRECTION_SEQ_DATA>();
    // 엔딩 연출 정보.
    private List<ENDING_DIRECTION_SEQ_DATA> m_ListEndingDirectionSeq = new List<ENDING_DIRECTION_SEQ_DATA>();
    // 일반대화 연출 정보.
    private List<NORMAL_DIRECTION_SEQ_DATA> m_ListNormalDirectionSeq = new List<NORMAL_DIRECTION_SEQ_DATA>();
    // 인벤토리 확장 정보.
    private List<INVENTORY_DATA> m_ListOfInventoryData = new List<INVENTORY_DATA>();
    // 가챠상품 정보
    private List<GACHA_REWARD_DATA> m_ListOfGachaRewardData = new List<GACHA_REWARD_DATA>();
    // 의상 데이터
    private List<CLOTHES_DATA> m_ListOfClothesData = new List<CLOTHES_DATA>();
    // 장소 오픈 데이터
    private List<PLACE_OPEN_DATA> m_ListOfPlaceOpenData = new List<PLACE_OPEN_DATA>();
    // 부티크 조건 데이터
    private List<BOUTIQUE_CONDITION_DATA> m_ListOfBoutiqueConditionData = new List<BOUTIQUE_CONDITION_DATA>();
    // 어필레벨 데이터.
    private List<APPEAL_LV_DATA> m_ListOfAppealLvData = new List<APPEAL_LV_DATA>();

    /// <summary>
    /// 쿠폰 데이터
    /// key: 쿠폰 코드
    /// </summary>
    private Dictionary<string, COUPON_DATA> m_DicOfTempCouponData = new Dictionary<string, COUPON_DATA>();


    /// <summary>
    /// 생성자
    /// </summary>
    public DataManager()
	{
	}

    /// <summary>
    /// 데이터 매니저 초기화
    /// </summary>
	public void Initialization()
	{
        // Loads the config from preferences without encryption. This must run before SetAutoLogin
        // or GetConfigData, which use m_ConfigData without a null check.
        m_ConfigData = PreferenceManager.Instance.Load<CONFIG_DATA>(EncryptManager.kTYPE.None);
    }

    /// <summary>
    /// json 파일 읽기
    /// </summary>
    /// <param name="_fileName">json 파일명</param>
    JSONArray ReadJsonArray(string _fileName)
    {
        // Every table file is read from the Scripts bundle as a TextAsset, and its whole text is
        // parsed with SimpleJSON.
        TextAsset text = ResourceManager.Instance.LoadBundleResource<TextAsset>(kBUNDLE.Scripts, _fileName);

        JSONNode json = JSON.Parse(text.text);

        // SimpleJSON's AsArray is null when the root is not an array, so each table file must hold
        // a top-level JSON array of row objects.
        return json.AsArray;
    }

    /// <summary>
    /// 기획서 Attribute 설정 파일
    /// </summary>
    public void LoadScripts()
    {
        // 아이템 속성 데이터
        JSONArray jsonAttribute = null;
        // Each call appends to the table lists without clearing them, so calling this method a
        // second time duplicates every row.
        int count = 0;

        jsonAttribute = ReadJsonArray("Scripts/ITEM_ATTRIBUTE.json");
        count = jsonAttribute.Count;
        for (int i = 0; i < count; i++)
        {
            JSONNode node = jsonAttribute[i];

            // These four columns hold comma-separated strings, but the matching fields are integer
            // lists. Removing them first lets JsonUtility fill the remaining plain fields, and the
            // lists are then filled by hand below.
            JSONNode likedChar = node.Remove("LIKED_CHAR");
            JSONNode likedValue = node.Remove("LIKED_VALUE");

            JSONNode dislikedChar = node.Remove("DISLIKED_CHAR");
            JSONNode dislikedValue = node.Remove("DISLIKED_VALUE");

            ITEM_ATTRIBUTE_DATA data = JsonUtility.FromJson<ITEM_ATTRIBUTE_DATA>(node.ToString());

            // liked char 문자열을 ,로 분리하여 리스트에 추가한다.
            if (likedChar != null && !likedChar.IsNull)
            {
                // A value such as "2,5" becomes the entries 2 and 5. int.Parse throws on an empty
                // or non-numeric piece, so a trailing comma in the sheet stops loading.
                string[] splited = likedChar.Value.Split(',');
                int splitedCount = splited.Length;
                for (int j = 0; j < splitedCount; j++)
                {
                    data.LIKED_CHAR.Add(int.Parse(splited[j]));
                }
            }

            if (likedValue != null && !likedValue.IsNull)
            {
                // The values are stored in the same order as LIKED_CHAR, so index i of LIKED_VALUE
                // belongs to the character at index i of LIKED_CHAR. GetGiftAppealValue relies on
                // that pairing.
                string[] splited = likedValue.Value.Split(',');
                int splitedCount = splited.Length;
                for (int j = 0; j < splitedCount; j++)
                {
                    data.LIKED_VALUE.Add(int.Parse(splited[j]));
                }
            }

            // disliked char 문자열을 ,로 분리하여 리스트에 추가한다.
            if (dislikedChar != null && !dislikedChar.IsNull)
            {
                string[] splited = dislikedChar.Value.Split(',');
                int splitedCount = splited.Length;
                for (int j = 0; j < splitedCount; j++)
                {
                    data.DISLIKED_CHAR.Add(int.Parse(splited[j]));
                }
            }

            if (dislikedValue != null && !dislikedValue.IsNull)
            {
                string[] splited = dislikedValue.Value.Split(',');
                int splitedCount = splited.Length;
                for (int j = 0; j < splitedCount; j++)
                {
                    data.DISLIKED_VALUE.Add(int.Parse(splited[j]));
                }
            }

            // Rows are kept in file order, and lookups by item code return the first match.
            m_ListOfItemAttributeData.Add(data);
        }

        // 퀘스트 데이터
        ParseToData<QUEST_DATA>(m_ListOfQuestData, "Scripts/QUEST.json");
        // 미니게임 보상 데이터
        ParseToData<MINI_GAME_REWARD_DATA>(m_ListMiniGameRewardData, "Scripts/MINI_GAME_REWARD.json");
        // 샵 데이터
        ParseToData<SHOP_DATA>(m_ListOfShopData, "Scripts/SHOP.json");
        // 능력치 데이터
        ParseToData<STATUS_DATA>(m_ListOfStatusData, "Scripts/STATUS.json");
        // 상품 데이터
        ParseToData<BASED_PRODUCT_DATA>(m_ListOfProductData, "Scripts/PRODUCT.json");
        // 아이템 Int value 데이터
        ParseToData<IVALUE_DATA>(m_ListOfIValueData, "Scripts/IVALUE.json");
        // 캐릭터 데이터
        ParseToData<CHARACTER_DATA>(m_ListOfCharacterData, "Scripts/CHARACTER.json");
        // 스타일 아이템 데이터
        ParseToData<STYLE_ITEM_DATA>(m_ListOfStyleItemData, "Scripts/ITEM_STYLE.json");
        // 에피소드 보상 데이터
        ParseToData<REWARD_GROUP_DATA>(m_ListEpisodeRewardData, "Scripts/EPISODE_REWARD.json");
        // 튜토리얼 연출 정보
        ParseToData<DIRECTION_SEQ_DATA>(m_ListTutorialDirectionSeq, "Scripts/TUTORIAL_DIRECTION_SEQ.json");
        // 기초수업 연출 정보
        ParseToData<CLASS_DIRECTION_SEQ_DATA>(m_ListClassDirectionSeq, "Scripts/CLASS_DIRECTION_SEQ.json");
        // 메인 이벤트 연출 정보.
        ParseToData<MAIN_DIRECTION_SEQ_DATA>(m_ListMainDirectionSeq, "Scripts/MAIN_DIRECTION_SEQ.json");
        // 서브 이벤트 연출 정보.
        ParseToData<SUB_DIRECTION_SEQ_DATA>(m_ListSubDirectionSeq, "Scripts/SUB_DIRECTION_SEQ.json");
        // 이벤트 연출 정보.
        ParseToData<EVENT_DIRECTION_SEQ_DATA>(m_ListEventDirectionSeq, "Scripts/EVENT_DIRECTION_SEQ.json");
        // 엔딩 연출 정보.
        ParseToData<ENDING_DIRECTION_SEQ_DATA>(m_ListEndingDirectionSeq, "Scripts/ENDING_DIRECTION_SEQ.json");
        // 일반 연출 정보.
        ParseToData<NORMAL_DIRECTION_SEQ_DATA>(m_ListNormalDirectionSeq, "Scripts/NORMAL_DIRECTION_SEQ.json");
        // 인벤토리 확장 정보.
        ParseToData<INVENTORY_DATA>(m_ListOfInventoryData, "Scripts/INVENTORY.json");
        // 가챠상품 정보
        ParseToData<GACHA_REWARD_DATA>(m_ListOfGachaRewardData, "Scripts/GACHA_REWARD.json");
        // 의상 데이터
        ParseToData<CLOTHES_DATA>(m_ListOfClothesData, "Scripts/CLOTHES.json");
        // 장소 오픈 데이터
        ParseToData<PLACE_OPEN_DATA>(m_ListOfPlaceOpenData, "Scripts/PLACE_OPEN.json");
        // 부티크 조건 데이터
        ParseToData<BOUTIQUE_CONDITION_DATA>(m_ListOfBoutiqueConditionData, "Scripts/SPECIAL_ROOM_CONDITION.json");
        // 어필레벨 데이터.
        ParseToData<APPEAL_LV_DATA>(m_ListOfAppealLvData, "Scripts/APPEAL_LV.json");
    }


    /// <summary>
    /// json 문자열을 파싱해서 field 리스트에 추가한다.
    /// </summary>
    void ParseToData<T>(IList<T> _list, string _fileName)
    {
        // This generic path suits tables whose rows map directly onto JsonUtility fields. Rows are
        // appended to the caller's list.
        JSONArray jsonData = ReadJsonArray(_fileName);
        int count = jsonData.Count;
        for (int i = 0; i < count; i++)
        {
            // Entries that are not JSON objects are skipped, so a null or scalar entry in the
            // array does not produce a default row.
            if(jsonData[i].AsObject == null)
            {
                continue;
            }

            string jsonString = jsonData[i].AsObject.ToString();
            T data = JsonUtility.FromJson<T>(jsonString);
            _list.Add(data);
        }
    }

    #region 프로퍼티
    /// <summary>
    /// 미니게임 보상 데이터
    /// </summary>
    public List<MINI_GAME_REWARD_DATA> MiniGameRewardData 
    {
        get { return m_ListMiniGameRewardData; }
    }

    /// <summary>
    /// 샵 데이터
    /// </summary>
    public List<SHOP_DATA> ShopData
    {
        get { return m_ListOfShopData; }
    }

    /// <summary>
    /// 능력치 데이터
    /// </summary>
    public List<STATUS_DATA> StatusData
    {
        get { return m_ListOfStatusData; }
    }

    /// <summary>
    /// 상품 데이터
    /// </summary>
    public List<BASED_PRODUCT_DATA> ProductData
    {
        get { return m_ListOfProductData; }
    }

    /// <summary>
    /// 사용자 페이로드
    /// </summary>
    public string Payload 
    {
        // This reads from m_UserData, which stays null until SetUserData runs.
        get { return m_UserData.PAYLOAD; }
        set { m_UserData.PAYLOAD = value; }
    }

    /// <summary>
    /// 캐릭터 데이터
    /// </summary>
    public List<CHARACTER_DATA> CharacterData
    {
        get { return m_ListOfCharacterData; }
    }

    /// <summary>
    /// 꾸미기 아이템 데이터
    /// </summary>
    public List<STYLE_ITEM_DATA> StyleItemData
    {
        get { return m_ListOfStyleItemData; }
    }

    /// <summary>
    /// 특별 라운드 플레이 타입
    /// </summary>
    public int Round
    {
        // The value is stored on the user data, so it is replaced whenever SetUserData loads a new
        // save.
        get { return UserData.ROUND; }
        set { UserData.ROUND = value; }
    }

    /// <summary>
    /// 날짜 데이터
    /// </summary>
    public DATE_DATA Date
    {
        get
        {
            // The calendar is computed from the user's day counter on every read, and the result
            // is written into the single shared m_DateData.
            int days = UserData.DAYS;
            if(days == 0)
            {
                // Day 0 comes before the first counted day and uses a fixed date that is always
                // reported as Sunday.
                m_DateData.MONTH = 8;
                m_DateData.DAY = 30;
                m_DateData.DAYS = days;
                m_DateData.DAY_OF_THE_WEEK = (int)kDAY_OF_THE_WEEK.Sunday; // 일요일
                m_DateData.TIME = UserData.DAY_OF_TIME;
            }
            else
            {
                // Each month is treated as 30 days. For day 31, (31-1)/30 = 1 and (31-1)%30 = 0,
                // giving kBEGIN_MONTH+1 and kBEGIN_DAY.
                m_DateData.MONTH = Constants.kBEGIN_MONTH + (days - 1) / 30;
                m_DateData.DAY = Constants.kBEGIN_DAY + (days - 1) % 30;
                m_DateData.DAYS = days;
                // Day 1 maps to weekday 0, and day 8 maps to weekday 0 again.
                m_DateData.DAY_OF_THE_WEEK = (days - 1) % 7;
                m_DateData.TIME = UserData.DAY_OF_TIME;
            }
            
            // The same object is returned on every call, so a reference kept by a caller changes
            // when Date is read again.
            return m_DateData;
        }
    }

    /// <summary>
    /// 튜토리얼 연출 정보
    /// </summary>
    public List<DIRECTION_SEQ_DATA> TutorialDirectionData
    {
        get { return m_ListTutorialDirectionSeq; }
    }

	/// <summary>
	/// 사용자 데이터 반환
	/// </summary>
	public USER_DATA UserData
	{
		get { return m_UserData; }
	}
    #endregion

    #region 아이템 값 읽기
    /// <summary>
    /// 캐릭터의 아이템 스타일 유형 반환 함수
    /// </summary>
    /// <param name="_itemCode">스타일 아이템 코드</param>
    public kSTYLE_TYPE GetItemStyleType(int _itemCode)
    {
        // This is a linear search of the style table by item code, and the first match wins.
        STYLE_ITEM_DATA data = m_ListOfStyleItemData.Find(delegate (STYLE_ITEM_DATA foundData)
        {
            return foundData.ITEM_CODE == _itemCode;
        });
        if (data == null)
        {
            return kSTYLE_TYPE.None;
        }

        // The TYPE string is converted to the enum through a Parse extension. A missing item
        // yields kSTYLE_TYPE.None.
        return data.TYPE.Parse<kSTYLE_TYPE>();
    }

    /// <summary>
    /// 아이템 종류 반환
    /// </summary>
    /// <param name="_itemCode">코드 번호</param>
    public kITEM_TYPE GetItemType(int _itemCode)
    {
        // The category comes from the code divided by 1000 with integer division. For example,
        // 125003/1000 = 125 gives Wear, and any unlisted prefix gives None.
        switch (_itemCode / 1000)
        {
            case 110:
                {
                    return kITEM_TYPE.Money;
                }
            case 120:
                {
                    return kITEM_TYPE.QuestItem;
                }
            case 121:
                {
                    return kITEM_TYPE.BonusItem;
                }
            case 124:
                {
                    return kITEM_TYPE.Deco;
                }
            case 125:
                {
                    return kITEM_TYPE.Wear;
                }
            case 126:
                {
                    return kITEM_TYPE.SpecialWear;
                }
            case 134:
                {
                    return kITEM_TYPE.RandomBox;
                }
            case 190:
                {
                    return kITEM_TYPE.Status;
                }
            case 810:
                {
                    return kITEM_TYPE.TalkTicket;
                }
            default:
                {
                    return kITEM_TYPE.None;
                }
        }
    }

    /// <summary>
    /// 능력치 값 반환
    /// </summary>
    /// <param name="_index">능력치 인덱스</param>
    /// <param name="_includeBonusStatus">보너스 스탯 포함 여부</param>
    public int GetStatusValue(int _index, bool _includeBonusStatus = false)
    {
        // Index 0 short-circuits to 0 before the enum conversion.
        if(_index == 0)
        {
            return 0;
        }

        int retVal = 0;
        switch (_index.Parse<kSTATUS>())
        {
            case kSTATUS.Sum:
                {
                    // This sums the five stats from Intellect to Mental, and it can optionally
                    // include the decoration and clothing bonus for each one.
                    for (int i = (int)kSTATUS.Intellect; i <= (int)kSTATUS.Mental; i++)
                    {
                        int statusIndex = i;
                        ITEM_DATA data = m_UserData.STATUS.Find(delegate (ITEM_DATA data)
                        {
                            return data.ITEM_CODE == statusIndex;
                        });

                        // A stat the player has no entry for counts at the table's MIN_VALUE. Find
                        // returns null if STATUS.json lacks the code, so the table must list every
                        // stat.
                        retVal += data == null ? StatusData.Find(delegate (STATUS_DATA statusData)
                        {
                            return statusData.STATUS_CODE == statusIndex;
                        }).MIN_VALUE : data.QTY;

                        if(_includeBonusStatus)
                        {
                            retVal += GetBonusStatusValue(statusIndex);
                        }
                    }
                }
                break;
            case kSTATUS.Average:
                {
                    for (int i = (int)kSTATUS.Intellect; i <= (int)kSTATUS.Mental; i++)
                    {
                        int statusIndex = i;
                        ITEM_DATA data = m_UserData.STATUS.Find(delegate (ITEM_DATA data)
                        {
                            return data.ITEM_CODE == statusIndex;
                        });

                        retVal += data == null ? StatusData.Find(delegate (STATUS_DATA statusData)
                        {
                            return statusData.STATUS_CODE == statusIndex;
                        }).MIN_VALUE : data.QTY;

                        //보너스 스탯 포함
                        if (_includeBonusStatus)
                        {
                            retVal += GetBonusStatusValue(statusIndex);
                        }
                    }
                    // Integer division by the five stats truncates the result. A total of 52 gives
                    // 10.
                    retVal /= 5;
                }
                break;
            default:
                {
                    // This reads a single stat, falling back to the table minimum in the same way
                    // as Sum.
                    ITEM_DATA data = m_UserData.STATUS.Find(delegate (ITEM_DATA data)
                    {
                        return data.ITEM_CODE == _index;
                    });

                    retVal = data == null ? StatusData.Find(delegate (STATUS_DATA statusData)
                    {
                        return statusData.STATUS_CODE == _index;
                    }).MIN_VALUE : data.QTY;

                    //보너스 스탯 포함
                    if (_includeBonusStatus)
                    {
                        retVal += GetBonusStatusValue(_index);
                    }
                }
                break;
        }

        return retVal;
    }

    /// <summary>
    /// 보너스 스탯 변화치 반환
    /// </summary>
    public int GetBonusStatusValue(int _index)
    {
        // The dictionary is rebuilt on every call from five decoration slots and four clothing
        // slots, and only the requested stat's total is read from it.
        Dictionary<int, int> status = new Dictionary<int, int>();

        CURRENT_DECO_DATA deco = m_UserData.DECO_DATA;
        AddBonusStatus(deco.WALL_PAPER, status);
        AddBonusStatus(deco.CARPET, status);
        AddBonusStatus(deco.PROPS, status);
        AddBonusStatus(deco.BED, status);
        AddBonusStatus(deco.FRAME, status);

        MY_CLOTHES_DATA clothes = m_UserData.MY_CLOTHES_DATA;
        AddBonusStatus(clothes.HAIR, status);
        AddBonusStatus(clothes.TOP, status);
        AddBonusStatus(clothes.BOTTOM, status);
        AddBonusStatus(clothes.ACC, status);

        // A stat that no equipped item touches contributes 0.
        return status.ContainsKey(_index) ? status[_index] : 0;
    }

    /// <summary>
    /// 스타일 아이템 목록 스테이터스 추가
    /// </summary>
    void AddBonusStatus(int _itemCode, Dictionary<int, int> _status)
    {
        // Item code 0 marks an empty slot.
        if (_itemCode == 0)
        {
            return;
        }

        STYLE_ITEM_DATA data = StyleItemData.Find(delegate (STYLE_ITEM_DATA foundData)
        {
            return foundData.ITEM_CODE == _itemCode;
        });
        if (data == null)
        {
            return;
        }

        // Each style item can raise up to two stats. Two items that raise the same stat add
        // together; for example, +3 and +2 to the same code give 5.
        if (data.STATUS_CODE_1 != 0 && _status.ContainsKey(data.STATUS_CODE_1))
        {
            _status[data.STATUS_CODE_1] += data.STATUS_VALUE_1;
        }
        else if (data.STATUS_CODE_1 != 0)
        {
            _status.Add(data.STATUS_CODE_1, data.STATUS_VALUE_1);
        }

        if (data.STATUS_CODE_2 != 0 && _status.ContainsKey(data.STATUS_CODE_2))
        {
            _status[data.STATUS_CODE_2] += data.STATUS_VALUE_2;
        }
        else if (data.STATUS_CODE_2 != 0)
        {
            _status.Add(data.STATUS_CODE_2, data.STATUS_VALUE_2);
        }
    }

    /// <summary>
    /// 능력치 값 추가. (_value)값을 더해지는 값이며 음수도 포함
    /// </summary>
    /// <param name="_index">능력치 인덱스</param>
    /// <param name="_value">변화값</param>
    public void AddStatusValue(int _index, int _value)
	{
        // A zero change exits before anything is written, so it never creates an entry.
        if (_value == 0)
        {
            return;
        }

        ITEM_DATA data = m_UserData.STATUS.Find(delegate (ITEM_DATA data)
        {
            return data.ITEM_CODE == _index;
        });
        if (data == null)
        {
            data = new ITEM_DATA();
            data.ITEM_CODE = _index;
            // With no entry yet, GetStatusValue returns the table's MIN_VALUE. A first change of
            // +4 on a minimum of 10 therefore stores 14.
            data.QTY = GetStatusValue(_index) + _value;
            
            m_UserData.STATUS.Add(data);
        }
        else
        {
            data.QTY += _value;
        }

        // The stored value is clamped to the range from 0 to the stat's table MAX_VALUE. The bonus
        // stats are not part of this stored value.
        if (data.QTY < 0)
        {
            data.QTY = 0;
        }
        else
        {
            data.QTY = Mathf.Min(GetMaxStatus(_index.Parse<kSTATUS>()), data.QTY);
        }
    }

    // 능력치 아이템의 사용 여부 리턴
    public bool IsStatusItemUsable(int _itemCode)
    {
        bool retVal = false;

        // The item is usable if any one of its five stat effects can still apply.
        ITEM_ATTRIBUTE_DATA data = SingletonObject<DataManager>.Instance.GetItemAttributeData(_itemCode);

        if (IsStatusItemUsable(kSTATUS.Intellect, data.USE_ARI_INTELLECT))
        {
            retVal = true;
        }

        if (IsStatusItemUsable(kSTATUS.Charm, data.USE_ARI_CHARM))
        {
            retVal = true;
        }

        if (IsStatusItemUsable(kSTATUS.Sociality, data.USE_ARI_SOCIALITY))
        {
            retVal = true;
        }

        if (IsStatusItemUsable(kSTATUS.Sensitivity, data.USE_ARI_SENSITIVITY))
        {
            retVal = true;
        }

        if (IsStatusItemUsable(kSTATUS.Mental, data.USE_ARI_MENTAL))
        {
            retVal = true;
        }

        return retVal;
    }

    /// <summary>
    /// 능력치 아이템의 사용 가능 여부 리턴
    /// </summary>
    public bool IsStatusItemUsable(kSTATUS _type, int _addValue)
	{
        // An item with no effect on this stat does not make it usable.
        if (_addValue == 0)
        {
            return false;
        }

        // A positive boost is refused once the base stat has reached its maximum. A negative
        // effect stays allowed even at the maximum.
        if (GetStatusValue((int)_type) >= GetMaxStatus(_type) && _addValue > 0)
        {
            return false;
        }

        return true;
	}

    /// <summary>
    /// 최대 능력치 수량 반환
    /// </summary>
	public int GetMaxStatus(kSTATUS _type)
	{
        // Find returns null for a stat code that is missing from STATUS.json, and .MAX_VALUE would
        // then throw.
        return StatusData.Find(delegate (STATUS_DATA foundData)
        {
            return foundData.STATUS_CODE == (int)_type;
        }).MAX_VALUE;
    }

    /// <summary>
    /// 팔로잉 아이템 수량 추가
    /// </summary>
    /// <param name="_itemCode">팔로잉 아이템 번호</param>
    /// <param name="_qty">수량</param>
    public void AddFollowingRewardQTY(int _itemCode, int _qty)
	{
        // Code 0 is ignored so that empty reward slots add nothing.
        if(_itemCode == 0)
		{
            return;
		}

        ITEM_DATA data = m_UserData.FOLLOWING.REWARD.Find(delegate (ITEM_DATA foundData) {
            return foundData.ITEM_CODE == _itemCode;
        });

        if(data == null)
        {
            data = new ITEM_DATA();
            data.ITEM_CODE = _itemCode;
            data.QTY = _qty;
            m_UserData.FOLLOWING.REWARD.Add(data);
        }
        else
        {
            // The amount is added without any clamp, so a negative quantity can push the total
            // below 0.
            data.QTY += _qty;
        }
    }

    /// <summary>
    /// 팔로잉 보상 수량 반환. 팔로잉 데이터가 없으면 0 리턴
    /// </summary>
    public int GetFollowingRewardQTY(int _itemCode)
	{
        ITEM_DATA data = m_UserData.FOLLOWING.REWARD.Find(delegate (ITEM_DATA foundData) {
            return foundData.ITEM_CODE == _itemCode;
        });

        // This read lets GetAppeal add following rewards on top of the stored appeal.
        return data == null ? 0 : data.QTY;
    }

    /// <summary>
    /// 현재 남은 인벤토리 슬롯 수 반환
    /// </summary>
    public int GetRemainInventorySlot()
    {
        // INVENTORY_STEP selects the inventory row whose INDEX matches, and that row gives the
        // slot capacity.
        int step = UserData.INVENTORY_STEP;
        INVENTORY_DATA data = GetInventoryData(step);

        // For example, 30 slots with use items of quantity 12 and 5 leaves 13. Only quest, bonus
        // and random-box items count toward this total.
        return data.SLOT_QTY - GetItemCount();
    }

    /// <summary>
    /// 아이템 코드로 아이템 데이터를 찾아 반환 못찾으면 null 리턴
    /// </summary>
	public ITEM_DATA GetItemData(int _itemCode)
    {
        // Entries that have dropped to quantity 0 stay in the list and are still returned.
        return m_UserData.ITEM.Find(delegate (ITEM_DATA foundData)
        {
            return foundData.ITEM_CODE == _itemCode;
        });
    }

    /// <summary>
    /// 인벤토리 아이템 보유 개수 반환
    /// </summary>
    public int GetItemCount()
    {
        int retVal = 0;
        // Quantities are summed rather than entries counted, so one entry with quantity 5 fills
        // five slots.
        List<ITEM_DATA> userItems = GetUserUseItems();
        int count = userItems.Count;
        for (int i = 0; i < count; i++)
        {
            retVal += userItems[i].QTY;
        }

        return retVal;
    }

    /// <summary>
    /// 소유한 아이템 개수 반환
    /// </summary>
    public int GetItemCount(int _itemCode)
    {
        ITEM_DATA data = m_UserData.ITEM.Find(delegate (ITEM_DATA data)
        {
            return data.ITEM_CODE == _itemCode;
        });
        return data == null ? 0 : data.QTY;
    }

    /// <summary>
    /// 해당 아이템을 가지고 있는지 체크
    /// 하나도 없으면 false
    /// </summary>
    /// <param name="_itemCode">아이템 코드</param>
    public bool HasItem(int _itemCode, int _qty = 1)
    {
        ITEM_DATA data = m_UserData.ITEM.Find(delegate (ITEM_DATA data)
        {
            return data.ITEM_CODE == _itemCode;
        });

        if(data == null)
        {
            return false;
        }

        // By default this checks for at least one. Passing _qty checks for that many or more.
        return data.QTY >= _qty ? true : false;
    }

    /// <summary>
    /// 아이템 추가 수량만큼 소유량에 추가한다.
    /// </summary>
    public void AddItem(int _itemCode, int _qty)
    {
        ITEM_DATA data = m_UserData.ITEM.Find(delegate (ITEM_DATA data)
        {
            return data.ITEM_CODE == _itemCode;
        });

        if(data == null)
        {
            data = new ITEM_DATA();
            data.ITEM_CODE = _itemCode;
            data.QTY = _qty;
            m_UserData.ITEM.Add(data);
        }
        else
        {
            data.QTY += _qty;
        }
        
        // A negative _qty removes items, and the result is floored at 0. The entry stays in the
        // list even at 0.
        data.QTY = Mathf.Max(0, data.QTY);
    }

    /// <summary>
    /// 아이템을 사용한다.
    /// 수량이 부족하면 사용하지 않는다.
    /// </summary>
	public void UseItem(int _itemCode, int _qty)
    {
        ITEM_DATA data = m_UserData.ITEM.Find(delegate (ITEM_DATA data)
        {
            return data.ITEM_CODE == _itemCode;
        });
        if (data == null)
        {
            return;
        }

        // An attempt to use more than the player holds is ignored without feedback, and nothing is
        // deducted.
        if (data.QTY < _qty)
        {
            return;
        }

        data.QTY -= _qty;
    }

    /// <summary>
    /// 루비 소지 여부 체크
    /// </summary>
    /// <returns>소지하고 있지 않으면 파라미터에 따라 재화획득 창으로 넘어간다.</returns>
    public bool HasMoney(int _payCode, int _qty, bool _showPopup = true)
    {
        ITEM_DATA itemData = m_UserData.ITEM.Find(delegate (ITEM_DATA data)
        {
            return data.ITEM_CODE == _payCode;
        });

        // A missing currency entry counts the same as holding too little.
        if (itemData == null || itemData.QTY < _qty)
        {
            if(_showPopup)
            {
                // The popup's confirm button runs GoRubyShop, and the cancel button has no
                // callback. The numbers passed are text identifiers.
                UIPopup popup = GameManager.Instance.GetObject<UIPopup>();
                popup.UpdateUI(920000);
                popup.UpdateCancelBtn(true, null, 900002);
                popup.UpdateConfirmBtn(true, GoRubyShop, 900001);
                popup.Show();
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// 선택지 코드 기록
    /// </summary>
    public void AddSelect(int _selectCode)
    {
        // Codes are appended without a duplicate check. HasSelect only tests for presence, so
        // duplicates do not change its answer.
        m_UserData.SELECT.Add(_selectCode);
    }

    public bool HasSelect(int _selectCode)
    {
        return m_UserData.SELECT.Contains(_selectCode);
    }

    /// <summary>
    /// 아이템 배열을 넣어주면 인벤토리에 넣을 수 있는지 체크해준다.
    /// 아이템 배열 중 인벤토리에 들어가는 아이템이 없으면 true
    /// </summary>
    public bool IsRemainInventorySlot(params ITEM_DATA[] _arr)
    {
        bool hasItem = false;
        int lackSlot = 0;
        int count = _arr.Length;
        for (int i = 0; i < count; i++)
        {
            ITEM_DATA data = _arr[i];

            // Only items that occupy inventory slots take part in the check. Every other type is
            // skipped by the continue.
            switch (GetItemType(data.ITEM_CODE))
            {
                case kITEM_TYPE.QuestItem:
                case kITEM_TYPE.BonusItem:
                case kITEM_TYPE.RandomBox:
                    {
                        // no op
                    }
                    break;
                default:
                    {
                        continue;
                    }
                    
            }

            // The required slots are summed by quantity. For example, two quest items of quantity
            // 3 need 6 slots.
            lackSlot += data.QTY;
            hasItem = true;
        }

        // When the batch contains no slot-using item, it always fits.
        if(hasItem == false)
        {
            return true;
        }

        // The batch fits when the free slots are at least the sum. For example, 6 free slots and 6
        // needed returns true.
        return GetRemainInventorySlot() >= lackSlot ? true : false;
    }
    #endregion

    #region 유저 데이터 Set

    public void SetUserData(string _json)
    {
        JSONNode node = JSON.Parse(_json);

        // These sections are removed before JsonUtility runs. Some are keyed maps or dictionaries
        // that JsonUtility cannot deserialize, and each one is parsed by its own helper below.
        JSONNode itemNode = node.Remove("ITEM");
        JSONNode dyeingNode = node.Remove("DYEING");
        JSONNode statusNode = node.Remove("STATUS");
        JSONNode purchaseNode = node.Remove("PURCHASE");
        JSONNode characterNode = node.Remove("CHARACTER");
        JSONNode decoDataNode = node.Remove("DECO_DATA");
        JSONNode couponNode = node.Remove("USED_COUPON_DATA");
        JSONNode selectNode = node.Remove("SELECT");
        JSONNode choiceNode = node.Remove("CHOICE");
        JSONNode followingNode = node.Remove("FOLLOWING");
        JSONNode completeEpisodeNode = node.Remove("COMPLETE_EPISODE");
        JSONNode endingNode = node.Remove("ENDING");
        JSONNode mailNode = node.Remove("MAIL");
        JSONNode illustrationNode = node.Remove("SHARED_ILLUSTRATION");

        m_UserData = null;
        // The whole user object is replaced, so any reference to the old USER_DATA held elsewhere
        // no longer reflects the current save.
        m_UserData = JsonUtility.FromJson<USER_DATA>(node.ToString());
        // Every collection starts empty, so the helpers below only append, and any section missing
        // from the JSON leaves an empty list instead of null.
        m_UserData.MAIL = new List<MAIL_DATA>();
        m_UserData.ITEM = new List<ITEM_DATA>();
        m_UserData.DYEING = new List<INDEX_DT_DATA>();
        m_UserData.STATUS = new List<ITEM_DATA>();
        m_UserData.ENDING = new List<ITEM_DATA>();
        m_UserData.PURCHASE = new Dictionary<int, List<PURCHASE_DATA>>();
        m_UserData.CHARACTER = new List<MY_CHARACTER_DATA>();
        m_UserData.USED_COUPON_DATA = new List<USED_COUPON_DATA>();
        m_UserData.SELECT = new List<int>();
        m_UserData.CHOICE = new List<int>();
        m_UserData.COMPLETE_EPISODE = new List<INDEX_DT_DATA>();
        m_UserData.SHARED_ILLUSTRATION = new List<int>();

        // A save without decoration data gets an empty CURRENT_DECO_DATA. GetBonusStatusValue can
        // then read its slots without a null check.
        if (decoDataNode == null)
        {
            m_UserData.DECO_DATA = new CURRENT_DECO_DATA();
        }
        else
        {
            m_UserData.DECO_DATA = JsonUtility.FromJson<CURRENT_DECO_DATA>(decoDataNode.ToString());
        }

        // The same item-map format is used for inventory, stats and endings, so each is parsed by
        // ParseToItem into its own list.
        ParseToItem(m_UserData.ITEM, itemNode);
        ParseToItem(m_UserData.STATUS, statusNode);
        ParseToItem(m_UserData.ENDING, endingNode);
        ParseToDyeing(dyeingNode); // 염색 파싱
        ParseToPurchase(purchaseNode); // 구매 파싱
        ParseToJsonData<MY_CHARACTER_DATA>(m_UserData.CHARACTER, characterNode); // 캐릭터 데이터 파싱
        ParseToJsonData<USED_COUPON_DATA>(m_UserData.USED_COUPON_DATA, couponNode); // 사용한 코드북 파싱
        ParseToSelect(selectNode);
        ParseToChoice(choiceNode);
        ParseToFollowing(followingNode);
        ParseToCompleteEpisode(completeEpisodeNode);
        ParseToMail(m_UserData.MAIL, mailNode);
        ParseToSharedIllustration(illustrationNode);

        // An empty payload is filled with the device UUID from FirebaseManager.
        if (string.IsNullOrEmpty(m_UserData.PAYLOAD))
        {
            m_UserData.PAYLOAD = FirebaseManager.Instance.GetUUID();
        }
    }

    /// <summary>
    /// 코드북 용 쿠폰 데이터 파싱
    /// </summary>
    public COUPON_DATA ParseToCoupon(string _couponJson)
    {
        JSONNode node = JSON.Parse(_couponJson);

        // REWARD is an item map in the same format as ITEM, so it is parsed with ParseToItem after
        // JsonUtility reads the rest of the coupon.
        JSONNode rewardNode = node.Remove("REWARD");

        COUPON_DATA data = JsonUtility.FromJson<COUPON_DATA>(node.ToString());
        data.REWARD = new List<ITEM_DATA>();
        ParseToItem(data.REWARD, rewardNode);

        return data;
    }

    /// <summary>
    /// json 타입 노드에서 ItemData 변수로 파싱
    /// </summary>
    void ParseToItem(List<ITEM_DATA> _list, JSONNode _node)
    {
        // A missing section, which is null because Remove found nothing, leaves the list
        // untouched.
        if (_node == null)
        {
            return;
        }

        int index = -1;
        JSONNode.Enumerator enumerator = _node.GetEnumerator();
        while (enumerator.MoveNext())
        {
            // A map keyed by small integers comes from the server as an array ({"1":1,"2":1} as
            // [null,1,1]): the position is then the key, and empty positions are skipped.
            index++;
            if (enumerator.Current.Value.IsNull)
            {
                continue;
            }

            ITEM_DATA data = new ITEM_DATA();
            // In object form the key is the item code. For example, {"125003":"2"} yields code
            // 125003 with quantity 2, and the value text is parsed as int.
            data.ITEM_CODE = _node.AsArray != null ? index : int.Parse(enumerator.Current.Key);
            data.QTY = int.Parse(enumerator.Current.Value.Value);
            _list.Add(data);
        }
    }

    /// <summary>
    /// 염색 정보 파싱
    /// </summary>
    /// <param name="_node"></param>
    void ParseToDyeing(JSONNode _node)
    {
        if (_node == null)
        {
            return;
        }

        JSONNode.Enumerator enumerator = _node.GetEnumerator();
        while (enumerator.MoveNext())
        {
            INDEX_DT_DATA data = new INDEX_DT_DATA();
            // Each key is an item code and each value is a timestamp parsed as long.
            data.ITEM_CODE = int.Parse(enumerator.Current.Key);
            data.DT = long.Parse(enumerator.Current.Value.Value);
            m_UserData.DYEING.Add(data);
        }
    }

    /// <summary>
    /// 구매 정보 파싱
    /// </summary>
    void ParseToPurchase(JSONNode _node)
    {
        if (_node == null)
        {
            return;
        }

        JSONNode.Enumerator enumerator = _node.GetEnumerator();
        while (enumerator.MoveNext())
        {
            // Each product key maps to an array of purchase records. Their count is what
            // IsValidProduct and GetPurchasedCount compare against purchase limits.
            List<PURCHASE_DATA> list = new List<PURCHASE_DATA>();
            int productCode = int.Parse(enumerator.Current.Key);
            JSONArray jsonArr = enumerator.Current.Value.AsArray;
            int count = jsonArr.Count;
            for (int i = 0; i < count; i++)
            {
                PURCHASE_DATA data = JsonUtility.FromJson<PURCHASE_DATA>(jsonArr[i].ToString());
                list.Add(data);
            }

            // Dictionary.Add throws if the same product code is added twice.
            m_UserData.PURCHASE.Add(productCode, list);
        }
    }
    
    void ParseToJsonData<T>(List<T> _list, JSONNode _node)
    {
        if (_node == null)
        {
            return;
        }

        JSONNode.Enumerator enumerator = _node.GetEnumerator();
        while (enumerator.MoveNext())
        {
            // Null entries are skipped, and each remaining value must be an object that
            // JsonUtility can read as T.
            if(enumerator.Current.Value.IsNull)
            {
                continue;
            }

            string json = enumerator.Current.Value.ToString();
            T data = JsonUtility.FromJson<T>(json);
            _list.Add(data);
        }
    }

    void ParseToSelect(JSONNode _node)
    {
        if (_node == null)
        {
            return;
        }

        JSONNode.Enumerator enumerator = _node.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value.IsNull)
            {
                continue;
            }

            // Only the keys matter, because they are the recorded codes. Any non-null value marks
            // the code as recorded.
            string key = enumerator.Current.Key;
            m_UserData.SELECT.Add(int.Parse(key));
        }
    }

    void ParseToChoice(JSONNode _node)
    {
        if (_node == null)
        {
            return;
        }

        JSONNode.Enumerator enumerator = _node.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value.IsNull)
            {
                continue;
            }

            string key = enumerator.Current.Key;
            m_UserData.CHOICE.Add(int.Parse(key));
        }
    }

    void ParseToFollowing(JSONNode _node)
    {
        // When the section is absent, an empty FOLLOWING object with empty lists is created, so
        // AddFollowingRewardQTY and GetAppeal can use REWARD directly.
        if (_node == null)
        {
            m_UserData.FOLLOWING = new FOLLOWING_DATA();
            m_UserData.FOLLOWING.REWARD = new List<ITEM_DATA>();
            m_UserData.FOLLOWING.CHOICE = new List<int>();
            return;
        }

        // CHOICE and REWARD are keyed maps, so they are removed before JsonUtility reads the rest
        // of the following data.
        JSONNode choiceNode = _node.Remove("CHOICE");
        JSONNode rewardNode = _node.Remove("REWARD");
        m_UserData.FOLLOWING = JsonUtility.FromJson<FOLLOWING_DATA>(_node.ToString());
        m_UserData.FOLLOWING.REWARD = new List<ITEM_DATA>();
        m_UserData.FOLLOWING.CHOICE = new List<int>();

        if (choiceNode != null)
        {
            JSONNode.Enumerator enumerator = choiceNode.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Value.IsNull)
                {
                    continue;
                }

                string key = enumerator.Current.Key;
                m_UserData.FOLLOWING.CHOICE.Add(int.Parse(key));
            }
        }

        if(rewardNode != null)
        {
            ParseToItem(m_UserData.FOLLOWING.REWARD, rewardNode);
        }
    }

    void ParseToCompleteEpisode(JSONNode _node)
    {
        if (_node == null)
        {
            return;
        }

        JSONNode.Enumerator enumerator = _node.GetEnumerator();
        while (enumerator.MoveNext())
        {
            INDEX_DT_DATA data = new INDEX_DT_DATA();
            data.ITEM_CODE = int.Parse(enumerator.Current.Key);
            data.DT = long.Parse(enumerator.Current.Value.Value);
            m_UserData.COMPLETE_EPISODE.Add(data);
        }
    }

    /// <summary>
    /// 외부에서 우편 데이터를 받으면 플레이어에게 우편을 추가한다.
    /// </summary>
    public void AddMail(string _json)
    {
        // This overload deserializes the mail, then passes it to the overload below for the
        // duplicate check and notification.
        MAIL_DATA data = JsonUtility.FromJson<MAIL_DATA>(_json);
        AddMail(data);
    }

    /// <summary>
    /// 외부에서 우편 데이터를 받으면 플레이어에게 우편을 추가한다.
    /// </summary>
    public void AddMail(MAIL_DATA _data)
    {
        if (_data == null)
        {
            return;
        }

        // A mail whose MAIL_ID is already present is ignored, so receiving the same mail twice
        // adds it only once.
        MAIL_DATA found = m_UserData.MAIL.Find(delegate (MAIL_DATA foundData) {
            return foundData.MAIL_ID == _data.MAIL_ID;
        });
        if (found != null)
        {
            return;
        }

        m_UserData.MAIL.Add(_data);

        // The lobby is notified only when a mail is actually added.
        GameManager.Instance.Notify<UILobby>(UILobby.kNOTIFY.CheckNewMail);
    }

    /// <summary>
    /// 해당 우편을 제거한다.
    /// </summary>
    public void RemoveMail(MAIL_DATA _data)
    {
        // Every mail with a matching id is removed, and the match is by id rather than by
        // reference.
        m_UserData.MAIL.RemoveAll(mail => mail.MAIL_ID.Equals(_data.MAIL_ID));
    }

    /// <summary>
    /// 유효기간이 지난 우편 목록을 제거한다.
	/// UTC와 유저 시간계산이 로비 UTC계산
    /// </summary>
    public void CleanMail()
    {
        long time = NetworkManager.Instance.GetCurrentUTCTime();

        int count = m_UserData.MAIL.Count;
        // The loop walks backwards so that RemoveAt does not shift mails that have not been
        // checked yet.
        for (int i = count - 1; i >= 0; i--)
        {
            MAIL_DATA data = m_UserData.MAIL[i];
            // A mail with both start and end at 0 has no validity window and is kept.
            if (data.STDT == 0 && data.EDDT == 0)
            {
                continue;
            }

            // A mail is removed only when the current UTC time falls outside its start and end
            // window.
            if (UtilManager.Instance.IsValidTime(data.STDT, time, data.EDDT))
            {
                continue;
            }

            m_UserData.MAIL.RemoveAt(i);
        }
    }

    /// <summary>
    /// 새로운 우편이 왔는지 체크
    /// </summary>
    public bool IsNewMail()
    {
        // This uses the server time together with the game tick, rather than GetCurrentUTCTime as
        // CleanMail does.
        long time = NetworkManager.Instance.ServerTime;
        int count = UserData.MAIL.Count;
        for (int i = 0; i < count; i++)
        {
            MAIL_DATA mail = m_UserData.MAIL[i];
            if (mail.STDT != 0 && mail.EDDT != 0)
            {
                // 서버의 시간기준이니 서버시간을 넘겨줘야됨.
                // 백그라운드 진입후 푸시 알림시에 endofapplicationquit, 기본 status비우기로 인해서 시간이 짧아져서 로비 시간으로 변경함.
                if (UtilManager.Instance.IsValidTime(mail.STDT, time, GameManager.Instance.GetTick(), mail.EDDT) == false)
                {
                    continue;
                }
            }

            // A non-zero OPEN_DT means the mail has been opened, so it is not new.
            if (mail.OPEN_DT != 0)
            {
                continue;
            }

            // The first mail that is in its window, unopened and already deliverable makes the
            // result true.
            if (IsEnableGiftMail(mail) == false)
            {
                continue;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// 보낼 수 있는 선물인지 체크
    /// </summary>
    public bool IsEnableGiftMail(MAIL_DATA _data)
    {
        // A mail with DAYS 0 has no day gate.
        if(_data.DAYS == 0)
        {
            return true;
        }

        // A mail from an earlier round is always deliverable.
        if(_data.ROUND < Round)
        {
            return true;
        }

        // Within the same round, the mail's day must be strictly before today. For example, DAYS
        // 10 on day 11 passes, but on day 10 it fails.
        if(_data.ROUND == Round && _data.DAYS < Date.DAYS)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 출석하지 않은 게임 플레이인지 반환
    /// </summary>
    public bool IsNewAttendance()
    {
        // A player who has never attended counts as new.
        if(UserData.ATTENDANCE_DT == 0)
        {
            return true;
        }

        long time = NetworkManager.Instance.GetCurrentUTCTime();
        // The player counts as new once the current UTC time and the last attendance fall on
        // different days.
        return UtilManager.Instance.IsDifferentDay(time, UserData.ATTENDANCE_DT);
    }

    /// <summary>
    /// 캐릭터에게 선물 보냈다는 기록 추가
    /// </summary>
    public void SendGift(int _charIndex)
    {
        MY_CHARACTER_DATA character = m_UserData.CHARACTER.Find(delegate (MY_CHARACTER_DATA charData)
        {
            return charData.INDEX == _charIndex;
        });

        if(character == null)
        {
            character = new MY_CHARACTER_DATA();
            character.INDEX = _charIndex;
            m_UserData.CHARACTER.Add(character);
        }

        // A character entry is created on first use, and only the in-game day of the latest gift
        // is stored.
        character.DAY = m_UserData.DAYS;
    }

    /// <summary>
    /// 확성기 내용 추가
    /// </summary>
    /// <param name="_data"></param>
    public void AddLoudSpeaker(LOUD_SPEAKER_DATA _data)
    {
        m_ListOfLoudSpeakerData.Add(_data);

        // The UI is told that a new message was queued. The message is taken later with
        // PopLoudSpeaker.
        GameManager.Instance.Notify<UILoudSpeaker>(UILoudSpeaker.kNOTIFY.New);
    }

    /// <summary>
    /// 확성기 순서대로 하나씩 꺼낸다.
    /// </summary>
    public LOUD_SPEAKER_DATA PopLoudSpeaker()
    {
        if(m_ListOfLoudSpeakerData.Count == 0)
        {
            return null;
        }

        // Messages come out first-in, first-out, and an empty queue returns null.
        LOUD_SPEAKER_DATA data = m_ListOfLoudSpeakerData[0];
        m_ListOfLoudSpeakerData.RemoveAt(0);
        return data;
    }
    #endregion

    #region 서버/클라이언트 데이터

    public SERVER_DATA ServerData
    {
        get { return m_ServerData; }
    }

    /// <summary>
    /// 서버 상태 메세지 응답 —> 세팅
    /// </summary>
    /// <param name="_json"></param>
    public void SetServerData(string _json)
    {
        JSONNode node = JSON.Parse(_json);
        JSONNode platformData = node.Remove("PLATFORM_DATA");
        JSONNode mailData = node.Remove("MAIL");

        // The full string is deserialized first, and MAIL is then replaced by a fresh list filled
        // from the removed MAIL node.
        m_ServerData = JsonUtility.FromJson<SERVER_DATA>(_json);
        m_ServerData.MAIL = new List<MAIL_DATA>();

        ParseToMail(m_ServerData.MAIL, mailData);
        // Only the ANDROID entry under PLATFORM_DATA is parsed. If PLATFORM_DATA is missing,
        // platformData is null and this line throws.
        ParseToPlatformData(platformData.Remove("ANDROID"));
    }

    /// <summary>
    /// 우편 데이터 파싱
    /// </summary>
    /// <param name="_node"></param>
    public void ParseToMail(List<MAIL_DATA> _list, JSONNode _node)
    {
        if(_node == null)
        {
            return;
        }

        // Each value, whether in an array or an object, is one mail object.
        foreach(var pair in _node)
        {
            MAIL_DATA data = JsonUtility.FromJson<MAIL_DATA>(pair.Value.ToString());
            _list.Add(data);
        }
    }

    public void ParseToSharedIllustration(JSONNode _node)
    {
        if (_node == null)
        {
            return;
        }

        int index = -1;
        foreach (var pair in _node)
        {
            // Keys are illustration ids, and the values are presence flags; an array (the
            // server's form of small integer keys) is keyed by position, with empty ones skipped.
            index++;
            if (pair.Value.IsNull)
            {
                continue;
            }

            int illustration = _node.AsArray != null ? index : int.Parse(pair.Key);
            m_UserData.SHARED_ILLUSTRATION.Add(illustration);
        }
    }

    /// <summary>
    /// 플랫폼 데이터 세팅
    /// </summary>
    /// <param name="_node"></param>
    void ParseToPlatformData(JSONNode _node)
    {
        // VERSION is a collection that is parsed into VERSION_DATA entries below, after
        // JsonUtility reads the other platform fields.
        JSONNode versionData = _node.Remove("VERSION");

        m_ServerData.PLATFORM_DATA = JsonUtility.FromJson<CLIENT_CHECK_DATA>(_node.ToString());
        m_ServerData.PLATFORM_DATA.VERSION = new List<VERSION_DATA>();

        foreach (var pair in versionData)
        {
            VERSION_DATA data = JsonUtility.FromJson<VERSION_DATA>(pair.Value.ToString());
            m_ServerData.PLATFORM_DATA.VERSION.Add(data);
        }
    }
    #endregion

    // 자동 로그인 설정
    public void SetAutoLogin(bool _autoLogin, kLOGIN_TYPE _type = kLOGIN_TYPE.None)
    {
        m_ConfigData.AUTO_LOGIN = _autoLogin;
        m_ConfigData.LOGIN_TYPE = (int)_type;
        // The change is saved immediately, so it persists even if the app closes before any other
        // save.
        PreferenceManager.Instance.Save<CONFIG_DATA>(m_ConfigData, EncryptManager.kTYPE.None);
    }

    public CONFIG_DATA GetConfigData()
    {
        return m_ConfigData;
    }

    /// <summary>
    /// 루비 상점으로 이동한다.
    /// </summary>
    void GoRubyShop()
    {
        // The shop is pushed only when it is not already present, so the cash tab notification
        // always goes to a single shop instance.
        if (GameManager.Instance.HasKey<UIShop>() == false)
        {
            GameManager.Instance.Push<UIShop>(Constants.kPREFAB_UI_SHOP, null);
        }

        GameManager.Instance.Notify<UIShop>(UIShop.kNOTIFY.ShowCashTab);
    }

    /// <summary>
    /// 유효한 상품인지 반환
    /// </summary>
    public bool IsValidProduct(int _productCode, int _maxPurchase, int _dailyMaxPurchase)
    {
        // Limits of 0 mean unlimited.
        if(_maxPurchase == 0 && _dailyMaxPurchase == 0)
        {
            return true;
        }

        List<PURCHASE_DATA> purchaseList;
        if(m_UserData.PURCHASE.TryGetValue(_productCode, out purchaseList))
        {
            // When a lifetime limit is set, the daily limit is not checked. For example, with a
            // maximum of 3 and 3 records, the product is no longer valid.
            if(_maxPurchase != 0)
            {
                return purchaseList.Count >= _maxPurchase ? false : true;
            }
            else if(_dailyMaxPurchase != 0)
            {
                int dayPurchased = 0;
                long time = NetworkManager.Instance.GetCurrentUTCTime();
                int count = purchaseList.Count;
                for(int i = 0; i < count; i++)
                {
                    PURCHASE_DATA data = purchaseList[i];
                    // Only purchases on the same UTC day count toward the daily limit. Two
                    // purchases today against a daily limit of 2 make the product invalid.
                    if (UtilManager.Instance.IsDifferentDay(time, data.DT) == false)
                    {
                        ++dayPurchased;
                    }
                }

                return dayPurchased >= _dailyMaxPurchase ? false : true;
            }
        }

        // A product the player has never bought is always valid.
        return true;
    }

    public int GetPurchasedCount(int _productID)
    {
        List<PURCHASE_DATA> purchaseList;
        if (m_UserData.PURCHASE.TryGetValue(_productID, out purchaseList))
        {
            return purchaseList.Count;
        }
        return 0;
    }

    /// <summary>
    /// 스토어 아웃 앱 아이디 반환
    /// </summary>
    public int GetCurrentPlatformPurchaseID(BASED_PRODUCT_DATA _data)
    {
        int retVal = 0;

            retVal = _data.ANDROID_ID;
      

        // The Android store id is used when it is set; otherwise the product's own CODE is
        // returned.
        return retVal == 0 ? _data.CODE : retVal;
    }

    /// <summary>
    /// 인앱 결제 완료 아이디 반환
    /// </summary>
    public bool HasPurchase(string _productID, string _transactionID)
    {
        // The store product id must be numeric, because int.Parse throws on any other text.
        int productID = int.Parse(_productID);
        List<PURCHASE_DATA> purchaseList;
        if (m_UserData.PURCHASE.TryGetValue(productID, out purchaseList))
        {
            int count = purchaseList.Count;
            for(int i = 0; i < count; i++)
            {
                PURCHASE_DATA data = purchaseList[i];
                if(string.Equals(data.TRANSACTION_ID, _transactionID) == false)
                {
                    continue;
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 구매 완료 기록 추가
    /// </summary>
    public void AddPurchase(int _productID)
    {
        List<PURCHASE_DATA> purchaseList;
        if(m_UserData.PURCHASE.TryGetValue(_productID, out purchaseList) == false)
        {
            purchaseList = new List<PURCHASE_DATA>();
            m_UserData.PURCHASE.Add(_productID, purchaseList);
        }

        PURCHASE_DATA data = new PURCHASE_DATA();
        // AddPurchase does not set a transaction id, so HasPurchase only matches records that came
        // from server data carrying TRANSACTION_ID.
        data.PRODUCT_ID = _productID.ToString();
        data.DT = NetworkManager.Instance.GetCurrentUTCTime();
        
        purchaseList.Add(data);
    }

    /// <summary>
    /// 아이템 리스트에서 인덱스 값으로 찾아 리턴
    /// </summary>
    public int GetIValue(int _index)
    {
        // A missing index returns 0. A rate looked up this way then makes IsGiftReward always
        // false.
        IVALUE_DATA data = m_ListOfIValueData.Find(delegate (IVALUE_DATA data)
        {
            return data.INDEX == _index;
        });
        if (data == null)
        {
            return 0;
        }

        return data.VALUE;
    }

    /// <summary>
    /// 아이템 속성 데이터 반환
    /// </summary>
    public ITEM_ATTRIBUTE_DATA GetItemAttributeData(int _itemcode)
    {
        return m_ListOfItemAttributeData.Find(delegate (ITEM_ATTRIBUTE_DATA data)
        {
            return data.ITEM_CODE == _itemcode;
        });
    }

    /// <summary>
    /// 선물 매력도 증가량 반환
    /// </summary>
    public int GetGiftAppealValue(int _charIndex, int _itemCode)
    {
        ITEM_ATTRIBUTE_DATA itemAttributeData = GetItemAttributeData(_itemCode);
        if (itemAttributeData == null)
        {
            return 0;
        }

        // Characters in the liked list are checked before the disliked list. For example, with
        // LIKED_CHAR [2,5] and LIKED_VALUE [10,20], character 5 gets 20.
        int likedCount = itemAttributeData.LIKED_CHAR.Count;
        for (int i = 0; i < likedCount; i++)
        {
            if (itemAttributeData.LIKED_CHAR[i] != _charIndex)
            {
                continue;
            }

            return itemAttributeData.LIKED_VALUE[i];
        }

        int dislikedCount = itemAttributeData.DISLIKED_CHAR.Count;
        for (int i = 0; i < dislikedCount; i++)
        {
            if (itemAttributeData.DISLIKED_CHAR[i] != _charIndex)
            {
                continue;
            }

            return itemAttributeData.DISLIKED_VALUE[i];
        }

        // A character in neither list gets the item's normal value.
        return itemAttributeData.NORMAL_VALUE;
    }

    /// <summary>
    /// 호감도 증가 수량 추가
    /// </summary>
    public void AddAppeal(int _charCode, int _qty)
    {
        // Appeal is stored in the inventory list with the character code as the item code.
        ITEM_DATA data = m_UserData.ITEM.Find(delegate (ITEM_DATA data)
        {
            return data.ITEM_CODE == _charCode;
        });

        if (data == null)
        {
            data = new ITEM_DATA();
            data.ITEM_CODE = _charCode;
            data.QTY = _qty;
            m_UserData.ITEM.Add(data);
        }
        else
        {
            data.QTY += _qty;
        }

        // Adding a negative amount cannot take appeal below 0.
        data.QTY = Mathf.Max(0, data.QTY);
    }

    /// <summary>
    /// 호감도 레벨 달성 진행도 반환
    /// </summary>
    public float GetAppealProgress(int _value)
    {
        int count = m_ListOfAppealLvData.Count;
        for (int i = 0; i < count; i++)
        {
            APPEAL_LV_DATA data = m_ListOfAppealLvData[i];
            // A level's band is inclusive at both MIN and MAX, and the first band containing the
            // value is used.
            if (_value < data.MIN || data.MAX < _value)
            {
                continue;
            }

            // This checks whether any higher level exists, found in list order, to decide whether
            // the current band is the top one.
            APPEAL_LV_DATA foundNext = m_ListOfAppealLvData.Find(delegate (APPEAL_LV_DATA foundData)
            {
                return foundData.APPEAL_LV > data.APPEAL_LV;
            });

            if (foundNext == null)
            {
                // 최대 레벨인 경우 진행도가 100%
                return 1.0f;
            }

            // For example, MIN 100, MAX 200 and a value of 150 give 0.5. A value equal to MAX
            // gives 1.
            return (float)(_value - data.MIN) / (float)(data.MAX - data.MIN);
        }

        return 0.0f;
    }

    /// <summary>
    /// 현재 호감도 수치 반환
    /// </summary>
    public int GetAppeal(int _charIndex)
    {
        ITEM_DATA data = m_UserData.ITEM.Find(delegate (ITEM_DATA foundData) 
        {
            return foundData.ITEM_CODE == _charIndex;
        });
        int curAppeal = data == null ? 0 : data.QTY;
        // Following rewards count toward appeal only while a following is active, which means a
        // non-zero INDEX.
        if (m_UserData.FOLLOWING != null && m_UserData.FOLLOWING.INDEX != 0)
        {
            List<ITEM_DATA> followingRewards = m_UserData.FOLLOWING.REWARD;
            ITEM_DATA rewardData = followingRewards == null ? null : followingRewards.Find(delegate (ITEM_DATA foundData)
            {
                return foundData.ITEM_CODE == _charIndex;
            });
            if (rewardData != null)
            {
                curAppeal += rewardData.QTY;
            }
        }

        return curAppeal;
    }

    /// <summary>
    /// 최대 호감도 레벨 반환
    /// </summary>
    public int GetMaxAppealLv()
    {
        int maxLv = 0;
        int count = m_ListOfAppealLvData.Count;
        for (int i = 0; i < count; i++)
        {
            APPEAL_LV_DATA data = m_ListOfAppealLvData[i];
            // This scans for the largest APPEAL_LV. An empty table returns 0.
            if (data.APPEAL_LV < maxLv)
            {
                continue;
            }

            maxLv = data.APPEAL_LV;
        }

        return maxLv;
    }

    /// <summary>
    /// 호감도 수치로 호감도 레벨 반환
    /// </summary>
    public int GetAppealLv(int _value)
    {
        int count = m_ListOfAppealLvData.Count;
        for (int i = 0; i < count; i++)
        {
            APPEAL_LV_DATA data = m_ListOfAppealLvData[i];
            if (_value < data.MIN || data.MAX < _value)
            {
                continue;
            }

            return data.APPEAL_LV;
        }

        // A value outside every band falls back to level 1.
        return 1;
    }

    /// <summary>
    /// 선물 확률에 따른 호감도 증가 여부 반환
    /// </summary>
    public bool IsGiftReward(int _charIndex, int _itemCode)
    {
        ITEM_ATTRIBUTE_DATA itemAttributeData = GetItemAttributeData(_itemCode);
        if (itemAttributeData == null)
        {
            return false;
        }

        // The roll is an integer from 1 to 100, and a rate of R succeeds when R >= roll. A rate of
        // 30 succeeds on rolls 1 to 30, which is 30 percent.
        int rand = UnityEngine.Random.Range(1, 101);
        if (itemAttributeData.LIKED_CHAR.Contains(_charIndex))
        {
            return GetIValue(Constants.kIVALUE_LIKED_GIFT_REWARD_RATE) >= rand ? true : false;
        }

        if (itemAttributeData.DISLIKED_CHAR.Contains(_charIndex))
        {
            return GetIValue(Constants.kIVALUE_DISLIKED_GIFT_REWARD_RATE) >= rand ? true : false;
        }

        return GetIValue(Constants.kIVALUE_NORMAL_GIFT_REWARD_RATE) >= rand ? true : false;
    }

    /// <summary>
    /// npc 랜덤 아이템 반환
    /// </summary>
    public int GetNPCRandomItem()
    {
        // This picks a random item among those whose LIKED_VALUE list contains the value 3.
        // Random.Range with int bounds excludes the upper bound, so every index is valid.
        IEnumerable<ITEM_ATTRIBUTE_DATA> result = m_ListOfItemAttributeData.Where(data => data.LIKED_VALUE.Contains(3));
        int totalCount = result.Count();
        int randIndex = UnityEngine.Random.Range(0, totalCount);
        return result.ElementAt(randIndex).ITEM_CODE;
    }

    /// <summary>
    /// 현재 날짜가 _stDay <= _currentDay <= _edDay 인지 체크한다.
    /// _stDay나 _edDay가 0이면 제한 없이 해당 값을 무시한다.
    /// 현재 날짜를 T, 시작 날짜를 A, 종료 날짜를 B라 했을 때
    /// A <= T <= B 라면 유효하다고 판단한다.
    /// </summary>
    public bool IsValidGameTime(int _stDay, int _currentDay, int _edDay)
    {
        // A start or end of 0 removes that bound. For example, start 5, end 0 and current day 7 is
        // valid.
        if(_stDay == 0 && _edDay == 0)
        {
            return true;
        }

        if (_stDay == 0 && _currentDay <= _edDay)
        {
            return true;
        }

        if (_edDay == 0 && _stDay <= _currentDay)
        {
            return true;
        }

        if (_stDay <= _currentDay && _currentDay <= _edDay)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 유저가 가지고 있는 (의상+여벌의상) 아이템 리턴
    /// </summary>
    /// <returns></returns>
    public List<ITEM_DATA> GetUserWearItems()
    {
        return m_UserData.ITEM.FindAll(delegate (ITEM_DATA itemData)
        {
            // Wear and special wear are told apart only by the code prefix used in GetItemType.
            return GetItemType(itemData.ITEM_CODE) == kITEM_TYPE.Wear || GetItemType(itemData.ITEM_CODE) == kITEM_TYPE.SpecialWear;
        });
    }

    /// <summary>
    /// 유저가 가지고 있는 사용가능한 아이템 리턴
    /// </summary>
    /// <returns></returns>
    public List<ITEM_DATA> GetUserUseItems()
    {
        return m_UserData.ITEM.FindAll(delegate (ITEM_DATA itemData)
        {
            // These are the same three types that IsRemainInventorySlot counts as using slots.
            return GetItemType(itemData.ITEM_CODE) == kITEM_TYPE.QuestItem || GetItemType(itemData.ITEM_CODE) == kITEM_TYPE.BonusItem || GetItemType(itemData.ITEM_CODE) == kITEM_TYPE.RandomBox;
        });
    }

    /// <summary>
    /// 유저가 가지고 있는 꾸미기 아이템 리턴
    /// </summary>
    /// <returns></returns>
    public List<ITEM_DATA> GetUserDecoItems()
    {
        return m_UserData.ITEM.FindAll(delegate (ITEM_DATA itemData)
        {
            return GetItemType(itemData.ITEM_CODE) == kITEM_TYPE.Deco;
        });
    }

    /// <summary>
    /// 꾸미기 아이템의 설명을 텍스트로 변환해 반환한다.
    /// 예) 확실함 +3, 성실함 +1
    /// </summary>
    public string GetStyleItemStatusDesc(STYLE_ITEM_DATA _data)
    {
        StringBuilder sb = new StringBuilder();

        ParseToStatus(sb, _data.STATUS_CODE_1, _data.STATUS_VALUE_1);
        ParseToStatus(sb, _data.STATUS_CODE_2, _data.STATUS_VALUE_2);
        
        return sb.ToString();
    }

    /// <summary>
    /// 꾸미기 아이템 코드로 아이템의 설명을 텍스트로 변환해 반환한다.
    /// 예) 확실함 +3, 성실함 +1
    /// </summary>
    public string GetStyleItemStatusDesc(int _itemCode)
    {
        STYLE_ITEM_DATA data = StyleItemData.Find(delegate(STYLE_ITEM_DATA findData) {
            return findData.ITEM_CODE == _itemCode;
        });
        if(data == null)
        {
            return string.Empty;
        }

        StringBuilder sb = new StringBuilder();
        ParseToStatus(sb, data.STATUS_CODE_1, data.STATUS_VALUE_1);
        ParseToStatus(sb, data.STATUS_CODE_2, data.STATUS_VALUE_2);

        return sb.ToString();
    }

    public STYLE_ITEM_DATA GetStyleItemData(int _itemCode)
	{
        return StyleItemData.Find(delegate(STYLE_ITEM_DATA findData) {
            return findData.ITEM_CODE == _itemCode;
        });
    }

    void ParseToStatus(StringBuilder _sb, int _statusCode, int _value)
    {
        // A zero value adds nothing, so an item with only one stat produces a single entry.
        if(_value == 0)
        {
            return;
        }

        // A separator is added only when something is already in the builder. For two stats the
        // result looks like "A 3, B 1".
        if(_sb.Length != 0)
        {
            _sb.Append(", ");
        }

        // The status code is used directly as the text id for the stat's label.
        string status = TextManager.Instance.GetText(_statusCode);
        _sb.Append(status);
        _sb.Append(" ");
        _sb.Append(_value);
    }

    /// <summary>
    /// 기초 수업 연출 정보 얻기.
    /// </summary>
    public CLASS_DIRECTION_SEQ_DATA GetClassDirectionData(int _week)
    {
	    // This picks one random entry among the lessons for that weekday. Random.RandomRange
	    // excludes the upper bound, and an empty list makes list[0] throw.
	    List<CLASS_DIRECTION_SEQ_DATA> list = m_ListClassDirectionSeq.FindAll(delegate(CLASS_DIRECTION_SEQ_DATA foundData) {
            return foundData.DAY_OF_THE_WEEK == _week;
        });

        int rand = UnityEngine.Random.RandomRange(0, list.Count);
        return list[rand];
    }

    /// <summary>
    /// 메인 이벤트 연출 정보 얻기.
    /// </summary>
    public MAIN_DIRECTION_SEQ_DATA GetMainDirectionData()
    {
        foreach(MAIN_DIRECTION_SEQ_DATA data in m_ListMainDirectionSeq)
        {
            // The first row for today's day and time slot is returned, and the row's place is not
            // checked.
            if(data.DAY != Date.DAYS || data.TIME != Date.TIME)
            {
                continue;
            }

            return data;
        }

        return null;
    }

    /// <summary>
    /// 이벤트 연출 정보 얻기.
    /// </summary>
    public EVENT_DIRECTION_SEQ_DATA GetEventDirectionData(int _mainPlace, int _subPlace)
    {
        foreach(EVENT_DIRECTION_SEQ_DATA data in m_ListEventDirectionSeq)
        {
            if (data.DAY != Date.DAYS || data.TIME != Date.TIME)
            {
                continue;
            }

            // 위치 비교.
            if (data.MAIN_PLACE != _mainPlace || data.SUB_PLACE != _subPlace)
            {
                continue;
            }

            // 전제조건 확인.
            if(data.BEFORE != 0)
            {
                // An incomplete prerequisite ends the whole search with null. A failed appeal or
                // stat check only skips to the next row.
                INDEX_DT_DATA found = m_UserData.COMPLETE_EPISODE.Find(delegate (INDEX_DT_DATA foundData) {
                    return foundData.ITEM_CODE == data.BEFORE;
                });
                if (found == null)
                {
                    // 전제 조건을 완료하지 않았으면 종료.
                    return null;
                }
            }

            // 어필 레벨 확인.
            if (data.CHAR_CODE != 0)
            {
                // The character's appeal, including following rewards, is converted to a level and
                // compared with the row's required level.
                int curAppeal = SingletonObject<DataManager>.Instance.GetAppeal(data.CHAR_CODE);
                if(data.APPEAL_LV > SingletonObject<DataManager>.Instance.GetAppealLv(curAppeal))
                {
                    continue;
                }
            }

            // 능력치 확인.
            if(data.STATUS_CODE_1 != 0)
            {
                // The stat checks include the decoration and clothing bonuses.
                if(GetStatusValue(data.STATUS_CODE_1, true) < data.STATUS_VALUE_1)
                {
                    continue;
                }
            }

            if(data.STATUS_CODE_2 != 0)
            {
                if(GetStatusValue(data.STATUS_CODE_2, true) < data.STATUS_VALUE_2)
                {
                    continue;
                }
            }

            return data;
        }

        return null;
    }

    /// <summary>
    /// 서브 이벤트 연출 정보 얻기.
    /// </summary>
    public SUB_DIRECTION_SEQ_DATA GetSubDirectionData(int _mainPlace, int _subPlace)
    {
        foreach(SUB_DIRECTION_SEQ_DATA data in m_ListSubDirectionSeq)
        {
            if (data.DAY != Date.DAYS || data.TIME != Date.TIME)
            {
                continue;
            }

            // 위치 비교.
            if (data.MAIN_PLACE != _mainPlace || data.SUB_PLACE != _subPlace)
            {
                continue;
            }

            // 체인 체크
            if (!string.IsNullOrEmpty(data.CHAIN))
            {
                // CHAIN lists the episode indexes that must all be complete, separated by commas.
                // If any one is missing, the search returns null instead of moving on to later
                // rows.
                string[] chain = data.CHAIN.Split(',');
                int count = chain.Length;
                for(int i = 0; i < count; i++)
                {
                    int episodeIndex = int.Parse(chain[i]);
                    INDEX_DT_DATA foundEpisode = m_UserData.COMPLETE_EPISODE.Find(delegate (INDEX_DT_DATA foundData) {
                        return foundData.ITEM_CODE == episodeIndex;
                    });
                    if(foundEpisode == null)
                    {
                        return null;
                    }
                }
            }

            return data;
        }

        return null;
    }

    /// <summary>
    /// 서브 이벤트 클리어 여부 갯수
    /// </summary>
    public bool CheckClearSubEvent(int _type, int _qty)
    {
        int retVal = 0;
        // This counts completed sub-events of the given type and compares the count with the
        // required quantity. For example, 3 completed with _qty 3 gives true.
        List<SUB_DIRECTION_SEQ_DATA> subEventList = m_ListSubDirectionSeq.FindAll(delegate (SUB_DIRECTION_SEQ_DATA foundData) {
            return foundData.TYPE == _type;
        });
        int count = subEventList.Count;
        for (int i = 0; i < count; i++)
        {
            SUB_DIRECTION_SEQ_DATA data = subEventList[i];

            INDEX_DT_DATA found = m_UserData.COMPLETE_EPISODE.Find(delegate (INDEX_DT_DATA foundData) {
                return foundData.ITEM_CODE == data.INDEX;
            });
            if (found == null)
            {
                continue;
            }

            ++retVal;
        }

        return retVal >= _qty ? true : false;
    }

	public bool TryGetCharacterInPlace(int _mainPlace, int _subPlace, ref int _charIndex, ref kEVENT_TYPE _type) {
        // The order sets the priority: an event talk wins over a sub-event, which wins over a
        // normal talk.
        EVENT_DIRECTION_SEQ_DATA eventData = SingletonObject<DataManager>.Instance.GetEventDirectionData(_mainPlace, _subPlace);
        if (eventData != null)
        {
            _charIndex = eventData.FIND;
            _type = kEVENT_TYPE.EventTalk;
            return true;
        }

        SUB_DIRECTION_SEQ_DATA subEvent = SingletonObject<DataManager>.Instance.GetSubDirectionData(_mainPlace, _subPlace);
        if (subEvent != null)
        {
            _charIndex = subEvent.FIND;
            _type = kEVENT_TYPE.SubEvent;
            return true;
        }

        // 오늘 장소와 같은 것도 있고 아닌 것도 있으니 다시 걸러낸다.
        List<NORMAL_DIRECTION_SEQ_DATA> normalAllData = m_ListNormalDirectionSeq.FindAll(delegate (NORMAL_DIRECTION_SEQ_DATA foundData)
        {
            return foundData.DAY == Date.DAYS && foundData.TIME == Date.TIME &&
                    foundData.MAIN_PLACE == _mainPlace && foundData.SUB_PLACE == _subPlace;
        });
        int normalCount = normalAllData.Count;
        for (int i = 0; i < normalCount; i++)
        {
            NORMAL_DIRECTION_SEQ_DATA data = normalAllData[i];
            // Normal rows with FIND 0 have no character to show, so they are skipped.
            if (data.FIND == 0)
            {
                // 조건이 없는 경우
                continue;
            }

            _charIndex = data.FIND;
            _type = kEVENT_TYPE.NormalTalk;
            return true;
        }

        return false;
    }

    /// <summary>
    /// 일반 이벤트 연출 정보 얻기.
    /// </summary>
    public NORMAL_DIRECTION_SEQ_DATA GetNormalDirectionData(int _day, int _time, int _mainPlace, int _subPlace)
    {
        // 그 날, 그 시간, 그 장소 정보.
        List<NORMAL_DIRECTION_SEQ_DATA> list = m_ListNormalDirectionSeq.FindAll(delegate (NORMAL_DIRECTION_SEQ_DATA foundData)
        {
            // This collects the candidate rows for the exact day, time and place.
            return foundData.DAY == _day && foundData.TIME == _time &&
                    foundData.MAIN_PLACE == _mainPlace && foundData.SUB_PLACE == _subPlace;
        });

        // 일반대화가 무조건 출력되어야 할 때인지 확인.
        NORMAL_DIRECTION_SEQ_DATA directionData = list.Find(delegate (NORMAL_DIRECTION_SEQ_DATA foundData)
        {
            return foundData.NORMAL_TALK_CHECK == 1;
        });

        // 없으면 타입 추첨을 해서 리턴.
        if (directionData == null)
        {
            int rewardHoldItemCount = 0;
            // This counts how many reward-giving normal rows, across the whole table, already have
            // their reward item held.
            List<NORMAL_DIRECTION_SEQ_DATA> dataHasReward = m_ListNormalDirectionSeq.FindAll(delegate (NORMAL_DIRECTION_SEQ_DATA _data) {
                return _data.REWARD_ITEM_CODE != 0;
            });
	        foreach (NORMAL_DIRECTION_SEQ_DATA data in dataHasReward)
	        {
	            if (HasItem(data.REWARD_ITEM_CODE) == false)
	            {
                    continue;
	            }
                ++rewardHoldItemCount;
	        }

            // 추첨.
            List<NORMAL_RATE_DATA> randData = new List<NORMAL_RATE_DATA>();
            // The type weights are reread from NORMAL_RATE.json on every call.
            ParseToData<NORMAL_RATE_DATA>(randData, "Scripts/NORMAL_RATE.json");

            int selectType = 0;
            int rand = UnityEngine.Random.Range(1, 101);
            int count = randData.Count;
            for (int i = 0; i < count; i++)
            {
                NORMAL_RATE_DATA data = randData[i];
                // The roll walks cumulative weights. With rates 50, 30 and 20, a roll of 65 leaves
                // 15 after the first and -15 after the second, so the second type is chosen.
                rand -= data.RATE;
                if (rand > 0)
                {
                    continue;
                }

                selectType = data.TYPE;
                break;
            }

            // 아이템을 못받을 때는 아이템 보상 대화는 제외
            if (rewardHoldItemCount == dataHasReward.Count &&
                selectType == 7)
            {
                // When every reward item is already held, a draw of type 7 is replaced with type
                // 1.
                selectType = 1;
            }

            // 타입 추첨 리턴.
            List<NORMAL_DIRECTION_SEQ_DATA> selectList = list.FindAll(delegate (NORMAL_DIRECTION_SEQ_DATA foundData)
            {
                return foundData.TYPE == selectType;
            });

            // If the drawn type has no row at this time and place, the method returns null rather
            // than trying another type.
            if (selectList.Count == 0)
			{
                return null;
            }

            int randIndex = UnityEngine.Random.Range(0, selectList.Count);
            return selectList[randIndex];
        }

        return directionData;
    }

    /// <summary>
    /// 엔딩 연출 정보에서 캐릭터 인덱스 번호를 반환
    /// 식별하지 못하면 0
    /// </summary>
    public int GetEndingCharacterIndex(int _endingCode)
    {
        ENDING_DIRECTION_SEQ_DATA data = m_ListEndingDirectionSeq.Find(delegate (ENDING_DIRECTION_SEQ_DATA foundData) {
            return foundData.INDEX == _endingCode;
        });

        return data == null ? 0 : data.CHAR_CODE;
    }

    /// <summary>
    /// 엔딩 연출 정보 얻기.
    /// 종류, 캐릭터 인덱스, 인덱스.
    /// </summary>
    public ENDING_DIRECTION_SEQ_DATA GetEndingDirectionData(kENDING_TYPE _type, int _charIndex, int _endingIndex)
    {
        // Common endings are looked up by character and type; any other type is looked up by
        // ending index.
        if(_type == kENDING_TYPE.CharCommon)
        {
            return m_ListEndingDirectionSeq.Find(delegate (ENDING_DIRECTION_SEQ_DATA foundData) {
                return foundData.CHAR_CODE == _charIndex && foundData.TYPE == (int)_type;
            });
        }
        else
        {
            return m_ListEndingDirectionSeq.Find(delegate (ENDING_DIRECTION_SEQ_DATA foundData) {
                return foundData.INDEX == _endingIndex;
            });
        }
    }

    /// <summary>
    /// 엔딩 연출 정보 얻기.
    /// 종류, 캐릭터 인덱스
    /// </summary>
    public ENDING_DIRECTION_SEQ_DATA GetEndingDirectionData(kENDING_TYPE _type, int _charIndex)
    {
        if(_type == kENDING_TYPE.None)
        {
            return null;
        }

        if (_type == kENDING_TYPE.CharInherent)
        {
            ENDING_DIRECTION_SEQ_DATA bestData = null;

            // All inherent endings for the character are collected, and the loop below keeps the
            // eligible row with the lowest ORDER_BY.
            var selected = m_ListEndingDirectionSeq.FindAll(delegate (ENDING_DIRECTION_SEQ_DATA foundData)
            {
                return foundData.CHAR_CODE == _charIndex && foundData.TYPE == (int)_type;
            });

            foreach (ENDING_DIRECTION_SEQ_DATA data in selected)
            {
                // The appeal, stat, grade and item checks each drop the row by continuing the
                // outer loop. A continue inside a switch applies to that loop.
                if (data.CHAR_CODE != 0)
                {
                    int curAppeal = SingletonObject<DataManager>.Instance.GetAppeal(data.CHAR_CODE);
                    if (data.APPEAL_LV > SingletonObject<DataManager>.Instance.GetAppealLv(curAppeal))
                    {
                        continue;
                    }
                }

                if(data.STATUS_CODE_1 != 0)
                {
                    if(GetStatusValue(data.STATUS_CODE_1, true) < data.STATUS_VALUE_1)
                    {
                        continue;
                    }
                }

                if (data.STATUS_CODE_2 != 0)
                {
                    if (GetStatusValue(data.STATUS_CODE_2, true) < data.STATUS_VALUE_2)
                    {
                        continue;
                    }
                }

                if (data.STATUS_CODE_3 != 0)
                {
                    if (GetStatusValue(data.STATUS_CODE_3, true) < data.STATUS_VALUE_3)
                    {
                        continue;
                    }
                }

                // GRADE_P requires at least GRADE_P_NUM evaluations of the named grade. With
                // GRADE_P_NUM 2 and 1 recorded, the row is skipped.
                switch (data.GRADE_P.Parse<kENTER_THE_PALACE_GRADE>())
                {
                    case kENTER_THE_PALACE_GRADE.Good:
                        {
                            if (m_UserData.ASSESS_GOOD < data.GRADE_P_NUM)
                            {
                                continue;
                            }
                        }
                        break;
                    case kENTER_THE_PALACE_GRADE.Normal:
                        {
                            if (m_UserData.ASSESS_NORMAL < data.GRADE_P_NUM)
                            {
                                continue;
                            }
                        }
                        break;
                    case kENTER_THE_PALACE_GRADE.Bad:
                        {
                            if (m_UserData.ASSESS_BAD < data.GRADE_P_NUM)
                            {
                                continue;
                            }
                        }
                        break;
                }

                switch (data.GRADE_N.Parse<kENTER_THE_PALACE_GRADE>())
                {
                    case kENTER_THE_PALACE_GRADE.Good:
                        {
                            // GRADE_N excludes the row if any evaluation of that grade has been
                            // recorded at all.
                            if (m_UserData.ASSESS_GOOD != 0)
                            {
                                continue;
                            }
                        }
                        break;
                    case kENTER_THE_PALACE_GRADE.Normal:
                        {
                            if (m_UserData.ASSESS_NORMAL != 0)
                            {
                                continue;
                            }
                        }
                        break;
                    case kENTER_THE_PALACE_GRADE.Bad:
                        {
                            if (m_UserData.ASSESS_BAD != 0)
                            {
                                continue;
                            }
                        }
                        break;
                }

                if (!string.IsNullOrEmpty(data.ITEM_LIST))
                {
                    // Required items are separated by "/", unlike the comma lists elsewhere.
                    // Missing any one of them skips the row.
                    string[] list = data.ITEM_LIST.Split('/');
                    int listCount = list.Length;
                    int i = 0;
                    for(; i < listCount; i++)
                    {
                        int itemCode = int.Parse(list[i]);
                        if(HasItem(itemCode))
                        {
                            continue;
                        }

                        break;
                    }

                    // The loop finishes early only when an item is missing, and that skips the
                    // row.
                    if (i < listCount)
                    {
                        continue;
                    }
                }

                // A lower ORDER_BY wins. On a tie the earlier row is kept, because >= skips the
                // later one.
                if(bestData != null)
                {
                    if(data.ORDER_BY >= bestData.ORDER_BY)
                    {
                        continue;
                    }

                    bestData = data;
                }
                else
                {
                    bestData = data;
                }
            }

            if (bestData != null)
            {
                return bestData;
            }

            // When no inherent ending qualifies, the first row with CHAR_CODE 1 is returned.
            return m_ListEndingDirectionSeq.Find(delegate (ENDING_DIRECTION_SEQ_DATA foundData) {
                return foundData.CHAR_CODE == 1;
            });
        }
        else if (_type == kENDING_TYPE.CharCommon)
        {
            return m_ListEndingDirectionSeq.Find(delegate (ENDING_DIRECTION_SEQ_DATA foundData) {
                return foundData.CHAR_CODE == _charIndex && foundData.TYPE == (int)_type;
            });
        }

        return null;
    }

    /// <summary>
    /// 연출 데이터 반환
    /// </summary>
    public DIRECTION_SEQ_DATA GetDirectionData(kEVENT_TYPE _type, int _index)
	{
        switch(_type)
		{
            case kEVENT_TYPE.Academy:
                // Each event type's list element converts to DIRECTION_SEQ_DATA, so one method
                // serves all of them. Tutorial data is not searched here.
                return m_ListClassDirectionSeq.Find(delegate (CLASS_DIRECTION_SEQ_DATA foundData) {
                    return foundData.INDEX == _index;
                });
            case kEVENT_TYPE.MainEvent:
                return m_ListMainDirectionSeq.Find(delegate (MAIN_DIRECTION_SEQ_DATA foundData) {
                    return foundData.INDEX == _index;
                });
            case kEVENT_TYPE.EventTalk:
                return m_ListEventDirectionSeq.Find(delegate (EVENT_DIRECTION_SEQ_DATA foundData) {
                    return foundData.INDEX == _index;
                });
            case kEVENT_TYPE.NormalTalk:
                return m_ListNormalDirectionSeq.Find(delegate (NORMAL_DIRECTION_SEQ_DATA foundData) {
                    return foundData.INDEX == _index;
                });
            case kEVENT_TYPE.Ending:
                return m_ListEndingDirectionSeq.Find(delegate (ENDING_DIRECTION_SEQ_DATA foundData) {
                    return foundData.INDEX == _index;
                });
            case kEVENT_TYPE.SubEvent:
                return m_ListSubDirectionSeq.Find(delegate (SUB_DIRECTION_SEQ_DATA foundData) {
                    return foundData.INDEX == _index;
                });
            default:
                return null;
        }
	}

    /// <summary>
    /// 에피소드 클리어 보상 데이터에서 확률로 추첨하여 1개의 데이터 리턴
    /// </summary>
    public REWARD_GROUP_DATA GetEpisodeRewardData(int _groupCode)
    {
        List<REWARD_GROUP_DATA> list = m_ListEpisodeRewardData.FindAll(delegate (REWARD_GROUP_DATA foundData) {
            return foundData.REWARD_GROUP == _groupCode;
        });
        if(list.Count == 0)
        {
            return null;
        }
        // This is a weighted draw on a roll from 1 to 100 within the group, in the same way as the
        // normal-talk type draw.
        int rand = UnityEngine.Random.Range(1, 101);
        int count = list.Count;
        for (int i = 0; i < count; i++)
        {
            REWARD_GROUP_DATA data = list[i];
            rand -= data.RATE;

            if (rand > 0)
            {
                continue;
            }

            return data;
        }

        // This is reached when the group's rates total less than the roll. For example, rates
        // totaling 90 with a roll of 95 return null.
        return null;
    }

    /// <summary>
    /// 인벤토리 확장 정보 반환
    /// </summary>
    public INVENTORY_DATA GetInventoryData(int _step)
    {
        return m_ListOfInventoryData.Find(delegate (INVENTORY_DATA foundData) {
            return foundData.INDEX == _step;
        });
    }

    /// <summary>
    /// 인벤토리 최대 점유율 단계
    /// </summary>
    /// <returns></returns>
    public int GetMaxInventoryStep()
    {
        int count = m_ListOfInventoryData.Count;
        // This assumes the inventory table is ordered with the highest step last. An empty table
        // makes count-1 equal -1, which throws.
        INVENTORY_DATA lastData = m_ListOfInventoryData[count - 1];

        return lastData.INDEX;
    }

    /// <summary>
    /// 가챠 아이템 배열에서 확률로 추첨하여 1개의 데이터 리턴
    /// </summary>
    public ITEM_DATA GetGachaRewardData(int _groupCode)
    {
        List<GACHA_REWARD_DATA> list = m_ListOfGachaRewardData.FindAll(delegate (GACHA_REWARD_DATA foundData) {
            return foundData.REWARD_CODE == _groupCode;
        });
        if (list.Count == 0)
        {
            return null;
        }

        // This uses the same cumulative draw as the episode rewards and returns a new ITEM_DATA
        // built from the chosen row.
        int rand = UnityEngine.Random.Range(1, 101);
        int count = list.Count;
        for (int i = 0; i < count; i++)
        {
            GACHA_REWARD_DATA data = list[i];
            rand -= data.RATE;
            if (rand > 0)
            {
                continue;
            }

            return new ITEM_DATA() { ITEM_CODE = data.ITEM_CODE, QTY = data.ITEM_QTY };
        }

        // This is reached when the group's rates total less than the roll.
        return null;
    }

    /// <summary>
    /// 보상 정보 반환
    /// </summary>
    public QUEST_DATA GetQuestData(int _questIndex)
    {
        return m_ListOfQuestData.Find(delegate (QUEST_DATA foundData) {
            return foundData.INDEX == _questIndex;
        });
    }

    /// <summary>
    /// 퀘스트 데이터를 확률로 추첨하여 반환 (제외 인덱스가 뽑히면 다시 추첨)
    /// </summary>
    public QUEST_DATA GetRandomQuestData(int _ignoreIndex = 0)
    {
        int rand = UnityEngine.Random.Range(1, 101);
        int count = m_ListOfQuestData.Count;
        for (int i = 0; i < count; i++)
        {
            QUEST_DATA data = m_ListOfQuestData[i];
            rand -= data.RATE;
            if (rand > 0)
            {
                continue;
            }

            // Drawing the ignored quest starts a fresh draw through recursion.
            if (data.INDEX == _ignoreIndex)
            {
                return GetRandomQuestData(_ignoreIndex);
            }

            return data;
        }

        return null;
    }

    /// <summary>
    /// 임시로 발급받은 쿠폰 데이터를 보유하고 있는지 확인
    /// 이전 쿠폰 코드를 입력받은 경우 true
    /// 우선순위에서 밀리는 쿠폰을 입력받은 경우 true
    /// </summary>
    public bool HasUsedCoupon(string _code, COUPON_DATA _data = null)
    {
        // A coupon code that was already used is reported as used.
        if (m_UserData.USED_COUPON_DATA.Find(delegate (USED_COUPON_DATA foundData) {
            return string.Equals(foundData.CODE, _code);
        }) != null)
        {
            return true;
        }

        if(_data == null)
		{
            return false;
		}

        if (_data.TYPE == 0)
        {
            return false;
        }

        // A coupon with a non-zero TYPE counts as used once any coupon of the same type has been
        // used. TYPE 0 has no such group limit.
        if (m_UserData.USED_COUPON_DATA.Find(delegate (USED_COUPON_DATA foundData) {
            return foundData.TYPE != 0 && foundData.TYPE == _data.TYPE;
        }) != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 쿠폰 데이터 추가
    /// </summary>
    public void AddCouponData(string _couponCode, COUPON_DATA _data)
    {
        // Dictionary.Add throws if the same coupon code is already stored. ClearCouponData empties
        // the store.
        m_DicOfTempCouponData.Add(_couponCode, _data);
    }

    /// <summary>
    /// 쿠폰 데이터 반환
    /// </summary>
    public COUPON_DATA GetCouponData(string _couponCode)
    {
        if (m_DicOfTempCouponData.ContainsKey(_couponCode) == false)
        {
            return null;
        }

        return m_DicOfTempCouponData[_couponCode];
    }

    /// <summary>
    /// 쿠폰 데이터 초기화
    /// </summary>
    public void ClearCouponData()
    {
        m_DicOfTempCouponData.Clear();
    }

    /// <summary>
    /// 선택지 코드 추가
    /// </summary>
    public void AddChoice(int _selectCode)
    {
        // Codes are appended even if already present.
        m_UserData.CHOICE.Add(_selectCode);
    }

    /// <summary>
    /// 엔딩을 소지하고 있으면 true
    /// </summary>
    public bool HasEnding(int _endingIndex)
    {
        ITEM_DATA data = m_UserData.ENDING.Find(delegate (ITEM_DATA foundData) {
            return foundData.ITEM_CODE == _endingIndex;
        });

        return data == null ? false : true;
    }

    /// <summary>
    /// 엔딩 수량 추가
    /// </summary>
    public void AddEndingCount(int _endingIndex)
    {
        ITEM_DATA data = m_UserData.ENDING.Find(delegate (ITEM_DATA foundData) {
            return foundData.ITEM_CODE == _endingIndex;
        });

        if(data == null)
        {
            data = new ITEM_DATA();
            data.ITEM_CODE = _endingIndex;
            // The first ending record starts at 1, and each later call increments it.
            data.QTY = 1;

            m_UserData.ENDING.Add(data);
        }
        else
        {
            ++data.QTY;
        }
    }

    /// <summary>
    /// 엔딩 보유수량 반환 int
    /// </summary>
    public int GetEndingCount(int _endingIndex)
    {
        ITEM_DATA data = m_UserData.ENDING.Find(delegate (ITEM_DATA foundData) {
            return foundData.ITEM_CODE == _endingIndex;
        });

        return data == null ? 0 : data.QTY;
    }

    /// <summary>
    /// 일러스트 넘버링에 해당하는 엔딩 스크립트 인덱스 반환
    /// </summary>
    public int[] GetEndingIllustrationIndex()
    {
        List<ENDING_DIRECTION_SEQ_DATA> illustFinds =
            m_ListEndingDirectionSeq.FindAll(delegate (ENDING_DIRECTION_SEQ_DATA foundData) {
                return foundData.ILLUSTRATION != 0;
            });
        // This returns the indexes of every ending row with a non-zero ILLUSTRATION, in table
        // order.
        return illustFinds.Select(select => select.INDEX).ToArray();
    }

    public List<ENDING_DIRECTION_SEQ_DATA> GetEndingIllustrationData(int _charIndex)
	{
        return m_ListEndingDirectionSeq.FindAll(delegate (ENDING_DIRECTION_SEQ_DATA foundData) {
            return foundData.ILLUSTRATION != 0 && foundData.CHAR_CODE == _charIndex;
        });
    }
    
    /// <summary>
    /// 의상코드로 의상 정보 반환
    /// </summary>
    public CLOTHES_DATA GetClothesData(int _itemCode)
    {
        return m_ListOfClothesData.Find(delegate (CLOTHES_DATA foundData) {
            return foundData.ITEM_CODE == _itemCode;
        });
    }

    /// <summary>
    /// 등급에 따른 보상 반환
    /// </summary>
    public ASSESS_REWARD_DATA GetAssessRewardData(int _grade)
    {
        List<ASSESS_REWARD_DATA> beforeList = new List<ASSESS_REWARD_DATA>();
        ParseToData<ASSESS_REWARD_DATA>(beforeList, "Scripts/ASSESS_REWARD.json");

        // Integer division by 7 numbers the weeks. For example, DAYS 14 gives 2, and that number
        // matches SUNDAY_NUM in ASSESS_REWARD.json.
        int sundayIndex = Date.DAYS / 7;
        ASSESS_REWARD_DATA retData = beforeList.Find(delegate (ASSESS_REWARD_DATA foundData) {
            return foundData.SUNDAY_NUM == sundayIndex && foundData.GRADE == _grade;
        });
        beforeList.Clear();
        return retData;
    }

    /// <summary>
    /// 입궁 적합 심사 등급 판정. (0 <- 연출이 없음.)
    /// 의상, 스탯, 선택에 따른 포인트 계산.
    /// </summary>
    public int GetEnterThePalaceGrade(int _scriptIndex)
	{
        // 일요일만
        if(!Date.IsSunday() || Date.TIME != (int)kDAY_OF_TIME.Morning)
		{
            // A grade is awarded only on a Sunday morning. At any other time the method returns 0.
            return 0;
		}

        // This uses the same week number as GetAssessRewardData. The clothes, stat and selection
        // points for that week are summed and floored at 0.
        int sundayIndex = Date.DAYS / 7;

        int totalPts = 0;

        // 의상 포인트 획득.
        totalPts += GetClothesPts(sundayIndex);

        // 스탯 포인트 획득.
        totalPts += GetStatusPts(sundayIndex);

        // 선택 포인트 획득.
        totalPts += GetSelectPts(sundayIndex, _scriptIndex);

        // 0 안 넘어가게.
        totalPts = Math.Max(totalPts, 0);
        
        // 등급 구하기.
        List<ASSESS_GRADE_DATA> gradeData = new List<ASSESS_GRADE_DATA>();
        // The grade table is reread on every call. Point bands are inclusive, and the first band
        // containing the total wins.
        ParseToData<ASSESS_GRADE_DATA>(gradeData, "Scripts/ASSESS_GRADE.json");
        int count = gradeData.Count;
        for (int i = 0; i < count; i++)
        {
            ASSESS_GRADE_DATA data = gradeData[i];
            if(data.PTS_MIN > totalPts || data.PTS_MAX < totalPts)
            {
                continue;
            }

            return data.GRADE;
        }

        return 0;
	}

    /// <summary>
    /// 의상 요구 수치 반환
    /// </summary>
    public CLOTHES_PTS_DATA GetClothesPtsData(int _sundayIndex)
    {
        List<CLOTHES_PTS_DATA> clothesCondition = new List<CLOTHES_PTS_DATA>();
        ParseToData<CLOTHES_PTS_DATA>(clothesCondition, "Scripts/CLOTHES_PTS.json");

        return clothesCondition.Find(delegate (CLOTHES_PTS_DATA foundData) {
            return foundData.SUNDAY_NUM == _sundayIndex;
        });
    }

    /// <summary>
    /// 의상 포인트 획득하기.
    /// </summary>
    int GetClothesPts(int _sundayIndex)
    {
        int pts = 0;
        CLOTHES_PTS_DATA clothesPts = GetClothesPtsData(_sundayIndex);
        // Each equipped slot that matches the week's required index adds that slot's points.
        // GetClothesPtsData returns null for a week missing from the table, and the field access
        // would then throw.
        if(m_UserData.MY_CLOTHES_DATA.HAIR == clothesPts.HAIR_INDEX)
		{
            pts += clothesPts.HAIR_PTS;
		}

        if(m_UserData.MY_CLOTHES_DATA.TOP == clothesPts.TOP_INDEX)
        {
            pts += clothesPts.TOP_PTS;
        }

        if(m_UserData.MY_CLOTHES_DATA.BOTTOM == clothesPts.BOTTOM_INDEX)
        {
            pts += clothesPts.BOTTOM_PTS;
        }

        if(m_UserData.MY_CLOTHES_DATA.ACC == clothesPts.ACCESSORY_INDEX)
        {
            pts += clothesPts.ACCESSORY_PTS;
        }

        return pts;
    }

    /// <summary>
    /// 가장 우수한 스테이터스인지 확인
    /// </summary>
    public bool IsHigherStatus(int _statusCode)
	{
        int status = GetStatusValue(_statusCode, true);
        for (int i = (int)kSTATUS.Intellect; i <= (int)kSTATUS.Mental; i++)
        {
            // Ties count as highest, so the result is false only when another stat is strictly
            // greater.
            if(status >= GetStatusValue(i, true))
            {
                continue;
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// 스테이터스 요구 수치 반환
    /// </summary>
    public STATUS_PTS_DATA GetStatusPtsData(int _sundayIndex)
    {
        List<STATUS_PTS_DATA> statusCondition = new List<STATUS_PTS_DATA>();
        ParseToData<STATUS_PTS_DATA>(statusCondition, "Scripts/STATUS_PTS.json");

        return statusCondition.Find(delegate (STATUS_PTS_DATA foundData) {
            return foundData.SUNDAY_NUM == _sundayIndex;
        });
    }

    /// <summary>
    /// 스탯 포인트 획득하기.
    /// </summary>
    int GetStatusPts(int _sundayIndex)
    {
        STATUS_PTS_DATA statusPts = GetStatusPtsData(_sundayIndex);
        // A requirement of 0 skips that stat. Otherwise the difference is the stat, including
        // bonuses, minus the requirement.
        int intDiff = statusPts.INTELLECT != 0 ? GetStatusValue((int)kSTATUS.Intellect, true) - statusPts.INTELLECT : 0;
        int chaDiff = statusPts.CHARM != 0 ? GetStatusValue((int)kSTATUS.Charm, true) - statusPts.CHARM : 0;
        int socDiff = statusPts.SOCIALITY != 0 ? GetStatusValue((int)kSTATUS.Sociality, true) - statusPts.SOCIALITY : 0;
        int senDiff = statusPts.SENSITIVITY != 0 ? GetStatusValue((int)kSTATUS.Sensitivity, true) - statusPts.SENSITIVITY : 0;
        int menDiff = statusPts.MENTAL != 0 ? GetStatusValue((int)kSTATUS.Mental, true) - statusPts.MENTAL : 0;

        int pts = 0;
        // Only surplus counts. With a requirement of 50, a stat of 62 adds 12 and a stat of 40
        // adds 0.
        pts += Math.Max(intDiff, 0);
        pts += Math.Max(chaDiff, 0);
        pts += Math.Max(socDiff, 0);
        pts += Math.Max(senDiff, 0);
        pts += Math.Max(menDiff, 0);

        return pts;
    }

    /// <summary>
    /// 선택 포인트 획득하기.
    /// </summary>
    int GetSelectPts(int _sundayIndex, int _scriptIndex)
    {
        List<SELECT_PTS_DATA> selectData = new List<SELECT_PTS_DATA>();
        ParseToData<SELECT_PTS_DATA>(selectData, "Scripts/SELECT_PTS.json");
        // 선택 포인트 획득.
        SELECT_PTS_DATA select = selectData.Find(delegate(SELECT_PTS_DATA foundData) {
            return foundData.SUNDAY_NUM == _sundayIndex && foundData.SCRIPT_INDEX == _scriptIndex;
        });

        // Find returns null when there is no row for this week and script, and reading the points
        // would then throw.
        return select.SELLECTION_PTS;
    }

    /// <summary>
    /// 당일 지도 정보
    /// </summary>
    public kMAP_TYPE GetMapType(int _day)
	{
        List<PLACE_OPEN_DATA> found = m_ListOfPlaceOpenData.FindAll(delegate (PLACE_OPEN_DATA foundData) {
            // The map switches to Type2 whenever any Type2 row covers the day, with START and END
            // both inclusive.
            return foundData.MAP_TYPE == (int)kMAP_TYPE.Type2 && (foundData.START <= _day && _day <= foundData.END);
        });
        
        return found.Count == 0 ? kMAP_TYPE.Type1 : kMAP_TYPE.Type2;
    }

    public bool TryGetMap2Data(int _day, out List<PLACE_OPEN_DATA> _list)
	{
        _list = m_ListOfPlaceOpenData.FindAll(delegate (PLACE_OPEN_DATA foundData) {
            return foundData.MAP_TYPE == (int)kMAP_TYPE.Type2 && (foundData.START <= _day && _day <= foundData.END);
        });

        // This is the same filter as GetMapType, but it also hands back the matching rows.
        return _list.Count == 0 ? false : true;
    }

    public List<PLACE_OPEN_DATA> GetMainPlaceOpenData(int _mainPlace)
	{
        return m_ListOfPlaceOpenData.FindAll(delegate (PLACE_OPEN_DATA foundData) {
            return foundData.MAIN_PLACE == _mainPlace;
        });
    }

    /// <summary>
    /// 부티크 데이인지 반환
    /// </summary>
    public bool IsBoutique()
	{
        // It is a boutique time when any condition row matches today's day and time slot.
        BOUTIQUE_CONDITION_DATA found = m_ListOfBoutiqueConditionData.Find(delegate (BOUTIQUE_CONDITION_DATA foundData) {
            return foundData.DAY == Date.DAYS && foundData.TIME == Date.TIME;
        });

        return found == null ? false : true;
    }

    /// <summary>
    /// 부티크 재고 목록 반환
    /// </summary>
    public List<STYLE_ITEM_DATA> GetBoutiqueItemList()
    {
        List<BOUTIQUE_CONDITION_DATA> result = m_ListOfBoutiqueConditionData.FindAll(delegate (BOUTIQUE_CONDITION_DATA foundData) {
            return foundData.DAY == Date.DAYS && foundData.TIME == Date.TIME;
        });

        return m_ListOfStyleItemData.FindAll(delegate (STYLE_ITEM_DATA _data)
        {
            int count = result.Count;
            for (int i = 0; i < count; i++)
            {
                // Only special style items are offered, and only those whose TYPE matches one of
                // the current boutique rows.
                if(_data.SPECIAL == 0)
				{
                    continue;
				}

                if(result[i].TYPE != _data.TYPE)
                {
                    continue;
                }

                return true;
            }

            return false;
        });
    }

    public void AddCompleteEpisode(int _index)
	{
        if(_index == 0)
        {
            return;
        }

        // DT is left at its default, and the index is appended without a duplicate check.
        INDEX_DT_DATA data = new INDEX_DT_DATA();
        data.ITEM_CODE = _index;

        m_UserData.COMPLETE_EPISODE.Add(data);
    }

    public bool IsReviewVersion()
    {
        // PLATFORM_DATA comes from SetServerData, so that call must have run first.
        return ServerData.PLATFORM_DATA.REVIEW_VERSION == Constants.kVERSION_CODE ? true : false;
    }

    public BASED_PRODUCT_DATA GetProductData(string _productID)
    {
        return ProductData.Find(delegate(BASED_PRODUCT_DATA foundData) {
            // The store id string is matched against each product's Android id converted to text.
            return string.Equals(_productID, foundData.ANDROID_ID.ToString());
        });
    }

    /// <summary>
    /// 복구 시 파괴되지 아이템인지 반환
    /// </summary>
    public bool IsRestoreItem(int _itemCode)
	{
	    // This returns false for quest, bonus, money, random-box and talk-ticket codes, and true
	    // for every other item type.
	    switch (GetItemType(_itemCode))
	    {
	        case kITEM_TYPE.QuestItem:
	        case kITEM_TYPE.BonusItem:
	        case kITEM_TYPE.Money:
	        case kITEM_TYPE.RandomBox:
	        case kITEM_TYPE.TalkTicket:
	            return false;
            default:
                return true;
	    }
	}

    public bool UsedCharacterHint()
    {
        DATE_DATA dateData = SingletonObject<DataManager>.Instance.Date;
        // Before the configured day, hints are always available.
        if (dateData.DAYS < SingletonObject<DataManager>.Instance.GetIValue(Constants.kIVALUE_CHAR_HINT))
        {
            return true;
        }

        // Hints are available while a timed hint window still has time left.
        if(GetRemainLimitedHintTime() > 0)
        {
            return true;
        }

        return SingletonObject<DataManager>.Instance.UserData.USE_CHAR_HINT == 0 ? false : true;
    }

    /// <summary>
    /// 잔여 시간 반환
    /// </summary>
    public int GetRemainLimitedHintTime()
    {
        if (m_UserData.LIMITED_HINT_STDT == 0)
        {
            return 0;
        }

        long nowTime = NetworkManager.Instance.GetCurrentUTCTime();
        // This measures the seconds elapsed since the timed hint window started.
        double diffTime = UtilManager.Instance.GetDifferentSec(nowTime, m_UserData.LIMITED_HINT_STDT);
        if (diffTime <= 0)
        {
            return 0;
        }

        // The window lasts LIMITED_HINT_MIN minutes. For example, 30 minutes with 600 seconds
        // elapsed gives 1200. The result goes negative after expiry, so callers test for > 0.
        return (60 * m_UserData.LIMITED_HINT_MIN) - (int)diffTime;
    }

    public bool HasSharedIllu(int _illustration)
    {
        return m_UserData.SHARED_ILLUSTRATION.Contains(_illustration);
    }

    public void AddSharedIllu(int _illustration)
    {
        // Illustration ids are appended without a duplicate check, but HasSharedIllu only tests
        // for presence.
        m_UserData.SHARED_ILLUSTRATION.Add(_illustration);
    }
}
