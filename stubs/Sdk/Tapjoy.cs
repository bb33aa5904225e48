// Stand-in for the Tapjoy offerwall SDK (TapjoyUnity): connects at once, shows a placement that the player closes at once, and keeps the player's points balance.
using UnityEngine;

namespace TapjoyUnity
{
	public sealed class Tapjoy
	{
		/// <summary>Stand-in switch for tests: the points balance the offerwall reports (default 0); spending reduces it.</summary>
		public static int StandInPoints = 0;

		/// <summary>Stand-in switch for tests: every spend then fails (default false).</summary>
		public static bool StandInRefusesSpend = false;

		const string kCURRENCY_NAME = "Points";

		public delegate void OnGetCurrencyBalanceResponseHandler(string currencyName, int balance);
		public delegate void OnGetCurrencyBalanceResponseFailureHandler(string error);
		public delegate void OnSpendCurrencyResponseHandler(string currencyName, int balance);
		public delegate void OnSpendCurrencyResponseFailureHandler(string error);

		public static event OnGetCurrencyBalanceResponseHandler OnGetCurrencyBalanceResponse;
		public static event OnGetCurrencyBalanceResponseFailureHandler OnGetCurrencyBalanceResponseFailure;
		public static event OnSpendCurrencyResponseHandler OnSpendCurrencyResponse;
		public static event OnSpendCurrencyResponseFailureHandler OnSpendCurrencyResponseFailure;

		Tapjoy() { }

		public static bool IsConnected { get; private set; }

		static Tapjoy()
		{
			UnityEngine.StandIn.Resetting += () =>
			{
				StandInPoints = 0; StandInRefusesSpend = false; IsConnected = false;
				OnGetCurrencyBalanceResponse = null; OnGetCurrencyBalanceResponseFailure = null;
				OnSpendCurrencyResponse = null; OnSpendCurrencyResponseFailure = null;
			};
		}

		/// <summary>
		/// Connects at once and raises no connect event; the Tapjoy SDK connects asynchronously and
		/// reports the result through its connect success and failure events.
		/// </summary>
		public static void Connect()
		{
			IsConnected = true;
		}

		public static void GetCurrencyBalance()
		{
			StandIn.Post(() =>
			{
				if (IsConnected == false)
				{
					OnGetCurrencyBalanceResponseFailure?.Invoke("Tapjoy is not connected");
					return;
				}
				OnGetCurrencyBalanceResponse?.Invoke(kCURRENCY_NAME, StandInPoints);
			});
		}

		public static void SpendCurrency(int amount)
		{
			StandIn.Post(() =>
			{
				if (IsConnected == false)
				{
					OnSpendCurrencyResponseFailure?.Invoke("Tapjoy is not connected");
					return;
				}
				if (StandInRefusesSpend)
				{
					OnSpendCurrencyResponseFailure?.Invoke("Spend refused");
					return;
				}
				if (amount > StandInPoints)
				{
					OnSpendCurrencyResponseFailure?.Invoke("Balance too low");
					return;
				}
				StandInPoints -= amount;
				OnSpendCurrencyResponse?.Invoke(kCURRENCY_NAME, StandInPoints);
			});
		}
	}

	public class TJActionRequest
	{
	}

	public sealed class TJPlacement
	{
		public delegate void OnRequestSuccessHandler(TJPlacement placement);
		public delegate void OnRequestFailureHandler(TJPlacement placement, string error);
		public delegate void OnContentReadyHandler(TJPlacement placement);
		public delegate void OnContentShowHandler(TJPlacement placement);
		public delegate void OnContentDismissHandler(TJPlacement placement);
		public delegate void OnPurchaseRequestHandler(TJPlacement placement, TJActionRequest request, string productId);
		public delegate void OnRewardRequestHandler(TJPlacement placement, TJActionRequest request, string itemId, int quantity);

		public static event OnRequestSuccessHandler OnRequestSuccess;
		public static event OnRequestFailureHandler OnRequestFailure;
		public static event OnContentReadyHandler OnContentReady;
		public static event OnContentShowHandler OnContentShow;
		public static event OnContentDismissHandler OnContentDismiss;
		public static event OnPurchaseRequestHandler OnPurchaseRequest;
		public static event OnRewardRequestHandler OnRewardRequest;

		static TJPlacement()
		{
			UnityEngine.StandIn.Resetting += () =>
			{
				OnRequestSuccess = null; OnRequestFailure = null; OnContentReady = null; OnContentShow = null;
				OnContentDismiss = null; OnPurchaseRequest = null; OnRewardRequest = null;
			};
		}

		bool m_bContentReady;

		TJPlacement() { }

		/// <summary>
		/// The placement name is ignored, so every placement here behaves the same. In Tapjoy the
		/// name selects which placement's content is requested and shown.
		/// </summary>
		public static TJPlacement CreatePlacement(string placementName)
		{
			return new TJPlacement();
		}

		/// <summary>Content is there whenever Tapjoy is connected.</summary>
		public void RequestContent()
		{
			StandIn.Post(() =>
			{
				if (Tapjoy.IsConnected == false)
				{
					OnRequestFailure?.Invoke(this, "Tapjoy is not connected");
					return;
				}
				OnRequestSuccess?.Invoke(this);
				m_bContentReady = true;
				OnContentReady?.Invoke(this);
			});
		}

		public bool IsContentReady()
		{
			return m_bContentReady;
		}

		/// <summary>Shows the offerwall, which the player closes at once; the content is used up.</summary>
		public void ShowContent()
		{
			if (m_bContentReady == false)
				return;

			m_bContentReady = false;
			StandIn.Post(() => OnContentShow?.Invoke(this));
			StandIn.Post(() => OnContentDismiss?.Invoke(this));
		}
	}
}
