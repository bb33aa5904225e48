/*
 * Downloads one asset bundle with UnityWebRequest as a packet step. Execute waits for Unity's
 * cache, requests GetPath() with the hash and CRC set beforehand, reports progress each frame, and
 * then hands either the bundle or the error to the result callback. SetCRC, SetHash and
 * SetBundleAutoRelease affect only an Execute that runs after them. By default the bundle is
 * unloaded with all its assets right after the result callback returns, so the callback must use
 * what it needs at once. _callback runs last, after both the error path and the success path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Bratara
{
    public sealed class AssetBundleLoadPacket : DownloadBasedPacket
    {
        private OnResultCallback m_ResultCallback;
        private string			 m_sBundleName;
        private uint			 m_uCRC;
        private Hash128			 m_Hash;
        /// <summary>
        /// Set to false to keep the bundle loaded after the result callback, which leaves unloading
        /// to the receiver.
        /// </summary>
        private bool			 m_bAutoRelease = true;

        public AssetBundleLoadPacket(string _bundleName, OnResultCallback _callback)
        {
            m_sBundleName   = _bundleName;
            m_ResultCallback = _callback;
        }

        public override void DisposePacket()
        {
            base.DisposePacket();
            m_ResultCallback = null;
        }

        public override IEnumerator Execute(Action _callback)
        {
            // The request uses Unity's cache through the hash, so it waits until Caching.ready is
            // true.
            while (Caching.ready == false)
            {
                yield return null;
            }

            using (UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(GetPath(), m_Hash, m_uCRC))
            {
                var asyncOperation = request.SendWebRequest();

                while (asyncOperation.isDone == false || string.IsNullOrEmpty(asyncOperation.webRequest.error) == false)
                {
                    // On error, during the request or at its end, the result callback gets the
                    // error text and a null bundle, and polling stops; no bundle result follows.
                    // _callback still runs.
                    if (string.IsNullOrEmpty(asyncOperation.webRequest.error) == false)
                    {
                        m_ResultCallback(asyncOperation.webRequest.error, string.Empty, null);
                        break;
                    }

                    InvokeProgress(asyncOperation.progress);

                    yield return null;
                }

                // Only a finished request with no error has its bundle read and passed on, so
                // after an error nothing further is reported here.
                if (asyncOperation.isDone == true && string.IsNullOrEmpty(request.error) == true)
                {
                    AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(request);

                    m_ResultCallback(string.Empty, m_sBundleName, bundle);

                    InvokeProgress(asyncOperation.progress);

                    if (m_bAutoRelease == true)
                        bundle.Unload(true);
                }
            }

            _callback();
        }

        public void SetCRC(uint _crc)
        {
            m_uCRC = _crc;
        }

        public void SetHash(Hash128 _hash)
        {
            m_Hash = _hash;
        }

		public void SetBundleAutoRelease(bool _enable)
		{
			m_bAutoRelease = _enable;
		}

        public delegate void OnResultCallback(string _error, string _bundleName, AssetBundle _bundle);
    }
}
