#region
using System.Collections.Generic;
using UnityEngine;
#endregion

namespace Bratara
{
    /// <summary>
    /// Hands out one WaitForSeconds per duration, so coroutines don't allocate a new one each wait.
    /// </summary>
    public sealed class YieldManager : SingletonObject<YieldManager>
    {
        #region Private Fields
        private Dictionary<float, WaitForSeconds> m_DicYield = new Dictionary<float, WaitForSeconds>();
        #endregion

        #region Public Methods
        public WaitForSeconds GetYield(float _seconds)
        {
            WaitForSeconds _yield;
            if (!m_DicYield.TryGetValue(_seconds, out _yield))
            {
                _yield = new WaitForSeconds(_seconds);
                m_DicYield.Add(_seconds, _yield);
            }
            return _yield;
        }
        #endregion
    }
}
