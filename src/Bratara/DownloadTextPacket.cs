/*
 * Sends a form request to the packet's path and returns the response as text, polling once per
 * frame from a coroutine. Fields are collected with AddParameter and must be added before Execute,
 * because the WWW request is built from the form as soon as the coroutine starts. Progress is
 * reported while the request is pending, the result on finish or error, then the completion action
 * runs after disposal.
 */
#region
using System;
using System.Collections;
using UnityEngine;
#endregion

namespace Bratara
{
    public sealed class DownloadTextPacket : DownloadBasedPacket
    {
        #region public delegate
        public delegate void OnResultCallback(string _error, string _text);
        #endregion

        #region Private Fields
        private OnResultCallback m_ResultCallback;   //결과 콜백
        /// <summary>
        /// One form per packet; passing a WWWForm to WWW makes the request a POST carrying these
        /// fields.
        /// </summary>
        private WWWForm m_Form = new WWWForm();      //데이터
        #endregion

        #region Public Constructor
        public DownloadTextPacket(OnResultCallback _callback)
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
            using (var _www = new WWW(GetPath(), m_Form))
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
                            // An error seen before completion reports an empty string rather than
                            // null as the text, and skips the final progress report.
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
        /// 폼 데이터 추가
        /// </summary>
        /// <param name="_key">키</param>
        /// <param name="_value">밸류</param>
        public void AddParameter(string _key, string _value)
        {
            m_Form.AddField(_key, _value);
        }
        #endregion
    }
}
