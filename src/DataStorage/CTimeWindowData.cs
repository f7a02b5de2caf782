/*
 * Holds one time window as plain settable properties, the record of DataType TIMEWINDOW;
 * TABLE_TIMEWINDOW checks WindowName for duplicates, and a restored window is deleted by that
 * name.
 */
using System;

namespace BRATEZA.DataStorage
{
    /// <summary>
    /// A time window.
    /// </summary>
    public class CTimeWindowData
    {
        #region Properties

        public string GUID { get; set; }
        public string WindowName { get; set; }
        public string Description { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public short Type { get; set; }
        public short Status { get; set; }
        public byte DayOfWeek { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new, empty record.
        /// </summary>
        public static CTimeWindowData Create()
        {
            // StartTime and EndTime start at DateTime.MinValue.
            return new CTimeWindowData();
        }

        #endregion
    }
}
