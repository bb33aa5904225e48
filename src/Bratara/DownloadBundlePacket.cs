#region
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
#endregion

namespace Bratara
{
    /// <summary>
    /// 번들을 다운로드함
    /// </summary>
    public sealed class DownloadBundlePacket : DownloadBasedPacket
    {
        #region public delegate
        public delegate void OnResultCallback(string _error, string _bundleName, AssetBundle _bundle);
        #endregion

        #region Private Fields
        private OnResultCallback m_ResultCallback;   //결과 콜백
        private string m_sBundleName;                //번들 이름
        private uint m_uCRC;                         //crc        
        private Hash128 m_Hash;                      //Hash
        private bool m_bAutoRelease = true; //자동으로 해제해줄지?
        #endregion

        #region Public Constructor
        public DownloadBundlePacket(string _bundleName, OnResultCallback _callback)
        {
            m_sBundleName = _bundleName;
            m_ResultCallback = _callback;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// 해당 클래스 지우기
        /// </summary>
        public override void DisposePacket()
        {
            base.DisposePacket();
            m_ResultCallback = null;
        }

        /// <summary>
        /// 코루틴
        /// </summary>
        /// <param name="_callback">종료 후 호출되는 함수</param>
        /// <returns>IEnumerator</returns>
        public override IEnumerator Execute(Action _callback)
        {
            while (!Caching.ready) yield return null;     //캐시가 들어왔을 때 다운로드

            // Caching keys on the name and hash; with the default hash and a CRC of 0, the cache
            // and CRC checks depend on Unity's handling of those defaults.
            var _cacheBundle = new CachedAssetBundle(m_sBundleName, m_Hash);
            using (var _request = UnityWebRequestAssetBundle.GetAssetBundle(GetPath(), _cacheBundle, m_uCRC))
            {
                var _async = _request.SendWebRequest();
                while (true)
                {
                    if (_async.isDone && string.IsNullOrEmpty(_async.webRequest.error))
                    {
                        // The result is delivered before progress and before auto-release, so the
                        // callback has to use or copy the assets before Unload(true) destroys
                        // them.
                        var _bundle = DownloadHandlerAssetBundle.GetContent(_request);
                        m_ResultCallback(string.Empty, m_sBundleName, _bundle);
                        InvokeProgress(_async.progress);
                        if (m_bAutoRelease)
                        {
                            _bundle.Unload(true);//풀어줌
                        }
                        break;
                    }
                    // A request that ends with an error, or has one while unfinished, reports it
                    // with a null bundle.
                    if (!string.IsNullOrEmpty(_async.webRequest.error))//문제 발생
                    {
                        m_ResultCallback(_async.webRequest.error, string.Empty, null);
                        break;
                    }
                    InvokeProgress(_async.progress);
                    yield return null;
                }
            }
            // Runs after the using block so the request is disposed before the manager moves on.
            _callback();
        }

        /// <summary>
        /// CRC 값 설정
        /// </summary>
        /// <param name="_crc">CRC 값</param>
        public void SetCRC(uint _crc)
        {
            m_uCRC = _crc;
        }

        /// <summary>
        /// Hash 값 설정
        /// </summary>
        /// <param name="_hash">Hash</param>
        public void SetHash(Hash128 _hash)
        {
            m_Hash = _hash;
        }

        /// <summary>
        /// 번들 자동 해제
        /// </summary>
        /// <param name="_enable">자동으로 풀어줄지?</param>
        public void SetBundleAutoRelease(bool _enable)
        {
            m_bAutoRelease = _enable;
        }

        /// <summary>
        /// 번들 이름 가져오기
        /// </summary>
        /// <returns>번들 이름</returns>
        public string GetBundleName()
        {
            return m_sBundleName;
        }
        #endregion
    }
}
