/*
 * Serializable records pairing a prefab reference with a depth value, a text explanation and a
 * bool flag, kept as a list in an asset.
 */
#region
using System.Collections.Generic;
using UnityEngine;
#endregion

namespace Bratara
{
    [global::System.Serializable]
    public sealed class NGUIDepthData
    {
        public Object m_Prefab;
        public int m_nDepth;
        public string m_sExplain;
        public bool m_bFolding;
    }

    public sealed class NGUIDepthScriptableObject : ScriptableObject
    {
        #region Private Fields
        [SerializeField]
        private List<NGUIDepthData> m_List;
        #endregion
    }
}
