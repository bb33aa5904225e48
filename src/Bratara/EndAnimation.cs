/*
 * Exposes two parameterless hooks, one firing the serialized UnityEvent and one deactivating the
 * GameObject; once DisposeObject drops the event, the first hook does nothing because of the null
 * check.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Bratara
{
    public sealed class EndAnimation : H5Object
    {
        [SerializeField]
        private UnityEvent m_Callback;

        #region Initialize
        public override void DisposeObject()
        {
            m_Callback = null;
        }
        #endregion Initialize

        public void __END_ANIMATION__()
        {
            m_Callback?.Invoke();
        }

        public void __END_ANIMATION_INACTIVE_()
        {
            CacheGameObject.SetActive( false );
        }
    }
}
