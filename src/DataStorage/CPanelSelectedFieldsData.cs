namespace BRATEZA.DataStorage
{
    /// <summary>
    /// The fields of an account that a restore needs to delete it.
    /// </summary>
    public class CPanelSelectedFieldsData
    {
        #region Properties

        public string GUID { get; set; }
        public string PifDataFile { get; set; }
        public string WorkListGUID { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new, empty record.
        /// </summary>
        public static CPanelSelectedFieldsData Create()
        {
            return new CPanelSelectedFieldsData();
        }

        #endregion
    }
}
