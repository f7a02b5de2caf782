using System;
using BRATEZA.DataBaseManager;
using BRATEZA.DataStorage;
using BRATEZA.UTIL;

namespace BRATEZA.ConfigurationSettings
{
    /// <summary>
    /// Writes entries to the activity log (singleton).
    /// </summary>
    public class CActivityTypeSettings
    {
        #region Members

        private static CActivityTypeSettings m_oInstance = null;

        #endregion

        #region Constructors

        private CActivityTypeSettings()
        {
        }

        /// <summary>
        /// Returns the one instance of the activity settings.
        /// </summary>
        public static CActivityTypeSettings GetInstance()
        {
            if (m_oInstance == null)
            {
                m_oInstance = new CActivityTypeSettings();
            }
            return m_oInstance;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds one activity row, dated now.
        /// </summary>
        /// <param name="eType">Type of the activity</param>
        /// <param name="sUser">User who did it</param>
        /// <param name="sText">What was done</param>
        public void WriteToActivity(eActivityTypesID eType, string sUser, string sText)
        {
            CActivityData oActivity = CActivityData.Create();
            oActivity.GUID = CUtility.GetGUID();
            oActivity.CreateDate = DateTime.Now;
            oActivity.ActivityTypeID = (short)eType;
            oActivity.Category = sUser;
            oActivity.Details = sText;
            CDatabaseManager.GetInstance().InsertRecord(DataType.ACTIVITY, oActivity);
        }

        #endregion
    }
}
