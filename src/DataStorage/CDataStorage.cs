namespace BRATEZA.DataStorage
{
    #region Enumerations

    /// <summary>
    /// Kinds of system notes. The all-accounts note is stored with NoteTypeID 0, the value a new
    /// note gets when no type is set, so CDSFDocument.WriteSystemNotes finds again the note it
    /// created.
    /// </summary>
    public enum SystemNotesType
    {
        ALL_ACCOUNTS_NOTES = 0
    }

    /// <summary>
    /// Product ids of the RAM2/RAM3 panels whose data file starts with a two-byte header.
    /// </summary>
    public enum ENUM_PANEL_TYPE
    {
        SK1000 = 1,
        SK2000 = 2,
        VIP = 3,
        VISTA = 4,
        ALL_SK = 5,
        VISTA_128 = 6
    }

    #endregion

    /// <summary>
    /// Constants shared by the archive formats.
    /// </summary>
    public static class CDataStorage
    {
        #region Constants

        /// <summary>
        /// Field delimiter of the DSF panel, notes and account records.
        /// </summary>
        public const string PANEL_DATA_DELIMITER = "\x0010";

        #endregion
    }
}
