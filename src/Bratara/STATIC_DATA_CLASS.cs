/*
 * Plain data records for table rows, server payloads and saved player state, almost all public
 * fields with no behaviour, filled and read by other code. DIRECTION_SEQ_DATA is the shared base
 * for five scene-sequence records, and each subclass adds its own trigger fields to INDEX,
 * DIRECTION_FILE and SCRIPT_FILE. Only a few types carry logic: ITEM_ATTRIBUTE_DATA accumulates
 * status deltas, DATE_DATA classifies its day of the week, MY_CLOTHES_DATA starts from default
 * equipment, and FOLLOWING_DATA can reset itself. Reference-typed fields have no initializers, so
 * lists and nested records stay null until a deserializer or caller assigns them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Bratara
{
    /// <summary>
    /// Each row pairs a single item code with a single ending index.
    /// </summary>
    public sealed class ARTIFACT_DATA
    {
        public int ITEM_CODE;
        public int ENDING_INDEX;
    }

    /// <summary>
    /// MIN and MAX bound the range that belongs to APPEAL_LV. Nothing here checks that MIN does not
    /// exceed MAX, or whether the bounds are inclusive; that is left to the code reading the rows.
    /// </summary>
    public sealed class APPEAL_LV_DATA
    {
        public int APPEAL_LV;
        public int MIN;
        public int MAX;
    }

    /// <summary>
    /// DAY, TIME and TYPE form one row with no matching logic of their own; comparing them against
    /// the current date is done by whoever reads the rows.
    /// </summary>
    public sealed class BOUTIQUE_CONDITION_DATA
    {
        public int DAY;
        public int TIME;

        public int TYPE;
    }

    /// <summary>
    /// Rewards come in fixed slots alongside SUNDAY_NUM and GRADE: two status type/value pairs and
    /// one item code/quantity pair per row. More rewards per row would need new fields here.
    /// </summary>
    public sealed class ASSESS_REWARD_DATA
    {
        public int SUNDAY_NUM;
        public int GRADE;
        public int VALUE;

        public int STATUS_TYPE_1;
        public int STATUS_VALUE_1;

        public int STATUS_TYPE_2;
        public int STATUS_VALUE_2;

        public int ITEM_CODE;
        public int ITEM_QTY;
    }

    /// <summary>
    /// Four fixed clothing slots, each an index paired with its points value, all tied to one
    /// SUNDAY_NUM.
    /// </summary>
    public sealed class CLOTHES_PTS_DATA
    {
        public int SUNDAY_NUM;

        public int HAIR_INDEX;
        public int HAIR_PTS;

        public int TOP_INDEX;
        public int TOP_PTS;

        public int BOTTOM_INDEX;
        public int BOTTOM_PTS;

        public int ACCESSORY_INDEX;
        public int ACCESSORY_PTS;
    }

    /// <summary>
    /// One points value per status, five in all, the same five statuses that
    /// ITEM_ATTRIBUTE_DATA.SetStatus handles one at a time.
    /// </summary>
    public sealed class STATUS_PTS_DATA
    {
        public int SUNDAY_NUM;

        public int INTELLECT;
        public int CHARM;
        public int SOCIALITY;
        public int SENSITIVITY;
        public int MENTAL;
    }

    /// <summary>
    /// Pairs a script index with its selection points for one SUNDAY_NUM.
    /// </summary>
    public sealed class SELECT_PTS_DATA
    {
        public int SUNDAY_NUM;

        public int SCRIPT_INDEX;
        public int SELLECTION_PTS;
    }

    /// <summary>
    /// PTS_MIN and PTS_MAX give the points band for GRADE. As with APPEAL_LV_DATA, overlaps or gaps
    /// between rows are not checked here.
    /// </summary>
    public sealed class ASSESS_GRADE_DATA
    {
        public int GRADE;
        public int PTS_MIN;
        public int PTS_MAX;
    }

    /// <summary>
    /// [Serializable] lets Unity serialize this type, for example as a list editable in the
    /// inspector. COLOR is a UnityEngine.Color, so it carries RGBA floats rather than an int code.
    /// </summary>
    [Serializable]
    public sealed class NAME_TAG_COLOR
    {
        public int CHAR_CODE;
        public Color COLOR;
    }

    public sealed class TALK_LOG_DATA
    {
        public int CHAR_INDEX;
        public string TALK;
    }

    /// <summary>
    /// This class is left unsealed, unlike most records here, because the five *_DIRECTION_SEQ_DATA
    /// classes derive from it. Code holding a base reference can still reach INDEX and both file
    /// names.
    /// </summary>
    public class DIRECTION_SEQ_DATA
    {
        public int INDEX;
        public string DIRECTION_FILE;
        public string SCRIPT_FILE;
    }

    public sealed class CLASS_DIRECTION_SEQ_DATA : DIRECTION_SEQ_DATA
    {
        public int DAY_OF_THE_WEEK;
    }

    /// <summary>
    /// Adds TYPE, DAY, TIME, the two place codes and a reward item code. FIND and NORMAL_TALK_CHECK
    /// stay plain ints, so any flag meaning is decided by the code that reads them.
    /// </summary>
    public sealed class NORMAL_DIRECTION_SEQ_DATA : DIRECTION_SEQ_DATA
    {
        public int TYPE;
        public int DAY;
        public int TIME;
        public int MAIN_PLACE;
        public int SUB_PLACE;
        public int REWARD_ITEM_CODE;
        public int NORMAL_TALK_CHECK;
        public int FIND;
    }

    /// <summary>
    /// Ending conditions use three fixed status code/value pairs. ITEM_LIST is a single string, so
    /// whoever reads it must split any list of items it holds.
    /// </summary>
    public sealed class ENDING_DIRECTION_SEQ_DATA : DIRECTION_SEQ_DATA
    {
        public int CHAR_CODE;
        public int APPEAL_LV;

        public int STATUS_CODE_1;
        public int STATUS_VALUE_1;

        public int STATUS_CODE_2;
        public int STATUS_VALUE_2;

        public int STATUS_CODE_3;
        public int STATUS_VALUE_3;

        public string ITEM_LIST;

        public int TYPE;
        public int ILLUSTRATION;

        public int GRADE_P;
        public int GRADE_P_NUM;
        public int GRADE_N;

        public int ORDER_BY;
    }

    /// <summary>
    /// Combines a date, two status conditions, a main and sub place, and a character with appeal
    /// level in one row.
    /// </summary>
    public sealed class EVENT_DIRECTION_SEQ_DATA : DIRECTION_SEQ_DATA
    {
        public int DAY;
        public int TIME;

        public int STATUS_CODE_1;
        public int STATUS_VALUE_1;

        public int STATUS_CODE_2;
        public int STATUS_VALUE_2;

        public int MAIN_PLACE;
        public int SUB_PLACE;

        public int CHAR_CODE;
        public int APPEAL_LV;

        public int BEFORE;
        public int FIND;
    }

    public sealed class MAIN_DIRECTION_SEQ_DATA : DIRECTION_SEQ_DATA
    {
        public int DAY;
        public int TIME;

        public int SUB_EVENT_TYPE;
        public int SUB_EVENT_QTY;
    }

    /// <summary>
    /// CHAIN is a string, unlike the int codes around it.
    /// </summary>
    public sealed class SUB_DIRECTION_SEQ_DATA : DIRECTION_SEQ_DATA
    {
        public int DAY;
        public int TIME;

        public int MAIN_PLACE;
        public int SUB_PLACE;

        public string CHAIN;
        public int TYPE;
        public int FIND;
    }

    /// <summary>
    /// Each option can carry a price, an item code, two status type/value pairs and an
    /// ENDING_CHOICE value. All of them are plain ints read by the choice handling code.
    /// </summary>
    public sealed class SELECT_DATA
    {
        public int SELECT_CODE;
        public int TARGET;
        public int VALUE;

        public int PRICE;

        public int INDEX_BUTTON;
        public int INDEX;

        public int ITEM_CODE;

        public int STATUS_TYPE_1;
        public int STATUS_VALUE_1;

        public int STATUS_TYPE_2;
        public int STATUS_VALUE_2;

        public int ENDING_CHOICE;
    }

    /// <summary>
    /// Rows share a REWARD_GROUP code and each row has its own RATE. A row names two items through
    /// its two code/quantity pairs.
    /// </summary>
    public sealed class REWARD_GROUP_DATA
    {
        public int REWARD_GROUP;
        public int RATE;
        public int ITEM_CODE_1;
        public int ITEM_QTY_1;
        public int ITEM_CODE_2;
        public int ITEM_QTY_2;
    }

    /// <summary>
    /// Same shape as REWARD_GROUP_DATA but with one item per row under REWARD_CODE.
    /// </summary>
    public sealed class GACHA_REWARD_DATA
    {
        public int REWARD_CODE;
        public int RATE;
        public int ITEM_CODE;
        public int ITEM_QTY;
    }

    /// <summary>
    /// Holds up to three character layers: the first set, the _2 set with its own position, and the
    /// _ARI set, which has no position field of its own. Both positions use the kCHAR_POS enum
    /// rather than raw ints. SCREEN_EFFECT_TIME, VIB, DELAY and TIME are floats, unlike the rest.
    /// </summary>
    public sealed class EPISODE_DATA
    {
        public int INDEX;

        public string BG;
        public int NAME_CODE;
        
        public int SCREEN_EFFECT;
        public float SCREEN_EFFECT_TIME;
        public float VIB;

        public string BGM;
        public string SOUND;

        public int SELECT_CODE;

        public int SCRIPT_TYPE;
        public int REWARD_GROUP;

        public int ESCAPE;
        public int HAS_ITEM_CODE;
        public int ITEM_CODE;
        public int EQUIP_ITEM_CODE;

        public int CHA_CODE;
        public int CHA_BODY;
        public int CHA_FACE;
        public int CHA_MARK;
        public kCHAR_POS CHA_POSITION;
        public int STANDING_EFFECT;
        public int CHA_MASK;
        
        public int CHA_CODE_2;
        public int CHA_BODY_2;
        public int CHA_FACE_2;
        public int CHA_MARK_2;
        public int CHA_MASK_2;
        public kCHAR_POS CHA_POSITION_2;
        public int STANDING_EFFECT_2;

        public int CHA_ARI;
        public int CHA_FACE_ARI;
        public int CHA_MARK_ARI;
        public int STANDING_EFFECT_ARI;
        
        public int BG_ARI;
        
        public int ACTIVE;
        public int TARGET_X;
        public int TARGET_Y;
        public float DELAY;
        public float TIME;

        public int APPEAL_LV;
        public int APPEAL_CHA_CODE;

        public int ILLUSTRATION;

        public int HINT;

        public int SUB_EVENT;
        public int HIGH_STS;
    }

    public sealed class SCRIPT_DATA
    {
        public int INDEX;
        public string SCRIPT;
        public int ROUND;
    }

    /// <summary>
    /// IVALUE_DATA and FVALUE_DATA are the same index/value pair, split by whether VALUE is an int
    /// or a float.
    /// </summary>
    public sealed class IVALUE_DATA
    {
        public int INDEX;
        public int VALUE;
    }

    public sealed class FVALUE_DATA
    {
        public int INDEX;
        public float VALUE;
    }

    [Serializable]
    public sealed class NOTICE_DATA
    {
        public string ANDROID_URL;
        public string iOS_URL;
        public string IMAGE_PATH;
    }

    public sealed class NOTICE_FILE_DATA
    {
        public int INDEX;
        public int WIDTH;
        public int HEIGHT;
        public string IMAGE_PATH;
    }

    [Serializable]
    public sealed class AD_DATA
    {
        public int LIMITED_COUNT;
        public int REWARD_CASH;
    }

    /// <summary>
    /// Groups ad settings, platform data, mail and notices in one object. No field has an
    /// initializer, so any part not assigned stays null and callers must check before use.
    /// </summary>
    public sealed class SERVER_DATA
    {
        public AD_DATA AD;
        public CLIENT_CHECK_DATA PLATFORM_DATA;
        public List<MAIL_DATA> MAIL;
        public List<NOTICE_DATA> NOTICE;
    }

    public sealed class NORMAL_RATE_DATA
    {
        public int RATE;
        public int TYPE;
    }

    /// <summary>
    /// OPEN_DT and OBTAIN_DT are long timestamps with no unit fixed here. REWARD starts null until
    /// assigned.
    /// </summary>
    public sealed class MAIL_DATA : BASED_MAIL_DATA
    {
        public string MAIL_ID;
        public string TITLE;
        public string MESSAGE;
        public long OPEN_DT;
        public long OBTAIN_DT;
        public int TYPE;
        public int ENABLE_DAY;
        public List<ITEM_DATA> REWARD;

        public int ROUND;
        public int DAYS;

        public int RESTORE;

        public string PAYLOAD;
        public string TRANSACTION_ID;

        public int LIMITED_MIN;
    }

    public sealed class STATUS_DATA
    {
        public int STATUS_CODE;
        public int MIN_VALUE;
        public int MAX_VALUE;
    }

    /// <summary>
    /// Unity's serializer and JsonUtility handle only classes marked [Serializable], so records
    /// without the attribute are not picked up that way.
    /// </summary>
    [Serializable]
    public sealed class QUEST_DATA
    {
        public int INDEX;
        public int TYPE;
        public int RATE;
        public int REWARD_CODE;
        public int REWARD_QTY;
    }

    [Serializable]
    public sealed class MY_QUEST_DATA
    {
        public int QUEST_INDEX;

        /// <summary>
        /// STDT and AD_VIEW_DT are long timestamps, stored the same way as the other DT fields in
        /// this file.
        /// </summary>
        public long STDT;

        public int AD_COUNT;
        public long AD_VIEW_DT;
        public int USE_RUBY;
    }

    [Serializable]
    public sealed class SHOP_DATA
    {
        public int INDEX;
        public int TYPE;
        public int PRICE;
        public int PAY_CODE;
    }

    [Serializable]
    public sealed class MINI_GAME_REWARD_DATA
    {
        public int GAME_ID;
        public int MIN_VALUE;
        public int MAX_VALUE;
        public int STATUS_TYPE_1;
        public int STATUS_VALUE_1;
        public int STATUS_TYPE_2;
        public int STATUS_VALUE_2;
    }

    [Serializable]
    public class ITEM_DATA
    {
        public int ITEM_CODE;
        public int QTY;
    }

    [Serializable]
    public class INDEX_DT_DATA
    {
        public int ITEM_CODE;
        public long DT;
    }

    public class COUPON_DATA
    {
        public long STDT;
        public long EDDT;
        public int TYPE;

        public string UUID;

        public List<ITEM_DATA> REWARD;
    }

    /// <summary>
    /// LIKED_CHAR/LIKED_VALUE and DISLIKED_CHAR/DISLIKED_VALUE are separate lists, and nothing in
    /// this class keeps their lengths in step.
    /// </summary>
    public class ITEM_ATTRIBUTE_DATA
    {
        public int ITEM_CODE;
        public List<int> LIKED_CHAR;
        public List<int> LIKED_VALUE;
        public List<int> DISLIKED_CHAR;
        public List<int> DISLIKED_VALUE;
        public int NORMAL_VALUE;

        public int USE_ARI_INTELLECT;
        public int USE_ARI_CHARM;
        public int USE_ARI_SOCIALITY;
        public int USE_ARI_SENSITIVITY;
        public int USE_ARI_MENTAL;

        /// <summary>
        /// Adds _value to the running total for one status code, so repeated calls accumulate
        /// rather than overwrite, and a negative _value lowers the total. kSTATUS_LIST.All adds the
        /// same amount to each of the five fields; for example, All with 3 starting from all zero
        /// leaves each field at 3. Any code not listed falls through the switch and changes
        /// nothing.
        /// </summary>
        public void SetStatus(int _code, int _value)
        {
            switch (_code)
            {
                case (int)kSTATUS_LIST.Intellect:
                    USE_ARI_INTELLECT += _value;
                    break;
                case (int)kSTATUS_LIST.Charm:
                    USE_ARI_CHARM += _value;
                    break;
                case (int)kSTATUS_LIST.Sociality:
                    USE_ARI_SOCIALITY += _value;
                    break;
                case (int)kSTATUS_LIST.Sensitivity:
                    USE_ARI_SENSITIVITY += _value;
                    break;
                case (int)kSTATUS_LIST.Mental:
                    USE_ARI_MENTAL += _value;
                    break;
                case (int)kSTATUS_LIST.All:
                    USE_ARI_INTELLECT += _value;
                    USE_ARI_CHARM += _value;
                    USE_ARI_SOCIALITY += _value;
                    USE_ARI_SENSITIVITY += _value;
                    USE_ARI_MENTAL += _value;
                    break;
            }
        }
    }

    public sealed class STYLE_ITEM_DATA
    {
        public int ITEM_CODE;
        public int TYPE;

        public int STATUS_CODE_1;
        public int STATUS_VALUE_1;

        public int STATUS_CODE_2;
        public int STATUS_VALUE_2;

        public int PRICE;
        public int SPECIAL;

        public int CONDOTION_CODE;
        public int CONDOTION_VALUE;

        public int BUY;
    }

    public sealed class CHARACTER_DATA
    {
        public int INDEX;
        public int ENABLE_GIFT;
        public int ENABLE;
    }

    public sealed class MY_CHARACTER_DATA
    {
        public int INDEX;
        public int DAY;
    }

    [Serializable]
    public sealed class MY_CLOTHES_DATA
    {
        public int HAIR;
        public int TOP;
        public int BOTTOM;
        public int ACC;

        public int DYEING_HAIR;
        public int DYEING_TOP;
        public int DYEING_BOTTOM;
        public int DYEING_ACC;

        /// <summary>
        /// New instances start with the default equipment from Constants, while the four DYEING
        /// fields keep the int default of zero.
        /// </summary>
        public MY_CLOTHES_DATA()
        {
            HAIR = Constants.kBASED_EQUIP_HAIR;
            TOP = Constants.kBASED_EQUIP_TOP;
            BOTTOM = Constants.kBASED_EQUIP_BOTTOMS;
            ACC = Constants.kBASED_EQUIP_ACC;
        }
    }

    [Serializable]
    public sealed class CURRENT_DECO_DATA
    {
        public int WALL_PAPER;
        public int CARPET;
        public int PROPS;
        public int BED;
        public int FRAME;
    }

    public sealed class LOUD_SPEAKER_DATA
    {
        public long DT;
        public string NICK;
        public string MESSAGE;
        public int USE_BBCODE;
    }

    public sealed class CONNECT_REWARD_DATA
    {
        public long DT;
        public int LEVEL;
    }

    public sealed class DATE_DATA
    {
        public int MONTH;
        public int DAY;
        public int DAYS;
        public int DAY_OF_THE_WEEK;
        public int TIME;

        /// <summary>
        /// Turns the stored int into kDAY_OF_THE_WEEK with the Parse extension, and treats every
        /// value that is not Saturday or Sunday as a weekday.
        /// </summary>
        public bool IsWeekday()
        {
            kDAY_OF_THE_WEEK day = DAY_OF_THE_WEEK.Parse<kDAY_OF_THE_WEEK>();
            return day == kDAY_OF_THE_WEEK.Saturday || day == kDAY_OF_THE_WEEK.Sunday ? false : true;
        }

        /// <summary>
        /// For a given date exactly one of IsWeekday, IsSaturday and IsSunday is true, since all
        /// three compare the same parsed value.
        /// </summary>
        public bool IsSaturday()
        {
            kDAY_OF_THE_WEEK day = DAY_OF_THE_WEEK.Parse<kDAY_OF_THE_WEEK>();
            return day == kDAY_OF_THE_WEEK.Saturday ? true : false;
        }

        public bool IsSunday()
        {
            kDAY_OF_THE_WEEK day = DAY_OF_THE_WEEK.Parse<kDAY_OF_THE_WEEK>();
            return day == kDAY_OF_THE_WEEK.Sunday ? true : false;
        }
    }

    public sealed class INVENTORY_DATA
    {
        public int INDEX;
        public int SLOT_QTY;
        public int PRICE;
        public int ADS;
    }

    public sealed class PLACE_OPEN_DATA
    {
        public int MAIN_PLACE;
        public int SUB_PLACE;
        public int START;
        public int END;
        public int MAP_TYPE;
    }

    public sealed class RECOMMENDATION_ID_DATA
    {
        public string UUID;
        public long DT;
    }

    public sealed class RECOMMENDATION_DATA
    {
        public long DT;
        public string UUID;
        public List<RECOMMENDATION_ID_DATA> FRIEND_LIST;
    }

    public sealed class USED_COUPON_DATA
    {
        public long DT;
        public string CODE;
        public int TYPE;
    }

    public sealed class CLOTHES_DATA
    {
        public int ITEM_CODE;

        public int TYPE;
        public int IS_BACK;

        /// <summary>
        /// A second position pair, POS_X_B and POS_Y_B, sits alongside IS_BACK.
        /// </summary>
        public float POS_X;
        public float POS_Y;

        public float POS_X_B;
        public float POS_Y_B;

        public int ONE_PIECE;
        public int DEPTH;

        public int DYEING;
    }

    [Serializable]
    public sealed class FOLLOWING_DATA
    {
        public int SCRIPT_INDEX;
        public int EVENT_TYPE;

        public int ENDING_TYPE;
        public int INDEX;
        public int ENTER_THE_PALACE;

        public List<int> CHOICE;
        public List<ITEM_DATA> REWARD;

        /// <summary>
        /// Zeroes the int fields and empties CHOICE and REWARD in place, so anything else holding
        /// those same list objects also sees them emptied. The lists have no initializer, so if
        /// either was never assigned, its Clear call throws NullReferenceException.
        /// </summary>
        public void Clear()
        {
            SCRIPT_INDEX = 0;
            EVENT_TYPE = 0;

            ENDING_TYPE = 0;
            INDEX = 0;
            ENTER_THE_PALACE = 0;

            CHOICE.Clear();
            REWARD.Clear();
        }
    }
}
