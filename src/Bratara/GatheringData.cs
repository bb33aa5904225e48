/*
 * Plain data classes with public fields and almost no behavior, filled by parsing or by the
 * managers and read by other code. LOG_DATA carries one captured log message for H5LogList and
 * H5LogSlot. LOCAL_BUNDLE_DATA pairs a bundle name with the hash that H5LocalBundleManager uses to
 * check Unity's cache and to load the bundle. Classes marked Serializable can go through Unity
 * serialization.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Bratara
{
	[Serializable]
	public sealed class STRING_DATA
	{
		public int INDEX;
		public string STRING;
	}

	public sealed class LOG_DATA
	{
		public string LOG;
		public string STACK_TRACE;
		/// <summary>
		/// LOG_TYPE picks the color tag in H5LogSlot.UpdateUI: Error gets red, Warning yellow, and
		/// every other type keeps the label's default color.
		/// </summary>
		public UnityEngine.LogType LOG_TYPE;
	}

	[Serializable]
	public sealed class SERVER_CHECK_DATA
	{
		public string FORMAT;
		public long	STDT;
		public long	EDDT;
		public int	TYPE;
	}

	public sealed class VERSION_DATA
	{
		public int VERSION_CODE;		// 버전 코드
		public int BUNDLE_VERSION;		// 번들 버전
	}

	/// <summary>
	/// 에셋 번들 데이터
	/// </summary>
	public sealed class LOCAL_BUNDLE_DATA
	{
		public string NAME;
		/// <summary>
		/// NAME and HASH together form the CachedAssetBundle key, so a bundle whose manifest hash
		/// changed counts as not cached and lands in the download list.
		/// </summary>
		public Hash128 HASH;

        public LOCAL_BUNDLE_DATA(string _name, Hash128 _hash)
        {
            NAME    = _name;
            HASH    = _hash;
        }
	}

	/// <summary>
	/// 체크인 데이터
	/// </summary>
	[Serializable]
	public sealed class CLIENT_CHECK_DATA
	{
		public int					ESSENTIAL_VERSION;
		public int					REVIEW_VERSION;
		public string				URL;
		public List<VERSION_DATA>	VERSION;
		public SERVER_CHECK_DATA	CHECK_SERVER;
	}

	[Serializable]
	public sealed class KEY_VALUE_DATA
	{
		public string KEY;
		public string VALUE;
	}

	/// <summary>
	/// 공용 우편
	/// </summary>
	public class BASED_MAIL_DATA
	{
		public long STDT;			// 발송 시간
		public long EDDT;			// 유효 시간
	}

	/// <summary>
	/// 로컬 설정 데이터
	/// </summary>
	public class BASED_CONFIG_DATA
	{
		public string LANGUAGE;
		/// <summary>
		/// VIBRATE, BGM_SOUND, EFFECT_SOUND and PUSH start on for a fresh config, while AUTO_LOGIN
		/// starts false and LOGIN_TYPE zero.
		/// </summary>
		public bool VIBRATE	= true;
		public bool BGM_SOUND = true;
		public bool EFFECT_SOUND = true;
		public bool PUSH = true;
		public bool AUTO_LOGIN;
		public int  LOGIN_TYPE;
	}

	[Serializable]
	public class BASED_ITEM_DATA
	{
		public int ITEM_CODE;
		public int QTY;
	}

	[Serializable]
	public sealed class PRODUCT_PAYMENT_DATA
	{
		public int ITEM_CODE;
		public string NAME;
	}

	[Serializable]
	public class BASED_PRODUCT_DATA
	{
		public int		CODE;
		public int		ANDROID_ID;
		public int		APPLE_ID;
		public int		TYPE;
		public int		PAY_CODE;
		public int		PRICE;
		public int		PRICE_KR;
		public float	PRICE_EN;
		public long		STDT;
		public long		EDDT;
		public int		LIMITED_PURCHASE_QTY;
		public int		DAILY_LIMITED_PURCHASE_QTY;
		public int		SORT_ORDER;
		public int		ENABLE;
		public string	MEMO;

		/// <summary>
		/// REWARD starts as an empty list rather than null, so callers can add to it or loop over
		/// it right after construction.
		/// </summary>
		public List<BASED_ITEM_DATA> REWARD	= new List<BASED_ITEM_DATA>();
	}

	[SerializeField]
	public class PURCHASE_DATA
	{
		public string PRODUCT_ID;
		public long DT;
		public string RECEIPT;
		public string TRANSACTION_ID;
	}

	public sealed class FOLLOW_DATA
	{
		public List<string>	ids;

		public int next_cursor;
		public string next_cursor_str;

		public int precious_cursor;
		public string previous_cursor_str;
	}
}
