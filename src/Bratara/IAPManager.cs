#region
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;
#endregion

namespace Bratara
{
    /// <summary>
    /// Consumable-only store wrapper. It tracks at most one purchase at a time and stores each
    /// validated receipt in PlayerPrefs under the caller's payload until DeletePurchaseProduct is
    /// called.
    /// </summary>
    public sealed class IAPManager : SingletonGameObject<IAPManager>, IStoreListener
    {
        #region public delegate
        public delegate void OnRestorePurchaseCallback(string _productID);

        public delegate void OnPurchaseCallback(bool _error, string _productID = "", string _transactionID = "",
            long _dt = 0, string _payload = "");
        #endregion

        #region Private Fields
        private readonly List<string> m_ListOfProductId = new List<string>(); //리스트

        private IStoreController m_Controller; //상점 컨트롤러
        private bool m_bPurchaseInProgress; //구매 여부
        private OnPurchaseCallback m_OnPurchaseCallback; //구매 이후 호출될 콜백
        private OnRestorePurchaseCallback m_OnRestorePurchaseCallback; //구매 복원 완료 이후 호출될 콜백
        private IAppleExtensions m_AppleExtensions; //이벤트 에플 익스텐션
        private string m_sPayload; //추적 페이로드
        #endregion

        #region Private Constructor
        IAPManager() { }
        #endregion

        #region Public Methods
        /// <summary>
        /// 오브젝트 지우기
        /// </summary>
        public override void DisposeObject()
        {
            m_OnPurchaseCallback = null;        //삭제
            m_ListOfProductId.Clear();          //삭제
            Destroy(CacheGameObject);           //게임오브젝트 삭제
        }

        /// <summary>
        /// 초기화
        /// </summary>
        public override void Initialization()
        {
            // With no product ids yet, store initialization is skipped. InitProducts fills the
            // list and then calls this method.
            if (m_ListOfProductId.Count == 0) return;               //데이터가 없을 경우 무시
            var _module = StandardPurchasingModule.Instance();      //모듈
            var _builder = ConfigurationBuilder.Instance(_module);            //구매 설정 빌더
            for (int i = m_ListOfProductId.Count, j = 0; j < i; j++)
            {
                var _iter = m_ListOfProductId[j];
                // Each id is registered under the same string for both the Google Play and Apple
                // stores.
                _builder.AddProduct(_iter, ProductType.Consumable, new IDs
                {
                    {_iter, GooglePlay.Name},
                    {_iter, AppleAppStore.Name}
                });
            }
            UnityPurchasing.Initialize(this, _builder);             //상품 초기화
        }

        /// <summary>
        /// 상품 초기화
        /// Serialize last array need trim
        /// </summary>
        /// <param name="_productJson">제이슨</param>
        public void InitProducts(string _productJson)
        {
            // Parse failure or a non-array input yields no products. Ids that are empty or "0" are
            // skipped, and calling this again appends duplicates.
            var _rootArray = SimpleJSON.JSON.Parse(_productJson).AsArray;
            for (int i = _rootArray.Count, j = 0; j < i; j++)
            {
                var _productString = _rootArray[j].ToString();
                var _data = JsonUtility.FromJson<BASED_PRODUCT_DATA>(_productString);
                string _productID = string.Empty;

                // Only ANDROID_ID is read, so the same id is used on every store.
                _productID = _data.ANDROID_ID.ToString();

                if (string.IsNullOrEmpty(_productID) || string.Equals(_productID, "0")) continue;
                m_ListOfProductId.Add(_productID);
            }
            Initialization();
        }

        /// <summary>
        /// 초기화가 성공했을 경우
        /// </summary>
        /// <param name="_controller">컨트롤러</param>
        /// <param name="_extensions"></param>
        public void OnInitialized(IStoreController _controller, IExtensionProvider _extensions)
        {
            m_Controller = _controller;
            if (_extensions != null)
            {
                // The Apple extension is needed for RestoreTransaction; without it a restore only
                // stores the callback.
                m_AppleExtensions = _extensions.GetExtension<IAppleExtensions>();
            }
        }

        /// <summary>
        /// 초기화 실패시
        /// </summary>
        /// <param name="_error">에러</param>
        public void OnInitializeFailed(InitializationFailureReason _error)
        {
            switch (_error)
            {
                case InitializationFailureReason.NoProductsAvailable:
                    break;
                case InitializationFailureReason.PurchasingUnavailable:     //에러 블록
                    break;
                case InitializationFailureReason.AppNotKnown:               //앱 정보를 알 수 없음? 인증에서 IAP 설정을 모두 해야됨..
                    break;
            }
        }

        /// <summary>
        /// 구매 복원
        /// </summary>
        /// <param name="_callbackProductID"></param>
        public void RestoreTransaction(OnRestorePurchaseCallback _callbackProductID)
        {
            m_OnRestorePurchaseCallback = _callbackProductID;
            if (m_AppleExtensions == null)
            {
                return;
            }
            m_AppleExtensions.RestoreTransactions(_success => { });
        }

        /// <summary>
        /// 구매 확정
        /// </summary>
        /// <param name="_e">PurchaseEventArgs</param>
        /// <returns>PurchaseProcessingResult</returns>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs _e)
        {
            // Every purchase is reported Complete even when validation fails, so the store never
            // redelivers it; the PlayerPrefs record is the only durable trace.
            m_bPurchaseInProgress = false;  //구매중 취소
            if (m_OnPurchaseCallback != null)
            {
                try
                {
                    //영수증 체크로 앱스토어의 유효성 체크 
                    var _cv = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(),
                        Application.identifier);
                    var _results = _cv.Validate(_e.purchasedProduct.receipt);    //리시트 확인
                    // One receipt can hold several results; the callback is invoked for each one
                    // and then cleared.
                    foreach (var _iter in _results)
                    {
                        var _dt = ExtensionManager.ParseToEpoch(_iter.purchaseDate);
                        // The record is saved before the callback so it exists even if the
                        // callback throws. Each result overwrites the same payload key, so only
                        // the last one is kept.
                        SavePurchaseProduct(m_sPayload, _iter.productID, _iter.transactionID, _dt);
                        m_OnPurchaseCallback(false, _iter.productID, _iter.transactionID, _dt, m_sPayload);
                    }
                }
                catch (IAPSecurityException)    //인증이 잘못됐을 경우
                {
                    // Only IAPSecurityException is caught; other exceptions escape before the
                    // callback is cleared.
                    m_OnPurchaseCallback(true);
                }
                m_OnPurchaseCallback = null;
            }
            return PurchaseProcessingResult.Complete;   //처리 완료
        }

        /// <summary>
        /// 구매에 실패했을 경우
        /// </summary>
        /// <param name="_product">상품에 대한 정보</param>
        /// <param name="_reason">실패한 경우</param>
        public void OnPurchaseFailed(Product _product, PurchaseFailureReason _reason)
        {
            m_bPurchaseInProgress = false;                          //구매중 취소
            if (m_OnPurchaseCallback != null)
            {
                m_OnPurchaseCallback(true);
                m_OnPurchaseCallback = null;
            }
        }

        /// <summary>
        /// 구매 요청
        /// </summary>
        /// <param name="_callback">콜백</param>
        /// <param name="_productID">상품코드</param>
        /// <param name="_payload">추적코드</param>
        public void ReqPurchase(OnPurchaseCallback _callback, string _productID, string _payload)
        {
            // A second request during a purchase fails immediately, and the pending purchase keeps
            // its own callback.
            if (m_bPurchaseInProgress)
            {
                _callback(true);
                return;
            }
            if (m_Controller == null)
            {
                // Initialization is only retried here; the current request still fails and must be
                // made again.
                Initialization();
                _callback(true);
                return;
            }
            var _item = m_Controller.products.WithID(_productID);
            if (_item == null)
            {
                _callback(true);
                return;
            }
            // The payload is both the purchase tracking code and the PlayerPrefs key of the saved
            // record.
            m_sPayload = _payload;              //추적 페이로드 저장
            m_OnPurchaseCallback = _callback;   //콜백
            m_bPurchaseInProgress = true;       //플래그
            m_Controller.InitiatePurchase(_item, _payload);   //구매 시도
        }

        void OnDeferred(Product _item)
        {
            Debug.Log("Purchase deferred: " + _item.definition.id);
        }

        void SavePurchaseProduct(string _payload, string _productID, string _transactionID, long _time)
        {
            var _data = new PURCHASE_DATA {DT = _time, PRODUCT_ID = _productID, TRANSACTION_ID = _transactionID};
            PlayerPrefs.SetString(_payload, JsonUtility.ToJson(_data));
        }

        /// <summary>
        /// 소비 상품 기록 삭제
        /// </summary>
        /// <param name="_payload">추적 코드</param>
        public void DeletePurchaseProduct(string _payload)
        {
            PlayerPrefs.DeleteKey(_payload);
        }

        /// <summary>
        /// 넘어온 payload에 해당되는 소비하지 않은 상품을 가져옴
        /// </summary>
        /// <param name="_payload">추적 코드</param>
        /// <param name="_data">상품 정보</param>
        /// <returns>여부</returns>
        public bool GetUntreatedProduct(string _payload, out PURCHASE_DATA _data)
        {
            // A missing key returns null data and false; a present key returns true even if the
            // stored JSON does not parse.
            if (!PlayerPrefs.HasKey(_payload))
            {
                _data = null;
                return false;
            }
            string _json = PlayerPrefs.GetString(_payload);
            _data = JsonUtility.FromJson<PURCHASE_DATA>(_json);
            return true;
        }
        #endregion
    }
}
