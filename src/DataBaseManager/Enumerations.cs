namespace BRATEZA.DataBaseManager
{
    #region Enumerations

    /// <summary>
    /// What GetDataTable reads and what CheckDuplicateRecord looks in. Members with the same value
    /// are names that callers use for the same thing.
    /// </summary>
    public enum TableType
    {
        /// <summary>Every account with its work-list row (enum PanelData).</summary>
        PanelViewTable,
        OTHER_PanelTable = PanelViewTable,
        /// <summary>The panels (Category "U") with their work-list rows (enum PanelData).</summary>
        PanelTable,
        /// <summary>Panel notes: NoteTypeID, NoteHeader, Memo, PanelGUID.</summary>
        PanelNotesTable,
        ADDITIONAL_Notes = PanelNotesTable,
        /// <summary>Panel accounts: AccountID, AreaNumber, PanelGUID.</summary>
        PanelAccountAreaTable,
        /// <summary>Panel accounts: PanelGUID, AccountID, AreaNumber.</summary>
        PANEL_AccountedFor,
        OperatorViewTable,
        DataLockTable,
        ActivityReportTable,
        HistoryReportTable,
        TimeWindowsViewTable,
        SecurityTable,
        /// <summary>History as exported, filtered by the caller's "Where ..." text.</summary>
        HISTORY_TABLE,
        /// <summary>The licensed panel types (PanelTypeId).</summary>
        PANELTYPE_TABLE,
        TABLE_ACCOUNT_FILE = PANELTYPE_TABLE,
        /// <summary>The counter row.</summary>
        TABLE_LOTTERY,
        LOTTERY_DATA = TABLE_LOTTERY,
        /// <summary>RAM2 panel type of a product id and PanelType text.</summary>
        TABLE_PANELDEFTYPE,
        /// <summary>RAM2 panel data definitions; duplicate check by product id.</summary>
        SITE_TABLE,
        /// <summary>Duplicate check of a panel (Category "U") name.</summary>
        TABLE_PANEL,
        ACCOUNT_TABLE = TABLE_PANEL,
        /// <summary>Duplicate check of a template (any other Category) name.</summary>
        TABLE_TEMPLATE,
        TEMPLATE_TABLE = TABLE_TEMPLATE,
        TABLE_ACCOUNT = TABLE_TEMPLATE,
        /// <summary>Duplicate check of a work list GUID.</summary>
        TABLE_WORKLIST,
        /// <summary>Duplicate check of an operator's user name.</summary>
        TABLE_OPERATORNAME,
        /// <summary>Duplicate check of an activity GUID.</summary>
        TABLE_ACTIVITY,
        /// <summary>Duplicate check of a history GUID.</summary>
        TABLE_HISTORY,
        /// <summary>Duplicate check of a time window name.</summary>
        TABLE_TIMEWINDOW
    }

    /// <summary>
    /// The record that InsertRecord, SetRecord, GetRecord and DeleteRecord handle. Members with the
    /// same value are names that callers use for the same thing.
    /// </summary>
    public enum DataType
    {
        /// <summary>An account (CAccountData); deleted by panel GUID.</summary>
        PANEL,
        ACCOUNT_DATA = PANEL,
        RAM_ACCOUNT = PANEL,
        /// <summary>The work-list row of a CAccountData.</summary>
        WORKLIST,
        /// <summary>Work-list rows, deleted by work list GUID.</summary>
        WORKLISTPANEL,
        PANELWORKLIST = WORKLISTPANEL,
        /// <summary>A note (CSystemNotesData); read and updated by [panel GUID, note type].</summary>
        SYSTEMNOTES,
        SYSTEM_NOTES_DATA = SYSTEMNOTES,
        RAM_SYSTEM_NOTES = SYSTEMNOTES,
        /// <summary>Notes, deleted by panel GUID.</summary>
        PANELSYSTEMNOTES,
        /// <summary>A panel account (CPnlAcctsData); deleted by panel GUID.</summary>
        PNLACCTS,
        PNLACCT_DATA = PNLACCTS,
        /// <summary>UOM settings (CUOMData); read by [panel GUID].</summary>
        PANELUOM,
        UOMData = PANELUOM,
        /// <summary>The fields of an account (CPanelSelectedFieldsData), read by [name, category].</summary>
        PANELPANELNAME,
        /// <summary>History, deleted by panel GUID.</summary>
        PANELHISTORY,
        /// <summary>The counter row (CLottery).</summary>
        LOTTERY,
        LOTTERY_DATA = LOTTERY,
        /// <summary>An operator (COperatorData).</summary>
        OPERATOR,
        /// <summary>An operator, deleted by the user name of a restored record's fields.</summary>
        OPERATORRESTORE,
        /// <summary>A data lock (CDatalock); deleted by the id of a restored record's fields.</summary>
        DATALOCK,
        /// <summary>A security level (CSecurity); deleted by the id of a restored record's fields.</summary>
        SECURITY,
        /// <summary>An activity (CActivityData).</summary>
        ACTIVITY,
        /// <summary>An activity, deleted by the GUID of a restored record's fields.</summary>
        ACTIVITYRESTORE,
        /// <summary>A history event (CHistoryData).</summary>
        HISTORY,
        /// <summary>A history event, deleted by the GUID of a restored record's fields.</summary>
        HISTORYRESTORE,
        /// <summary>A time window (CTimeWindowData).</summary>
        TIMEWINDOW,
        /// <summary>A time window, deleted by the name of a restored record's fields.</summary>
        TIMEWINDOWRESTORE,
        /// <summary>Named only by uncalled private methods of CImportXML; not stored.</summary>
        ENTERPRISE,
        USER,
        HOLIDAY,
        SCHEDULE,
        USER_GROUP
    }

    /// <summary>
    /// How GetDataTable's value selects rows.
    /// </summary>
    public enum ConditionType
    {
        NONE,
        EQUAL,
        CONDITION_BY_PRODUCTID_PANELTYPE
    }

    #endregion
}
