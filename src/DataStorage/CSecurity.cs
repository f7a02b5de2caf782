namespace BRATEZA.DataStorage
{
    /// <summary>
    /// A security level.
    /// </summary>
    public class CSecurity
    {
        #region Properties

        public short SecurityID { get; set; }
        public string SecurityName { get; set; }
        public short MinimumLevel { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new, empty record.
        /// </summary>
        public static CSecurity Create()
        {
            return new CSecurity();
        }

        #endregion
    }
}
