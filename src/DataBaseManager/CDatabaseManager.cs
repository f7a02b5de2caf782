/*
 * Keeps one open SQLite connection for the whole program; it is opened on the first GetInstance
 * call, and the file is created from an embedded schema script when it is missing. Each public
 * method maps a TableType or DataType value onto a fixed SQL statement, binds the caller's values
 * to its '?' placeholders through CreateCommand, and runs it with Fill for reads or Execute for
 * writes; any value a switch does not list throws NotSupportedException. Records go in and out as
 * DataStorage objects, cast from object by kind, while whole tables come back as DataTables. Each
 * statement runs on its own, with no transaction around statements issued together.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Reflection;
using Mono.Data.Sqlite;

using BRATEZA.DataStorage;
using BRATEZA.Encryption;
using BRATEZA.ExceptionHandler;
using BRATEZA.GlobalSettings;

namespace BRATEZA.DataBaseManager
{
    /// <summary>
    /// Reads and writes the archive database, an SQLite file in the database folder (singleton).
    /// Values go in as parameters; only the history filter is SQL given by the caller.
    /// </summary>
    public class CDatabaseManager
    {
        #region Members

        /// <summary>
        /// Joined to the folder by plain concatenation, so the folder must end in a separator:
        /// 'Data/' gives 'Data/Archive.db'.
        /// </summary>
        private const string DATABASE_FILE = "Archive.db";
        /// <summary>
        /// Manifest name of the schema script; if no resource has this name, the stream is null and
        /// the StreamReader constructor throws.
        /// </summary>
        private const string SCHEMA_RESOURCE = "BRATEZA.DataBaseManager.Schema.sql";

        /// <summary>
        /// Made on the first GetInstance call. GetInstance takes no lock, so that first call should
        /// come from one thread.
        /// </summary>
        private static CDatabaseManager m_oInstance = null;
        /// <summary>
        /// Opened in the constructor and kept open; every command this class runs uses it.
        /// </summary>
        private SqliteConnection m_oConnection;

        #endregion

        #region Constructors

        /// <summary>
        /// Opens the database file, and creates it from the embedded schema when it is missing.
        /// </summary>
        private CDatabaseManager()
        {
            string sFolder = CGlobalSettings.GetDataBaseFolder();
            string sFile = sFolder + DATABASE_FILE;
            // Checked before Open, because opening an SQLite connection creates an empty file when
            // none exists. Testing afterwards would never see a new file, and the schema would
            // never run.
            bool bNewFile = !File.Exists(sFile);
            if (bNewFile)
            {
                // CreateDirectory also makes any missing parent folders, and does nothing for a
                // folder that already exists.
                Directory.CreateDirectory(sFolder);
            }

            m_oConnection = new SqliteConnection("Data Source=" + sFile);
            m_oConnection.Open();

            // Only a new file gets the schema; an existing file is used as it is, whatever tables
            // it holds. If the script fails partway, the file stays behind and later starts skip
            // the schema.
            if (bNewFile)
            {
                using (StreamReader oReader = new StreamReader(
                    Assembly.GetExecutingAssembly().GetManifestResourceStream(SCHEMA_RESOURCE)))
                {
                    // The script goes in as one command with no values, and Mono.Data.Sqlite steps
                    // through each statement in it.
                    Execute(oReader.ReadToEnd());
                }
            }
        }

        /// <summary>
        /// Returns the one instance, opening the database on first use.
        /// </summary>
        public static CDatabaseManager GetInstance()
        {
            // If the constructor throws, m_oInstance stays null, and the next call tries to open
            // the database again.
            if (m_oInstance == null)
            {
                m_oInstance = new CDatabaseManager();
            }
            return m_oInstance;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns all rows of a table, in the column order its readers expect.
        /// </summary>
        /// <param name="eTable">The table</param>
        public DataTable GetDataTable(TableType eTable)
        {
            string sSource;
            // Maps the enum to a table or view name that is written into the SQL text, since
            // SQLite cannot bind a name as a parameter; only these fixed names reach the query.
            // Two differ from their enum names: PANELTYPE_TABLE reads LicensedPanelTypes and
            // TABLE_LOTTERY reads Lottery.
            switch (eTable)
            {
                case TableType.PanelViewTable:
                    sSource = "PanelViewTable";
                    break;
                case TableType.PanelTable:
                    sSource = "PanelTable";
                    break;
                case TableType.PanelNotesTable:
                    sSource = "PanelNotesTable";
                    break;
                case TableType.PanelAccountAreaTable:
                    sSource = "PanelAccountAreaTable";
                    break;
                case TableType.PANEL_AccountedFor:
                    sSource = "PANEL_AccountedFor";
                    break;
                case TableType.OperatorViewTable:
                    sSource = "OperatorViewTable";
                    break;
                case TableType.DataLockTable:
                    sSource = "DataLockTable";
                    break;
                case TableType.ActivityReportTable:
                    sSource = "ActivityReportTable";
                    break;
                case TableType.HistoryReportTable:
                    sSource = "HistoryReportTable";
                    break;
                case TableType.TimeWindowsViewTable:
                    sSource = "TimeWindowsViewTable";
                    break;
                case TableType.SecurityTable:
                    sSource = "SecurityTable";
                    break;
                case TableType.PANELTYPE_TABLE:
                    sSource = "LicensedPanelTypes";
                    break;
                case TableType.TABLE_LOTTERY:
                    sSource = "Lottery";
                    break;
                default:
                    // Any other TableType throws here, including those the overload with a
                    // condition handles.
                    throw new NotSupportedException("GetDataTable(" + eTable + ")");
            }
            // SELECT * returns the columns in the order the table or view declares them.
            return Fill("SELECT * FROM " + sSource);
        }

        /// <summary>
        /// Returns the rows of a table that a value selects: TABLE_PANELDEFTYPE by [product id,
        /// panel type text], SITE_TABLE by panel type id, HISTORY_TABLE by a filter ("" or
        /// "Where ...") that is appended as it is.
        /// </summary>
        /// <param name="eTable">The table</param>
        /// <param name="eCondition">How the value selects rows</param>
        /// <param name="oValue">The value</param>
        public DataTable GetDataTable(TableType eTable, ConditionType eCondition, object oValue)
        {
            // eCondition does not choose the query; it only appears in the error text.
            switch (eTable)
            {
                case TableType.TABLE_PANELDEFTYPE:
                    // oValue must be a list of at least two items, with the product id first and
                    // the panel type text second; anything else fails the cast or the index.
                    IList oCriteria = (IList)oValue;
                    return Fill("SELECT PanelTypeId FROM PanelDefType WHERE ProductID = ? AND PanelType = ?",
                        oCriteria[0], oCriteria[1]);
                case TableType.SITE_TABLE:
                    // Here oValue is the panel type id itself.
                    return Fill("SELECT ProductID, PanelTypeId, PifDefinition FROM Site WHERE PanelTypeId = ?", oValue);
                case TableType.HISTORY_TABLE:
                    // The filter is appended after a space as it is: '' or null gives every row,
                    // and 'Where ...' narrows them.
                    return Fill("SELECT * FROM HistoryList " + oValue);
                default:
                    throw new NotSupportedException("GetDataTable(" + eTable + ", " + eCondition + ")");
            }
        }

        /// <summary>
        /// Returns true when the table holds NO record with this key yet.
        /// </summary>
        /// <param name="eTable">The table, which names the key</param>
        /// <param name="oValue">The key</param>
        public bool CheckDuplicateRecord(TableType eTable, object oValue)
        {
            string sSql;
            // Each kind names its table and key column. TABLE_PANEL and TABLE_TEMPLATE both read
            // Account and differ only by Category.
            switch (eTable)
            {
                case TableType.TABLE_PANEL:
                    sSql = "SELECT 1 FROM Account WHERE Name = ? AND Category = 'U'";
                    break;
                case TableType.TABLE_TEMPLATE:
                    // IS NOT also matches a NULL Category, so such rows count as templates.
                    sSql = "SELECT 1 FROM Account WHERE Name = ? AND Category IS NOT 'U'";
                    break;
                case TableType.TABLE_WORKLIST:
                    sSql = "SELECT 1 FROM WorkList WHERE WorkListGUID = ?";
                    break;
                case TableType.TABLE_OPERATORNAME:
                    sSql = "SELECT 1 FROM Operator WHERE UserName = ?";
                    break;
                case TableType.TABLE_ACTIVITY:
                    sSql = "SELECT 1 FROM Activity WHERE GUID = ?";
                    break;
                case TableType.TABLE_HISTORY:
                    sSql = "SELECT 1 FROM History WHERE GUID = ?";
                    break;
                case TableType.TABLE_TIMEWINDOW:
                    sSql = "SELECT 1 FROM TimeWindow WHERE Name = ?";
                    break;
                case TableType.SITE_TABLE:
                    sSql = "SELECT 1 FROM Site WHERE ProductID = ?";
                    // SITE_TABLE checks ProductID here, while GetDataTable selects Site rows by
                    // PanelTypeId.
                    break;
                default:
                    throw new NotSupportedException("CheckDuplicateRecord(" + eTable + ")");
            }
            // True when the query finds no row, so a name already in use gives false.
            return Fill(sSql, oValue).Rows.Count == 0;
        }

        /// <summary>
        /// Adds a record. An operator's password is stored encrypted.
        /// </summary>
        /// <param name="eType">The kind of record</param>
        /// <param name="oRecord">The record, of the DataStorage class of that kind</param>
        public void InsertRecord(DataType eType, object oRecord)
        {
            // Each case casts oRecord to its class, so a record of another class throws
            // InvalidCastException. Values bind by position, so their order must follow the column
            // list; for Account that is 28 columns and 28 values.
            switch (eType)
            {
                case DataType.PANEL:
                    CAccountData oAccount = (CAccountData)oRecord;
                    Execute("INSERT INTO Account (GUID, PanelType, Name, Description, Address, Contact, CreateDate, "
                        + "LastModified, LastCommunication, VoicePhone, Dataphone, Template, RomRevision, PIFDataFile, "
                        + "Locked, TempPassCode, Category, AccountID, LastReceive, LastSend, TwoFishKey, EncryptionType, "
                        + "UnattendedStatus, ZoneOffset, EncryptionKeyID, DataLockID, EntId, ConnectionType) "
                        + "VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)",
                        oAccount.GUID, oAccount.PanelType, oAccount.Name, oAccount.Description, oAccount.Address,
                        oAccount.Contact, oAccount.CreateDate, oAccount.LastModified, oAccount.LastCommunication,
                        oAccount.VoicePhone, oAccount.DataPhone, oAccount.Template, oAccount.RomRevision,
                        oAccount.PifDataFile, oAccount.Locked, oAccount.TempPassCode, oAccount.Category,
                        oAccount.AccountID, oAccount.LastRecieve, oAccount.LastSend, oAccount.TwoFishKey,
                        oAccount.EncryptionType, oAccount.UnattendedStatus, oAccount.ZoneOffset,
                        oAccount.EncryptionKey, oAccount.Datalock, oAccount.EntID, oAccount.ConnectionType);
                    break;
                case DataType.WORKLIST:
                    // A work list entry is also a CAccountData: its GUID fills PanelGUID,
                    // TimeWindowAssignment fills TimeWindowGUID, and PanelSyncOption fills
                    // ActionMask.
                    CAccountData oWorkList = (CAccountData)oRecord;
                    Execute("INSERT INTO WorkList (WorkListGUID, PanelGUID, TimeWindowGUID, ProcessDate, Priority, "
                        + "ActionMask, Status) VALUES (?, ?, ?, ?, ?, ?, ?)",
                        oWorkList.WorkListGUID, oWorkList.GUID, oWorkList.TimeWindowAssignment,
                        oWorkList.WorkListProcessDate, oWorkList.WorkListPriority, oWorkList.PanelSyncOption,
                        oWorkList.WorkListStatus);
                    break;
                case DataType.SYSTEMNOTES:
                    CSystemNotesData oNote = (CSystemNotesData)oRecord;
                    // Columns not listed take whatever defaults the schema gives them.
                    Execute("INSERT INTO SystemNotes (NoteTypeID, NoteHeader, Memo, PanelGUID) VALUES (?, ?, ?, ?)",
                        oNote.NoteTypeID, oNote.NoteHeader, oNote.Memo, oNote.PanelGUID);
                    break;
                case DataType.PNLACCTS:
                    CPnlAcctsData oPnlAccts = (CPnlAcctsData)oRecord;
                    Execute("INSERT INTO PnlAccts (PanelGUID, AccountID, AreaNumber) VALUES (?, ?, ?)",
                        oPnlAccts.PanelGUID, oPnlAccts.AccountID, oPnlAccts.AreaNumber);
                    break;
                case DataType.PANELUOM:
                    CUOMData oUOM = (CUOMData)oRecord;
                    // Its GUID column is the key GetRecord reads by, and the PANEL delete matches
                    // it against the Account GUID.
                    Execute("INSERT INTO PanelUOM (GUID, PanelID, ActionMask) VALUES (?, ?, ?)",
                        oUOM.GUID, oUOM.PanelID, oUOM.ActionMask);
                    break;
                case DataType.OPERATOR:
                    COperatorData oOperator = (COperatorData)oRecord;
                    // Only the bound value is encrypted; oOperator.Password is not assigned here,
                    // so the object still holds the text it came with.
                    Execute("INSERT INTO Operator (GUID, Name, Description, Address, City, State, ZipCode, UserName, "
                        + "Password, CreateDate, LastModified, Active, Notes, Phone, AuthorityLevel, BuiltIn, CheckSum, "
                        + "LangID) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)",
                        oOperator.GUID, oOperator.Name, oOperator.Description, oOperator.Address, oOperator.City,
                        oOperator.State, oOperator.ZipCode, oOperator.UserName,
                        new CEncryption().EncryptString(oOperator.Password), oOperator.CreateDate,
                        oOperator.LastModified, oOperator.Active, oOperator.Note, oOperator.Phone,
                        oOperator.AuthorityLevel, oOperator.Builtin, oOperator.CheckSum, oOperator.Language);
                    break;
                case DataType.DATALOCK:
                    CDatalock oDataLock = (CDatalock)oRecord;
                    // DataLock rows are keyed by ID, the same key the DATALOCK delete uses.
                    Execute("INSERT INTO DataLock (ID, Type, Value, Name) VALUES (?, ?, ?, ?)",
                        oDataLock.ID, oDataLock.Type, oDataLock.Value, oDataLock.Name);
                    break;
                case DataType.SECURITY:
                    CSecurity oSecurity = (CSecurity)oRecord;
                    // Security rows are keyed by SecurityID, which the SECURITY delete uses.
                    Execute("INSERT INTO Security (SecurityID, SecurityName, MinimumLevel) VALUES (?, ?, ?)",
                        oSecurity.SecurityID, oSecurity.SecurityName, oSecurity.MinimumLevel);
                    break;
                case DataType.ACTIVITY:
                    CActivityData oActivity = (CActivityData)oRecord;
                    Execute("INSERT INTO Activity (GUID, CreateDate, ActivityTypeID, Category, GroupName, Details, "
                        + "PanelName, AccountNum, PanelType) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)",
                        oActivity.GUID, oActivity.CreateDate, oActivity.ActivityTypeID, oActivity.Category,
                        oActivity.Group, oActivity.Details, oActivity.PanelName, oActivity.AccountNum,
                        oActivity.PanelType);
                    break;
                case DataType.HISTORY:
                    CHistoryData oHistory = (CHistoryData)oRecord;
                    // HistoryID fills the GUID column, the key that TABLE_HISTORY checks and
                    // HISTORYRESTORE deletes by.
                    Execute("INSERT INTO History (GUID, EventID, EventDate, EventTime, PanelGUID, AccountNum, AreaNum, "
                        + "Details, CreateDate, EventName, PanelName) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)",
                        oHistory.HistoryID, oHistory.EventID, oHistory.EventDate, oHistory.EventTime,
                        oHistory.PanelGUID, oHistory.AccountNum, oHistory.AreaNum, oHistory.Details,
                        oHistory.CreateDate, oHistory.EventName, oHistory.PanelName);
                    break;
                case DataType.TIMEWINDOW:
                    CTimeWindowData oTimeWindow = (CTimeWindowData)oRecord;
                    // TimeWindow rows are found by Name elsewhere in this class: TABLE_TIMEWINDOW
                    // checks it and TIMEWINDOWRESTORE deletes by it.
                    Execute("INSERT INTO TimeWindow (GUID, Name, Description, StartTime, StopTime, Type, Status, "
                        + "DayOfWeek) VALUES (?, ?, ?, ?, ?, ?, ?, ?)",
                        oTimeWindow.GUID, oTimeWindow.WindowName, oTimeWindow.Description, oTimeWindow.StartTime,
                        oTimeWindow.EndTime, oTimeWindow.Type, oTimeWindow.Status, oTimeWindow.DayOfWeek);
                    break;
                default:
                    // Any other DataType throws, including the restore kinds.
                    throw new NotSupportedException("InsertRecord(" + eType + ")");
            }
        }

        /// <summary>
        /// Updates the counter row, or the text of a note found by its panel GUID and note type.
        /// </summary>
        /// <param name="eType">The kind of record</param>
        /// <param name="oRecord">The record</param>
        public void SetRecord(DataType eType, object oRecord)
        {
            switch (eType)
            {
                case DataType.LOTTERY:
                    CLottery oLottery = (CLottery)oRecord;
                    // The UPDATE has no WHERE, so every row of Lottery takes these values.
                    Execute("UPDATE Lottery SET FileID = ?, EntID = ?, UserID = ?, HolidayID = ?, ScheduleID = ?, "
                        + "UserGroupID = ?", oLottery.FileID, oLottery.EntID, oLottery.UserID, oLottery.HolidayID,
                        oLottery.ScheduleID, oLottery.UserGroupID);
                    break;
                case DataType.SYSTEMNOTES:
                    CSystemNotesData oNote = (CSystemNotesData)oRecord;
                    // When no note has this panel GUID and type, no row changes and no error is
                    // raised; the count ExecuteNonQuery returns is not read.
                    Execute("UPDATE SystemNotes SET NoteHeader = ?, Memo = ? WHERE PanelGUID = ? AND NoteTypeID = ?",
                        oNote.NoteHeader, oNote.Memo, oNote.PanelGUID, oNote.NoteTypeID);
                    break;
                default:
                    throw new NotSupportedException("SetRecord(" + eType + ")");
            }
        }

        /// <summary>
        /// Returns one record: UOM settings by [panel GUID], a note by [panel GUID, note type], an
        /// account's fields by [name, category].
        /// </summary>
        /// <param name="eType">The kind of record</param>
        /// <param name="oKey">The key values</param>
        /// <exception cref="NoRecordException">No record has this key</exception>
        public object GetRecord(DataType eType, IList oKey)
        {
            DataTable dtRecord;
            // The first switch picks the query and the second builds the object from the row. The
            // second switch's default is reached only by PANELPANELNAME, since the first throws
            // for every other kind.
            switch (eType)
            {
                case DataType.PANELUOM:
                    // oKey[0] is matched against the GUID column, the same value the PANEL delete
                    // uses for PanelUOM.
                    dtRecord = Fill("SELECT GUID, PanelID, ActionMask FROM PanelUOM WHERE GUID = ?", oKey[0]);
                    break;
                case DataType.SYSTEMNOTES:
                    dtRecord = Fill("SELECT PanelGUID, NoteTypeID, NoteHeader, Memo FROM SystemNotes "
                        + "WHERE PanelGUID = ? AND NoteTypeID = ?", oKey[0], oKey[1]);
                    break;
                case DataType.PANELPANELNAME:
                    // The work list GUID comes from the same PanelViewTable row as the account
                    // fields; oKey is [name, category].
                    dtRecord = Fill("SELECT GUID, PIFDataFile, WorkListGUID FROM PanelViewTable "
                        + "WHERE Name = ? AND Category = ?", oKey[0], oKey[1]);
                    break;
                default:
                    throw new NotSupportedException("GetRecord(" + eType + ")");
            }
            // An empty result throws NoRecordException; when several rows match, only the first is
            // used.
            if (dtRecord.Rows.Count == 0)
            {
                throw new NoRecordException();
            }

            DataRow oRow = dtRecord.Rows[0];
            switch (eType)
            {
                case DataType.PANELUOM:
                    CUOMData oUOM = CUOMData.Create();
                    oUOM.GUID = oRow["GUID"].ToString();
                    // Convert.ToInt32 throws InvalidCastException on a NULL column, while ToString
                    // on a NULL column gives an empty string.
                    oUOM.PanelID = Convert.ToInt32(oRow["PanelID"]);
                    oUOM.ActionMask = Convert.ToInt32(oRow["ActionMask"]);
                    return oUOM;
                case DataType.SYSTEMNOTES:
                    CSystemNotesData oNote = CSystemNotesData.Create();
                    oNote.PanelGUID = oRow["PanelGUID"].ToString();
                    oNote.NoteTypeID = Convert.ToInt32(oRow["NoteTypeID"]);
                    oNote.NoteHeader = oRow["NoteHeader"].ToString();
                    oNote.Memo = oRow["Memo"].ToString();
                    return oNote;
                default: // PANELPANELNAME
                    CPanelSelectedFieldsData oFields = CPanelSelectedFieldsData.Create();
                    oFields.GUID = oRow["GUID"].ToString();
                    oFields.PifDataFile = oRow["PIFDataFile"].ToString();
                    oFields.WorkListGUID = oRow["WorkListGUID"].ToString();
                    return oFields;
            }
        }

        /// <summary>
        /// Deletes the records with a key: the panel GUID for PANEL (with its UOM settings),
        /// PNLACCTS, PANELSYSTEMNOTES and PANELHISTORY, the work list GUID for WORKLISTPANEL, and for the restore kinds the key
        /// field of the restored record's field list.
        /// </summary>
        /// <param name="eType">The kind of record</param>
        /// <param name="oKey">The key, or the restored record's fields</param>
        public void DeleteRecord(DataType eType, IList oKey)
        {
            // Most kinds delete by oKey[0]; the operator and time window restore kinds read their
            // key from a fixed position in the record's field list.
            switch (eType)
            {
                case DataType.PANEL:
                    // Only the Account and PanelUOM rows are removed here; the panel's accounts,
                    // notes, history and work list each need their own DeleteRecord call.
                    Execute("DELETE FROM Account WHERE GUID = ?", oKey[0]);
                    // The panel's UOM settings go with it: no caller deletes them on their own.
                    Execute("DELETE FROM PanelUOM WHERE GUID = ?", oKey[0]);
                    break;
                case DataType.PNLACCTS:
                    // Removes all PnlAccts rows of the panel at once.
                    Execute("DELETE FROM PnlAccts WHERE PanelGUID = ?", oKey[0]);
                    break;
                case DataType.PANELSYSTEMNOTES:
                    Execute("DELETE FROM SystemNotes WHERE PanelGUID = ?", oKey[0]);
                    break;
                case DataType.PANELHISTORY:
                    Execute("DELETE FROM History WHERE PanelGUID = ?", oKey[0]);
                    break;
                case DataType.WORKLISTPANEL:
                    Execute("DELETE FROM WorkList WHERE WorkListGUID = ?", oKey[0]);
                    break;
                case DataType.OPERATORRESTORE:
                    // Deletes the rows whose UserName equals element 8 of the field list.
                    Execute("DELETE FROM Operator WHERE UserName = ?", oKey[8]);
                    break;
                case DataType.DATALOCK:
                    Execute("DELETE FROM DataLock WHERE ID = ?", oKey[0]);
                    break;
                case DataType.SECURITY:
                    Execute("DELETE FROM Security WHERE SecurityID = ?", oKey[0]);
                    break;
                case DataType.ACTIVITYRESTORE:
                    // The Activity and History restore kinds delete by element 0 of the field
                    // list.
                    Execute("DELETE FROM Activity WHERE GUID = ?", oKey[0]);
                    break;
                case DataType.HISTORYRESTORE:
                    Execute("DELETE FROM History WHERE GUID = ?", oKey[0]);
                    break;
                case DataType.TIMEWINDOWRESTORE:
                    // Deletes the rows whose Name equals element 2 of the field list.
                    Execute("DELETE FROM TimeWindow WHERE Name = ?", oKey[2]);
                    break;
                default:
                    throw new NotSupportedException("DeleteRecord(" + eType + ")");
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Makes a command whose '?' placeholders take the values in order (null as NULL).
        /// </summary>
        private SqliteCommand CreateCommand(string sSql, object[] aValues)
        {
            // Parameters carry no names and are added in order, and SQLite binds '?' placeholders
            // by position, so the number and order of the values must match the placeholders.
            SqliteCommand oCommand = new SqliteCommand(sSql, m_oConnection);
            foreach (object oValue in aValues)
            {
                SqliteParameter oParameter = new SqliteParameter();
                // A null value becomes DBNull.Value, which SQLite stores as NULL.
                oParameter.Value = oValue ?? DBNull.Value;
                oCommand.Parameters.Add(oParameter);
            }
            return oCommand;
        }

        /// <summary>
        /// Runs SQL that returns no rows.
        /// </summary>
        private void Execute(string sSql, params object[] aValues)
        {
            // The command is disposed after it runs, but the shared connection stays open.
            using (SqliteCommand oCommand = CreateCommand(sSql, aValues))
            {
                oCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs a query and returns its rows.
        /// </summary>
        private DataTable Fill(string sSql, params object[] aValues)
        {
            DataTable dtResult = new DataTable();
            // The adapter finds the connection open and leaves it open after filling.
            using (SqliteCommand oCommand = CreateCommand(sSql, aValues))
            using (SqliteDataAdapter oAdapter = new SqliteDataAdapter(oCommand))
            {
                // Column types come from the values SQLite returns, so integers may arrive as
                // Int64; callers convert them, as GetRecord does with Convert.ToInt32.
                oAdapter.Fill(dtResult);
            }
            // A query with no matches returns an empty table, not null.
            return dtResult;
        }

        #endregion
    }
}
