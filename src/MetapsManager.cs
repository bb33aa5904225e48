using Nas;
using Nas.MiniJSON;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Offerwall flow: on close the point balance is queried, the whole balance buys item "960", and
/// the purchase result is exchanged for cash.
/// </summary>
public sealed class MetapsManager : Bratara.SingletonGameObject<MetapsManager>
{
    public override void DisposeObject()
    {
        Object.DestroyImmediate(CacheGameObject);
    }

    public void initialization()
    {
        // The same UUID serves as the user ID here and as the unique key when the wall is opened
        // in OnPermissionResult.
        string userId = Bratara.FirebaseManager.Instance.GetUUID();

        // InitSDK가 두번 호출될 경우 이후 호출은 무시됩니다. 
        // key : 광고주별 별급받은 SDK연동 Key
        // debug : true(개발중), false(상용)
        // userId : 게임 고유의 userId (로그인 형태가 아닌 게임이면 IDFV나 IDFA사용)
        // gameObjectName : 이 구성을 추가한 객체 명.
        Plugin.Instance.init(false, userId, this.name);
    }

    public override void Show()
    {
        OnPermissionResult(true);
    }

    void OnPermissionResult(bool _complete)
    {
        if (!_complete)
            return;

        /**
         *  참여형 오퍼월을 서버 결과값에 따라 지급완료 하기 위해 유니크한 키 값을 넣어 전달합니다.
         *  uniqueKey는 관리페이지에 되돌아 오는 값으로 노출 되는 키 값입니다.
         **/
        Plugin.Instance.open(Bratara.FirebaseManager.Instance.GetUUID());
    }

    // 메타스 오퍼월에서 닫힐 때 메서드가 호출됩니다
    public void OnNASWallCloseBinding(string type)
    {
        Plugin.Instance.getUserPoint();
    }

    // 유저 보유포인트 조회 성공 시
    public void OnUserPointSuccessBinding(string json)
    {
        System.Collections.Generic.Dictionary<string, object> dict = Json.Deserialize(json) as Dictionary<string, object>;

        // MiniJSON yields integers as long, so the unbox must go through long. A reply without a
        // "point" key throws.
        var currency = (int)(long)(dict["point"]);

        if (currency <= 0)
            return;

        // 정보 갱신을 위해 상품 구입 요청
        // 상품아이디는 관리페이지를 통해 추가할 수 있으며,
        // 임의로 넘기는 구조로 구성될 수 있습니다.
        Plugin.Instance.purchaseItem("960", currency);
    }

    // 유저 보유포인트 조회 실패 시
    public void OnUserPointErrorBinding(string json)
    {
        Bratara.PoolManager.Instance.Pop<Bratara.UIToast>().Show(900013);
    }

    /////////////// API fixed method name

    // 상품 구입 성공 시
    public void OnPurchaseItemSuccessBinding(string json)
    {
        var dict = Json.Deserialize(json) as Dictionary<string, object>;
        var itemId = (string)(dict["itemId"]);
        var purchaseCount = (long)(dict["purchaseCount"]);
        var point = (long)(dict["point"]);
        var unit = (string)(dict["unit"]);

        // The amount credited is purchaseCount, not the point value.
        NetworkManager.Instance.ReqExchangeAdPointToCash("Metaps", (int)purchaseCount);
    }

    // 상품 구입 시 포인트 부족
    public void OnPurchaseItemNotEnoughPointBinding(string json)
    {
        Bratara.PoolManager.Instance.Pop<Bratara.UIToast>().Show(900013);
    }

    // 상품 구입 실패 시
    public void OnPurchaseItemErrorBinding(string json)
    {
        Bratara.PoolManager.Instance.Pop<Bratara.UIToast>().Show(900013);
    }
}
