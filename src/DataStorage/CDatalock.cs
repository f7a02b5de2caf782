namespace BRATEZA.DataStorage
{
    /// <summary>
    /// A data lock.
    /// </summary>
    public class CDatalock
    {
        #region Properties

        public short ID { get; set; }
        public short Type { get; set; }
        public int Value { get; set; }
        public string Name { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new, empty record.
        /// </summary>
        public static CDatalock Create()
        {
            return new CDatalock();
        }

        #endregion
    }
}
