/*
 * Deactivates its GameObject after kTIME seconds, three by default; OnEnable and OnDisable reset
 * the counter, so each activation starts a fresh countdown.
 */
using UnityEngine;

namespace Bratara
{
    public sealed class AutoDisable : H5Object
    {
        [SerializeField]
        private float kTIME = 3.0f;
        private float m_fTime;

        #region Initialize
        public override void DisposeObject()
        {
            m_fTime = 0.0f;

            CacheGameObject.SetActive( false );
        }

        void OnEnable()
        {
            m_fTime = 0.0f;
        }

        void OnDisable()
        {
            m_fTime = 0.0f;
        }
        #endregion Initialize

        void Update()
        {
            // Time.deltaTime follows Time.timeScale, so the countdown pauses while the scale is
            // zero.
            m_fTime += Time.deltaTime;

            if (m_fTime < kTIME)
                return;

            DisposeObject();
        }
    }
}
