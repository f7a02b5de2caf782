using System.Data;
using BRATEZA.DataBaseManager;

namespace BRATEZA.ConfigurationSettings
{
    /// <summary>
    /// Cache of the security table.
    /// </summary>
    public class CSecuritySettings
    {
        #region Members

        private static DataTable m_dtSecurity = null;

        #endregion

        #region Methods

        /// <summary>
        /// Reloads the security settings from the database.
        /// </summary>
        public static void ReloadData()
        {
            m_dtSecurity = CDatabaseManager.GetInstance().GetDataTable(TableType.SecurityTable);
        }

        #endregion
    }
}
