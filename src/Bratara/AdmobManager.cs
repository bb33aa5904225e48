/*
 * Wraps Google Mobile Ads. Banners, interstitials and rewarded videos are created once per enum
 * key, loaded at once, and kept in three dictionaries for later show calls. Initialization passes
 * the app id to MobileAds.Initialize and clears the ignore flag. That one flag, set through
 * SetNotRewardAdIgnore, turns banner show and hide and interstitial show into no-ops, while
 * rewarded ads ignore it. Interstitials and rewarded videos reload when closed, so each can be
 * shown again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using GoogleMobileAds.Api;

namespace Bratara
{
    public sealed class AdmobManager : SingletonObject<AdmobManager>
    {
		public enum kTYPE
		{
			Banner = 0,
			Reward,
		}

		/// <summary>
		/// When true, ShowBanner and HideBanner return at once and ShowInterstitial returns false;
		/// ShowReward never reads it.
		/// </summary>
		private bool m_bNotRewardAdIgnore = false;

        /// <summary>
        /// Any enum type can serve as key. A key is registered once, and later Add calls with the
        /// same key are ignored.
        /// </summary>
        private Dictionary<Enum, BannerView>			m_DicOfBanner			= new Dictionary<Enum, BannerView>();
        private Dictionary<Enum, InterstitialAd>		m_DicOfInterstitial		= new Dictionary<Enum, InterstitialAd>();
		private Dictionary<Enum, RewardBasedVideoAd>	m_DicOfReward			= new Dictionary<Enum, RewardBasedVideoAd>();

		public void Initialization(string _appId)
        {
            MobileAds.Initialize(_appId);

			m_bNotRewardAdIgnore = false;
        }

		public void SetNotRewardAdIgnore(bool _ignore)
		{
			m_bNotRewardAdIgnore = _ignore;
		}

		public void AddBanner(Enum _unitName, string _adUnitId, AdSize _size, AdPosition _pos)
		{
			// On a repeated key the existing banner is kept, and the new unit id, size and
			// position are dropped.
			if (m_DicOfBanner.ContainsKey(_unitName) == true)
			{
				return;
			}

            BannerView view = new BannerView(_adUnitId, _size, _pos);
            view.LoadAd(CreateAdRequest());
            // Banners start hidden after loading, and only ShowBanner makes them visible.
            view.Hide();
            m_DicOfBanner.Add(_unitName, view);
		}

        /// <summary>
        /// Same as the overload above, but the size and position come from custom width, height and
        /// x, y values.
        /// </summary>
        public void AddBanner(Enum _unitName, string _adUnitId, int _width, int _height, int _x, int _y)
        {
            if (m_DicOfBanner.ContainsKey(_unitName) == true)
            {
                return;
            }

            AdSize size = new AdSize(_width, _height);

            BannerView view = new BannerView(_adUnitId, size, _x, _y);
            view.LoadAd(CreateAdRequest());
            view.Hide();
            m_DicOfBanner.Add(_unitName, view);
        }


        public void ShowBanner(Enum _unitName, AdPosition _pos)
        {
			if (m_bNotRewardAdIgnore == true)
			{
				return;
			}

			BannerView view;
            if (m_DicOfBanner.TryGetValue(_unitName, out view) == true)
			{
                // The position is applied again on every show, so one banner can move between
                // positions.
                view.SetPosition(_pos);
                view.Show();
            }
            else
            {
				H5Debug.LogError("ERROR> " + _unitName + " type is not exist in banner dictionary");
            }
        }

        public void HideBanner(Enum _unitName)
        {
			if (m_bNotRewardAdIgnore == true)
			{
				return;
			}

			BannerView view;
			if (m_DicOfBanner.TryGetValue(_unitName, out view) == true)
			{
				view.Hide();
			}
			else
			{
				H5Debug.LogError("ERROR> " + _unitName + " type is not exist in banner dictionary");
			}
        }

		public void AddInterstitial(Enum _unitName, string _adUnitId)
		{
			if (m_DicOfInterstitial.ContainsKey(_unitName) == true)
			{
				return;
			}

			InterstitialAd view = new InterstitialAd(_adUnitId);
			view.LoadAd(CreateAdRequest());
			// Reloads after each close so that the next ShowInterstitial finds a loaded ad.
			view.OnAdClosed += delegate(object sender, EventArgs e)
				{
					view.LoadAd(CreateAdRequest());
				};

			m_DicOfInterstitial.Add(_unitName, view);
		}

		/// <summary>
		///  반환 true Interstitial Ad을 보여짐 - false  광고가 로딩되지 않거나 보여지지 않음
		/// </summary>
		/// <param name="_unitName"></param>
		/// <returns></returns>
		public bool ShowInterstitial(Enum _unitName)
		{
			if (m_bNotRewardAdIgnore == true)
			{
				return false;
			}

			InterstitialAd view;
			if (m_DicOfInterstitial.TryGetValue(_unitName, out view) == true)
			{
				// An ad that is not loaded yet falls through to return false without logging.
				if (view.IsLoaded() == true)
				{
					view.Show();
					return true;
				}
			}
			else
			{
				H5Debug.LogError("ERROR> " + _unitName + "type is not exist in Interstitial dictionary");
			}

			return false;
		}

		public void AddReward(Enum _unitName, string _adUnitId)
		{
			if (m_DicOfReward.ContainsKey(_unitName) == true)
			{
				return;
			}

			// Each AddReward call with a new key adds one more close handler to the object
			// returned by Instance, and each handler reloads with its own unit id.
			RewardBasedVideoAd view = RewardBasedVideoAd.Instance;
			view.LoadAd(CreateAdRequest(), _adUnitId);
			view.OnAdClosed += delegate(object sender, EventArgs e)
				{
					view.LoadAd(CreateAdRequest(), _adUnitId);
				};

			m_DicOfReward.Add(_unitName, view);
		}

		/// <summary>
		/// 반환 true Reward Ad을 보여짐 - false 광고가 로딩되지 않거나 보여지지 않음
		/// </summary>
		/// <param name="_unitName"></param>
		/// <param name="_callback"></param>
		/// <returns></returns>
		public bool ShowReward(Enum _unitName, Action _callback)
		{
			// Unlike the other show methods, this one does not check m_bNotRewardAdIgnore.
			RewardBasedVideoAd view;
			if (m_DicOfReward.TryGetValue(_unitName, out view) == true)
			{
				if (view.IsLoaded() == true )
				{
					// 모든 키가 한 인스턴스를 쓰므로, 이번에 보여 주는 광고의 콜백만 등록하고 보상 후 해제합니다.
					EventHandler<Reward> rewarded = null;
					// The handler detaches itself before calling _callback, so a later reward does
					// not run this callback again.
					rewarded = (object sender, Reward args) => { view.OnAdRewarded -= rewarded; _callback(); };
					view.OnAdRewarded += rewarded;
					view.Show();
					return true;
				}
			}
			else
			{
				H5Debug.LogError("ERROR> " + _unitName + "type is not exist in Reward dictionary");
			}

			return false;
		}

        /// <summary>
        /// Every load uses a new, empty request with no options set.
        /// </summary>
        private AdRequest CreateAdRequest()
        {
            AdRequest.Builder builder = new AdRequest.Builder();

            return builder.Build();
        }
    }
}
