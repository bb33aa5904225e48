namespace Bratara
{
    /// <summary>
    /// A plain object that lives once, made on first use.
    /// </summary>
    public abstract class SingletonObject<T> where T : class, new()
    {
        #region Private Fields
        private static T m_Instance; //인스턴스
        #endregion

        #region Public Properties
        public static T Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new T();
                }
                return m_Instance;
            }
        }
        #endregion
    }
}
