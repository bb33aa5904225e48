#region
using UnityEngine;
#endregion

namespace Bratara
{
    /// <summary>
    /// H5Object with an NGUI panel; Depth, EscapeEvent and TopCheckable decide back-key routing and
    /// the top layer in GameManager.
    /// </summary>
    public abstract class H5Layer : H5Object
    {
        #region Private Fields
        private UIPanel m_Panel; //컴포넌트
        #endregion

        #region Public Properties
        public int Depth { get; set; } //고유 뎁스
        /// <summary>
        /// Defaults to false, so a layer ignores the back key until a subclass enables this.
        /// </summary>
        public bool EscapeEvent { get; set; } //이벤트 제어
        public bool TopCheckable { get; set; } //최고 뎁스on off
        #endregion

        #region Protected Constructor
        protected H5Layer() { }
        #endregion

        #region Public Methods
        public virtual void OnEscapeEvent()
        {
        }

        /// <summary>
        /// 패널 강제 갱신
        /// </summary>
        public virtual void RefreshPanel()
        {
            if (m_Panel == null)
            {
                return;
            }
            m_Panel.Refresh();
        }

        /// <summary>
        /// 초기화
        /// </summary>
        public override void Initialization()
        {
            // Overriding Initialization without calling base leaves TopCheckable false and Depth
            // 0.
            TopCheckable = true;        //탑 체크 on
            UpdateDepth();
        }

        /// <summary>
        /// 컴포넌트의 뎁스 값을 캐시함
        /// </summary>
        protected void UpdateDepth()
        {
            //캐시갱신
            m_Panel = CacheGameObject.GetComponent<UIPanel>();
            // Without a UIPanel, Depth keeps its previous value, which is 0 if it was never set.
            if (m_Panel != null)
            {
                Depth = m_Panel.depth;
            }
        }

        /// <summary>
        /// 현재 컴포넌트를 리턴함
        /// </summary>
        /// <returns>현재 컴포넌트</returns>
        public UIPanel GetPanel()
        {
            return m_Panel;
        }
        #endregion
    }
}
