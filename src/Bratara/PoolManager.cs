#region
using System;
using System.Collections.Generic;
using UnityEngine;
#endregion

namespace Bratara
{
    /// <summary>
    /// Pools of pre-made prefab instances, one pool per type. Pooled objects wait inactive under the
    /// pool root (the UI root); Pop hands one out active, and Push takes it back.
    /// </summary>
    public sealed class PoolManager : SingletonGameObject<PoolManager>
    {
        #region Private Fields
        private Dictionary<Type, Stack<H5Object>> m_DicPool = new Dictionary<Type, Stack<H5Object>>(); //대기 중인 오브젝트
        private Dictionary<Type, string> m_DicPrefabPath = new Dictionary<Type, string>(); //프리팹 경로
        private Transform m_TransRoot; //풀 루트
        #endregion

        #region Public Methods
        public override void DisposeObject()
        {
            Clear();
        }

        /// <summary>
        /// 풀 루트 설정
        /// </summary>
        /// <param name="_rootTag">루트 태그</param>
        public void Initialization(string _rootTag)
        {
            GameObject _obj = GameObject.FindWithTag(_rootTag);
            m_TransRoot = _obj == null ? null : _obj.transform;
        }

        /// <summary>
        /// 풀 생성
        /// </summary>
        /// <typeparam name="T">오브젝트 타입</typeparam>
        /// <param name="_prefabPath">프리팹 경로</param>
        /// <param name="_count">미리 만들 개수</param>
        public void Create<T>(string _prefabPath, int _count) where T : H5Object
        {
            m_DicPrefabPath[typeof(T)] = _prefabPath;
            for (int i = 0; i < _count; i++)
            {
                var _content = Make<T>();
                if (_content == null)
                {
                    return;
                }
                Push<T>(_content.CacheGameObject);
            }
        }

        /// <summary>
        /// 꺼내기 (풀 루트 아래)
        /// </summary>
        public T Pop<T>() where T : H5Object
        {
            return Pop<T>(m_TransRoot);
        }

        /// <summary>
        /// 꺼내기
        /// </summary>
        /// <param name="_parent">부모</param>
        public T Pop<T>(Transform _parent) where T : H5Object
        {
            Stack<H5Object> _pool;
            H5Object _content = null;
            // Entries destroyed meanwhile (a restart) compare equal to null and are skipped.
            if (m_DicPool.TryGetValue(typeof(T), out _pool))
            {
                while (_pool.Count > 0 && _content == null)
                {
                    _content = _pool.Pop();
                }
            }
            // An empty pool grows by one.
            if (_content == null)
            {
                _content = Make<T>();
                if (_content == null)
                {
                    return null;
                }
            }
            _content.SetParent(_parent);
            _content.CacheGameObject.SetActive(true);
            return _content as T;
        }

        /// <summary>
        /// 반환
        /// </summary>
        /// <param name="_objects">반환할 오브젝트</param>
        public void Push<T>(params GameObject[] _objects) where T : H5Object
        {
            Stack<H5Object> _pool;
            if (!m_DicPool.TryGetValue(typeof(T), out _pool))
            {
                _pool = new Stack<H5Object>();
                m_DicPool.Add(typeof(T), _pool);
            }
            for (int i = 0; i < _objects.Length; i++)
            {
                if (_objects[i] == null)
                {
                    continue;
                }
                var _content = _objects[i].GetComponent<T>();
                if (_content == null || _pool.Contains(_content))
                {
                    continue;
                }
                _objects[i].SetActive(false);
                _content.SetParent(m_TransRoot);
                _pool.Push(_content);
            }
        }

        /// <summary>
        /// 모든 풀 비우기
        /// </summary>
        public void Clear()
        {
            foreach (var _pool in m_DicPool.Values)
            {
                foreach (var _content in _pool)
                {
                    if (_content != null)
                    {
                        Destroy(_content.CacheGameObject);
                    }
                }
            }
            m_DicPool.Clear();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// 프리팹으로 새 오브젝트 생성 (초기화 포함)
        /// </summary>
        private T Make<T>() where T : H5Object
        {
            string _path;
            if (!m_DicPrefabPath.TryGetValue(typeof(T), out _path))
            {
                return null;
            }
            var _gameObject = Instantiate(Resources.Load(_path), m_TransRoot) as GameObject;
            if (_gameObject == null)
            {
                return null;
            }
            var _content = _gameObject.GetComponent<T>();
            _content.Initialization();
            return _content;
        }
        #endregion
    }
}
