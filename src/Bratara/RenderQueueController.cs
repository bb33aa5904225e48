/*
 * Keeps a Renderer's shared material drawn just in front of or behind an NGUI widget by copying
 * the widget's draw-call render queue plus or minus one; ExecuteInEditMode makes this run in the
 * editor too.
 */
using UnityEngine;

namespace Bratara
{
    [ExecuteInEditMode]
    public sealed class RenderQueueController : H5Object
    {
        public enum kTYPE
        {
            None,
            Front,
            Back,
        }

        [SerializeField]
        private UIWidget m_Widget;
        [SerializeField]
        private Renderer m_Renderer;

        [SerializeField]
        private kTYPE m_Type = kTYPE.Front;

        /// <summary>
        /// Starts at -1 so the first frame that has a draw call writes a queue.
        /// </summary>
        private int m_nCurrentRenderQueue = -1;

        #region Initialize
        public override void DisposeObject()
        {
        }
        #endregion Initialize

        void Awake()
        {

        }

        void Update()
        {
            if (null == m_Widget || null == m_Renderer || null == m_Widget.drawCall)
                return;

            int _renderQueue = m_Widget.drawCall.renderQueue;
            if (m_nCurrentRenderQueue == _renderQueue)
                return;

            // Only Front adds one; Back and None both subtract one, so a widget queue of 3000
            // gives 3001 or 2999.
            m_nCurrentRenderQueue = _renderQueue + ((m_Type == kTYPE.Front) ? 1 : -1);
            m_Renderer.sharedMaterial.renderQueue = m_nCurrentRenderQueue;
        }

        public void UpdateController( UIWidget _widget, kTYPE _type = kTYPE.None )
        {
            m_Widget = _widget;
            m_Type = _type;

            if (null == m_Widget && null != m_Renderer)
            {
                // Without a widget the material goes back to 3000, the standard transparent queue;
                // since this is sharedMaterial, every renderer using that material changes.
                m_Renderer.sharedMaterial.renderQueue = 3000;
            }
        }
    }
}
