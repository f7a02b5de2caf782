using System.Resources;

namespace BRATEZA.ConfigurationSettings
{
    /// <summary>
    /// Gives the program's strings from its string resources (Strings.resx, singleton).
    /// </summary>
    public class CResourceManger
    {
        #region Members

        private static CResourceManger m_oInstance = null;
        private ResourceManager m_oResourceManager;

        #endregion

        #region Constructors

        private CResourceManger()
        {
            m_oResourceManager = new ResourceManager("BRATEZA.ConfigurationSettings.Strings",
                typeof(CResourceManger).Assembly);
        }

        /// <summary>
        /// Returns the one instance of the resource manager.
        /// </summary>
        public static CResourceManger GetInstance()
        {
            if (m_oInstance == null)
            {
                m_oInstance = new CResourceManger();
            }
            return m_oInstance;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the resource string of a key, or the default when the resources have none.
        /// </summary>
        /// <param name="sKey">Resource key</param>
        /// <param name="sDefault">Text used when the key is not in the resources</param>
        public string GetResourceString(string sKey, string sDefault)
        {
            string sValue = m_oResourceManager.GetString(sKey);
            return sValue ?? sDefault;
        }

        #endregion
    }
}
