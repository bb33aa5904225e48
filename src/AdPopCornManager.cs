using IgaworksUnityAOS;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bridges the offerwall plugin to the game server. Closing the offerwall fetches pending rewards,
/// and each reward's points are held by reward key until the plugin confirms it. Only then are they
/// exchanged for cash.
/// </summary>
public sealed class AdPopCornManager : Bratara.SingletonGameObject<AdPopCornManager>
{
    bool m_bInit;

    Dictionary<string, int> m_DicOfRewardData = new Dictionary<string, int>();

    public override void DisposeObject()
    {
        Object.DestroyImmediate(CacheGameObject);
    }

    void OnApplicationFocus(bool hasFocus)
    {
        SetSession(hasFocus);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        SetSession(!pauseStatus);
    }

    public void SetSession(bool _start)
    {
        // Focus and pause events can arrive before initialization, and until then they never reach
        // the plugin.
        if (!m_bInit)
            return;

        if (_start)
            IgaworksUnityPluginAOS.Common.startSession();
        else
            IgaworksUnityPluginAOS.Common.endSession();
    }

    public void initialization()
    {
        string userId = Bratara.FirebaseManager.Instance.GetUUID();

        IgaworksUnityPluginAOS.InitPlugin();

        // AppsFlyer or Adbrix 사용 시 설정 가능한 Option
        IgaworksUnityPluginAOS.Common.setUserId(userId);

        // 앱실행 시점에 Adpopcorn Event Listener 설정
        // (하기 미호출시 오퍼월 동작이 원활하지 않을 수 있습니다.)
        IgaworksUnityPluginAOS.Adpopcorn.setAdpopcornOfferwallEventListener();
        IgaworksUnityPluginAOS.Adpopcorn.setClientRewardEventListener();

        // These are plain assignments, so calling initialization again replaces the handlers
        // instead of adding duplicates.
        IgaworksUnityPluginAOS.OnClosedOfferwallPage = OnClosedOfferwall;
        IgaworksUnityPluginAOS.OnGetRewardInfo = OnGetRewardInfo;
        IgaworksUnityPluginAOS.OnDidGiveRewardItemRequestResult = OnDidGiveRewardItemRequestResult;

        IgaworksUnityPluginAOS.Common.startSession();

        m_bInit = true;
    }

    public override void Show()
    {
        OnPermissionResult(true);
    }

    void OnPermissionResult(bool _complete)
    {
        if (!_complete)
            return;

        IgaworksUnityPluginAOS.Adpopcorn.openOfferwall();
    }

    // Event
    // 오퍼월이 닫힌 후 호출되며, 적립된 포인트는 콜백으로 받은 보류 포인트에 쌓입니다.
    // 적립 요청은 되었으나 아직 적립 완료 되지 않은 포인트는 이 단계에서 확인할 수 있습니다.
    void OnClosedOfferwall()
    {
        // 오퍼월이 닫히면 리워드 체크를 자동으로 수행
        IgaworksUnityPluginAOS.Adpopcorn.getClientPendingRewardItems();
    }

    public void OfferWallClosed()
    {
    }

    // Event
    // Client 적립 시 필요한 리워드 정보 요청하는 Result CallBack 메소드를 생성합니다.
    void OnGetRewardInfo(string campaignkey, string campaignname, string quantity, string cv, string rewardkey)

    {
        // 적립 포인트 정보를 수신하면 호출해주어야 하며, 파라메터로 사용처 식별별 반환 받은 cv로 넘겨 주셔야 합니다.
        // 동일한 cv값은 중복 적용되지 않으므로 해당 정보와 유저 정보를 서버로 보내어 적립 완료 처리를 수행해주셔야 합니다.

        int iPoint;
        // A non-numeric quantity drops the reward without confirming it. A repeated reward key
        // overwrites the stored points.
        if (!int.TryParse(quantity, out iPoint))
            return;

        // 클라이언트가 적립한 포인트를 DB에 넣어주는게 아니라 저장해두었다가 받으면 넣어준다.
        if (m_DicOfRewardData.ContainsKey(rewardkey))
            m_DicOfRewardData[rewardkey] = iPoint;
        else
            m_DicOfRewardData.Add(rewardkey, iPoint);

        // 포인트 확인처리
        IgaworksUnityPluginAOS.Adpopcorn.didGiveRewardItem(cv, rewardkey);
    }

    // Event
    // 적립 요청 이후 호출되는 Callback 메소드를 생성합니다.
    // 리워드 아이템 적용 처리 요청에 따른 결과는 Callback 메소드에 서 체크 가능하며, 적립 완료 처리 여부를 반환합니다.
    void OnDidGiveRewardItemRequestResult(bool isSuccess, string rewardkey)

    {
        // 리워드 응답 결과 isSuccess
        // 해당 시점에 isSuccess 값에 따라 아이템 적립 처리가 정상적으로 완료됨에 대한
        // 결과값을 받아 볼 수 있습니다. 

        if (!isSuccess)
            return;

        // 성공이면 OnGetRewardInfo() 에서 받은 포인트 지급
        int iPoint;
        // Points are paid only for a key stored by OnGetRewardInfo. The entry is removed after the
        // request, so a second success for the same key pays nothing.
        if(m_DicOfRewardData.TryGetValue(rewardkey, out iPoint))
        {
            NetworkManager.Instance.ReqExchangeAdPointToCash("AdPopCorn", iPoint);

            m_DicOfRewardData.Remove(rewardkey);
        }
    }
}
