namespace BRATEZA.DataStorage
{
    /// <summary>
    /// An account number and area of a panel.
    /// </summary>
    public class CPnlAcctsData
    {
        #region Properties

        public string PanelGUID { get; set; }
        public string AccountID { get; set; }
        public int AreaNumber { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new, empty record.
        /// </summary>
        public static CPnlAcctsData Create()
        {
            return new CPnlAcctsData();
        }

        #endregion
    }
}
