namespace BRATEZA.DataStorage
{
    /// <summary>
    /// An enterprise. Only uncalled private methods of CImportXML use it.
    /// </summary>
    public class CEnterpriseData
    {
        #region Properties

        public int EntID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new, empty record.
        /// </summary>
        public static CEnterpriseData Create()
        {
            return new CEnterpriseData();
        }

        #endregion
    }
}
