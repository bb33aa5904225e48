/*
 * Offsets a box collider against scroll view movement: Awake records the scroll view's local
 * position, and Update, whenever that position changes, sets the collider center to
 * m_vFixedPosition minus the new position.
 */
using UnityEngine;

namespace Bratara
{
    [RequireComponent( typeof( UIDragScrollView ) )]
    [RequireComponent( typeof( BoxCollider ) )]
    public sealed class FixedBoxCollider : H5Object
    {
        [SerializeField]
        private Transform m_ScrollView;
        [SerializeField]
        private BoxCollider m_BoxCollider;

        [SerializeField]
        private Vector3 m_vFixedPosition;
        private Vector3 m_vPrevPosition;

        #region Initialize
        public override void DisposeObject()
        {
        }
        #endregion Initialize

        void Awake()
        {
            m_vPrevPosition = m_ScrollView.localPosition;
        }

        void Update()
        {
            if (m_vPrevPosition == m_ScrollView.localPosition)
                return;

            // FIXED POSITION
            m_vPrevPosition = m_ScrollView.localPosition;
            // With m_vFixedPosition at zero and the scroll view moved to (0,-100,0), the center
            // becomes (0,100,0).
            m_BoxCollider.center = m_vFixedPosition - m_vPrevPosition;
        }
    }
}
