using TapjoyUnity;
using UnityEngine;

/// <summary>
/// Offerwall flow: dismissing the "Free" placement fetches the currency balance, the whole balance
/// is spent, and the spent amount is exchanged for cash.
/// </summary>
public sealed class TapjoyManager : Bratara.SingletonGameObject<TapjoyManager>
{
    TJPlacement m_Placement;
    int m_nSpendBalance;

    public override void DisposeObject()
    {
        // Tapjoy and TJPlacement events are static, so the handlers must be removed before the
        // object is destroyed or they would keep being called on it.
        Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
        Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;
        Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
        Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;

        TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
        TJPlacement.OnContentReady -= HandlePlacementContentReady;
        TJPlacement.OnContentShow -= HandlePlacementContentShow;
        TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
        TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
        TJPlacement.OnRewardRequest -= HandleOnRewardRequest;

        Object.DestroyImmediate(CacheGameObject);
    }

    /// <summary>
    /// Subscriptions use +=, so calling this more than once doubles every handler, including the
    /// spend and the cash exchange.
    /// </summary>
    public void initialization()
    {
        /**
          * Connect the Unity Plugin on launch.
          */
        if (!Tapjoy.IsConnected)
        {
            Tapjoy.Connect();
        }

        /**
         * Get a callback when user currency balance response is received or if there was a failure in receiving the response.
         */
        Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
        Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;

        /**
         * Get a callback when the user's currency balance is spent and if there was a failure spending the currency.
         */
        Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
        Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;

        /**
         * Get a callback on placement events including content request success/failure, content show/dismiss and more.
         */
        TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
        TJPlacement.OnContentReady += HandlePlacementContentReady;
        TJPlacement.OnContentShow += HandlePlacementContentShow;
        TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
        TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
        TJPlacement.OnRewardRequest += HandleOnRewardRequest;

        m_Placement = TJPlacement.CreatePlacement("Free");
        // Content is requested up front so the first Show can display it at once.
        m_Placement.RequestContent();
    }

    public override void Show()
    {
        // If content is not ready, this call only reconnects, requests again and shows a toast, so
        // the user has to call Show again.
        if (m_Placement.IsContentReady())
        {
            m_Placement.ShowContent();
        }
        else
        {
            if (!Tapjoy.IsConnected)
            {
                Tapjoy.Connect();
            }

            m_Placement.RequestContent();

            Bratara.PoolManager.Instance.Pop<Bratara.UIToast>().Show(900013);
        }
    }

    /**
     * Placement callbacks are optional. Use these to know when content is available or has failed to download. Note that the content ready status is part of the stateful Placement instance lifecyle, so it is available to all placement instances.
     */
    /**
     * Callback method that handles when a placement content request succeeds.
     */
    public void HandlePlacementRequestSuccess(TJPlacement placement)
    {
    }

    /**
     * Callback method that handles when a placement content request fails.
     */
    public void HandlePlacementRequestFailure(TJPlacement placement, string error)
    {
    }

    /**
     * Callback method that handles when placement content is available to display (known as the 'contentReady' event).
     */
    public void HandlePlacementContentReady(TJPlacement placement)
    {

    }

    /**
     * Callback method that handles when a placement content is shown full screen, which is an opportunity to pause your game.
     */
    public void HandlePlacementContentShow(TJPlacement placement)
    {

    }

    /**
     * Callback method that handles when a placement content is dismissed, which is an opportunity to resume your game.
     */
    public void HandlePlacementContentDismiss(TJPlacement placement)
    {
        // After dismissal the next content is preloaded and the balance is queried, which starts
        // the spend and the exchange.
        m_Placement.RequestContent();
        Tapjoy.GetCurrencyBalance();
    }

    private void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId)
    {
    }

    private void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity)
    {
    }

    // Callback method that handles when user currency balance response is received.
    public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
    {
        if (balance <= 0)
            return;

        // 포인트 정리후 캐시지급
        m_nSpendBalance = balance;
        // The amount is stored before spending because HandleSpendCurrencyResponse exchanges this
        // stored value, not its own balance argument. A second balance response before the spend
        // answer replaces it.
        Tapjoy.SpendCurrency(balance);
    }

    // Callback method that handles when user currency balance response is received is failed.
    public void HandleGetCurrencyBalanceResponseFailure(string error)
    {
    }

    // Callback method that handles when user currency balance is spent.
    public void HandleSpendCurrencyResponse(string currencyName, int balance)
    {
        NetworkManager.Instance.ReqExchangeAdPointToCash("Tapjoy", m_nSpendBalance);
    }

    // Callback method that handles when user currency balance is spent is failed.
    public void HandleSpendCurrencyResponseFailure(string error)
    {
    }
}
