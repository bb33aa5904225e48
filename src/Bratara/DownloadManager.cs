#region
using System.Collections.Generic;
using UnityEngine;
#endregion

namespace Bratara
{
    /// <summary>
    /// Runs queued packets strictly one at a time in FIFO order and reports true when a run starts
    /// and false when the queue drains.
    /// </summary>
    public sealed class DownloadManager : SingletonGameObject<DownloadManager>
    {
        #region public delegate
        public delegate void OnConnected(bool _connected);
        #endregion

        #region Private Fields
        private OnConnected m_Connected; //하나의 큐가 접속했을 때 호출되는 콜백
        private readonly Queue<DownloadBasedPacket> m_Queue = new Queue<DownloadBasedPacket>(); //큐
        private bool m_bDownloading; //다운로드 중?
        private float m_fExecuteTime; //실행된 시간
        #endregion

        #region Private Constructor
        DownloadManager()
        {
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// 해당 클래스 지우기
        /// </summary>
        public override void DisposeObject()
        {
            // Listeners get a final false before being dropped, even if nothing was downloading.
            ExecuteConnectedCallback(false);//인터넷에 연결되지 않았을 때 호출
            m_Connected = null; //대리자 삭제
            m_Queue.Clear();  //큐 삭제
            Destroy(CacheGameObject);
        }

        void Update()
        {
            if (m_bDownloading || m_Queue.Count == 0)
            {
                return;
            }
            m_bDownloading = true;                              //다운로드 중
            m_fExecuteTime = Time.realtimeSinceStartup;         //현재 시간 가져오기 요청하기 전 임시로 적용                        
            // Reports true at the start of every packet, not only the first one.
            ExecuteConnectedCallback(true);                     //연결됐을 때 발생
            // Peek rather than Dequeue: the packet stays at the front until ResultDownload removes
            // it, so AddPacket during a run queues behind it.
            var _packet = m_Queue.Peek();                       //패킷 인출
            StartCoroutine(_packet.Execute(ResultDownload));    //패킷 재생
        }

        /// <summary>
        /// 네트워크에 연결됐을 때 호출되는 콜백
        /// </summary>
        /// <param name="_callback">연결됐을 때 호출되는 대리자</param>
        public void SetOnConnected(OnConnected _callback)
        {
            m_Connected = _callback;
        }

        /// <summary>
        /// 패킷을 큐에 추가함
        /// </summary>
        /// <param name="_packet">패킷 클래스</param>
        public void AddPacket(DownloadBasedPacket _packet)
        {
            m_Queue.Enqueue(_packet);
        }

        void ResultDownload()
        {
            // Assumes the finishing packet is still at the front; clearing the queue mid-download
            // would make this throw.
            var _packet = m_Queue.Dequeue();
            _packet.DisposePacket();
            _packet = null;
            if (m_Queue.Count == 0)     //큐에 아무것도 없다
            {
                ExecuteConnectedCallback(false);
            }
            // The flag is reset last, so the next packet starts on the following Update rather
            // than here.
            m_bDownloading = false;
        }

        /// <summary>
        /// 연결됐을 경우와 연결됐을 때 실행됨
        /// </summary>
        /// <param name="_connected">연경됐는지 여부</param>
        void ExecuteConnectedCallback(bool _connected)
        {
            if (m_Connected == null)
            {
                return;
            }
            m_Connected(_connected);
        }
        #endregion
    }
}
