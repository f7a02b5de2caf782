using System;

namespace BRATEZA.DataStorage
{
    /// <summary>
    /// A holiday. Only uncalled private methods of CImportXML use it.
    /// </summary>
    public class CHolidayData
    {
        #region Properties

        public int HolidayID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime Date { get; set; }
        public bool YearlyRecursion { get; set; }
        public int EntID { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new, empty record.
        /// </summary>
        public static CHolidayData Create()
        {
            return new CHolidayData();
        }

        #endregion
    }
}
