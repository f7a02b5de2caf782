/*
 * Imports panels and templates from a DSF file into the database, or restores them when Restore is
 * set, and appends the outcome for each one to Import.log under the top folder's Log subfolder.
 * ImportData loads a CDSFDocument and walks its panel entries. For each entry it checks the panel
 * type against the panel type table and resolves name clashes through a rename dialog. It then
 * either writes the account record, PIF file and notes through the helper methods or hands a RAM2
 * file to m_oViperLegacy. For non-RAM2 panels, FillAccountData must run before ReadPifData and the
 * notes writers, because it produces the panel GUID and PIF file name they use. The counters
 * m_iImportedAcctsCount, m_iSkippedAcctsCount and m_iRestrictedAcctsCount and the SkipAll flag
 * carry state across panels; the document, log and progress window are closed in the finally block
 * whichever way the method exits.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Data;
using BRATEZA.UTIL;
using BRATEZA.DataStorage;
using BRATEZA.DataBaseManager;
using BRATEZA.GlobalSettings;
using BRATEZA.ConfigurationSettings;
using BRATEZA.ExceptionHandler;
using BRATEZA.BRATEZAControls;

namespace BRATEZA.Archive
{
    /// <summary>
    /// Class for importing DSF files
    /// </summary>
    public class CImportDSF : CImport
    {
        #region Local Variables

        /// <summary>
        /// Month and day without leading zeros, 12-hour clock with an AM/PM marker;
        /// GetDateInPCFormat uses it for every date field of a panel row.
        /// </summary>
        private const string EXPORT_DATE_FORMAT_DSF = "M/d/yyyy h:mm:ss tt";
        /// <summary>
        /// Fetched once in the constructor and used for the progress, error and activity texts.
        /// </summary>
        private CResourceManger m_oResourceManger = null;

        #endregion
        #region Constructor


        /// <summary>
        /// CImportDSF Constructor
        /// </summary>
        public CImportDSF()
            : base()
        {
            m_oResourceManger = CResourceManger.GetInstance();
        }

        #endregion

        /// <summary>
        /// Overridden method from Interface. Imports data from DSF file
        /// </summary>
        /// <param name="sFileName">File name from where data is imported</param>
        /// <returns>OK if imported successfully</returns>
        public override DialogResult ImportData(string sFileName)
        {
            // Set inside the name loop: true for load option "U" (a panel), false for a template.
            // It chooses the log wording and the counter that is incremented.
            bool bIsPanel = false;
            // Declared outside the try, with the other disposables, so that the finally block can
            // close them on every exit, including the early returns.
            StreamWriter impFile = null; 
            FileStream impLog = null;
            CDSFDocument document = null;
            CProgress oProgress = null;
            try
            {
                string[] sPanelData = new string[100];
                bool bNameChanged = false;
                string sNewPanelName = "";

                string[] sPanelNotesData;
                string[] sPanelAccounts;
                int iCounter;
                string sSiteKey = "";
                string sPifFileName = "";
                string sRefPanelGUID;
                int iNoOfPanelsImported = 0;
                int iNoOfTemplatesRestored = 0;

                document = new CDSFDocument(sFileName);
                document.LoadDocument();

                //Create a log file
                String sLogPath = CGlobalSettings.GetFolderValue(FolderType.Top) + "\\Log";
                // The log is opened in Append mode, so each run adds its header and entries after
                // earlier runs. The folder is created first because FileMode.Append still needs an
                // existing directory.
                String sLogFileName = sLogPath + "\\Import.log";

                if (!Directory.Exists(sLogPath))
                {
                    Directory.CreateDirectory(sLogPath);
                }

                impLog = new FileStream(sLogFileName, FileMode.Append, FileAccess.Write);
                impFile = new StreamWriter(impLog);

                bool bDuplicate = false;
                string sPanelId = "";
                string sNewName = "";

                bool bSkip = false; //True to skip the current panel


							// The header is written before any check, so even an early return
							// leaves a header in the log.
							if(Restore)
							{
								impFile.WriteLine("The following Panels/Templates were restored :" + "\r\nFrom File : " + 
									sFileName + "\r\nDate      : " + System.DateTime.Now);
							}
							else
							{
								impFile.WriteLine("The following Panels were imported : " + "\r\nFrom File : " + 
									sFileName + "\r\nDate      : " + System.DateTime.Now);
							}




                oProgress = new CProgress();
					if(Restore)
					{
						oProgress.Text = m_oResourceManger.GetResourceString("R5M_CRUX_23", "Restore");
						oProgress.ProgressText = m_oResourceManger.GetResourceString("R5M_CRUX_24", "Restoring ") + sFileName + "...";
					}
					else
					{
						oProgress.Text = m_oResourceManger.GetResourceString("R5M_CRUX_12", "Import");
						oProgress.ProgressText = m_oResourceManger.GetResourceString("R5M_CRUX_13", "Importing ") + sFileName + "...";
					}

                if (document.IsRam2Import)
                {
                    // With fewer than five TOC entries only the system notes are written, and OK
                    // is returned without entering the panel loop or showing the progress window.
                    if (document.TOCEntryCount < 5)
                    {
                        document.WriteSystemNotes();
								return DialogResult.OK; 
							}

                    // A product ID with no site defined for it cancels the whole RAM2 import.
                    bDuplicate = CDatabaseManager.GetInstance().
                                      CheckDuplicateRecord(TableType.SITE_TABLE, document.ProductID);
						  
                    if (bDuplicate == true)
						  {
							  // This return still runs the finally block, which closes the
							  // document, the log and the progress window.
							  return DialogResult.Cancel;
						  }

                    // A RAM2 file is handled as a single panel, so the loop runs once and reads
                    // the panel's name and type from the document properties instead of from a
                    // delimited row.
                    document.NumberOfPanelInfos = 1;
                }

					oProgress.ProgressValue = 0;
					oProgress.ProgressMax = document.NumberOfPanelInfos;
					oProgress.Show();

                for (int iIndex = 0; iIndex < document.NumberOfPanelInfos; iIndex++)
                {
                    // Incremented at the top of each pass, so the bar reaches its maximum on the
                    // last entry even when that entry is skipped or restricted.
                    oProgress.ProgressValue += 1;
                    bSkip = false;
                    bNameChanged = false;
                    bDuplicate = false;
                    sNewName = "";
                    sNewPanelName = "";
                    string sPanelType;
                    // Stays "U" for RAM2 files, so a RAM2 entry is always treated as a panel.
                    string sLoadOption = "U";

                    if (!document.IsRam2Import)
                    {
                        sPanelData = document.GetPanelData(iIndex).Split(document.Delimiter);

                        // A row with fewer than 31 fields throws IndexOutOfRangeException, and
                        // field 0 becomes the site key instead. The site key later selects which
                        // account entries belong to this panel.
                        try
                        {
                            sSiteKey = sPanelData[30];
                        }
                        catch
                        {
                            sSiteKey = sPanelData[0];
                        }

                        // For non-RAM2 panels this value is replaced by FillAccountData, which
                        // allocates its own file name.
                        sPifFileName = sPanelData[18];
                        sNewPanelName = sPanelData[2];
                        sLoadOption = sPanelData[22];
								sPanelType = sPanelData[1];
                    }
                    else
                    {
                        // The returned name is used later by document.ReadPifData and ImportRAMII.
                        sPifFileName = document.CreatePIFFile();
                        sNewPanelName = document.PanelName;
								sPanelType = document.PanelType.ToString();
                    }
					// Make sure the panel being imported has a spot available.
					DataTable dt = CDatabaseManager.GetInstance().GetDataTable(TableType.PANELTYPE_TABLE);
					// The type text is placed straight into a DataTable filter; for example, "37"
					// gives "PanelTypeId = 37". With no matching row the panel is counted as
					// restricted, not skipped.
					DataRow[] foundRow = dt.Select("PanelTypeId = " + sPanelType);
						if(foundRow.Length == 0)
						{
						impFile.WriteLine("\t\tThe Panel " + sNewPanelName + " was not imported due to license restriction.");
							m_iRestrictedAcctsCount ++;
						}
					else
					{
						// The loop repeats until the duplicate check returns true or the panel is
						// skipped. Each time the check returns false, the user is asked for a new
						// name, and the next pass checks that name. The name in the file is kept
						// for the "imported as" log lines.
						string sOrigPanelName = sNewPanelName;
						do
                    {   
                        // The name is read again on each pass because an Ok result from the dialog
                        // writes the new name into sPanelData[2] or document.PanelName.
                        if (!document.IsRam2Import)
                        {
                            sNewPanelName = sPanelData[2];
                        }
                        else
                        {
                            sNewPanelName = document.PanelName;
                        }

                        if (sLoadOption == "U")
                        {
                            bIsPanel = true;
                            bDuplicate = CDatabaseManager.GetInstance().CheckDuplicateRecord(
                                                               TableType.ACCOUNT_TABLE, sNewPanelName);
                            if (bDuplicate == true)
                            {
                                // sNewName is only set after a rename, and is the name shown in
                                // the "imported as" log lines.
                                if (bNameChanged)
                                {
                                    sNewName = sNewPanelName;
                                }
                            }
                        }
                        else
                        {
                            bIsPanel = false;
									 if(Restore)
									 {
                                bDuplicate = CDatabaseManager.GetInstance().CheckDuplicateRecord(
                                                                   TableType.TEMPLATE_TABLE, sNewPanelName);
										  if(bDuplicate == true)
										  {
											  if(bNameChanged)
											  {
												  sNewName = sNewPanelName;
											  }
										  }
									 }
									 else
									 {
										 // Outside Restore, templates are skipped without a
										 // dialog. The skip log below only reports panels or
										 // restores, so such a template is counted as skipped but
										 // gets no log line.
										 bSkip = true;
										 break;
									 }
                        }

                        if (bDuplicate == false)
                        {
                            // SkipAll is only consulted when the check returns false, so a later
                            // panel that passes the check is still imported.
                            if (SkipAll == true)
                            {
                                bSkip = true;
                                break;
                            }

                            CChangeImportPanelName oChangePanelImportName = new CChangeImportPanelName(sNewPanelName);

                            oChangePanelImportName.IsPanel = bIsPanel;

                            if (!document.IsRam2Import)
                            {
                                oChangePanelImportName.PanelType = short.Parse(sPanelData[1]);
                            }
                            else
                            {
                                oChangePanelImportName.PanelType = document.PanelType;
                            }

                            ChangeImportPanelNameResults oResult = oChangePanelImportName.DisplayDialog();

                            switch (oResult)
                            {
                                case ChangeImportPanelNameResults.Ok:

                                    if (!document.IsRam2Import)
                                    {
                                        sPanelData[2] = oChangePanelImportName.NewPanelName;
                                    }
                                    else
                                    {
                                        document.PanelName = oChangePanelImportName.NewPanelName;
                                    }

                                    bNameChanged = true;
                                    break;

                                case ChangeImportPanelNameResults.Cancel:
                                    // Cancel stops the remaining entries. Entries already imported
                                    // stay in the database, and no activity record is written.
                                    return DialogResult.Cancel;

                                case ChangeImportPanelNameResults.Skip:
                                    // Setting bDuplicate ends the do loop; bSkip then routes the
                                    // entry to the skip branch.
                                    bDuplicate = true;
                                    bSkip = true;
                                    break;

                                case ChangeImportPanelNameResults.SkipAll:
                                    // SkipAll stays set on this object, so later clashing entries
                                    // are skipped without showing the dialog.
                                    SkipAll = true;
                                    bDuplicate = true;
                                    bSkip = true;
                                break;
                            }
                        }
                    } while (bDuplicate != true);

                    if (bSkip == true)
                    {
                        if (bIsPanel == true)
                        {
									 if(!Restore)
									 {
                        impFile.WriteLine("\t\tThe import of Panel " + sNewPanelName + " was skipped.");
									 }
									 else
									 {
										 impFile.WriteLine("\t\tThe restore of Panel " + sNewPanelName + " was skipped.  ");
									 }
                    }
                        else if(Restore)
                    {
                        impFile.WriteLine("\t\tThe restore of Template " + sNewPanelName + " was skipped.  ");
                    }
                        m_iSkippedAcctsCount++;
                }
                    else
                    {
                        if (!document.IsRam2Import)
                        {
                            // FillAccountData returns the new GUID in sPanelId and the allocated
                            // PIF name in sPifFileName; both are needed by the calls that follow.
                            FillAccountData(sPanelData, ref sPanelId, ref sPifFileName);
                            ReadPifData(iIndex, document, sPifFileName);

                            sPanelNotesData = document.GetPanelNotes(iIndex).Split(document.NotesDelimiter);
                            WritePanelNotes(sPanelNotesData, sPanelId);

                            // Every account entry in the file is read, but only entries whose
                            // reference GUID equals this panel's site key are stored, under the
                            // new GUID.
                            for (iCounter = 0; iCounter < document.NumberOfPanelAccounts; iCounter++)
                            {
                                sPanelAccounts = document.GetPanelAccounts(iCounter, out sRefPanelGUID).Split(document.Delimiter);

                                if (sRefPanelGUID == sSiteKey)
                                {
                                    WriteAccountNotes(sPanelAccounts, sPanelId);
                                }
                            }

                        }
                        else //RAM2 IMPORT
                        {
                            string sAccountIds = "";
                            DataTable dtPanelType;
                            string sPifDefinition;

                            // The panel type serves as the condition text. If no row comes back,
                            // Rows[0] throws, the catch below runs and the method returns Retry.
                            dtPanelType = CDatabaseManager.GetInstance().GetDataTable(TableType.SITE_TABLE, ConditionType.NONE, document.PanelType);
                            sPifDefinition = dtPanelType.Rows[0]["PifDefinition"].ToString();

                            string sDescription = document.Description;
                            document.ReadPifData(sPifFileName);

                            // The description and the account IDs come back by ref and are copied
                            // into the document afterwards.
                            m_oViperLegacy.ImportRAMII(sFileName, document.PanelType,
                                                         sPifFileName, sPifDefinition, ref sDescription,
                                                         ref sAccountIds);

                            document.Description = sDescription;
                            document.FillAccountData(sAccountIds);
                        }

                        if (bIsPanel == true)
                        {
                            iNoOfPanelsImported++;
                            // bDuplicate is always true here, because the loop only exits that way
                            // without a skip. The "as" wording therefore appears whenever the user
                            // renamed the panel.
                            if (bDuplicate && bNameChanged)
                            {
                                if (!Restore)
                                {
                                    impFile.WriteLine("\t\tThe Panel " + sOrigPanelName + " was imported as " + sNewName + ".");
                                }
                                else
                                {
                                    impFile.WriteLine("\t\tThe Panel " + sOrigPanelName + " was restored as " + sNewName + ".");
                                }
                            }
                            else if (!Restore)
                            {
                                impFile.WriteLine("\t\tThe Panel " + sNewPanelName + " was imported.");
                            }
                            else
                            {
                                impFile.WriteLine("\t\tThe Panel " + sNewPanelName + " was restored.");
                            }
                            m_iImportedAcctsCount ++;
                        }
                        else
                        {
									// This branch is only reached under Restore, since templates
									// are skipped otherwise; the log line still says "imported".
									if(Restore)
									{
										iNoOfTemplatesRestored ++;
									}

                            if (bNameChanged && bDuplicate)
                            {
                                impFile.WriteLine("\t\tThe Template " + sOrigPanelName + " was imported as " + sNewName + ".");
                            }
                            else
                            {
                                impFile.WriteLine("\t\tThe Template " + sNewPanelName + " was imported");
                            }
                            m_iImportedAcctsCount ++;
                        }
                    }
                }
                }

                // The two blank lines separate this run from the next one in the appended log.
                impFile.WriteLine();
                impFile.WriteLine();

					if(!Restore)
					{
                CActivityTypeSettings.GetInstance().WriteToActivity(eActivityTypesID.RETRIEVE_PANELS_IMPORTED, LoggedUser,
                                       m_oResourceManger.GetResourceString("R5M_IMPORT_DSF_4", "No.of panels imported: " + iNoOfPanelsImported.ToString()));
					}
					else
					{
                CActivityTypeSettings.GetInstance().WriteToActivity(eActivityTypesID.RETRIEVE_PANELS_IMPORTED, LoggedUser,
                                       m_oResourceManger.GetResourceString("R5M_RESTORE_DSF_1", "No.of  panels restored: " + 
						 iNoOfPanelsImported.ToString() + " and  No.of templates restored:" + iNoOfTemplatesRestored.ToString()));
					}

                return DialogResult.OK;

            }
            catch (Exception ex)
            {
                // The exception is wrapped and then caught at once, so ShowMessage receives the
                // DSF message with the original exception inside; the caller gets Retry.
                try
                {
                    throw new BRATEZAGeneralException(m_oResourceManger.GetResourceString("R5M_IMPORT_DSF_1", 
                                                    "Not a valid DSF file to import!"), ex);
                }
                catch (BRATEZAGeneralException rx)
                {
                    CErrorLog.GetInstance().ShowMessage(rx);
                    return DialogResult.Retry;
                }
            }
            finally
            {
                if (document != null)
                {
                    document.Close();
                }
                if (impFile != null)
                {
                    // Closing the writer also closes impLog; the second Close on the stream below
                    // does nothing further.
                    impFile.Close();
                }
                if (impLog != null)
                {
                    impLog.Close();
                }
                if (null != oProgress)
                {
                    oProgress.Close();
                }
            }
        }

        #region Helper Functions

        /// <summary>
        /// Used to fill account data in the database
        /// </summary>
        /// <param name="sPanelData">Array of Panel Data</param>
        /// <param name="sPanelGUID">sPanelGUID</param>
        /// <param name="sPifFileName">sPifFileName</param>
			private void FillAccountData(string[] sPanelData, ref string sPanelGUID, ref string sPifFileName)
        {
            // The first row of LOTTERY_DATA holds a running FileID. It is incremented and saved
            // before the account is inserted, so every imported panel uses up one number.
            DataTable dtRam_app = CDatabaseManager.GetInstance().GetDataTable(TableType.LOTTERY_DATA);
            DataRow dr = dtRam_app.Rows[0];
            CLottery lottery = CLottery.Create();
            lottery.LoadData(dr);

            int iFileID = lottery.FileID + 1;
            lottery.FileID = iFileID;
            CDatabaseManager.GetInstance().SetRecord(DataType.LOTTERY_DATA, lottery);

            sPanelGUID = CUtility.GetGUID();

			// Panel type 48 takes the panel name plus ".xml" instead, although the FileID is still
			// incremented.
			if(short.Parse(sPanelData[1]) == 48)
			{
				sPifFileName = sPanelData[2] + ".xml";
			}
			else
			{
				// The number is padded to eight digits; for example, a stored FileID of 41 becomes
				// 42 and gives "00000042.dat".
				sPifFileName = String.Format("{0,0:00000000}", iFileID) + ".dat";
			}

            CAccountData oData = CAccountData.Create();

            oData.GUID = sPanelGUID;
            oData.PanelType = short.Parse(sPanelData[1]);
            oData.Name = sPanelData[2];
            oData.Description = sPanelData[3];
            oData.Address = sPanelData[5];
            oData.Contact = sPanelData[9];
            oData.CreateDate = GetDateInPCFormat(sPanelData[10]);
            oData.LastModified = GetDateInPCFormat(sPanelData[11]);
            oData.VoicePhone = sPanelData[14];
            oData.DataPhone = sPanelData[15];
            oData.PifDataFile = sPifFileName;
            // Every imported account is stored with Locked set to -1.
            oData.Locked = -1; //When imported set it to lock
            oData.TempPassCode = sPanelData[21];
            oData.RomRevision = sPanelData[17];
            oData.Category = sPanelData[22];
            oData.AccountID = sPanelData[23];

            // A field holding only "12:00:00 AM" means no value, and the default DateTime is
            // stored instead of a parsed date.
            if (sPanelData[13] == "12:00:00 AM")
            {
                oData.LastCommunication = new DateTime();
            }
            else
            {
                oData.LastCommunication = GetDateInPCFormat(sPanelData[13]);
            }

            if (sPanelData[24] == "12:00:00 AM")
            {
                oData.LastRecieve = new DateTime();
            }
            else
            {
                oData.LastRecieve = GetDateInPCFormat(sPanelData[24]);
            }

            // Older rows can have fewer fields. The first missing or unparsable field ends this
            // block, and fields set before it are kept: with 26 fields, LastSend is set, index 26
            // throws, and the record is still inserted.
            try
            {
                if (sPanelData[25] == "12:00:00 AM")
                {
                    oData.LastSend = new DateTime();
                }
                else
                {
                    oData.LastSend = GetDateInPCFormat(sPanelData[25]);
                }

                oData.TwoFishKey = sPanelData[26];
                oData.EncryptionType = int.Parse(sPanelData[27]);
                
                // The "0" prefix turns an empty field into 0; "2" becomes "02", which parses as 2.
                oData.UnattendedStatus = short.Parse("0" + sPanelData[28]);
                oData.EncryptionKey = int.Parse(sPanelData[31]);
                oData.Datalock = int.Parse(sPanelData[32]);
           }
            catch { }

            CDatabaseManager.GetInstance().InsertRecord(DataType.ACCOUNT_DATA, oData);
        }

        /// <summary>
        /// Writes panel notes into databse
        /// </summary>
        /// <param name="sPanelNotesData">Panel Notes Data</param>
        /// <param name="sPanelId">Panel ID</param>
        private void WritePanelNotes(string[] sPanelNotesData, string sPanelId)
        {
            // An empty first field means the panel has no notes, and nothing is inserted. Field 0
            // is the note type, field 1 the header and field 2 the memo.
            if (sPanelNotesData[0] == "")
            {
                return;
            }

            CSystemNotesData oData = CSystemNotesData.Create();
            oData.PanelGUID = sPanelId;
            oData.NoteTypeID = int.Parse(sPanelNotesData[0]);
            oData.NoteHeader = sPanelNotesData[1];
            oData.Memo = sPanelNotesData[2];

            CDatabaseManager.GetInstance().InsertRecord(DataType.SYSTEM_NOTES_DATA, oData);
        }

        /// <summary>
        /// Writes account notes into databse
        /// </summary>
        /// <param name="sPnlAcctsData">Account Notes Data</param>
        /// <param name="sPanelId">Panel ID</param>
        private void WriteAccountNotes(string[] sPnlAcctsData, string sPanelId)
        {
            // Field 0 only marks whether an entry is present; field 1 is the account ID and field
            // 2 the area number.
            if (sPnlAcctsData[0] == "")
            {
                return;
            }

            CPnlAcctsData oData = CPnlAcctsData.Create();
            oData.PanelGUID = sPanelId;
            oData.AccountID = sPnlAcctsData[1];
            oData.AreaNumber = int.Parse(sPnlAcctsData[2]);

            CDatabaseManager.GetInstance().InsertRecord(DataType.PNLACCT_DATA, oData);
        }

        /// <summary>
        /// Used to write the panel information database
        /// </summary>
        /// <param name="iIndex">The panel number</param>
        /// <param name="oDSFDocument">The opened document</param>
        /// <param name="sPifFileName">The PIF file name the panel info has to be written</param>
        private void ReadPifData(int iIndex, CDSFDocument oDSFDocument, string sPifFileName)
        {
            byte[] bPifInfo = oDSFDocument.GetPIFDataForPanel(iIndex);

            FileInfo info = new FileInfo(GetPathInDataBaseFolder(sPifFileName));
            // Create truncates any existing file with the same name.
            using (FileStream file = info.Create())
            {
                BinaryWriter write = new BinaryWriter(file);
                // All bytes but the last are written: a 512-byte block gives a 511-byte file. An
                // empty array gives a count of -1, which throws, and ImportData then returns
                // Retry.
                write.Write(bPifInfo, 0, bPifInfo.Length - 1);
            }
        }

        /// <summary>
        /// Builds the path of a file in the database folder and makes sure it stays inside that folder
        /// </summary>
        /// <param name="sFileName">The file name relative to the database folder</param>
        /// <returns>The path of the file in the database folder</returns>
        private static string GetPathInDataBaseFolder(string sFileName)
        {
            string sBase = CGlobalSettings.GetDataBaseFolder();
            // An empty base resolves to the current folder. A trailing separator is added so that
            // a sibling folder whose name merely begins with the base folder's name fails the
            // prefix check.
            string sBaseFull = Path.GetFullPath(String.IsNullOrEmpty(sBase) ? "." : sBase);
            if (!sBaseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                sBaseFull += Path.DirectorySeparatorChar;
            }
            // The file name is joined directly to the base, with no separator inserted. If the
            // base lacks a trailing separator, for example "Data" plus "x.dat", the result
            // resolves outside "Data\" and the check below throws.
            string sPath = sBase + sFileName;
            string sFull = Path.GetFullPath(sPath);
            // Comparison is case-insensitive. Names with ".." that resolve above the base folder
            // are rejected with an IOException before any file is created.
            if (!sFull.StartsWith(sBaseFull, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("The file " + sFileName + " is not within the database folder.");
            }
            // The unresolved joined path is returned; it is the form the caller uses to create the
            // file.
            return sPath;
        }

        /// <summary>
        /// Used to get a PC accessable format of date
        /// </summary>
        /// <param name="sDateTime">The date time string</param>
        /// <returns>The date time in PC waccessable format</returns>
        private DateTime GetDateInPCFormat(string sDateTime)
        {
            // Starts as the default DateTime and is passed by ref, so the default is returned if
            // the conversion leaves it unchanged.
            DateTime dtDateTime = new DateTime();
            CUtility.ConvertCustomToPCFormat(sDateTime, EXPORT_DATE_FORMAT_DSF, ref dtDateTime);

            return (dtDateTime);
        }

        #endregion
    }
}
