namespace BRATEZA.DataStorage
{
    /// <summary>
    /// The UOM settings of a panel.
    /// </summary>
    public class CUOMData
    {
        #region Properties

        public string GUID { get; set; }
        public int PanelID { get; set; }
        public int ActionMask { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new, empty record.
        /// </summary>
        public static CUOMData Create()
        {
            return new CUOMData();
        }

        #endregion
    }
}
