#region
using System.Collections.Generic;
using UnityEngine;
#endregion

namespace Bratara
{
    /// <summary>
    /// Loads the assets of the bundles. In bundle mode they come from the bundles that
    /// H5BundleManager holds (asset bundle names are lower case); otherwise (editor mode) the same
    /// assets are read from the bundle target directory. Atlases sit in the atlas directory.
    /// </summary>
    public sealed class ResourceManager : SingletonGameObject<ResourceManager>
    {
        #region Private Fields
        private bool m_bUseBundle; //번들 사용 여부
        private string m_sBundleTargetDirectory; //에디터 모드 경로
        private string m_sBundleAtlasDirectory; //아틀라스 경로
        private Dictionary<string, Object> m_DicCache = new Dictionary<string, Object>(); //로드된 에셋
        #endregion

        #region Public Methods
        public override void DisposeObject()
        {
            m_DicCache.Clear();
        }

        public void SetResourceLoadType(bool _useBundle)
        {
            m_bUseBundle = _useBundle;
        }

        public void SetBundleTargetDirectory(string _directory)
        {
            m_sBundleTargetDirectory = _directory;
        }

        public void SetBundleAtlasDirectory(string _directory)
        {
            m_sBundleAtlasDirectory = _directory;
        }

        public T LoadBundleResource<T>(kBUNDLE _bundle, string _path) where T : Object
        {
            return LoadBundleResource<T>(_bundle.ToString(), _path);
        }

        /// <summary>
        /// 번들 에셋 로드
        /// </summary>
        /// <param name="_bundleName">번들명</param>
        /// <param name="_path">번들 안의 경로 (확장자 포함)</param>
        /// <returns>에셋 (없으면 null)</returns>
        public T LoadBundleResource<T>(string _bundleName, string _path) where T : Object
        {
            string _key = typeof(T).Name + ":" + _bundleName + ":" + _path;
            Object _cache;
            if (m_DicCache.TryGetValue(_key, out _cache) && _cache != null)
            {
                return _cache as T;
            }
            T _asset = m_bUseBundle
                ? SingletonGameObject<H5BundleManager>.Instance.LoadBundleObject<T>(_bundleName.ToLower(), _path)
                : UnityEditor.AssetDatabase.LoadAssetAtPath<T>(m_sBundleTargetDirectory + _path);
            if (_asset != null)
            {
                m_DicCache[_key] = _asset;
            }
            return _asset;
        }

        /// <summary>
        /// 아틀라스 로드
        /// </summary>
        /// <param name="_bundleName">번들명</param>
        /// <param name="_atlasName">아틀라스명</param>
        public UIAtlas LoadUIAtlas(string _bundleName, string _atlasName)
        {
            return LoadBundleResource<UIAtlas>(_bundleName, m_sBundleAtlasDirectory + "/" + _atlasName + ".prefab");
        }
        #endregion
    }
}
