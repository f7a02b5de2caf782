/*
 * Turns a command line into one archive job and returns its exit code. The first argument picks an
 * exporter or importer, the second is the file, and any further arguments are panel GUIDs or, for
 * history, a filter. Export jobs set a CExport's panel list, backup and export-all flags, user
 * name and filter, then call ExportData; a BRATEZAGeneralException is shown in an error box and
 * gives 1. Import jobs set the restore flag and user, run ImportData and print the dialog result
 * with the imported, skipped and restricted counts. Exit codes are 0 for success, 1 for a failed
 * or cancelled job and 2 for bad usage.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

using BRATEZA.DataBaseManager;
using BRATEZA.ExceptionHandler;

namespace BRATEZA.Archive
{
    /// <summary>
    /// Starts one archive job: Archive.exe VERB FILE [GUID... | FILTER].
    /// </summary>
    public static class Program
    {
        #region Constants
        /// <summary>
        /// Written to standard error by Usage when there are too few arguments or the verb is
        /// unknown.
        /// </summary>
        private const string USAGE = "Usage: Archive.exe export-dsf FILE [GUID...] | backup-dsf FILE | import-dsf FILE"
            + " | restore-dsf FILE | export-xml FILE [GUID...] | backup-xml FILE | import-xml FILE | restore-xml FILE"
            + " | export-history FILE [FILTER]";
        #endregion

        #region Methods
        /// <summary>
        /// The jobs show Windows Forms message boxes and dialogs, which need a single-threaded
        /// apartment thread.
        /// </summary>
        [STAThread]
        public static int Main(string[] sArgs)
        {
            // Both the verb and the file are required; "export-dsf" alone returns 2.
            if (sArgs.Length < 2)
            {
                return Usage();
            }
            string sFileName = sArgs[1];
            // Every argument after the file is collected, so export-history takes only the first
            // as its filter and ignores the rest.
            ArrayList oPanelList = new ArrayList();
            for (int iIndex = 2; iIndex < sArgs.Length; iIndex++)
            {
                oPanelList.Add(sArgs[iIndex]);
            }

            switch (sArgs[0])
            {
                case "export-dsf":
                    // Without GUIDs, export-dsf exports every row of PanelTable. backup-dsf always
                    // takes OTHER_PanelTable and ignores any GUIDs given.
                    return Export(new CExportDSF(), sFileName, oPanelList.Count > 0 ? oPanelList : GetAllPanels(TableType.PanelTable), false, false, "");
                case "backup-dsf":
                    return Export(new CExportDSF(), sFileName, GetAllPanels(TableType.OTHER_PanelTable), true, false, "");
                case "export-xml":
                    // The XML exporter gets the list as given; an empty list sets ExportAll
                    // instead of being filled here. backup-xml always exports all.
                    return Export(new CExportXML(), sFileName, oPanelList, false, oPanelList.Count == 0, "");
                case "backup-xml":
                    return Export(new CExportXML(), sFileName, oPanelList, true, true, "");
                case "export-history":
                    // The filter is the first extra argument, or an empty string when there is
                    // none.
                    return Export(new CHistoryExportXML(), sFileName, oPanelList, false, false, oPanelList.Count > 0 ? oPanelList[0].ToString() : "");
                case "import-dsf":
                    // Each restore verb differs from its import verb only in the Restore flag.
                    return Import(new CImportDSF(), sFileName, false);
                case "restore-dsf":
                    return Import(new CImportDSF(), sFileName, true);
                case "import-xml":
                    return Import(new CImportXML(), sFileName, false);
                case "restore-xml":
                    return Import(new CImportXML(), sFileName, true);
                default:
                    return Usage();
            }
        }

        private static int Usage()
        {
            Console.Error.WriteLine(USAGE);
            // 2 keeps a usage error apart from a failed job, which returns 1.
            return 2;
        }

        /// <summary>
        /// The GUIDs of every row of the table that CExportDSF reads in that mode.
        /// </summary>
        private static ArrayList GetAllPanels(TableType eTable)
        {
            ArrayList oPanelList = new ArrayList();
            // Reads the whole table through the database manager singleton and keeps each row's
            // GUID column as text.
            foreach (DataRow oRow in CDatabaseManager.GetInstance().GetDataTable(eTable).Rows)
            {
                oPanelList.Add(oRow["GUID"].ToString());
            }
            return oPanelList;
        }

        private static int Export(CExport oExport, string sFileName, ArrayList oPanelList, bool bBackUp, bool bExportAll, string sFilter)
        {
            oExport.PanelList = oPanelList;
            oExport.BackUp = bBackUp;
            oExport.ExportAll = bExportAll;
            oExport.LoggedUser = Environment.UserName;
            oExport.FilterString = sFilter;
            // Only BRATEZAGeneralException is caught here; any other exception leaves Main.
            try
            {
                oExport.ExportData(sFileName);
            }
            catch (BRATEZAGeneralException oEx)
            {
                CErrorLog.GetInstance().ShowMessage(oEx);
                return 1;
            }
            return 0;
        }

        private static int Import(CImport oImport, string sFileName, bool bRestore)
        {
            oImport.Restore = bRestore;
            oImport.LoggedUser = Environment.UserName;
            if (oImport is CImportDSF)
            {
                // Only the DSF importer gets a ViperTLB.MainInterface object; the XML importer
                // runs without one.
                oImport.ViperObject = new ViperTLB.MainInterface();
            }
            DialogResult eResult = oImport.ImportData(sFileName);
            // The DialogResult prints as its name, e.g. "OK: imported 1, skipped 0, restricted 0";
            // the tests match this text.
            Console.WriteLine(eResult + ": imported " + oImport.ImportedAccountsCount + ", skipped "
                + oImport.SkippedAccountsCount + ", restricted " + oImport.RestrictedAccountsCount);
            // A history archive is only reported; the exit code still comes from eResult.
            if (oImport.ImportHistory)
            {
                Console.WriteLine("The file is a history archive: it was not imported.");
            }
            // Any result but OK, such as Cancel or Retry, gives 1.
            return eResult == DialogResult.OK ? 0 : 1;
        }
        #endregion
    }
}
