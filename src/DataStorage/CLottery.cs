using System;
using System.Data;

namespace BRATEZA.DataStorage
{
    /// <summary>
    /// The counter row that issues new file, enterprise, user, holiday, schedule and user group
    /// ids.
    /// </summary>
    public class CLottery
    {
        #region Properties

        public int FileID { get; set; }
        public int EntID { get; set; }
        public int UserID { get; set; }
        public int HolidayID { get; set; }
        public int ScheduleID { get; set; }
        public int UserGroupID { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new, empty record.
        /// </summary>
        public static CLottery Create()
        {
            return new CLottery();
        }

        /// <summary>
        /// Takes the counters from a row of the lottery table.
        /// </summary>
        /// <param name="oRow">The row, with columns named as the properties</param>
        public void LoadData(DataRow oRow)
        {
            FileID = Convert.ToInt32(oRow["FileID"]);
            EntID = Convert.ToInt32(oRow["EntID"]);
            UserID = Convert.ToInt32(oRow["UserID"]);
            HolidayID = Convert.ToInt32(oRow["HolidayID"]);
            ScheduleID = Convert.ToInt32(oRow["ScheduleID"]);
            UserGroupID = Convert.ToInt32(oRow["UserGroupID"]);
        }

        #endregion
    }
}
