namespace BRATEZA.DataStorage
{
    /// <summary>
    /// A note of a panel, or with PanelGUID "0" the all-accounts system note.
    /// </summary>
    public class CSystemNotesData
    {
        #region Properties

        public string PanelGUID { get; set; }
        public int NoteTypeID { get; set; }
        public string NoteHeader { get; set; }
        public string Memo { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns a new, empty record.
        /// </summary>
        public static CSystemNotesData Create()
        {
            return new CSystemNotesData();
        }

        #endregion
    }
}
