/*
 * A base class for the job tests. Its constructor empties the database, deletes the import log and
 * makes a unique temporary work folder. Run calls Program.Main on the test thread with the console
 * captured, while a Windows Forms timer answers each open modal dialog: message boxes have their
 * text recorded and get OK, rename and warning dialogs get the next queued answer, and any other
 * dialog is cancelled. Helpers insert panels and history through CDatabaseManager, and run raw SQL
 * on Archive.db in the database folder. Parallel tests are turned off because all tests share that
 * database, the log file and the singleton.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using Xunit;

using BRATEZA.BRATEZAControls;
using BRATEZA.DataBaseManager;
using BRATEZA.DataStorage;
using BRATEZA.UTIL;
using BRATEZA.GlobalSettings;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BRATEZA.Archive.Tests
{
    /// <summary>
    /// Runs the program's jobs as Archive.exe does, on a database emptied for each test, and
    /// answers the dialogs they show.
    /// </summary>
    public abstract class CTestHelper
    {
        #region Data Members
        /// <summary>
        /// The text of every message box the job showed.
        /// </summary>
        protected List<string> m_oMessages = new List<string>();
        /// <summary>
        /// Console output of the last Run.
        /// </summary>
        protected string m_sOutput = "";
        /// <summary>
        /// Ends with a separator, so file names are appended to it directly.
        /// </summary>
        protected string m_sDataBaseFolder = CGlobalSettings.GetDataBaseFolder();
        protected string m_sWorkFolder;
        /// <summary>
        /// The Top folder has no trailing separator, hence the "/Log" here.
        /// </summary>
        private string m_sImportLog = CGlobalSettings.GetFolderValue(FolderType.Top) + "/Log/Import.log";
        /// <summary>
        /// Button answers for the current Run, used in order.
        /// </summary>
        private Queue<string> m_oAnswers;
        #endregion

        #region Constructor
        protected CTestHelper()
        {
            // xUnit creates a new instance for each test, so every test starts with empty tables
            // and no import log.
            ResetDatabase();
            if (File.Exists(m_sImportLog))
            {
                File.Delete(m_sImportLog);
            }
            // The "N" format gives 32 hex digits with no hyphens, which keeps folder names unique.
            m_sWorkFolder = Path.Combine(Path.GetTempPath(), "ArchiveTests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_sWorkFolder);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Empties every table but the counters.
        /// </summary>
        protected void ResetDatabase()
        {
            CDatabaseManager.GetInstance();
            using (SqliteConnection oConnection = Open())
            {
                // Every table except Lottery and sqlite_sequence is emptied, including
                // LicensedPanelTypes, so tests call License again afterwards.
                DataTable dtTables = Query(oConnection, "SELECT name FROM sqlite_master WHERE type = 'table' AND name NOT IN ('Lottery', 'sqlite_sequence')");
                foreach (DataRow oRow in dtTables.Rows)
                {
                    Execute(oConnection, "DELETE FROM " + oRow[0]);
                }
            }
        }

        /// <summary>
        /// Adds a panel (category "U") or template through the program's database manager, with its
        /// data file, iNotes notes and one account a number given.
        /// </summary>
        protected string AddPanel(string sName, string sCategory, short iPanelType, byte[] byData, int iNotes, params string[] sAccounts)
        {
            CAccountData oPanel = CAccountData.Create();
            oPanel.GUID = CUtility.GetGUID();
            oPanel.Name = sName;
            oPanel.Category = sCategory;
            oPanel.PanelType = iPanelType;
            oPanel.Description = sName + " description";
            // Fixed dates that the import tests compare after a round trip.
            oPanel.CreateDate = new DateTime(2020, 3, 7, 13, 5, 0);
            oPanel.LastModified = new DateTime(2021, 11, 30, 8, 0, 9);
            oPanel.LastCommunication = new DateTime(2022, 1, 2, 23, 59, 1);
            // The data file is named after the GUID and written to the database folder before the
            // row is inserted.
            oPanel.PifDataFile = oPanel.GUID + ".dat";
            File.WriteAllBytes(m_sDataBaseFolder + oPanel.PifDataFile, byData);
            CDatabaseManager.GetInstance().InsertRecord(DataType.PANEL, oPanel);
            // Note type IDs run from 1 to iNotes; iNotes 1 adds one note with memo "Memo 1".
            for (int iIndex = 1; iIndex <= iNotes; iIndex++)
            {
                CSystemNotesData oNote = CSystemNotesData.Create();
                oNote.PanelGUID = oPanel.GUID;
                oNote.NoteTypeID = iIndex;
                oNote.NoteHeader = "Header " + iIndex;
                oNote.Memo = "Memo " + iIndex;
                CDatabaseManager.GetInstance().InsertRecord(DataType.SYSTEMNOTES, oNote);
            }
            for (int iIndex = 0; iIndex < sAccounts.Length; iIndex++)
            {
                CPnlAcctsData oAccount = CPnlAcctsData.Create();
                oAccount.PanelGUID = oPanel.GUID;
                oAccount.AccountID = sAccounts[iIndex];
                // Area numbers follow the argument order from 1: "1001" is area 1 and "1002" is
                // area 2.
                oAccount.AreaNumber = iIndex + 1;
                CDatabaseManager.GetInstance().InsertRecord(DataType.PNLACCTS, oAccount);
            }
            return oPanel.GUID;
        }

        /// <summary>
        /// One event of a panel, through the program's database manager.
        /// </summary>
        protected static void AddHistory(string sPanelGuid, string sPanelName, string sEventName, DateTime dtEventDate)
        {
            CHistoryData oHistory = CHistoryData.Create();
            oHistory.HistoryID = CUtility.GetGUID();
            oHistory.EventID = 1;
            oHistory.EventDate = dtEventDate;
            oHistory.PanelGUID = sPanelGuid;
            oHistory.PanelName = sPanelName;
            oHistory.EventName = sEventName;
            oHistory.AccountNum = "1234";
            oHistory.AreaNum = "2";
            oHistory.Details = "Door 1";
            oHistory.CreateDate = dtEventDate;
            CDatabaseManager.GetInstance().InsertRecord(DataType.HISTORY, oHistory);
        }

        /// <summary>
        /// The rows of a table of the program's database manager that match a DataTable filter.
        /// </summary>
        protected DataRow[] Rows(TableType eTable, string sFilter)
        {
            // DataTable.Select filter syntax; an empty filter returns every row.
            return CDatabaseManager.GetInstance().GetDataTable(eTable).Select(sFilter);
        }

        /// <summary>
        /// The file that a panel row names in the database folder.
        /// </summary>
        protected byte[] DataFile(DataRow oPanel)
        {
            // The PIFDataFile column holds a name relative to the database folder.
            return File.ReadAllBytes(m_sDataBaseFolder + oPanel["PIFDataFile"]);
        }

        /// <summary>
        /// The import log of this test; DSF and XML imports share it with the default settings.
        /// </summary>
        protected string ImportLog()
        {
            // The constructor deleted the log, so File.ReadAllText throws if no import in this
            // test wrote it.
            return File.ReadAllText(m_sImportLog);
        }
        /// <summary>
        /// Runs Archive.exe's Main in this thread. Each answer is the text of the button to click in
        /// the next dialog ("OK=NAME" types NAME first); message boxes get OK.
        /// </summary>
        protected int Run(string[] sArgs, params string[] sAnswers)
        {
            // Each Run replaces the queue, so answers left over from an earlier Run are dropped.
            m_oAnswers = new Queue<string>(sAnswers);
            StringWriter oOutput = new StringWriter();
            TextWriter oOldOutput = Console.Out;
            // A Windows Forms timer ticks through the message loop of any modal dialog that Main
            // shows, so AnswerDialogs runs while Main waits in that dialog on this thread.
            Timer oTimer = new Timer();
            oTimer.Interval = 50;
            oTimer.Tick += AnswerDialogs;
            oTimer.Start();
            Console.SetOut(oOutput);
            try
            {
                return BRATEZA.Archive.Program.Main(sArgs);
            }
            finally
            {
                // Runs even if Main throws, so the console is always restored and the output kept.
                Console.SetOut(oOldOutput);
                oTimer.Stop();
                m_sOutput = oOutput.ToString();
            }
        }

        private void AnswerDialogs(object oSender, EventArgs oArgs)
        {
            foreach (Form oForm in Application.OpenForms)
            {
                // Only visible modal forms are answered.
                if (!oForm.Modal || !oForm.Visible)
                {
                    continue;
                }
                if (oForm is CMessageBox)
                {
                    // Labels are searched through nested controls, so every text on the box is
                    // recorded.
                    foreach (Label oLabel in Find<Label>(oForm))
                    {
                        m_oMessages.Add(oLabel.Text);
                    }
                    Click(oForm, "OK");
                }
                else if (m_oAnswers.Count == 0 || !(oForm is CChangeImportPanelName || oForm is CWarningDlg))
                {
                    m_oMessages.Add("Unexpected dialog: " + oForm.Text);
                    oForm.DialogResult = DialogResult.Cancel;
                }
                else
                {
                    // "OK=A2" splits into button "OK" and text "A2", typed into the form's first
                    // TextBox; "Skip All" has no '=' and only clicks.
                    string[] sAnswer = m_oAnswers.Dequeue().Split('=');
                    if (sAnswer.Length > 1)
                    {
                        Find<TextBox>(oForm)[0].Text = sAnswer[1];
                    }
                    Click(oForm, sAnswer[0]);
                }
                // At most one dialog is answered per tick; the next tick handles any that follow.
                return;
            }
        }

        private static void Click(Form oForm, string sButtonText)
        {
            foreach (Button oButton in Find<Button>(oForm))
            {
                if (oButton.Text == sButtonText)
                {
                    oButton.PerformClick();
                    return;
                }
            }
            // Naming a button that the form lacks throws.
            throw new InvalidOperationException("No button " + sButtonText + " on " + oForm.Text);
        }

        /// <summary>
        /// Depth-first search through every nested control, the parent itself excluded.
        /// </summary>
        private static List<T> Find<T>(Control oParent) where T : Control
        {
            List<T> oFound = new List<T>();
            foreach (Control oControl in oParent.Controls)
            {
                if (oControl is T)
                {
                    oFound.Add((T)oControl);
                }
                oFound.AddRange(Find<T>(oControl));
            }
            return oFound;
        }

        protected string WorkFile(string sName)
        {
            return Path.Combine(m_sWorkFolder, sName);
        }

        /// <summary>
        /// A licence would fill this table; the tests fill it for the panel types they use.
        /// </summary>
        protected void License(int iPanelType)
        {
            // Inserted with raw SQL, not through the database manager.
            Execute("INSERT INTO LicensedPanelTypes (PanelTypeId) VALUES (" + iPanelType + ")");
        }

        protected DataTable Query(string sSql)
        {
            using (SqliteConnection oConnection = Open())
            {
                return Query(oConnection, sSql);
            }
        }

        protected void Execute(string sSql)
        {
            using (SqliteConnection oConnection = Open())
            {
                Execute(oConnection, sSql);
            }
        }

        private SqliteConnection Open()
        {
            // Each helper opens and disposes its own connection to Archive.db in the database
            // folder.
            SqliteConnection oConnection = new SqliteConnection("Data Source=" + m_sDataBaseFolder + "Archive.db");
            oConnection.Open();
            return oConnection;
        }

        private static DataTable Query(SqliteConnection oConnection, string sSql)
        {
            DataTable dtResult = new DataTable();
            using (SqliteDataAdapter oAdapter = new SqliteDataAdapter(sSql, oConnection))
            {
                oAdapter.Fill(dtResult);
            }
            return dtResult;
        }

        private static void Execute(SqliteConnection oConnection, string sSql)
        {
            using (SqliteCommand oCommand = new SqliteCommand(sSql, oConnection))
            {
                oCommand.ExecuteNonQuery();
            }
        }
        #endregion
    }
}
