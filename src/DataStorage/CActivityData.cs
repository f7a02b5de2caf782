/*
 * Holds one activity log entry as plain settable properties, the record of DataType ACTIVITY; a
 * restored activity is deleted by its GUID.
 */
using System;

namespace BRATEZA.DataStorage
{
    /// <summary>
    /// An activity log entry.
    /// </summary>
    public class CActivityData
    {
        #region Properties

        public string GUID { get; set; }
        public DateTime CreateDate { get; set; }
        public short ActivityTypeID { get; set; }
        public string Category { get; set; }
        public string Group { get; set; }
        public string Details { get; set; }
        public string PanelName { get; set; }
        public string AccountNum { get; set; }
        /// <summary>
        /// PanelType is text here, unlike the short PanelType of CAccountData, so copying between
        /// them needs a conversion.
        /// </summary>
        public string PanelType { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new, empty record.
        /// </summary>
        public static CActivityData Create()
        {
            return new CActivityData();
        }

        #endregion
    }
}
