// Stand-in for the Google Mobile Ads SDK (AdMob): banners, interstitials and rewarded videos that load at once and, when shown, report their events on the frame loop's thread.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class MobileAds
	{
		public static void Initialize(string appId)
		{
		}
	}

	public class AdRequest
	{
		AdRequest() { }

		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize(320, 50);

		public AdSize(int width, int height)
		{
		}
	}

	public enum AdPosition
	{
		Bottom,
	}

	public class Reward : EventArgs
	{
	}

	/// <summary>A banner loads at once; where and whether it shows is nowhere to be seen here, so these calls keep nothing.</summary>
	public class BannerView
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
		}

		public BannerView(string adUnitId, AdSize adSize, int x, int y)
		{
		}

		public void LoadAd(AdRequest request)
		{
		}

		public void Show()
		{
		}

		public void Hide()
		{
		}

		public void SetPosition(AdPosition adPosition)
		{
		}
	}

	public class InterstitialAd
	{
		bool m_bLoaded;

		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId)
		{
		}

		public void LoadAd(AdRequest request)
		{
			m_bLoaded = true;
		}

		public bool IsLoaded()
		{
			return m_bLoaded;
		}

		/// <summary>Shows the loaded ad, which the player closes at once; the ad is used up.</summary>
		public void Show()
		{
			if (m_bLoaded == false)
				return;

			m_bLoaded = false;
			StandIn.Post(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
		}
	}

	public class RewardBasedVideoAd
	{
		/// <summary>Stand-in switch for tests: while true, LoadAd finds no ad and leaves the video unloaded.</summary>
		public static bool NoFill = false;

		static RewardBasedVideoAd s_Instance = new RewardBasedVideoAd();

		static RewardBasedVideoAd() { StandIn.Resetting += () => { s_Instance = new RewardBasedVideoAd(); NoFill = false; }; }

		bool m_bLoaded;

		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<Reward> OnAdRewarded;

		RewardBasedVideoAd() { }

		/// <summary>One shared video for the whole app.</summary>
		public static RewardBasedVideoAd Instance
		{
			get { return s_Instance; }
		}

		public void LoadAd(AdRequest request, string adUnitId)
		{
			m_bLoaded = NoFill == false;
		}

		public bool IsLoaded()
		{
			return m_bLoaded;
		}

		/// <summary>Plays the loaded video to its end: the reward is reported, then the video closes. The video is used up.</summary>
		public void Show()
		{
			if (m_bLoaded == false)
				return;

			m_bLoaded = false;
			StandIn.Post(() => OnAdRewarded?.Invoke(this, new Reward()));
			StandIn.Post(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
		}
	}
}
