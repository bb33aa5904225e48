/*
 * Downloads one resource from the packet's path as raw bytes by polling a WWW request once per
 * frame from a coroutine. Progress goes to the base class callback and the outcome goes to the
 * result callback given at construction. The completion action runs last, after the request is
 * disposed; DownloadManager passes an action there that dequeues this packet and lets the next one
 * start.
 */
#region
using System;
using System.Collections;
using UnityEngine;
#endregion

namespace Bratara
{
    /// <summary>
    /// 파일 하나를 다운로드함
    /// </summary>
    public sealed class DownloadFilePacket : DownloadBasedPacket
    {
        #region public delegate
        public delegate void OnResultCallback(string _error, byte[] _buf);
        #endregion

        #region Private Fields
        private OnResultCallback m_ResultCallback;   //결과 콜백
        #endregion

        #region Public Constructor
        public DownloadFilePacket(OnResultCallback _callback)
        {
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
            using (var _www = new WWW(GetPath()))
            {
                while (true)
                {
                    // On completion the final progress is reported first. Then both the error text
                    // and the bytes are handed over, so a finished request that failed also
                    // reaches the result callback through this branch.
                    if (_www.isDone)
                    {
                        InvokeProgress(_www.progress);
                        if (m_ResultCallback != null)
                        {
                            m_ResultCallback(_www.error, _www.bytes);
                        }
                        break;
                    }
                    if (!string.IsNullOrEmpty(_www.error))//문제 발생
                    {
                        if (m_ResultCallback != null)
                        {
                            m_ResultCallback(_www.error, null);
                        }
                        break;
                    }
                    InvokeProgress(_www.progress);
                    yield return null;
                }
            }
            _callback();
        }
        #endregion
    }
}
