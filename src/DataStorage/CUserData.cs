namespace BRATEZA.DataStorage
{
    /// <summary>
    /// A panel user. Only uncalled private methods of CImportXML use it.
    /// </summary>
    public class CUserData
    {
        #region Properties

        public int UserID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string PassCode { get; set; }
        public string AccessCardData { get; set; }
        public int EntID { get; set; }
        public string CheckSum { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new, empty record.
        /// </summary>
        public static CUserData Create()
        {
            return new CUserData();
        }

        #endregion
    }
}
