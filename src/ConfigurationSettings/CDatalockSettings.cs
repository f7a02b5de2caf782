using System.Data;
using BRATEZA.DataBaseManager;

namespace BRATEZA.ConfigurationSettings
{
    /// <summary>
    /// Cache of the data lock table.
    /// </summary>
    public class CDatalockSettings
    {
        #region Members

        private static DataTable m_dtDatalock = null;

        #endregion

        #region Methods

        /// <summary>
        /// Reloads the data locks from the database.
        /// </summary>
        public static void ReloadData()
        {
            m_dtDatalock = CDatabaseManager.GetInstance().GetDataTable(TableType.DataLockTable);
        }

        #endregion
    }
}
