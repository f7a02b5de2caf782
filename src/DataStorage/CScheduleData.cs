/*
 * Holds one schedule as plain settable properties: a start and end DateTime for each weekday, plus
 * DayOfWeek, SingleSlot and the owning EntID. New ScheduleID values come from the ScheduleID
 * counter of CLottery.
 */
using System;

namespace BRATEZA.DataStorage
{
    /// <summary>
    /// A schedule. Only uncalled private methods of CImportXML use it.
    /// </summary>
    public class CScheduleData
    {
        #region Properties

        public int ScheduleID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The start and end pairs run Monday through Sunday; nothing in this class ties them to
        /// DayOfWeek or SingleSlot, so any link between them lies with the code that reads the
        /// record.
        /// </summary>
        public DateTime MondayStartTime { get; set; }
        public DateTime MondayEndTime { get; set; }
        public DateTime TuesdayStartTime { get; set; }
        public DateTime TuesdayEndTime { get; set; }
        public DateTime WednesdayStartTime { get; set; }
        public DateTime WednesdayEndTime { get; set; }
        public DateTime ThursdayStartTime { get; set; }
        public DateTime ThursdayEndTime { get; set; }
        public DateTime FridayStartTime { get; set; }
        public DateTime FridayEndTime { get; set; }
        public DateTime SaturdayStartTime { get; set; }
        public DateTime SaturdayEndTime { get; set; }
        public DateTime SundayStartTime { get; set; }
        public DateTime SundayEndTime { get; set; }
        public byte DayOfWeek { get; set; }
        public bool SingleSlot { get; set; }
        public int EntID { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new, empty record.
        /// </summary>
        public static CScheduleData Create()
        {
            // Every time starts at DateTime.MinValue, DayOfWeek at 0 and SingleSlot at false until
            // set.
            return new CScheduleData();
        }

        #endregion
    }
}
