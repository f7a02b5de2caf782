namespace BRATEZA.DataStorage
{
    /// <summary>
    /// A user group. Only uncalled private methods of CImportXML use it.
    /// </summary>
    public class CUserGroupData
    {
        #region Properties

        public int EntID { get; set; }
        public int UserGroupID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int Authority { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new, empty record.
        /// </summary>
        public static CUserGroupData Create()
        {
            return new CUserGroupData();
        }

        #endregion
    }
}
