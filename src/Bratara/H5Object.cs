/*
 * Base component for objects that GameManager instantiates from prefabs and keys by type.
 * GameManager calls Initialization after adding one, sends Enum messages through Notify, and calls
 * DisposeObject before destroying the object's GameObject. The class also keeps lazily cached
 * GameObject and Transform references, and builds helpers for parenting, tagging and layer
 * assignment on them.
 */
#region
using System;
using UnityEngine;
#endregion

namespace Bratara
{
    public abstract class H5Object : MonoBehaviour
    {
        #region Private Fields
        //캐시 데이터
        private GameObject m_CacheGameObject;
        private Transform m_CacheTransform;
        #endregion

        #region Protected Constructor
        protected H5Object() { }
        #endregion

        #region Public Methods
        /// <summary>
        /// 초기화
        /// </summary>
        public virtual void Initialization()
        {
        }

        /// <summary>
        /// 오브젝트 제거
        /// </summary>
        public abstract void DisposeObject();

        /// <summary>
        /// 토글 on
        /// </summary>
        public virtual void Show()
        {
            CacheGameObject.SetActive(true);
        }

        /// <summary>
        /// 토글 off
        /// </summary>
        public virtual void Hide()
        {
            CacheGameObject.SetActive(false);
        }

        /// <summary>
        /// 데이터를 전송할 때
        /// </summary>
        /// <param name="_value">Enum 값으로 받음</param>
        public virtual void Notify(Enum _value)
        {

        }

        public Transform CacheTransform
        {
            get
            {
                // Fetched on first use and reused afterwards; the comparison uses Unity's
                // overloaded null check.
                if (m_CacheTransform == null)
                {
                    m_CacheTransform = transform;
                }
                return m_CacheTransform;
            }
        }

        public GameObject CacheGameObject
        {
            get
            {
                if (m_CacheGameObject == null)
                {
                    m_CacheGameObject = gameObject;
                }
                return m_CacheGameObject;
            }
        }

        /// <summary>
        /// 부모 설정
        /// </summary>
        /// <param name="_parent">부모</param>
        /// <param name="_init">초기화</param>
        public void SetParent(Transform _parent, bool _init = true)
        {
            CacheTransform.SetParent(_parent);
            if (!_init)
            {
                return;
            }
            // With _init, the object is placed at the parent's origin with no rotation and unit
            // scale, so it lands where its new parent is whatever its previous transform was.
            CacheTransform.localPosition = Vector3.zero;
            CacheTransform.localRotation = Quaternion.Euler(Vector3.zero);
            CacheTransform.localScale = Vector3.one;
        }

        /// <summary>
        /// 다른 오브젝트를 부모에 적용시킴
        /// </summary>
        /// <param name="_tag">태그</param>
        /// <param name="_init">초기화</param>
        public void SetParent(string _tag, bool _init = true)
        {
            // An empty tag, or a tag matching no object, leaves the parent unchanged.
            if (string.IsNullOrEmpty(_tag))
            {
                return;
            }
            GameObject _obj = GameObject.FindWithTag(_tag);
            if (_obj == null)
            {
                return;
            }
            SetParent(_obj.transform, _init);
        }

        /// <summary>
        /// 태그 설정
        /// </summary>
        /// <param name="_tagName">태그</param>
        protected void SetTag(string _tagName)
        {
            CacheGameObject.tag = _tagName;
        }

        /// <summary>
        /// 레이어 설정 (이진수 카메라 구분자 사용할 때)
        /// </summary>
        /// <param name="_layerName">레이어</param>
        /// <param name="_includeChild">자식까지 영향?</param>
        public void SetLayer(string _layerName, bool _includeChild = true)
        {
            var _layerIndex = LayerMask.NameToLayer(_layerName);
            // The early return checks only this object's layer, so when the root already has the
            // layer its children are left as they are.
            if (CacheGameObject.layer == _layerIndex)
            {
                return;
            }
            if (_includeChild)
            {
                // Passing true includes inactive children, and the result also contains this
                // object's own Transform, so the loop updates the root too.
                var _childItem = CacheGameObject.GetComponentsInChildren<Transform>(true);
                for (int i = _childItem.Length, j = 0; j < i; j++)
                {
                    var _item = _childItem[j];
                    _item.gameObject.layer = _layerIndex;
                }
            }
            else
            {
                CacheGameObject.layer = _layerIndex;
            }
        }

        /// <summary>
        /// 레이어 설정 (이진수 카메라 구분자 사용할 때)
        /// </summary>
        /// <param name="_layerIndex">레이어</param>
        /// <param name="_includeChild">자식까지 영향?</param>
        public void SetLayer(int _layerIndex, bool _includeChild = true)
        {
            if (CacheGameObject.layer == _layerIndex)
            {
                return;
            }
            // The index is turned into its name and passed to the string overload, which turns it
            // back into an index; for example, index 5 becomes its layer name and then 5 again.
            SetLayer(LayerMask.LayerToName(_layerIndex), _includeChild);
        }
        #endregion
    }
}
