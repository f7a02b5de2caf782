/*
 * Runs the DSF jobs end to end through Run on an emptied database, then checks the written file's
 * bytes and text, the tables, the import log, the message boxes and the console summary.
 * Round-trip tests export panels made by AddPanel, empty the database, license the panel type and
 * import again. Other tests build DSF files by hand with WriteDsf to cover RAM2 files, an older
 * version tag and files that are not DSF. Answers to rename and warning dialogs are queued
 * separately for each Run call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Xunit;

using BRATEZA.DataBaseManager;
using BRATEZA.DataStorage;

namespace BRATEZA.Archive.Tests
{
    /// <summary>
    /// The DSF jobs: export-dsf, backup-dsf, import-dsf, restore-dsf and the RAM2 import.
    /// </summary>
    public class CDsfTests : CTestHelper
    {
        #region Data Members
        /// <summary>
        /// The content of a panel's data file; round-trip tests compare the imported data file's
        /// bytes with it.
        /// </summary>
        private static readonly byte[] DATA = { 1, 2, 3, 0, 255, 10 };
        /// <summary>
        /// One byte a character, so that a block can hold any byte.
        /// </summary>
        private static readonly Encoding LATIN1 = Encoding.GetEncoding(28591);
        #endregion

        #region Jobs
        [Fact]
        public void ExportDsfWritesEachPanelWithItsDataFileNotesAndAccounts()
        {
            // Shop has one note and two accounts, Bank a one-byte data file and no notes, and the
            // template of category T is expected to be left out of an export.
            string sShop = AddPanel("Shop", "U", 5, DATA, 1, "1001", "1002");
            string sBank = AddPanel("Bank", "U", 5, new byte[] { 7 }, 0);
            AddPanel("Template", "T", 5, DATA, 0);
            string sFile = WorkFile("out.dsf");

            // No GUIDs are passed, so Program collects the panels with GetAllPanels.
            Assert.Equal(0, Run(new[] { "export-dsf", sFile }));

            byte[] byFile = File.ReadAllBytes(sFile);
            string sText = Encoding.ASCII.GetString(byFile);
            // 2 panels: data, data file and notes each; 2 accounts; VERSIONINFO.
            Assert.Equal(9, BitConverter.ToInt32(byFile, 0));
            // Each panel's data file block is keyed "DATABASE;PIFDATA;" plus its GUID in the table
            // of contents; reading the bytes as ASCII lets the keys be searched as text.
            Assert.Contains("DATABASE;PIFDATA;" + sShop, sText);
            Assert.Contains("DATABASE;PIFDATA;" + sBank, sText);
            Assert.Contains("Memo 1", sText);
            Assert.Contains("1002", sText);
            Assert.DoesNotContain("Template", sText);
            // Message box texts are gathered by AnswerDialogs while the job runs.
            Assert.Contains("Export Complete", m_oMessages);
            // One activity report row is expected for the job, counting 2 panels; the template is
            // not counted.
            Assert.Single(Rows(TableType.ActivityReportTable, "Details = 'No. of panels exported: 2'"));
        }

        [Fact]
        public void BackupDsfWritesPanelsAndTemplates()
        {
            AddPanel("Shop", "U", 5, DATA, 0);
            AddPanel("Template", "T", 5, DATA, 0);
            string sFile = WorkFile("backup.dsf");

            // backup-dsf reads OTHER_PanelTable, which the test expects to hold both the panel and
            // the template.
            Assert.Equal(0, Run(new[] { "backup-dsf", sFile }));

            string sText = Encoding.ASCII.GetString(File.ReadAllBytes(sFile));
            Assert.Contains("Shop", sText);
            Assert.Contains("Template", sText);
            Assert.Contains("Backup Complete", m_oMessages);
            // The expected detail text has two spaces before "No.of templates"; Select matches it
            // exactly.
            Assert.Single(Rows(TableType.ActivityReportTable, "Details = 'No. of panels BackedUp: 1 and  No.of templates BackedUp: 1'"));
        }

        [Fact]
        public void ImportDsfAddsThePanelWithItsDataFileNotesAccountsAndDates()
        {
            AddPanel("Shop", "U", 5, DATA, 1, "1001", "1002");
            string sFile = WorkFile("shop.dsf");
            // The database is emptied after the export so the import has no name clash, and type 5
            // is licensed again because emptying also removed the licence rows.
            Run(new[] { "export-dsf", sFile });
            ResetDatabase();
            License(5);

            Assert.Equal(0, Run(new[] { "import-dsf", sFile }));

            // The summary line that Program.Import prints.
            Assert.Contains("OK: imported 1, skipped 0, restricted 0", m_sOutput);
            DataRow oPanel = Rows(TableType.PanelViewTable, "Name = 'Shop'")[0];
            Assert.Equal(DATA, DataFile(oPanel));
            // The fixed dates from AddPanel must survive the round trip to the second.
            Assert.Equal(new DateTime(2020, 3, 7, 13, 5, 0), oPanel["CreateDate"]);
            Assert.Equal(new DateTime(2021, 11, 30, 8, 0, 9), oPanel["LastModified"]);
            Assert.Equal("Shop description", oPanel["Description"]);
            string sGuid = oPanel["GUID"].ToString();
            // Notes and accounts are looked up by the GUID of the imported panel, so they must be
            // attached to it.
            Assert.Single(Rows(TableType.PanelNotesTable, "PanelGUID = '" + sGuid + "' AND Memo = 'Memo 1'"));
            Assert.Equal(2, Rows(TableType.PanelAccountAreaTable, "PanelGUID = '" + sGuid + "'").Length);
            Assert.Contains("The Panel Shop was imported.", ImportLog());
            Assert.Single(Rows(TableType.ActivityReportTable, "Details = 'No.of panels imported: 1'"));
        }

        [Fact]
        public void RestoreDsfRestoresPanelsAndTemplates()
        {
            AddPanel("Shop", "U", 5, DATA, 0);
            AddPanel("Template", "T", 5, DATA, 0);
            string sFile = WorkFile("backup.dsf");
            Run(new[] { "backup-dsf", sFile });
            ResetDatabase();
            License(5);

            Assert.Equal(0, Run(new[] { "restore-dsf", sFile }));

            // Both the panel and the template count as imported.
            Assert.Contains("OK: imported 2, skipped 0, restricted 0", m_sOutput);
            Assert.Equal(DATA, DataFile(Rows(TableType.PanelViewTable, "Name = 'Template' AND Category = 'T'")[0]));
            // The log wording differs: the panel is "restored" and the template "imported".
            Assert.Contains("The Panel Shop was restored.", ImportLog());
            Assert.Contains("The Template Template was imported", ImportLog());
        }

        [Fact]
        public void ImportDsfOfRam2FileAddsOnePanelThroughTheLegacyInterface()
        {
            // Product 900 with licensed panel type 17, as Ram2Entries names it.
            DefineRam2Product();
            string sFile = WorkFile("ram2.dsf");
            // The file's last block is "RAM2" under the VERSIONINFO key, which marks it as a RAM2
            // file.
            WriteDsf(sFile, Ram2Entries("Ram Shop"));

            Assert.Equal(0, Run(new[] { "import-dsf", sFile }));

            DataRow oPanel = Rows(TableType.PanelViewTable, "Name = 'Ram Shop'")[0];
            // The panel type comes from the PanelDefType row mapping "Ram Panel" to 17, and the
            // description from the MasterRx# entry.
            Assert.Equal("17", oPanel["PanelType"].ToString());
            Assert.Equal("RX-1", oPanel["Description"]);
            Assert.Equal(LATIN1.GetBytes("PANELDATA\u00c8"), DataFile(oPanel));
            // The imported panel exports again.
            Assert.Equal(0, Run(new[] { "export-dsf", WorkFile("again.dsf"), oPanel["GUID"].ToString() }));
            Assert.Contains("Export Complete", m_oMessages);
        }
        #endregion

        #region Rules
        [Fact]
        public void Ram2FileWithFewEntriesAddsOnlySystemNotesAndUnknownProductIsCancelled()
        {
            string sFile = WorkFile("notes.dsf");
            // A RAM2 file with only System_Notes and VERSIONINFO; the test expects it to add to
            // the all-accounts system notes and create no panel.
            WriteDsf(sFile, new[] { "System_Notes", "First note\u0010", "VERSIONINFO", "RAM2" });
            Assert.Equal(0, Run(new[] { "import-dsf", sFile }));
            Run(new[] { "import-dsf", sFile });

            // The key list is panel GUID "0" and the note type as an int.
            CSystemNotesData oNotes = (CSystemNotesData)CDatabaseManager.GetInstance().GetRecord(DataType.RAM_SYSTEM_NOTES,
                new ArrayList { "0", (int)SystemNotesType.ALL_ACCOUNTS_NOTES });
            Assert.Equal("First note\r\n-------------\r\nFirst note", oNotes.Memo);
            Assert.Empty(Rows(TableType.PanelViewTable, ""));

            WriteDsf(sFile, Ram2Entries("Ram Shop"));
            // The database was emptied by ResetDatabase at construction, so product 900 is unknown
            // and the import ends with Cancel and exit code 1.
            Assert.Equal(1, Run(new[] { "import-dsf", sFile }));
            Assert.Contains("Cancel: imported 0", m_sOutput);
            Assert.Empty(Rows(TableType.PanelViewTable, ""));
        }

        [Fact]
        public void FileThatIsNotDsfIsRejectedWithRetry()
        {
            string sFile = WorkFile("bad.dsf");
            // Bytes that are not a DSF file; the import answers Retry.
            File.WriteAllBytes(sFile, new byte[] { 5, 0, 0, 0, 200, 0, 0, 0, 1, 2, 3 });
            Assert.Equal(1, Run(new[] { "import-dsf", sFile }));
            Assert.Contains("Retry: imported 0", m_sOutput);

            // A file that WriteDsf builds with only a PANELS block and no VERSIONINFO entry is
            // rejected the same way.
            WriteDsf(sFile, new[] { "DATABASE;PANELS;x", "a;b;c" });
            Assert.Equal(1, Run(new[] { "import-dsf", sFile }));
            Assert.Contains("Retry: imported 0", m_sOutput);
            // Each of the two rejections showed one message box with that text.
            Assert.Equal(2, m_oMessages.FindAll(s => s.StartsWith("Not a valid DSF file to import!")).Count);
        }

        [Fact]
        public void OlderVersionTagReadsPanelDataDelimitedBySemicolons()
        {
            License(5);
            // 33 fields, all "0" except the ones set below; the row ends with a semicolon.
            string[] sFields = new string[33];
            for (int iIndex = 0; iIndex < sFields.Length; iIndex++)
            {
                sFields[iIndex] = "0";
            }
            // As this test fills them, field 1 holds the licensed panel type, 2 the name, 3 the
            // description, 10 the create date, 22 the category and 30 the GUID.
            sFields[1] = "5";
            sFields[2] = "Old Shop";
            sFields[3] = "Old description";
            sFields[10] = "3/7/2004 1:05:00 PM";
            sFields[22] = "U";
            sFields[30] = "old-guid";
            string sFile = WorkFile("old.dsf");
            // The data block "AB\0" is expected back as "AB". The version line names an older
            // version, which the test name says selects semicolon-delimited panel data.
            WriteDsf(sFile, new[] { "DATABASE;PANELS;old-guid", string.Join(";", sFields) + ";",
                "DATABASE;PIFDATA;old-guid", "AB\0", "DATABASE;PANEL-NOTES;old-guid", "",
                "VERSIONINFO", "EXPORT=RPS;VERSION=3.2.13;" });

            Assert.Equal(0, Run(new[] { "import-dsf", sFile }));

            DataRow oPanel = Rows(TableType.PanelViewTable, "Name = 'Old Shop'")[0];
            Assert.Equal("Old description", oPanel["Description"]);
            // "3/7/2004 1:05:00 PM" is expected to be read month first, as 7 March 2004 at 13:05.
            Assert.Equal(new DateTime(2004, 3, 7, 13, 5, 0), oPanel["CreateDate"]);
            Assert.Equal(Encoding.ASCII.GetBytes("AB"), DataFile(oPanel));
        }

        [Fact]
        public void NameClashAsksForNewNameAndHonoursOkSkipSkipAllAndCancel()
        {
            License(5);
            string sFile = WorkFile("abc.dsf");
            // The three panels are exported by explicit GUID and imported into the same database,
            // so every name clashes.
            Run(new[] { "export-dsf", sFile, AddPanel("A", "U", 5, DATA, 0), AddPanel("B", "U", 5, DATA, 0), AddPanel("C", "U", 5, DATA, 0) });

            // The answers are used in order: OK=A2 renames A to A2, Skip passes B, and Skip All
            // passes C with no further dialog, giving 1 imported and 2 skipped.
            Assert.Equal(0, Run(new[] { "import-dsf", sFile }, "OK=A2", "Skip", "Skip All"));
            Assert.Contains("OK: imported 1, skipped 2, restricted 0", m_sOutput);
            Assert.Single(Rows(TableType.PanelViewTable, "Name = 'A2'"));
            Assert.Contains("The Panel A was imported as A2.", ImportLog());
            Assert.Contains("The import of Panel B was skipped.", ImportLog());

            // Cancel at the first clash ends the import with exit code 1, leaving A, B, C and A2,
            // which makes 4.
            Assert.Equal(1, Run(new[] { "import-dsf", sFile }, "Cancel"));
            Assert.Contains("Cancel: imported 0", m_sOutput);
            Assert.Equal(4, Rows(TableType.PanelViewTable, "").Length);
        }

        [Fact]
        public void PanelOfUnlicensedTypeIsCountedRestrictedAndNotImported()
        {
            AddPanel("Shop", "U", 5, DATA, 0);
            string sFile = WorkFile("shop.dsf");
            Run(new[] { "export-dsf", sFile });
            // Emptying the database also empties LicensedPanelTypes, and License is not called
            // again, so type 5 is unlicensed.
            ResetDatabase();

            Assert.Equal(0, Run(new[] { "import-dsf", sFile }));

            // The panel is counted as restricted, not skipped, and the exit code is still 0.
            Assert.Contains("OK: imported 0, skipped 0, restricted 1", m_sOutput);
            Assert.Empty(Rows(TableType.PanelViewTable, ""));
            Assert.Contains("The Panel Shop was not imported due to license restriction.", ImportLog());
        }
        #endregion

        #region Helpers
        private void DefineRam2Product()
        {
            License(17);
            // PanelDefType links product 900 and type name "Ram Panel" to type id 17, and Site
            // gives that product's PIF definition; both match Ram2Entries.
            Execute("INSERT INTO PanelDefType (ProductID, PanelType, PanelTypeId) VALUES (900, 'Ram Panel', 17)");
            Execute("INSERT INTO Site (ProductID, PanelTypeId, PifDefinition) VALUES (900, 17, 'definition')");
        }

        private static string[] Ram2Entries(string sName)
        {
            // Pairs of TOC key and block text; ProductID and PanelType match DefineRam2Product.
            return new[] { "Account Title", sName, "ProductID", "900", "PanelType", "Ram Panel", "MasterRx#", "RX-1",
                "Street Name", "Main Street", "PIF", "PANELDATA\u00c8\u001a", "System_Notes", "", "VERSIONINFO", "RAM2" };
        }

        /// <summary>
        /// Writes a DSF file by hand: descriptor, blocks from offset 9, then the table of contents,
        /// from pairs of TOC key and block text.
        /// </summary>
        private static void WriteDsf(string sFile, string[] sEntries)
        {
            using (BinaryWriter oWriter = new BinaryWriter(File.Create(sFile)))
            {
                // Two array items make one entry, so an odd last item is dropped.
                int iCount = sEntries.Length / 2;
                List<int> oOffsets = new List<int>();
                int iOffset = 9;
                for (int iIndex = 0; iIndex < iCount; iIndex++)
                {
                    oOffsets.Add(iOffset);
                    // Character count equals byte count because LATIN1 writes one byte per
                    // character.
                    iOffset += sEntries[2 * iIndex + 1].Length;
                }
                // The descriptor is the entry count and then the table's offset, each a 4-byte
                // little-endian int written by BinaryWriter.
                oWriter.Write(iCount);
                oWriter.Write(iOffset);
                for (int iIndex = 0; iIndex < iCount; iIndex++)
                {
                    oWriter.Write(LATIN1.GetBytes(sEntries[2 * iIndex + 1]));
                }
                for (int iIndex = 0; iIndex < iCount; iIndex++)
                {
                    // Each TOC record is the key padded with spaces to 255 ASCII bytes plus its
                    // block's 4-byte offset, 259 bytes in all.
                    oWriter.Write(Encoding.ASCII.GetBytes(sEntries[2 * iIndex].PadRight(255)));
                    oWriter.Write(oOffsets[iIndex]);
                }
            }
        }
        #endregion
    }
}
