/*
 * USER_DATA gathers one player's saved progress in a single record: date counters, worn clothes
 * and room decoration, mail, quest, items, dyeing, statuses, characters, choices, endings,
 * purchases, assessment counts and completed episodes. CONFIG_DATA holds device settings, with
 * vibration and push enabled and both volumes at full by default.
 */
using System.Collections.Generic;

namespace Bratara
{
    public sealed class USER_DATA
    {
        public long DT;

        public long ATTENDANCE_DT;
        public int DAYS;
        public int DAY_OF_TIME;

        public int USE_CHAR_HINT;
        public MY_CLOTHES_DATA MY_CLOTHES_DATA;
        public CURRENT_DECO_DATA DECO_DATA;

        public List<MAIL_DATA> MAIL;
        public MY_QUEST_DATA QUEST;

        public List<ITEM_DATA> ITEM;
        public List<INDEX_DT_DATA> DYEING;

        public List<ITEM_DATA> STATUS;

        public List<MY_CHARACTER_DATA> CHARACTER;

        public List<int> SELECT;
        public List<ITEM_DATA> ENDING;

        public List<int> CHOICE;

        public Dictionary<int, List<PURCHASE_DATA>> PURCHASE;
        public string PAYLOAD;

        public int ROUND;
        public int TUTORIAL;

        public string RECOMMENDATION_CODE;
        public string USE_RECOMMENDATION_CODE;
        public int INVENTORY_STEP;

        public List<USED_COUPON_DATA> USED_COUPON_DATA;

        public int AD_VIEW_COUNT;

        /// <summary>
        /// DirectionManager.PlayFollowingData treats a null FOLLOWING, or one with INDEX zero, as
        /// nothing to resume.
        /// </summary>
        public FOLLOWING_DATA FOLLOWING;

        public int ASSESS_BAD;
        public int ASSESS_GOOD;
        public int ASSESS_NORMAL;

        public List<INDEX_DT_DATA> COMPLETE_EPISODE;

        public long LIMITED_HINT_STDT;
        public int LIMITED_HINT_MIN;

        public List<int> SHARED_ILLUSTRATION;

        public long TWITTER;
        public long FACEBOOK;
    }

    public sealed class CONFIG_DATA
    {
        public string LANGUAGE;

        public bool AUTO_LOGIN;
        public int LOGIN_TYPE;
        public int BUNDLE_VERSION;

        /// <summary>
        /// These initializers apply only when an instance is constructed; a deserializer that
        /// writes false or 0 replaces them.
        /// </summary>
        public bool VIBRATE = true;

        public float BGM_VOLUME = 1.0F;
        public float EFFECT_VOLUME = 1.0F;

        public bool PUSH = true;
    }
}
