/*
 * Requests the packet's path with custom headers and returns the response as text, polling once
 * per frame from a coroutine. Headers must be added before Execute, because the request is built
 * from the dictionary when the coroutine starts. Progress is reported while the request is
 * pending, the result on finish or error, and the completion action runs after the request is
 * disposed.
 */
#region
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
#endregion

namespace Bratara
{
    public sealed class WWWGetPacket : DownloadBasedPacket
    {
        #region public delegate
        public delegate void OnResultCallback(string _error, string _text);
        #endregion

        #region Private Fields
        private readonly Dictionary<string, string> m_DicOfHeader = new Dictionary<string, string>();   //헤드 정보
        private OnResultCallback m_ResultCallback;   //결과 콜백
        #endregion

        #region Public Constructor
        public WWWGetPacket(OnResultCallback _callback)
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
            // No body is passed, only the collected headers.
            using (var _www = new WWW(GetPath(), null, m_DicOfHeader))
            {
                while (true)
                {
                    if (_www.isDone)
                    {
                        InvokeProgress(_www.progress);
                        if (m_ResultCallback != null)
                        {
                            m_ResultCallback(_www.error, _www.text);
                        }
                        break;
                    }
                    if (!string.IsNullOrEmpty(_www.error))//문제 발생
                    {
                        if (m_ResultCallback != null)
                        {
                            // An error seen before completion reports an empty string as the text
                            // and skips the final progress report.
                            m_ResultCallback(_www.error, string.Empty);
                        }
                        break;
                    }
                    InvokeProgress(_www.progress);
                    yield return null;
                }
            }
            _callback();
        }

        /// <summary>
        /// 헤더 정보 추가
        /// </summary>
        /// <param name="_key">헤더 키</param>
        /// <param name="_value">헤더 밸류</param>
        public void AddHeader(string _key, string _value)
        {
            // Dictionary.Add throws an ArgumentException when the same key is added twice, so each
            // header key can be set only once per packet.
            m_DicOfHeader.Add(_key, _value);
        }
        #endregion
    }
}
