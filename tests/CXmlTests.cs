/*
 * Exercises the export-xml, backup-xml, import-xml and restore-xml jobs by passing argument arrays
 * to Run and checking its exit code, its output and the database afterwards. Each test builds
 * records with AddShop, AddPanel or AddRecords, runs an export or backup into a work file, and
 * often calls ResetDatabase and then License(5) before importing or restoring that same file. Some
 * tests edit the XML between the two runs to produce duplicate, damaged or older-format input. The
 * optional second argument to Run supplies the answer to prompts, such as "OK", "Cancel", "Skip
 * All" or "OK=Shop 2".
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using Xunit;

using BRATEZA.DataBaseManager;
using BRATEZA.DataStorage;
using BRATEZA.Encryption;

namespace BRATEZA.Archive.Tests
{
    /// <summary>
    /// The XML jobs: export-xml, backup-xml, import-xml and restore-xml.
    /// </summary>
    public class CXmlTests : CTestHelper
    {
        #region Data Members
        /// <summary>
        /// Six bytes that include 0 and 255, so the hex export covers both the lowest and the
        /// highest byte: 1,2,3,0,255,10 becomes "01020300FF0A" with Length 6.
        /// </summary>
        private static readonly byte[] DATA = { 1, 2, 3, 0, 255, 10 };
        #endregion

        #region Jobs
        [Fact]
        public void ExportXmlWritesTheSelectedPanelWithDataNotesAccountsAndUomSettings()
        {
            string sShop = AddShop();
            AddPanel("Bank", "U", 5, DATA, 0);
            string sFile = WorkFile("shop.xml");

            // export-xml takes the target file followed by one or more panel GUIDs. An exit code
            // of 0 means success and 1 means failure throughout these tests.
            Assert.Equal(0, Run(new[] { "export-xml", sFile, sShop }));

            // 0xFF 0xFE is the UTF-16 little-endian byte order mark, so the export must be written
            // as Unicode text.
            Assert.Equal(new byte[] { 0xFF, 0xFE }, new[] { File.ReadAllBytes(sFile)[0], File.ReadAllBytes(sFile)[1] });
            XmlDocument oXml = Load(sFile);
            Assert.Equal("6.0.0", oXml.SelectSingleNode("/RPS/ExportVersion").InnerText);
            Assert.Equal(1, oXml.SelectNodes("/RPS/Panels/Panel").Count);
            Assert.Equal("Shop", oXml.SelectSingleNode("//PanelData/Name").InnerText);
            Assert.Equal("6", oXml.SelectSingleNode("//PifData/Length").InnerText);
            // Each byte is written as two uppercase hex digits: 1→01, 2→02, 3→03, 0→00, 255→FF,
            // 10→0A.
            Assert.Equal("01020300FF0A", oXml.SelectSingleNode("//PifData/PifBinToHexData").InnerText);
            // Two notes, matching the note count of 2 that AddShop passes to AddPanel.
            Assert.Equal(2, oXml.SelectNodes("//PanelNotes").Count);
            // Accounts keep the order they were given in, so index 1 holds the second ID, "1002".
            Assert.Equal("1002", oXml.SelectNodes("//AccountInfo/Account/AccountID")[1].InnerText);
            Assert.Equal("7", oXml.SelectSingleNode("//UOMPanelSettings/ActionMask").InnerText);
            // The import test reads this same text back and compares it with a DateTime, so the
            // format must parse back to the same moment.
            Assert.Equal("07/03/2020 13:05:00", oXml.SelectSingleNode("//PanelData/CreateDate").InnerText);
            Assert.Contains("Export Complete", m_oMessages);

            // A failed export leaves no file open: the next export into the same file succeeds.
            File.Delete(m_sDataBaseFolder + sShop + ".dat");
            Assert.Equal(1, Run(new[] { "export-xml", sFile, sShop }));
            // Puts back the same bytes so that the third run has its input again. That run can
            // only succeed if the failed run released the file.
            File.WriteAllBytes(m_sDataBaseFolder + sShop + ".dat", DATA);
            Assert.Equal(0, Run(new[] { "export-xml", sFile, sShop }));
        }

        [Fact]
        public void BackupXmlWritesPanelsAndEveryOtherSection()
        {
            AddShop();
            AddPanel("Template", "T", 5, DATA, 0);
            AddRecords();
            string sFile = WorkFile("backup.xml");

            Assert.Equal(0, Run(new[] { "backup-xml", sFile }));

            XmlDocument oXml = Load(sFile);
            // Two panels: Shop and the template.
            Assert.Equal(2, oXml.SelectNodes("/RPS/Panels/Panel").Count);
            Assert.Equal("anna", oXml.SelectSingleNode("/RPS/Operators/OperatorData/UserName").InnerText);
            string sPassword = oXml.SelectSingleNode("/RPS/Operators/OperatorData/Password").InnerText;
            // The password is encrypted in the XML, and decrypting it with CEncryption returns the
            // stored value.
            Assert.NotEqual("secret", sPassword);
            Assert.Equal("secret", new CEncryption().DecryptString(sPassword));
            Assert.Equal("True", oXml.SelectSingleNode("/RPS/Operators/OperatorData/Active").InnerText);
            Assert.Equal("Front door", oXml.SelectSingleNode("/RPS/DataLock/DataLockData/Name").InnerText);
            // The XPath predicate compares the whole string, so the double spaces in the details
            // text must match exactly.
            Assert.NotNull(oXml.SelectSingleNode("/RPS/Activities/ActivityData[Details='No. of panels exported:  1 and  No.of templates exported:  1']"));
            Assert.Equal("Alarm", oXml.SelectSingleNode("/RPS/History/HistoryData/EventName").InnerText);
            Assert.Equal("Night", oXml.SelectSingleNode("/RPS/TimeWindows/TimeWindowData/Name").InnerText);
            Assert.Equal("Installer", oXml.SelectSingleNode("/RPS/Security/SecurityData/SecurityName").InnerText);
            Assert.Contains("Backup Complete", m_oMessages);

            // A section that fails stops the backup, which is reported as failed.
            Execute("INSERT INTO Activity (GUID, CreateDate, Details) VALUES ('broken', 'not a date', '')");
            // The 'not a date' value in CreateDate makes the Activity section fail, which turns
            // the whole job into exit code 1.
            Assert.Equal(1, Run(new[] { "backup-xml", sFile }));
            Assert.Contains(m_oMessages, s => s.StartsWith("Cannot Backup the data into XML file"));
        }

        [Fact]
        public void ImportXmlAddsThePanelWithAllNotesAccountsDataAndUomSettings()
        {
            string sFile = WorkFile("shop.xml");
            // The panel is created inside the argument list, so its GUID is what gets exported.
            Run(new[] { "export-xml", sFile, AddShop() });
            ResetDatabase();
            License(5);

            Assert.Equal(0, Run(new[] { "import-xml", sFile }));

            Assert.Contains("OK: imported 1, skipped 0, restricted 0", m_sOutput);
            // The imported panel is looked up by name rather than by the exported GUID.
            DataRow oPanel = Rows(TableType.PanelViewTable, "Name = 'Shop'")[0];
            string sGuid = oPanel["GUID"].ToString();
            Assert.Equal(DATA, DataFile(oPanel));
            // The CreateDate text from the export, parsed back into a DateTime.
            Assert.Equal(new DateTime(2020, 3, 7, 13, 5, 0), oPanel["CreateDate"]);
            Assert.Equal(2, Rows(TableType.PanelNotesTable, "PanelGUID = '" + sGuid + "'").Length);
            Assert.Equal(2, Rows(TableType.PanelAccountAreaTable, "PanelGUID = '" + sGuid + "'").Length);
            // The UOM record is keyed by the new panel GUID. An ActionMask of 7 shows that the
            // value set in AddShop came through the round trip.
            Assert.Equal(7, ((CUOMData)CDatabaseManager.GetInstance().GetRecord(DataType.UOMData, new object[] { sGuid })).ActionMask);
            Assert.Contains("The Panel Shop was imported.", ImportLog());
            Assert.Single(Rows(TableType.ActivityReportTable, "Details = 'No.of panels imported:  1'"));
        }

        [Fact]
        public void RestoreXmlRestoresPanelsTemplatesAndEveryOtherSection()
        {
            AddShop();
            AddPanel("Template", "T", 5, DATA, 0);
            AddRecords();
            string sFile = WorkFile("backup.xml");
            Run(new[] { "backup-xml", sFile });
            ResetDatabase();
            License(5);

            // "OK" answers the restore prompt. Two panels are counted as imported: Shop and the
            // template.
            Assert.Equal(0, Run(new[] { "restore-xml", sFile }, "OK"));

            Assert.Contains("OK: imported 2, skipped 0, restricted 0", m_sOutput);
            Assert.Single(Rows(TableType.PanelViewTable, "Name = 'Template' AND Category = 'T'"));
            DataRow oOperator = Rows(TableType.OperatorViewTable, "UserName = 'anna'")[0];
            Assert.Equal("secret", new CEncryption().DecryptString(oOperator["Password"].ToString()));
            Assert.Single(Rows(TableType.DataLockTable, "Name = 'Front door'"));
            Assert.Single(Rows(TableType.SecurityTable, "SecurityName = 'Installer'"));
            Assert.Single(Rows(TableType.TimeWindowsViewTable, "Name = 'Night'"));
            DataRow oHistory = Rows(TableType.HistoryReportTable, "EventName = 'Alarm'")[0];
            // The history row is linked to the GUID of the restored Shop panel, so restore
            // rewrites PanelGUID rather than keeping the backed-up value.
            Assert.Equal(Rows(TableType.PanelViewTable, "Name = 'Shop'")[0]["GUID"], oHistory["PanelGUID"]);
            Assert.Single(Rows(TableType.ActivityReportTable, "Details = 'No. of panels exported:  1 and  No.of templates exported:  1'"));
            // A panel of category T is logged as a Template rather than a Panel.
            Assert.Contains("The Template Template was restored.", ImportLog());

            // A backup without data locks has no DataLock element; the sections after it still restore.
            Execute("DELETE FROM DataLock");
            Run(new[] { "backup-xml", sFile });
            ResetDatabase();
            License(5);
            Assert.Equal(0, Run(new[] { "restore-xml", sFile }, "OK"));
            Assert.Single(Rows(TableType.HistoryReportTable, "EventName = 'Alarm'"));
            Assert.Single(Rows(TableType.TimeWindowsViewTable, "Name = 'Night'"));
            Assert.Single(Rows(TableType.SecurityTable, "SecurityName = 'Installer'"));
        }
        #endregion

        #region Rules
        [Fact]
        public void RestoreReplacesTheAccountOfTheSameNameAndCancelLeavesTheDatabase()
        {
            string sShop = AddShop();
            DataRow oOld = Rows(TableType.PanelViewTable, "Name = 'Shop'")[0];
            string sFile = WorkFile("backup.xml");
            Run(new[] { "backup-xml", sFile });
            License(5);

            // Cancelling returns 1 and leaves the existing Shop row under its original GUID.
            Assert.Equal(1, Run(new[] { "restore-xml", sFile }, "Cancel"));
            Assert.Single(Rows(TableType.PanelViewTable, "GUID = '" + sShop + "'"));

            Assert.Equal(0, Run(new[] { "restore-xml", sFile }, "OK"));
            // After OK there is still only one Shop. It has a new GUID and the same data, and the
            // old data file has been deleted.
            DataRow[] oPanels = Rows(TableType.PanelViewTable, "Name = 'Shop'");
            Assert.Single(oPanels);
            Assert.NotEqual(sShop, oPanels[0]["GUID"]);
            Assert.Equal(DATA, DataFile(oPanels[0]));
            Assert.False(File.Exists(m_sDataBaseFolder + oOld["PIFDataFile"]));
            // The counts cover the whole table. Two notes and two accounts mean the old panel's
            // rows were removed, not left beside the new ones.
            Assert.Equal(2, Rows(TableType.PanelNotesTable, "").Length);
            Assert.Equal(2, Rows(TableType.PanelAccountAreaTable, "").Length);
        }

        [Fact]
        public void NameClashInXmlRenamesOnOkAndStopsOnCancel()
        {
            License(5);
            string sFile = WorkFile("shop.xml");
            Run(new[] { "export-xml", sFile, AddShop() });

            // "OK=Shop 2" answers the name clash by supplying a new name, and the import log
            // records that rename.
            Assert.Equal(0, Run(new[] { "import-xml", sFile }, "OK=Shop 2"));
            Assert.Single(Rows(TableType.PanelViewTable, "Name = 'Shop 2'"));
            Assert.Contains("The Panel Shop was imported as Shop 2.", ImportLog());

            // "Skip All" still exits with 0 but counts the panel as skipped. "Cancel" exits with
            // 1.
            Assert.Equal(0, Run(new[] { "import-xml", sFile }, "Skip All"));
            Assert.Contains("OK: imported 0, skipped 1", m_sOutput);
            Assert.Equal(1, Run(new[] { "import-xml", sFile }, "Cancel"));
            Assert.Contains("Cancel: imported 0", m_sOutput);
            // Only the original Shop and Shop 2 exist; neither the skip nor the cancel added a
            // row.
            Assert.Equal(2, Rows(TableType.PanelViewTable, "").Length);
        }

        [Fact]
        public void PanelRepeatedInOneXmlIsImportedOnce()
        {
            string sFile = WorkFile("twice.xml");
            Run(new[] { "export-xml", sFile, AddShop() });
            string sXml = File.ReadAllText(sFile);
            int iStart = sXml.IndexOf("<Panel>");
            // The length runs from the start of "<Panel>" to just past "</Panel>", so it copies
            // exactly the first panel element.
            string sPanel = sXml.Substring(iStart, sXml.IndexOf("</Panel>") + "</Panel>".Length - iStart);
            // Inserts the copy in front of the original, giving two identical panel elements. The
            // file is rewritten as UTF-16 to match the export's encoding.
            File.WriteAllText(sFile, sXml.Insert(iStart, sPanel + Environment.NewLine + "    "), Encoding.Unicode);
            ResetDatabase();
            License(5);

            Assert.Equal(0, Run(new[] { "import-xml", sFile }));

            // The duplicate is imported once and is not counted as skipped.
            Assert.Contains("OK: imported 1, skipped 0, restricted 0", m_sOutput);
            Assert.Single(Rows(TableType.PanelViewTable, ""));
        }

        [Fact]
        public void PanelWithoutRecordIdIsPassedOverAndShortRecordStopsTheImport()
        {
            string sFile = WorkFile("three.xml");
            // All three panels go into one export file, in the order A, B, C.
            Run(new[] { "export-xml", sFile, AddPanel("A", "U", 5, DATA, 0), AddPanel("B", "U", 5, DATA, 0), AddPanel("C", "U", 5, DATA, 0) });
            XmlDocument oXml = Load(sFile);
            XmlNodeList oRecords = oXml.SelectNodes("/RPS/Panels/Panel/PanelData");
            // Panel A loses its PanelID value and panel C loses its Status element.
            oRecords[0]["PanelID"].InnerText = "";
            oRecords[2].RemoveChild(oRecords[2]["Status"]);
            oXml.Save(sFile);
            ResetDatabase();
            License(5);

            Assert.Equal(1, Run(new[] { "import-xml", sFile }));

            // A is passed over without being counted, B is imported, and C's short record stops
            // the import with "Retry" and exit code 1.
            Assert.Contains("Retry: imported 1, skipped 0", m_sOutput);
            Assert.Equal("B", Rows(TableType.PanelViewTable, "")[0]["Name"]);
            Assert.Single(Rows(TableType.PanelViewTable, ""));
        }

        [Fact]
        public void OlderXmlTakesPanelDataFromItsDataFile()
        {
            string sFile = WorkFile("old.xml");
            Run(new[] { "export-xml", sFile, AddShop() });
            XmlDocument oXml = Load(sFile);
            // Without ExportVersion the file is read as the older format.
            oXml.DocumentElement.RemoveChild(oXml.SelectSingleNode("/RPS/ExportVersion"));
            // Together with Length 6, the value 3 points at bytes 3 to 8 of old.Data. Those bytes
            // are 1,2,3,0,255,10, exactly DATA, which the final assertion confirms.
            oXml.SelectSingleNode("//PifBinToHexData").InnerText = "3";
            oXml.Save(sFile);
            // The data file sits next to old.xml and has the same base name.
            File.WriteAllBytes(WorkFile("old.Data"), new byte[] { 9, 9, 9, 1, 2, 3, 0, 255, 10, 9 });
            ResetDatabase();
            License(5);

            Assert.Equal(0, Run(new[] { "import-xml", sFile }));

            Assert.Equal(DATA, DataFile(Rows(TableType.PanelViewTable, "Name = 'Shop'")[0]));
        }

        [Fact]
        public void HistoryArchiveIsNotImported()
        {
            AddHistory(AddShop(), "Shop", "Alarm", new DateTime(2024, 5, 6, 7, 8, 9));
            string sFile = WorkFile("history.xml");
            Run(new[] { "export-history", sFile });

            // A history export is refused by import-xml with exit code 1, a "Cancel" summary and a
            // message naming the history archive.
            Assert.Equal(1, Run(new[] { "import-xml", sFile }));

            Assert.Contains("Cancel: imported 0", m_sOutput);
            Assert.Contains("history archive", m_sOutput);
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Panel "Shop" of type 5 with two notes, two accounts and UOM settings.
        /// </summary>
        private string AddShop()
        {
            // The note count of 2 and the account IDs "1001" and "1002" produce the notes and
            // accounts counted by the export, import and restore tests.
            string sGuid = AddPanel("Shop", "U", 5, DATA, 2, "1001", "1002");
            // The UOM record takes the panel GUID as its key. Its ActionMask of 7 is what the
            // tests check after export and import.
            CUOMData oUom = CUOMData.Create();
            oUom.GUID = sGuid;
            oUom.ActionMask = 7;
            oUom.PanelID = 5;
            CDatabaseManager.GetInstance().InsertRecord(DataType.PANELUOM, oUom);
            return sGuid;
        }

        /// <summary>
        /// One record of each backup-only section, the history one for panel "Shop".
        /// </summary>
        private void AddRecords()
        {
            COperatorData oOperator = COperatorData.Create();
            oOperator.GUID = Guid.NewGuid().ToString();
            oOperator.Name = "Anna";
            oOperator.UserName = "anna";
            // Stored here as plain text; the backup test expects it to appear encrypted in the
            // XML.
            oOperator.Password = "secret";
            oOperator.Active = true;
            oOperator.AuthorityLevel = 3;
            CDatabaseManager.GetInstance().InsertRecord(DataType.OPERATOR, oOperator);
            CDatalock oLock = CDatalock.Create();
            oLock.ID = 1;
            oLock.Type = 2;
            oLock.Value = 3;
            oLock.Name = "Front door";
            CDatabaseManager.GetInstance().InsertRecord(DataType.DATALOCK, oLock);
            CSecurity oSecurity = CSecurity.Create();
            oSecurity.SecurityID = 4;
            oSecurity.SecurityName = "Installer";
            oSecurity.MinimumLevel = 2;
            CDatabaseManager.GetInstance().InsertRecord(DataType.SECURITY, oSecurity);
            CTimeWindowData oWindow = CTimeWindowData.Create();
            oWindow.GUID = Guid.NewGuid().ToString();
            oWindow.WindowName = "Night";
            oWindow.StartTime = new DateTime(2000, 1, 1, 22, 0, 0);
            // The window ends on the following day, after midnight.
            oWindow.EndTime = new DateTime(2000, 1, 2, 6, 0, 0);
            oWindow.DayOfWeek = 127;
            CDatabaseManager.GetInstance().InsertRecord(DataType.TIMEWINDOW, oWindow);
            // The history record needs Shop's GUID, so AddShop must run before AddRecords, or the
            // [0] index fails.
            string sShop = Rows(TableType.PanelViewTable, "Name = 'Shop'")[0]["GUID"].ToString();
            AddHistory(sShop, "Shop", "Alarm", new DateTime(2024, 5, 6, 7, 8, 9));
        }

        private static XmlDocument Load(string sFile)
        {
            XmlDocument oXml = new XmlDocument();
            // The reader is disposed at the end of the block, so the file is not held open when a
            // test saves it or runs another job on it.
            using (XmlReader oReader = XmlReader.Create(sFile))
            {
                oXml.Load(oReader);
            }
            return oXml;
        }
        #endregion
    }
}
