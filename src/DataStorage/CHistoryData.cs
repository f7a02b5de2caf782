using System;

namespace BRATEZA.DataStorage
{
    /// <summary>
    /// A history event. HistoryID holds the event's GUID, as the restore fills it.
    /// </summary>
    public class CHistoryData
    {
        #region Properties

        public string HistoryID { get; set; }
        public int EventID { get; set; }
        public DateTime EventDate { get; set; }
        public string EventTime { get; set; }
        public string PanelGUID { get; set; }
        public string AccountNum { get; set; }
        public string AreaNum { get; set; }
        public string Details { get; set; }
        public DateTime CreateDate { get; set; }
        public string EventName { get; set; }
        public string PanelName { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new, empty record.
        /// </summary>
        public static CHistoryData Create()
        {
            return new CHistoryData();
        }

        #endregion
    }
}
