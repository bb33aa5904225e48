/*
 * Asset holding a serialized list of product records.
 */
#region
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
#endregion

namespace Bratara
{
    public sealed class IAPScriptableObject : ScriptableObject
    {
        #region Private Fields
        [SerializeField]
        private Object m_ProductAsset;
        [SerializeField]
        private string m_sMemo;
        [SerializeField]
        private List<BASED_PRODUCT_DATA> m_ListOfProducts = new List<BASED_PRODUCT_DATA>();
        #endregion

        #region Public Methods
        /// <summary>
        /// 제품 리스트를 리턴함
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<BASED_PRODUCT_DATA> GetProducts()
        {
            // AsReadOnly wraps the list instead of copying it, so callers cannot modify it but do
            // see later changes to it.
            return m_ListOfProducts.AsReadOnly();
        }
        #endregion
    }
}
