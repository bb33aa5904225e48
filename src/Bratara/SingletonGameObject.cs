#region
using UnityEngine;
#endregion

namespace Bratara
{
    /// <summary>
    /// A component that lives once, on its own GameObject named after the type: found in the scene,
    /// or created on first use. It does not call Initialization; callers do that when they need it.
    /// </summary>
    public abstract class SingletonGameObject<T> : H5Object where T : H5Object
    {
        #region Private Fields
        private static T m_Instance; //인스턴스
        #endregion

        #region Public Properties
        public static T Instance
        {
            get
            {
                // A destroyed instance compares equal to null, so a restart finds or makes a new one.
                if (m_Instance == null)
                {
                    m_Instance = FindObjectOfType<T>();
                }
                if (m_Instance == null)
                {
                    var _gameObject = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(_gameObject);
                    m_Instance = _gameObject.AddComponent<T>();
                }
                return m_Instance;
            }
        }
        #endregion
    }
}
