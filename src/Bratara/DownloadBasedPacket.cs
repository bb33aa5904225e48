#region
using System;
using System.Collections;
using UnityEngine.Networking;
#endregion

namespace Bratara
{
    /// <summary>
    /// One queued download. Execute must call its callback exactly once, because DownloadManager
    /// dequeues only on that call.
    /// </summary>
    public abstract class DownloadBasedPacket
    {
        #region public delegate
        public delegate void OnProgresCallback(float _per);
        #endregion

        #region Private Fields
        private OnProgresCallback m_ProgressCallback;
        private string m_sPath = string.Empty;   //경로
        #endregion

        #region Protected Constructor
        protected DownloadBasedPacket() { }
        #endregion

        #region Public Methods
        /// <summary>
        /// 해당 클래스 지우기
        /// </summary>
        public virtual void DisposePacket()
        {
            m_ProgressCallback = null;
        }

        public void SetProgressCallback(OnProgresCallback _callback)
        {
            m_ProgressCallback = _callback;
        }

        /// <summary>
        /// 다운로드될 경로 설정
        /// </summary>
        /// <param name="_path">경로</param>
        public void SetPath(string _path)
        {
            m_sPath = _path;
        }

        /// <summary>
        /// 진행률을 실행
        /// </summary>
        /// <param name="_progress">진행률 0 ~ 1</param>
        protected void InvokeProgress(float _progress)
        {
            // Progress ranges from 0 to 1 and is reported every frame plus once at completion.
            if (m_ProgressCallback == null)
            {
                return;
            }
            m_ProgressCallback(_progress);
        }

        /// <summary>
        /// 경로 가져오기
        /// </summary>
        /// <returns>경로</returns>
        public string GetPath()
        {
            return m_sPath;
        }

        /// <summary>
        /// 코루틴
        /// </summary>
        /// <param name="_callback">종료 후 호출되는 함수</param>
        /// <returns>IEnumerator</returns>
        public abstract IEnumerator Execute(Action _callback);
        #endregion
    }
}
