using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Xml;

using BRATEZA.DataBaseManager;
using BRATEZA.DataStorage;
using BRATEZA.BRATEZAControls;
using BRATEZA.ConfigurationSettings;
using BRATEZA.ExceptionHandler;
using BRATEZA.GlobalSettings;
using BRATEZA.Encryption;
using BRATEZA.UTIL;

namespace BRATEZA.Archive
{
	/// <summary>
	/// This class imports panels from XML archive files and restores archived data.
	/// </summary>
	public class CImportXML : CImport
	{
        /// <summary>
        /// The maximum number of bytes to read for each call to ReadBinHex()
        /// </summary>
        private const int MAX_READBINHEX_BYTES = 600000;
        /// <summary>
        /// Dates in the archive are day first, then month, with a 24-hour clock; GetDateInPCFormat
        /// hands this pattern to the conversion helper for every date field read here.
        /// </summary>
        private const string EXPORT_DATE_FORMAT_XML = "dd/MM/yyyy HH:mm:ss";

		/// <summary>
		/// Cached once by the constructor; every dialog, progress and activity text is fetched
		/// through it with an English fallback string, so an absent resource key still yields
		/// readable text.
		/// </summary>
		private CResourceManger m_oResourceManger = null;
        /// <summary>
        /// These four tables map an id read from the archive to the new id taken from the lottery
        /// counter, for users, holidays, schedules and user groups. Hashtable.Add throws on a
        /// repeated key, so one instance of this class cannot take the same archive id twice for
        /// one kind of record.
        /// </summary>
        private Hashtable m_oUserChanges = new Hashtable();
        private Hashtable m_oHolidayChanges = new Hashtable();
        private Hashtable m_oScheduleChanges = new Hashtable();
        private Hashtable m_oUserGrpChanges = new Hashtable();
        /// <summary>
        /// Maps each panel's archive GUID, field 30 of its record, to the GUID generated for it.
        /// ImportData checks it to drop a panel that already came in through this instance, and
        /// FillHistoryDataObject uses it to point restored history at the new GUID. Entries are
        /// only ever added in this class.
        /// </summary>
        private Hashtable m_oPnlAccountChanges = new Hashtable();

        System.Xml.XmlNode m_oXmlOperatorsNode;
        System.Xml.XmlNode m_oXmlDataLocksNode;
        System.Xml.XmlNode m_oXmlActivityNode;
        System.Xml.XmlNode m_oXmlHistoryNode;
        System.Xml.XmlNode m_oXmlTimeWindowNode;

        /// <summary>
        /// UpdateProgress counts up to this value and then wraps to 0, so the bar cycles every five
        /// steps instead of tracking a real total; most restore steps set the bar to this value
        /// when they finish.
        /// </summary>
        private int PROGRESS_MAX = 4;

        System.Xml.XmlNode m_oXmlSecurityNode;
		#region Constructor

		public CImportXML()
		{
			m_oResourceManger = CResourceManger.GetInstance();
		}

		#endregion

        /// <summary>
        /// Returns OK when the pass reaches its end after entering at least one PanelData record.
        /// It returns Cancel when the user backs out at the warning or rename dialog, when the
        /// first element checked is History, or when no PanelData record was found. It returns
        /// Retry when any exception escapes, after the error has been shown. The reader, log
        /// writer, log stream and progress window are closed in finally on every exit path.
        /// </summary>
        public override DialogResult ImportData(string sFileName)
        {
            // Set when a panel's archive GUID is already mapped; it is cleared right after the
            // name loop, so it only ever affects the record that set it.
            bool bDupCheck = false;
            bool bPifDataInXml = false;
            // Reused buffers, overwritten for every entry: three note fields (type, header, memo)
            // and two account fields (account id, area number).
            string[] strPanelNotesData = new string[3];
            string[] strPnlAcctsData = new string[2];
            // True for records whose category field is U. It picks the Panel or Template wording
            // in the log, the table used for the duplicate check, and which count the record adds
            // to.
            bool bPanelImported = false;
            int iPanelCount = 0;
            int iTemplateCount = 0;

            StreamWriter oSW = null;
            FileStream fs = null;
            CProgress oProgress = null;
            XmlTextReader oXmlTextReader = null;
            try
            {
                // The fixed read counts used below assume the default whitespace handling, where
                // indentation between elements comes back as its own node that ReadLines and
                // ReadNextElement step over.
                oXmlTextReader = new XmlTextReader(sFileName);
                // With no resolver the reader does not fetch external entities or DTDs that the
                // file may refer to.
                oXmlTextReader.XmlResolver = null;

                iPanelCount = 0;
                iTemplateCount = 0;

                // The log goes to a Log subfolder of the archive folder, created on first use;
                // FileMode.Append keeps entries from earlier runs and adds this run's header after
                // them.
                string sFolder = CGlobalSettings.GetFolderValue
                    (FolderType.FOLDER_ARCHIVE) + "\\Log";
                string sLogFile = sFolder + "\\Import.log";
                if (!Directory.Exists(sFolder))
                    Directory.CreateDirectory(sFolder);

                fs =
                    new FileStream(sLogFile,
                    FileMode.Append, FileAccess.Write);
                oSW = new StreamWriter(fs);
                // The header names the source file and the current time; one line per panel
                // follows, and a completion line is written only when the run reaches its end.
                if (Restore)
                    oSW.WriteLine("The following Panels/Templates/Enterprises were restored :" + "\r\n" +
                        "From File : " + sFileName + "\r\n" + "Date      : " + DateTime.Now);
                else
                    oSW.WriteLine("The following Panels/Enterprises were imported :" + "\r\n" +
                          "From File : " + sFileName + "\r\n" + "Date      : " + DateTime.Now);

                // Each PanelData record must hold at least this many child elements in export
                // order, because FillAccountData reads indexes up to 41; a record with fewer makes
                // ReadNextElement throw, which ends the run with Retry.
                int nParamListCount = 42;
                string[] strFieldData = new string[nParamListCount];

                // One progress window is shared by the panel loop and all the restore steps; each
                // restore step resets the value to 0 when it starts.
                oProgress = new CProgress();
                if (Restore)
                {
                    // Restore asks for confirmation before anything is read; Cancel here returns
                    // before the progress window is shown, and finally still closes the reader and
                    // the log, which then holds only the header.
                    CWarningDlg oWarningDlg = new CWarningDlg();
                    DialogResult dgRes = oWarningDlg.ShowWarningDialog();
                    if (dgRes == DialogResult.Cancel)
                    {
                        return DialogResult.Cancel;
                    }
                    oProgress.Text = m_oResourceManger.GetResourceString
                        ("R5M_CRUX_23", "Restore");
                    oProgress.ProgressText = m_oResourceManger.GetResourceString
                        ("R5M_CRUX_24", "Restoring ") + sFileName + "...";
                }
                else
                {
                    oProgress.Text = m_oResourceManger.GetResourceString
                        ("R5M_CRUX_12", "Import");
                    oProgress.ProgressText = m_oResourceManger.GetResourceString
                        ("R5M_CRUX_13", "Importing ") + sFileName + "...";
                }
                // DoEvents processes pending window messages before the progress window is set up
                // and shown.
                Application.DoEvents();
                oProgress.ProgressValue = 0;
                oProgress.ProgressMax = PROGRESS_MAX;
                oProgress.Show();

                bPifDataInXml = false;

                //Read XML
                ReadLines(oXmlTextReader, 5);
                // Five reads move the reader from the start of the document onto the node whose
                // name the next two checks test, so that count must match the exporter's header
                // layout. xmlVersion stays empty when no ExportVersion element is found there.
                string xmlVersion = "";

                // Stays false until the first PanelData record is entered; if it is still false
                // after the loop, the method returns Cancel instead of OK.
                ValidXMLtoImport = false;

                // When the node at this point is named History, the method sets ImportHistory and
                // returns Cancel without reading or writing any panel.
                if (oXmlTextReader.Name == "History")
                {
                    ImportHistory = true;
                    return DialogResult.Cancel;
                }
                // Files carrying ExportVersion embed panel data as hex inside the XML, so
                // bPifDataInXml picks ReadPifData. Without it the bytes are read from a companion
                // ".Data" file at an offset stored in the XML.
                if (oXmlTextReader.Name == "ExportVersion")
                {
                    // Read moves from the ExportVersion start tag onto its text node, whose Value
                    // is the version string.
                    oXmlTextReader.Read();
                    xmlVersion = oXmlTextReader.Value;
                    bPifDataInXml = true;
                }
                else
                    bPifDataInXml = false;

                //check which version is importing
                bool bVersion = false;//If xmlversion>5.9.1 check for the UOM nodes 
                // VersionComparator returns 1 only for a strictly newer three-part version. For
                // example, "5.10.0" gives 1 because the parts are compared as numbers, "5.9.1"
                // gives 0, and an empty or two-part version gives -2; in all but the first case
                // the UOM section is not read.
                int nComparisonResult = VersionComparator(xmlVersion, "5.9.1");
                if (nComparisonResult > 0)
                {
                    bVersion = true;
                }

                #region xml data reading
                // Each pass handles one panel. A path that continues must leave the reader on a
                // node named Panel for another pass; any other name ends the loop.
                do
                {
                    // When no further PanelData exists, the reader stops at end of file on a node
                    // with another name, and the loop breaks.
                    ReadTillString(oXmlTextReader, "PanelData");
                    if (oXmlTextReader.Name == "PanelData")
                        oXmlTextReader.Read();
                    else
                        break;

                    //validate for XML, for whether it is a proper XML to import

                    try
                    {
                        ValidXMLtoImport = true;
                        // The array is reused across panels. A record that ends early is passed
                        // on to the outer catch, so no panel is imported with the values left
                        // from the previous one.
                        for (int i = 0; i < nParamListCount; i++)
                        {
                            strFieldData[i] = ReadNextElement(oXmlTextReader);
                        }
                    }
                    catch
                    {
                        // Rethrows unchanged, so a short or malformed record reaches the outer
                        // handler and the method returns Retry.
                        throw;
                    }

                    string typeId = strFieldData[1];
                    if (typeId == "")
                        typeId = "0";


                    // An empty type id is looked up as "0". A type with no row in the account file
                    // table is dropped; only a non-zero one is logged as a license restriction and
                    // counted as restricted.
                    DataTable oDataTable = CDatabaseManager.GetInstance().GetDataTable
                            (TableType.TABLE_ACCOUNT_FILE);
                    DataRow[] foundRows;
                    // Single quotes are doubled so the id stays a single literal inside the
                    // DataTable.Select filter; for example, an id of a'b becomes 'a''b'.
                    foundRows = oDataTable.Select("PanelTypeId = '" + typeId.Replace("'", "''") + "'");
                    if (foundRows.Length == 0)
                    {
                        if (typeId != "0")
                        {

                            oSW.WriteLine("\t\t" + "The Panel " + strFieldData[2] +
                                " was not imported due to license restriction.");
                            m_iRestrictedAcctsCount++;
                        }
                        // Moves to the next node named Panel, and then two reads pass it and the
                        // whitespace after it, so that the loop condition tests the node that
                        // follows.
                        ReadTillString(oXmlTextReader, "Panel");
                        ReadLines(oXmlTextReader, 2);
                        continue;
                    }

                    // In a do-while, continue jumps to the condition, so the reader is first moved
                    // past the closing Panel tag, as for a restricted panel above.
                    if (strFieldData[0] == "") // dbrecord id
                    {
                        ReadTillString(oXmlTextReader, "Panel");
                        ReadLines(oXmlTextReader, 2);
                        continue;
                    }

                    // FillAccountData fills this with the new GUID. The notes, accounts and UOM
                    // writers attach their rows to it, never to the GUID in the archive.
                    string strNewPanelGUID = "";

                    // Field 18 is only a starting value: FillAccountData always replaces it with a
                    // name built from the type id and either the panel name or the file counter.
                    string strPifFileName = strFieldData[18];
                    // Set by the duplicate-name check; true means the name is free and ends the
                    // resolution loop below. bNameChanged records that the dialog gave a new name,
                    // so strNewName is filled only after that new name has passed the check.
                    bool bPanelNotInDd = true;
                    bool bSkip = false;
                    bool bTemplateSkipped = false;
                    bool bNameChanged = false;

                    // The name as it appears in the archive is kept for the log, even if the
                    // rename dialog later changes field 2.
                    string strOrigName = strFieldData[2];
                    string strNewName = "";

                    // Loops until the name is usable. Restore frees the name by deleting the
                    // existing record and checking again. Import accepts a free name, skips under
                    // SkipAll, or asks the user and retries with any new name given. break leaves
                    // the loop early for records that are skipped or were already imported.
                    do
                    {
                        // Category U is always checked against the panel table, and any other
                        // category only on restore; a type id of 48 uses the template table
                        // instead. A true result from CheckDuplicateRecord is treated as the
                        // trimmed name being free.
                        if(strFieldData[22] == "U")
                        {
                            if (short.Parse(strFieldData[1]) == 48)
                                bPanelNotInDd = CDatabaseManager.GetInstance().
                                    CheckDuplicateRecord(TableType.TABLE_TEMPLATE, strFieldData[2].Trim());
                            else
                                bPanelNotInDd = CDatabaseManager.GetInstance().
                                    CheckDuplicateRecord(TableType.TABLE_PANEL, strFieldData[2].Trim());
                            if (bPanelNotInDd)
                            {
                                if (bNameChanged)
                                {
                                    strNewName = strFieldData[2];
                                }
                            }
                             bPanelImported = true;
                        }
                        else
                        {
                            // Records not in category U are handled only on restore; during an
                            // import they are skipped without the dialog and without adding to the
                            // skipped count.
                            bPanelImported = false;
                            if (Restore)
                            {
                                if (short.Parse(strFieldData[1]) == 48)
                                    bPanelNotInDd = CDatabaseManager.GetInstance().
                                        CheckDuplicateRecord(TableType.TABLE_TEMPLATE, strFieldData[2].Trim());
                                else
                                    bPanelNotInDd = CDatabaseManager.GetInstance().
                                        CheckDuplicateRecord(TableType.TABLE_ACCOUNT, strFieldData[2].Trim());
                                if (bPanelNotInDd)
                                {
                                    if (bNameChanged)
                                    {
                                        strNewName = strFieldData[2];
                                    }
                                }
                            }
                            else
                            {
                                ReadTillString(oXmlTextReader, "Panel");
                                bSkip = true;
                                bTemplateSkipped = true;
                                break;
                            }
                        }

                        // The archive GUID is already mapped, so this panel was brought in
                        // earlier. The reader moves to the next Panel or Enterprise node, and
                        // after the loop bDupCheck sends control to the next record without
                        // logging or counting it.
                        if (m_oPnlAccountChanges.ContainsKey(strFieldData[30]))
                        {
                            bPanelNotInDd = true;
                            bDupCheck = true;
                            ReadTillString(oXmlTextReader, "Panel", "Enterprise");
                            break;
                        }
                        // On restore a clash is resolved by deleting the existing record by name,
                        // with category U or T. continue then reruns the check, which can now find
                        // the name free and leave the loop.
                        if(Restore)
                        {
                            if (!bPanelNotInDd)
                            {
                                if (bPanelImported)
                                    DeletePanelByName(strFieldData[2], "U");
                                else
                                    DeletePanelByName(strFieldData[2], "T");
                            }
                            continue;
                        }
                        if (bPanelNotInDd)
                        {
                            continue;
                        }
                        else if (SkipAll)
                        {
                            // Once SkipAll has been chosen, every later clash is skipped without
                            // showing the dialog again.
                            ReadTillString(oXmlTextReader, "Panel");
                            bSkip = true;
                            break;
                        }
                        // The dialog is seeded with the current name, the parsed type id and
                        // whether this is a panel. Ok retries the check with the trimmed new name;
                        // Skip and SkipAll move the reader to the next Panel or Panels node.
                        CChangeImportPanelName oChgPnlName = new
                            CChangeImportPanelName(strFieldData[2]);
                        oChgPnlName.PanelType = 
                            short.Parse(strFieldData[1]);
                        oChgPnlName.IsPanel = bPanelImported;
                        ChangeImportPanelNameResults oRes = oChgPnlName.DisplayDialog();
                        switch (oRes)
                        {
                            case ChangeImportPanelNameResults.Ok:
                                strFieldData[2] = oChgPnlName.NewPanelName.Trim();
                                bNameChanged = true;
                                break;
                            case ChangeImportPanelNameResults.Cancel:
                                // Cancel stops the whole run: the note is logged and Cancel is
                                // returned, while rows already written for earlier panels remain
                                // in the database.
                                oSW.WriteLine("\t\t" + "The import/restore of panels was cancelled");
                                oSW.WriteLine();
                                return DialogResult.Cancel;
                            case ChangeImportPanelNameResults.Skip:
                                ReadTillString(oXmlTextReader, "Panel", "Panels");
                                bSkip = true;
                                bPanelNotInDd = true;
                                break;
                            case ChangeImportPanelNameResults.SkipAll:
                                ReadTillString(oXmlTextReader, "Panel", "Panels");
                                bPanelNotInDd = true;
                                SkipAll = true;
                                bSkip = true;
                                break;
                        }
                    } while (!bPanelNotInDd) ;

                    // Cleared before continue, so the flag does not carry over into the next
                    // record.
                    if (bDupCheck == true)
                    {
                        bDupCheck = false;
                        continue;
                    }

                    // Skipped records are logged under their archive name. Templates skipped
                    // during an import are not counted, and WriteToImportLog writes nothing for
                    // them.
                    if (bSkip)
                    {
                        if (bPanelImported)
                            WriteToImportLog(strOrigName, "", "Panel", oSW, false);
                        else
                            WriteToImportLog(strOrigName, "", "Template", oSW, false);
                        if (bTemplateSkipped == false)
                            m_iSkippedAcctsCount++;
                        UpdateProgress(oProgress);
                        continue;
                    }

                    // After this call strNewPanelGUID holds the newly generated panel GUID and
                    // strPifFileName the new panel data file name. The notes, accounts, UOM
                    // settings and the panel data readers below all depend on them.
                    FillAccountData(strFieldData, ref strNewPanelGUID, ref strPifFileName);

                    // The bar moves one step for each panel once its account row has been written.
                    UpdateProgress(oProgress);

                    // Steps off the node after the last field before the panel data section is
                    // searched for.
                    oXmlTextReader.Read();

                    // Either way the bytes are written to the database folder under
                    // strPifFileName. Without ExportVersion they come from a file named like the
                    // archive with its last four characters replaced, so Backup.xml is read as
                    // Backup.Data.
                    if (bPifDataInXml)
                        ReadPifData(oXmlTextReader, strPifFileName);
                    else
                        ReadPifFile(oXmlTextReader, strPifFileName, sFileName.Substring(0, sFileName.Length - 4) + ".Data");

                    ReadTillString(oXmlTextReader, "PanelNotes");

                    // At least one note element is expected. WritePanelNotes ignores one whose
                    // type is empty, and the loop ends when three reads later the reader is no
                    // longer on a PanelNotes node.
                    do
                    {

                        oXmlTextReader.Read();

                        for (int i = 0; i < 3; i++)
                        {

                            strPanelNotesData[i] = ReadNextElement(oXmlTextReader);

                        }

                        WritePanelNotes(strPanelNotesData, strNewPanelGUID);

                        // This skips the closing tag and the whitespace around it, three nodes, to
                        // reach the next sibling.
                        ReadLines(oXmlTextReader, 3);

                    } while (oXmlTextReader.Name == "PanelNotes");

                    // Account entries follow the notes; as with notes, at least one Account
                    // element is always read, even if both of its fields are empty.
                    ReadTillString(oXmlTextReader, "Account");

                    // Account entries take three reads between records, as notes do, to match the
                    // exporter layout.
                    do
                    {
                        oXmlTextReader.Read();

                        for (int i = 0; i < 2; i++)
                        {
                            strPnlAcctsData[i] = ReadNextElement(oXmlTextReader);
                        }

                        WriteAccountNotes(strPnlAcctsData, strNewPanelGUID);

                        ReadLines(oXmlTextReader, 3);

                    } while (oXmlTextReader.Name == "Account");

                    //READ UOM NODES ONLY IF importing > 5.9.1
                    if (bVersion)
                    {
                        // Searched only when the version check passed. After one Read to step
                        // inside, the first two child elements are taken as the action mask and
                        // the panel type id, in that order.
                        ReadTillString(oXmlTextReader, "UOMPanelSettings");
                        oXmlTextReader.Read();

                        string sActionMask = ReadNextElement(oXmlTextReader);
                        string sPanelTypeId = ReadNextElement(oXmlTextReader);

                        WriteUOMPanelSettings(sActionMask, sPanelTypeId, strNewPanelGUID);
                    }
                    

                    // As for a restricted panel, the reader goes to the next Panel node and two
                    // more reads leave it where the loop condition tests for another Panel.
                    ReadTillString(oXmlTextReader, "Panel");
                    ReadLines(oXmlTextReader, 2);

                    // Panels and templates both add to m_iImportedAcctsCount, but only panels add
                    // to iPanelCount, which is the count the import activity entry reports.
                    if (bPanelImported)
                    {
                        iPanelCount += 1;
                        WriteToImportLog(strOrigName, strNewName, "Panel",
                            oSW, true);
                        m_iImportedAcctsCount += 1;
                    }
                    else
                    {
                        iTemplateCount += 1;
                        WriteToImportLog(strOrigName, strNewName, "Template",
                            oSW, true);
                        m_iImportedAcctsCount += 1;
                    }
                } while (oXmlTextReader.Name == "Panel");

                if (Restore)
                {
                    // The restore sections are read only when an Operators node follows the
                    // panels. Their order is fixed: each step resumes wherever the previous one
                    // left the reader, and history comes after the panels so that their new GUIDs
                    // are already mapped.
                    ReadTillString(oXmlTextReader, "Operators");

                    if (oXmlTextReader.Name == "Operators")
                    {
                        // Each step shows its own errors in a message box and then returns, so a
                        // failure in one does not stop the later steps or change this method's
                        // result.
                        RestoreOperatorData(oProgress, oXmlTextReader);
                        RestoreDataLockData(oProgress, oXmlTextReader);
                        RestoreActivityData(oProgress, oXmlTextReader);
                        RestoreHistoryData(oProgress, oXmlTextReader);
                        RestoreTimeWindowData(oProgress, oXmlTextReader);
                        RestoreSecurityData(oProgress, oXmlTextReader);
                    }
                }

                #endregion

                oSW.WriteLine();
                oSW.WriteLine();
                if (ValidXMLtoImport == false)
                {
                    return DialogResult.Cancel;
                }
                // An import reports only the panel count, while a restore reports both panels and
                // templates; both entries use the panel import activity type and LoggedUser.
                if (!Restore)
                {
                    oSW.WriteLine("Import Complete" + "\t" + "Date      : " +
                        DateTime.Now);
                    string sDescription = m_oResourceManger.GetResourceString
                        ("R5M_IMPORT_XML_2", "No.of panels imported: ") + " " + iPanelCount.ToString();
                    CActivityTypeSettings.GetInstance().WriteToActivity
                        (eActivityTypesID.ACTTYPE_PANEL_IMPORT, LoggedUser, sDescription);
                }
                else
                {
                    oSW.WriteLine("Restore Complete" + "\t" + "Date      : " +
                        DateTime.Now);
                    string sDescription = m_oResourceManger.GetResourceString
                        ("R5M_RESTORE_XML_1", "No.of panels restored: ") + " " + iPanelCount.ToString()
                        + " " +
                     m_oResourceManger.GetResourceString
                        ("R5M_RESTORE_XML_2", " and  No.of templates restored:") + " " + iTemplateCount.ToString();
                    CActivityTypeSettings.GetInstance().WriteToActivity
                        (eActivityTypesID.ACTTYPE_PANEL_IMPORT, LoggedUser, sDescription);
                }
                return DialogResult.OK;
            }
            catch (Exception ex)
            {
                // Throwing and catching here wraps the caught exception as the inner exception of
                // a general exception that carries the localised message; the error log shows it,
                // and Retry is returned.
                try
                {
                    throw new BRATEZAGeneralException(m_oResourceManger.GetResourceString(
                        "R5M_IMPORT_XML_1", "Not a valid XML file to import!"), ex);
                }
                catch (BRATEZAGeneralException oGenEx)
                {
                    CErrorLog.GetInstance().ShowMessage(oGenEx);
                    return DialogResult.Retry;
                }
            }
            finally
            {
                // Each object is closed only if it was created, so an early Cancel or an exception
                // before any of them exists still passes through cleanly.
                if (oXmlTextReader != null)
                    oXmlTextReader.Close();
                if (oSW != null)
                    oSW.Close();
                if (fs != null)
                    fs.Close();
                if (oProgress != null)
                    oProgress.Close();
            }
        }

        /// <summary>
        /// Builds one log line from the mode, the record type and the outcome. A restored panel A
        /// renamed to B gives "The Panel A was restored as B." A skipped import of A gives "The
        /// import of Panel A was skipped." Both lines start with two tabs, and templates are never
        /// logged during an import.
        /// </summary>
        private void WriteToImportLog(string sOrigName,
            string sChangedName, string sAccountType, StreamWriter oSW,
            bool bImported)
        {
            // Any exception is swallowed, so a failed log write cannot stop the import.
            try
            {
                string s1 = "";
                string s2 = "";
                if ((!Restore) && (sAccountType == "Template"))
                    return;

                if (Restore)
                    s1 = "\t\t" + "The restore of ";
                else
                    s1 = "\t\t" + "The import of ";

                if (bImported)
                {
                    if (Restore)
                        s2 = " was restored";
                    else
                        s2 = " was imported";
                    // A line for an imported or restored record drops the mode prefix and starts
                    // with just "The".
                    s1 = "\t\t" + "The ";
                }
                else
                {
                    s2 = " was skipped";
                }

                if (sChangedName != "")
                {
                    sChangedName = " as " + sChangedName;
                }

                oSW.WriteLine(s1 + sAccountType + " " + sOrigName +
                    s2 + sChangedName + ".");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Moves one node forward, normally the whitespace between elements, onto the next start
        /// tag, then reads its text and ends on the node after its end tag. If that node is not a
        /// text-only element, ReadElementString throws XmlException. The returned value is trimmed,
        /// so padding around values in the file never reaches the database.
        /// </summary>
        private string ReadNextElement(XmlTextReader oXmlTextReader)
        {
            oXmlTextReader.Read();
            return oXmlTextReader.ReadElementString().Trim();
        }

        /// <summary>
        /// Each Read counts one node of any kind, including whitespace and end tags, rather than
        /// one text line; reads at end of file return false and do not move the reader.
        /// </summary>
        private void ReadLines(XmlTextReader oXmlTextReader, int nNumberOfLines)
        {
            //Inorder to read another node, u need to skip over lines
            //nNumberOfLine to count for lines from where u did your previous
            //read from to where u want to read from
            for (int iIndex = 0; iIndex < nNumberOfLines; iIndex++)
            {
                oXmlTextReader.Read();
            }

        }

        /// <summary>
        /// Takes the next enterprise id from the EntID counter in the lottery table's first row,
        /// stores the incremented counter, and then inserts an enterprise with that id. The counter
        /// is written back before the record is built, so a later failure still uses up the id.
        /// Rows[0] throws if the table is empty.
        /// </summary>
        private void FillEntData(string[] strEntData,
            ref int nEntId)
        {
            DataTable oDataTable = CDatabaseManager.GetInstance().GetDataTable
                (TableType.TABLE_LOTTERY);
            DataRow oDataRow = oDataTable.Rows[0];
            CLottery oDbLic = CLottery.Create();
            oDbLic.LoadData(oDataRow);

            // For example, a stored EntID of 7 makes the new enterprise 8, and 8 is saved as the
            // counter.
            nEntId = oDbLic.EntID + 1;
            oDbLic.EntID = nEntId;
            CDatabaseManager.GetInstance().SetRecord
                (DataType.LOTTERY, oDbLic);

            int nEntTypeID = short.Parse(strEntData[0]);
            CEnterpriseData oEntData = CEnterpriseData.Create();
            oEntData.EntID = nEntId;
            oEntData.Name = strEntData[1]; //Also add to check list
            oEntData.Description = strEntData[2];

            CDatabaseManager.GetInstance().InsertRecord(DataType.ENTERPRISE,
                oEntData);
        }

        /// <summary>
        /// Follows the same counter pattern using UserID. The archive id, parsed as a short, is
        /// mapped to the new id in m_oUserChanges before the insert, and a repeated archive id
        /// makes Hashtable.Add throw. The new user is placed in the enterprise whose id is passed
        /// in.
        /// </summary>
        private void FillUserData(string[] strUserData,
            ref int nNewId, int nEntId)
        {
            DataTable oDataTable = CDatabaseManager.GetInstance().GetDataTable
                (TableType.TABLE_LOTTERY);
            DataRow oDataRow = oDataTable.Rows[0];
            CLottery oDbLic = CLottery.Create();
            oDbLic.LoadData(oDataRow);

            nNewId = oDbLic.UserID + 1;
            oDbLic.UserID = nNewId;
            CDatabaseManager.GetInstance().SetRecord
                (DataType.LOTTERY, oDbLic);

            CUserData oUserData = CUserData.Create();

            int nOrigUserId = short.Parse(strUserData[0]);
            m_oUserChanges.Add(nOrigUserId, nNewId);

            oUserData.UserID = nNewId;
            oUserData.Name = strUserData[1]; //Also add to check list
            oUserData.Description = strUserData[2];
            oUserData.PassCode = strUserData[3];
            oUserData.AccessCardData = strUserData[4];
            oUserData.EntID = nEntId;
            oUserData.CheckSum = strUserData[5].Trim();

            CDatabaseManager.GetInstance().InsertRecord
                (DataType.USER, oUserData);
        }

        /// <summary>
        /// Follows the same counter pattern with HolidayID and m_oHolidayChanges. Field 3 is a date
        /// in the export format; field 4 goes through bool.Parse, which accepts True or False in
        /// any case and throws on anything else.
        /// </summary>
        private void FillHolidayData(string[] strHolidayData, ref int nNewId, int nEntId)
        {
            DataTable oDataTable = CDatabaseManager.GetInstance().GetDataTable
                (TableType.TABLE_LOTTERY);
            DataRow oDataRow = oDataTable.Rows[0];
            CLottery oDbLic = CLottery.Create();
            oDbLic.LoadData(oDataRow);

            nNewId = oDbLic.HolidayID + 1;
            oDbLic.HolidayID = nNewId;
            CDatabaseManager.GetInstance().SetRecord
                (DataType.LOTTERY, oDbLic);

            CHolidayData oHolidayData = CHolidayData.Create();

            int nOrigHolidayId = short.Parse(strHolidayData[0]);
            m_oHolidayChanges.Add(nOrigHolidayId, nNewId);

            oHolidayData.HolidayID = nNewId;
            oHolidayData.Name = strHolidayData[1]; //Also add to check list
            oHolidayData.Description = strHolidayData[2];
            oHolidayData.Date = GetDateInPCFormat(strHolidayData[3]);
            oHolidayData.YearlyRecursion = bool.Parse(strHolidayData[4]);
            oHolidayData.EntID = nEntId;
            CDatabaseManager.GetInstance().InsertRecord
                (DataType.HOLIDAY, oHolidayData);
        }

        /// <summary>
        /// Follows the same counter pattern with ScheduleID. Fields 3 to 16 are start and end times
        /// in pairs from Monday to Sunday, so field 3 is the Monday start and field 16 the Sunday
        /// end. Field 17 must fit in a byte, and field 18 must parse as a bool.
        /// </summary>
        private void FillScheduleData(string[] strScheduleData, 
            ref int nNewId, int nEntId)
        {
            DataTable oDataTable = CDatabaseManager.GetInstance().GetDataTable
                (TableType.TABLE_LOTTERY);
            DataRow oDataRow = oDataTable.Rows[0];
            CLottery oDbLic = CLottery.Create();
            oDbLic.LoadData(oDataRow);

            nNewId = oDbLic.ScheduleID + 1;
            oDbLic.ScheduleID = nNewId;
            CDatabaseManager.GetInstance().SetRecord
                (DataType.LOTTERY, oDbLic);

            CScheduleData oScheduleData = CScheduleData.Create();

            int nOrigScheduleId = short.Parse(strScheduleData[0]);
            m_oScheduleChanges.Add(nOrigScheduleId, nNewId);

            oScheduleData.ScheduleID = nNewId;
            oScheduleData.Name = strScheduleData[1];
            oScheduleData.Description = strScheduleData[2];
            oScheduleData.MondayStartTime = GetDateInPCFormat(strScheduleData[3]);
            oScheduleData.MondayEndTime = GetDateInPCFormat(strScheduleData[4]);
            oScheduleData.TuesdayStartTime = GetDateInPCFormat(strScheduleData[5]);
            oScheduleData.TuesdayEndTime = GetDateInPCFormat(strScheduleData[6]);
            oScheduleData.WednesdayStartTime = GetDateInPCFormat(strScheduleData[7]);
            oScheduleData.WednesdayEndTime = GetDateInPCFormat(strScheduleData[8]);
            oScheduleData.ThursdayStartTime = GetDateInPCFormat(strScheduleData[9]);
            oScheduleData.ThursdayEndTime = GetDateInPCFormat(strScheduleData[10]);
            oScheduleData.FridayStartTime = GetDateInPCFormat(strScheduleData[11]);
            oScheduleData.FridayEndTime = GetDateInPCFormat(strScheduleData[12]);
            oScheduleData.SaturdayStartTime = GetDateInPCFormat(strScheduleData[13]);
            oScheduleData.SaturdayEndTime = GetDateInPCFormat(strScheduleData[14]);
            oScheduleData.SundayStartTime = GetDateInPCFormat(strScheduleData[15]);
            oScheduleData.SundayEndTime = GetDateInPCFormat(strScheduleData[16]);
            oScheduleData.DayOfWeek = byte.Parse(strScheduleData[17]);
            oScheduleData.SingleSlot = bool.Parse(strScheduleData[18]);
            oScheduleData.EntID = nEntId;

            CDatabaseManager.GetInstance().InsertRecord
                (DataType.SCHEDULE, oScheduleData);
        }

        /// <summary>
        /// Follows the same counter pattern with UserGroupID and m_oUserGrpChanges; field 3, the
        /// authority value, must parse as a short.
        /// </summary>
        private void FillUserGrpData(string[] strUserGrpData, 
            ref int nNewId, int nEntId)
        {
            DataTable oDataTable = CDatabaseManager.GetInstance().GetDataTable
                (TableType.TABLE_LOTTERY);
            DataRow oDataRow = oDataTable.Rows[0];
            CLottery oDbLic = CLottery.Create();
            oDbLic.LoadData(oDataRow);

            nNewId = oDbLic.UserGroupID + 1;
            oDbLic.UserGroupID = nNewId;
            CDatabaseManager.GetInstance().SetRecord
                (DataType.LOTTERY, oDbLic);

            int nOrigUserGrpId = short.Parse(strUserGrpData[0]);
            m_oUserGrpChanges.Add(nOrigUserGrpId, nNewId);

            CUserGroupData oUserGrpData = CUserGroupData.Create();

            oUserGrpData.EntID = nEntId;
            oUserGrpData.UserGroupID = nNewId;
            oUserGrpData.Name = strUserGrpData[1]; 
            oUserGrpData.Description = strUserGrpData[2];
            oUserGrpData.Authority = short.Parse(strUserGrpData[3]);

            CDatabaseManager.GetInstance().InsertRecord
                (DataType.USER_GROUP, oUserGrpData);
        }

        /// <summary>
        /// Decodes the hex text of PifBinToHexData into the file sPifFileName in the database
        /// folder, creating it or overwriting an existing one. The Length element, two nodes after
        /// PifData, gives the byte count, and ReadBinHex reads the text in chunks of at most
        /// MAX_READBINHEX_BYTES. For 1,500,000 bytes the chunks are 600,000, 600,000 and 300,000.
        /// With no Length element the count stays 0, and one empty pass leaves an empty file.
        /// </summary>
        private void ReadPifData(XmlTextReader oXmlTextReader, string sPifFileName)
        {
            
            ReadTillString(oXmlTextReader, "PifData");

            int iFileLength = 0;
     
            ReadLines(oXmlTextReader, 2);
            // The Length element is optional; when it is present, ReadElementString parses its
            // text and moves past it.
            if ("Length" == oXmlTextReader.Name)
            {
                iFileLength = int.Parse(oXmlTextReader.ReadElementString());
            }
            ReadTillString(oXmlTextReader, "PifBinToHexData");
           
            byte[] buffer = null;
            // iBytesToRead starts as the full length capped at the chunk size, and inside the loop
            // it drops to the remainder only for the last, shorter chunk.
            int iBytesToRead = iFileLength;
            if (iFileLength > MAX_READBINHEX_BYTES)
            {
                iBytesToRead = MAX_READBINHEX_BYTES;
            }
            FileInfo fi = new FileInfo(CGlobalSettings.GetDataBaseFolder() + sPifFileName);

            FileStream infs = fi.Create();
            
            do
            {
                if (iFileLength < MAX_READBINHEX_BYTES)
                {
                    iBytesToRead = iFileLength;
                    buffer = new Byte[iBytesToRead];
                }
                else
                {
                    buffer = new Byte[MAX_READBINHEX_BYTES];
                }
                // Each call continues from wherever the previous call stopped in the same
                // element's content.
                oXmlTextReader.ReadBinHex(buffer, 0, iBytesToRead);
                BinaryWriter binaryWriter = new BinaryWriter(infs);
                binaryWriter.Write(buffer);
                iFileLength -= iBytesToRead;
            } while (iFileLength > 0);

            infs.Close();
         }

        /// <summary>
        /// Copies the panel data bytes from the companion .Data file instead of decoding hex. Here
        /// PifBinToHexData holds a byte offset into that file, and Length holds the byte count.
        /// Each chunk seeks to the running offset first, so for an offset of 1,000 and a length of
        /// 700,000 it reads 600,000 bytes at 1,000 and then 100,000 at 601,000.
        /// </summary>
        private void ReadPifFile(XmlTextReader oXmlTextReader, string sPifFileName, string sFileName)
        {

            int iFileLength = 0;
            long iOffSetOfFile = 0;
            ReadTillString(oXmlTextReader, "PifData");
            ReadLines(oXmlTextReader, 2);
            if ("Length" == oXmlTextReader.Name)
            {
                iFileLength = int.Parse(oXmlTextReader.ReadElementString());
            }
            ReadTillString(oXmlTextReader, "PifBinToHexData");
            if ("PifBinToHexData" == oXmlTextReader.Name)
            {
                iOffSetOfFile = long.Parse(oXmlTextReader.ReadElementString());
            }

            byte[] buffer = null;
            int iBytesToRead = iFileLength;
            if (iFileLength > MAX_READBINHEX_BYTES)
            {
                iBytesToRead = MAX_READBINHEX_BYTES;
            }
            FileInfo fi = new FileInfo(CGlobalSettings.GetDataBaseFolder() + sPifFileName);

            FileStream infs = fi.Create();

            FileStream fs = new FileStream(sFileName, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs);

            do
            {
                if (iFileLength < MAX_READBINHEX_BYTES)
                {
                    iBytesToRead = iFileLength;
                    buffer = new Byte[iBytesToRead];
                }
                else
                {
                    buffer = new Byte[MAX_READBINHEX_BYTES];
                }
                br.BaseStream.Seek(iOffSetOfFile, SeekOrigin.Begin);
                br.Read(buffer, 0, iBytesToRead);
                iOffSetOfFile += iBytesToRead;
                BinaryWriter binaryWriter = new BinaryWriter(infs);
                binaryWriter.Write(buffer);
                iFileLength -= iBytesToRead;
            } while (iFileLength > 0);

            infs.Close();
            fs.Close();

        }
     
        /// <summary>
        /// Tests the current node before reading, so a reader already on a node of that name does
        /// not move. Start and end tags both match, since only Name is compared. If the name never
        /// appears, the reader stops at end of file, and callers check Name afterwards to learn
        /// whether it was found.
        /// </summary>
        private void ReadTillString(XmlTextReader oXmlTextReader, string sStringName)
        {
            //This reads XML till it finds the text.

            do
            {
                if (sStringName == oXmlTextReader.Name)
                {
                    break;
                }
            } while (oXmlTextReader.Read() && !oXmlTextReader.EOF);
        }

        /// <summary>
        /// Stops at whichever of the two names comes first, again testing the current node before
        /// reading; it ends when Read returns false at the end of the document.
        /// </summary>
        private void ReadTillString(XmlTextReader oXmlTextReader, string sStringName1, string sStringName2)
        {

            do
            {
                if (sStringName1 == oXmlTextReader.Name)
                {
                    break;
                }
                else if(sStringName2 == oXmlTextReader.Name)
                {
                    break;
                }
            } while (oXmlTextReader.Read());
        }

        /// <summary>
        /// Creates the panel record for one archive record. It takes the next FileID from the
        /// lottery counter, makes a new GUID and maps the archive GUID to it, names the data file,
        /// copies the fields into a CAccountData and inserts it. It then inserts or replaces the
        /// panel's work list entry. The counter and the GUID map change before any field is parsed,
        /// so a parse failure still leaves both updated.
        /// </summary>
        private void FillAccountData(string[] strPanelData, 
            ref string sPanelGUID, ref string sPifFileName)
        {
            string sOrigGUID;
            DataTable oDataTable = CDatabaseManager.GetInstance().GetDataTable
                (TableType.TABLE_LOTTERY);
            DataRow oDataRow = oDataTable.Rows[0];
            CLottery oDataLottery = CLottery.Create();
            oDataLottery.LoadData(oDataRow);

            // For example, a FileID of 41 in the counter gives file id 42 and, for a type other
            // than 48, the data file 00000042.dat, since the format pads to eight digits.
            int iFileId = oDataLottery.FileID + 1;

            sPanelGUID = CUtility.GetGUID();
            oDataLottery.FileID = iFileId;
            CDatabaseManager.GetInstance().SetRecord
                ( DataType.LOTTERY, oDataLottery);

            sOrigGUID = strPanelData[30];
            // Added before the insert, so ImportData recognises the same GUID if it appears again
            // later in the archive.
            m_oPnlAccountChanges.Add(sOrigGUID, sPanelGUID);

                // A type id of 48 names the data file after the panel with an .xml extension; any
                // other type uses the counter value.
                if (short.Parse(strPanelData[1]) ==
                    48)
                {
                    sPifFileName = strPanelData[2] + ".xml";
                }
                else
                {
                    sPifFileName = String.Format("{0,0:00000000}",
                        iFileId) + ".dat";
                }

                // Rejects a name that holds invalid file name characters or any directory part,
                // such as one built from a panel name like a/b, before it is joined to the
                // database folder. The exception reaches ImportData's handler, which returns
                // Retry.
                if (sPifFileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 ||
                    sPifFileName != Path.GetFileName(sPifFileName))
                {
                    throw new InvalidDataException("Invalid panel data file name: " + sPifFileName);
                }

                CAccountData oAcctData = CAccountData.Create();


                oAcctData.GUID = sPanelGUID;
                oAcctData.PanelType = short.Parse(strPanelData[1]);
                oAcctData.Name = strPanelData[2]; 
                oAcctData.Description = strPanelData[3];
                oAcctData.Address = strPanelData[5];
                oAcctData.Contact = strPanelData[9];
                oAcctData.CreateDate = GetDateInPCFormat(strPanelData[10]);
                oAcctData.LastModified = GetDateInPCFormat(strPanelData[11]);
                oAcctData.VoicePhone = strPanelData[14];
                oAcctData.DataPhone = strPanelData[15];
                oAcctData.PifDataFile = sPifFileName;
                // The new panel always starts with Locked set to -1 and enterprise id 0, whatever
                // the archive holds.
                oAcctData.Locked = -1;
                oAcctData.TempPassCode = strPanelData[21];
                oAcctData.RomRevision = strPanelData[17];
                oAcctData.Category = strPanelData[22];
                oAcctData.AccountID = strPanelData[23];
                oAcctData.TwoFishKey = strPanelData[26];
                oAcctData.EncryptionType = int.Parse(strPanelData[27]);
                
                
                oAcctData.UnattendedStatus = short.Parse(strPanelData[28]);

                // An empty zone offset leaves the property at its default, whereas the other
                // numeric fields above and below are parsed without such a check and throw on
                // empty text.
                string zoneOffset = strPanelData[29];
                if (zoneOffset != "")
                {
                    oAcctData.ZoneOffset = short.Parse(zoneOffset);
                }

                oAcctData.EntID = 0;

                oAcctData.LastCommunication = GetDateInPCFormat(strPanelData[13]);
                oAcctData.LastSend = GetDateInPCFormat(strPanelData[25]);
                oAcctData.LastRecieve = GetDateInPCFormat(strPanelData[24]);
                oAcctData.EncryptionKey = int.Parse(strPanelData[31]);
                oAcctData.Datalock = int.Parse(strPanelData[32]);

                // Work list columns
                try
                {
                    // These fields are assigned in order and any exception is swallowed. A bad
                    // value therefore stops the remaining work list fields from being set, but the
                    // panel is still inserted; empty numeric fields simply keep their defaults.
                    oAcctData.WorkListGUID = strPanelData[35];
                    oAcctData.TimeWindowAssignment = strPanelData[37];
                    oAcctData.WorkListProcessDate = GetDateInPCFormat(strPanelData[38]);

                    string workListPriority = strPanelData[39];
                    if (workListPriority != "")
                    {
                        oAcctData.WorkListPriority = int.Parse(workListPriority);
                    }

                    string panelSyncOption = strPanelData[40];
                    if (panelSyncOption != "")
                    {
                        oAcctData.PanelSyncOption = int.Parse(panelSyncOption);
                    }

                    string workListStatus = strPanelData[41];
                    if (workListStatus != "")
                    {
                        oAcctData.WorkListStatus = int.Parse(workListStatus);
                    }

                    string idconnectionType = strPanelData[34];
                    if (idconnectionType != "")
                    {
                        oAcctData.ConnectionType = int.Parse(idconnectionType);
                    }


                }
                catch { }

                CDatabaseManager.GetInstance().InsertRecord(DataType.PANEL,
                    oAcctData);

                try
                {
                    // A panel with a work list GUID also gets a work list row built from the same
                    // object. If CheckDuplicateRecord reports the GUID as taken, the existing
                    // entry is deleted through WORKLISTPANEL first. Any error here is swallowed,
                    // so the panel insert stands.
                    if (oAcctData.WorkListGUID != "" && oAcctData.WorkListGUID != null)
                    {
                        bool isWorkListRecordNew = CDatabaseManager.GetInstance().CheckDuplicateRecord
                                    (TableType.TABLE_WORKLIST, oAcctData.WorkListGUID);
                        if (isWorkListRecordNew)
                        {
                            CDatabaseManager.GetInstance().InsertRecord
                                (DataType.WORKLIST, oAcctData);
                        }
                        else
                        {
                            ArrayList arrayList = new ArrayList();
                            arrayList.Add(oAcctData.WorkListGUID);

                            CDatabaseManager.GetInstance().DeleteRecord(BRATEZA.DataBaseManager.DataType.WORKLISTPANEL, arrayList);

                            CDatabaseManager.GetInstance().InsertRecord
                                (DataType.WORKLIST, oAcctData);
                        }
                    }
                }
                catch
                {
                }
        }

        /// <summary>
        /// Inserts one system note for the new panel. An empty type means no note is written, while
        /// a non-numeric type makes int.Parse throw, which ends ImportData with Retry.
        /// </summary>
        private void WritePanelNotes(string[] sPanelNotesData, 
            string sPanelId)
        {
            if (sPanelNotesData[0] == "")
            {
                return;
            }
            CSystemNotesData oSystemNotesData = CSystemNotesData.Create();

            oSystemNotesData.PanelGUID = sPanelId;
            oSystemNotesData.NoteTypeID = int.Parse(sPanelNotesData[0]);
            oSystemNotesData.NoteHeader = sPanelNotesData[1];
            oSystemNotesData.Memo = sPanelNotesData[2];

            CDatabaseManager.GetInstance().InsertRecord(DataType.SYSTEMNOTES,
                oSystemNotesData);
        }

        /// <summary>
        /// Inserts one account entry for the new panel and is skipped only when both fields are
        /// empty. An account id with an empty area still reaches int.Parse and throws.
        /// </summary>
        private void WriteAccountNotes(string[] sPnlAcctsData,
            string sPanelId)
        {
            if(sPnlAcctsData[0] == "" && sPnlAcctsData[1] == "")
            {
                return;
            }
            CPnlAcctsData oPnlAcctsData = CPnlAcctsData.Create();

            oPnlAcctsData.PanelGUID = sPanelId;
            oPnlAcctsData.AccountID = sPnlAcctsData[0];
            oPnlAcctsData.AreaNumber = int.Parse(sPnlAcctsData[1]);

            CDatabaseManager.GetInstance().InsertRecord(DataType.PNLACCTS,
                oPnlAcctsData);
        }

        /// <summary>
        /// Reads each OperatorData record of 19 elements and passes over any whose field 0 is
        /// empty. Otherwise the operator is inserted; when the user name in field 8 is already
        /// taken, the old row is first deleted using the record's field list. Any exception shows
        /// its message and ends this step, leaving the reader wherever it stopped for the next
        /// step.
        /// </summary>
        private void RestoreOperatorData(CProgress oProgress, XmlTextReader oXmlTextReader)
        {
            oProgress.ProgressValue = 0;
            try
            {
                int iOperatorCount = 0;
                ReadTillString(oXmlTextReader, "OperatorData");

                // The loop runs while the reader sits on an OperatorData node, and three reads
                // after each record pass its closing tag and whitespace to reach the next node.
                while (oXmlTextReader.Name == "OperatorData")
                {
                    ArrayList oElementList = new ArrayList();
                    oXmlTextReader.Read();
                    for (int iIndex = 0; iIndex < 19; iIndex++)
                    {
                        oElementList.Add(ReadNextElement(oXmlTextReader));
                    }

                    //When a datarecord has an invalid id, just skip that record
                    if (oElementList[0].ToString() != "")
                    {
                        iOperatorCount = iOperatorCount + 1;
                      bool bIsNew = CDatabaseManager.GetInstance().CheckDuplicateRecord
                          (TableType.TABLE_OPERATORNAME, oElementList[8].ToString());

                        COperatorData oOperatorData = COperatorData.Create();
                        
                        FillOperatorDataObject(oElementList, oOperatorData);

                        if (bIsNew)
                        {
                            CDatabaseManager.GetInstance().InsertRecord
                                (DataType.OPERATOR, oOperatorData);
                        }
                        else
                        {
                            CDatabaseManager.GetInstance().DeleteRecord(BRATEZA.DataBaseManager.DataType.OPERATORRESTORE, oElementList);

                            CDatabaseManager.GetInstance().InsertRecord
                                (DataType.OPERATOR, oOperatorData);
                        }
                    }
                    UpdateProgress(oProgress);
                    ReadLines(oXmlTextReader,3) ;
                }
                string sDescription = m_oResourceManger.GetResourceString
                    ("R5M_IMPORT_XML_3", " No.of Operators  restored: ") + " " + iOperatorCount.ToString();
                CActivityTypeSettings.GetInstance().WriteToActivity
                    (eActivityTypesID.ACTTYPE_PANEL_IMPORT, LoggedUser, sDescription);
                oProgress.ProgressValue = PROGRESS_MAX;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Restores four-field DataLockData records. Stopping at Activities as well ends the search
        /// at the next section when there are no data locks. Every record is counted, even one with
        /// an empty id that is not written; written records always go through delete and then
        /// insert. CDatalockSettings.ReloadData is called after the loop.
        /// </summary>
        private void RestoreDataLockData(CProgress oProgress, XmlTextReader oXmlTextReader)
        {
            try 
            {
                oProgress.ProgressValue = 0;
                int iDataLockcount = 0;
                ReadTillString(oXmlTextReader, "DataLockData", "Activities");

                while (oXmlTextReader.Name == "DataLockData")
                {
                    ArrayList oElementList = new ArrayList();
                    oXmlTextReader.Read();
                    for (int iIndex = 0; iIndex < 4; iIndex++)
                    {
                        oElementList.Add(ReadNextElement(oXmlTextReader));
                    }

                    CDatalock oDataLock = CDatalock.Create();

                    FillDataLockObject(oElementList, oDataLock);
                    iDataLockcount = iDataLockcount + 1;
                    //When a datarecord has an invalid id, just skip that record
                    if (oElementList[0].ToString() != "")
                    {
                        CDatabaseManager.GetInstance().DeleteRecord(
                            BRATEZA.DataBaseManager.DataType.DATALOCK, oElementList);
                        
                        CDatabaseManager.GetInstance().InsertRecord(
                            BRATEZA.DataBaseManager.DataType.DATALOCK, oDataLock);

                    }

                    UpdateProgress(oProgress);
                    ReadLines(oXmlTextReader, 3); 
                }
                CDatalockSettings.ReloadData();  
                string sDescription = m_oResourceManger.GetResourceString
                    ("R5M_IMPORT_XML_4", " No.of DataLock records restored:") + " " + iDataLockcount.ToString();
                CActivityTypeSettings.GetInstance().WriteToActivity
                    (eActivityTypesID.ACTTYPE_PANEL_IMPORT, LoggedUser, sDescription);
                oProgress.ProgressValue = PROGRESS_MAX;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Restores three-field SecurityData records the same way as data locks: every record is
        /// counted, records with a non-empty id are written by delete then insert, and
        /// CSecuritySettings.ReloadData is called after the loop. It is the last restore step
        /// ImportData calls.
        /// </summary>
        private void RestoreSecurityData(CProgress oProgress, XmlTextReader oXmlTextReader)
        {
            try
            {
                oProgress.ProgressValue = 0;
                ReadTillString(oXmlTextReader, "SecurityData");
                int iSecurityCount = 0;
                while (oXmlTextReader.Name == "SecurityData")
                {
                    ArrayList oElementList = new ArrayList();
                    oXmlTextReader.Read();
                    for (int iIndex = 0; iIndex < 3; iIndex++)
                    {
                        oElementList.Add(ReadNextElement(oXmlTextReader));
                    }

                    CSecurity oSecurity = CSecurity.Create();

                    FillSecurityObject(oElementList, oSecurity);
                    iSecurityCount = iSecurityCount + 1;

                    //When a datarecord has an invalid id, just skip that record
                    if (oElementList[0].ToString() != "")
                    {
                        CDatabaseManager.GetInstance().DeleteRecord(
                            BRATEZA.DataBaseManager.DataType.SECURITY, oElementList);

                        CDatabaseManager.GetInstance().InsertRecord(
                            BRATEZA.DataBaseManager.DataType.SECURITY, oSecurity);
                    }

                    UpdateProgress(oProgress);
                    ReadLines(oXmlTextReader, 3);
                }
                CSecuritySettings.ReloadData();
                string sDescription = m_oResourceManger.GetResourceString
                    ("R5M_IMPORT_XML_8", " No.of Security records restored:") + " " + iSecurityCount.ToString();
                CActivityTypeSettings.GetInstance().WriteToActivity
                    (eActivityTypesID.ACTTYPE_PANEL_IMPORT, LoggedUser, sDescription);
                oProgress.ProgressValue = PROGRESS_MAX;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Restores ten-field ActivityData records. Only records with a GUID in field 0 are counted
        /// and written; a GUID already present is deleted first through ACTIVITYRESTORE and then
        /// inserted again.
        /// </summary>
        private void RestoreActivityData(CProgress oProgress, XmlTextReader oXmlTextReader)
        {
            try
            {
                oProgress.ProgressValue = 0;
                int iActivityCount = 0;
                ReadTillString(oXmlTextReader, "ActivityData");

                while (oXmlTextReader.Name == "ActivityData")
                {
                    ArrayList oElementList = new ArrayList();
                    oXmlTextReader.Read();
                    for (int iIndex = 0; iIndex < 10; iIndex++)
                    {
                        oElementList.Add(ReadNextElement(oXmlTextReader));
                    }

                    //When a datarecord has an invalid id, just skip that record
                    if (oElementList[0].ToString() != "")
                    {
                        iActivityCount = iActivityCount + 1;
                        CActivityData oActivityData = CActivityData.Create();

                        FillActivityDataObject(oElementList, oActivityData);

                        bool bIsNew = CDatabaseManager.GetInstance().CheckDuplicateRecord
                            (TableType.TABLE_ACTIVITY, oElementList[0].ToString());
                        if (bIsNew)
                        {
                            CDatabaseManager.GetInstance().InsertRecord(
                            BRATEZA.DataBaseManager.DataType.ACTIVITY, oActivityData);
                        }
                        else
                        {
                            CDatabaseManager.GetInstance().DeleteRecord(BRATEZA.DataBaseManager.DataType.ACTIVITYRESTORE, oElementList);

                            CDatabaseManager.GetInstance().InsertRecord(
                            BRATEZA.DataBaseManager.DataType.ACTIVITY, oActivityData);
                        }
                    }
                    ReadLines(oXmlTextReader, 3);
                    UpdateProgress(oProgress);
                }
                string sDescription = m_oResourceManger.GetResourceString
                    ("R5M_IMPORT_XML_5", " No.of Activity records restored: ") + " " + iActivityCount.ToString();
                CActivityTypeSettings.GetInstance().WriteToActivity
                    (eActivityTypesID.ACTTYPE_PANEL_IMPORT, LoggedUser, sDescription);
                oProgress.ProgressValue = PROGRESS_MAX;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Restores 13-field HistoryData records keyed by the id in field 0, with the same
        /// insert-or-replace rule as activities. FillHistoryDataObject swaps in the panel GUID
        /// generated during this run, which is why this step comes after the panels. The progress
        /// value is set to its maximum after each record, not once after the loop.
        /// </summary>
        private void RestoreHistoryData(CProgress oProgress, XmlTextReader oXmlTextReader)
        {
            try
            {
                oProgress.ProgressValue = 0;

                int iHistoryCount = 0;

                ReadTillString(oXmlTextReader, "HistoryData");

                while (oXmlTextReader.Name == "HistoryData" )
                {
                    ArrayList oElementList = new ArrayList();
                    oXmlTextReader.Read();
                    for (int iIndex = 0; iIndex < 13; iIndex++)
                    {
                        oElementList.Add(ReadNextElement(oXmlTextReader));
                    }

                    //When a datarecord has an invalid id, just skip that record
                    if (oElementList[0].ToString() != "")
                    {
                        iHistoryCount = iHistoryCount + 1;
                        CHistoryData oHistoryData = CHistoryData.Create();

                        FillHistoryDataObject(oElementList, oHistoryData);

                        bool bIsNew = CDatabaseManager.GetInstance().CheckDuplicateRecord
                            (TableType.TABLE_HISTORY, oElementList[0].ToString());

                        if (bIsNew)
                        {
                            CDatabaseManager.GetInstance().InsertRecord
                                (DataType.HISTORY, oHistoryData);
                        }
                        else
                        {
                            CDatabaseManager.GetInstance().DeleteRecord(BRATEZA.DataBaseManager.DataType.HISTORYRESTORE, oElementList);

                            CDatabaseManager.GetInstance().InsertRecord
                                (DataType.HISTORY, oHistoryData);
                        }
                    }
                    UpdateProgress(oProgress);
                    ReadLines(oXmlTextReader, 3);
                    oProgress.ProgressValue = PROGRESS_MAX;
                }
                string sDescription = m_oResourceManger.GetResourceString
                    ("R5M_IMPORT_XML_6", "No.of History records restored: ") + " " + iHistoryCount.ToString();
                CActivityTypeSettings.GetInstance().WriteToActivity
                    (eActivityTypesID.ACTTYPE_PANEL_IMPORT, LoggedUser, sDescription);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Restores nine-field TimeWindowData records. Unlike the other steps, duplicates are found
        /// by the window name in field 2 rather than by the GUID in field 0.
        /// </summary>
        private void RestoreTimeWindowData(CProgress oProgress, XmlTextReader oXmlTextReader)
        {
            try
            {
                oProgress.ProgressValue = 0;
                ReadTillString(oXmlTextReader, "TimeWindowData");
                int iWindowCount = 0;
                while (oXmlTextReader.Name == "TimeWindowData")
                {
                    ArrayList oElementList = new ArrayList();
                    oXmlTextReader.Read();
                    for (int iIndex = 0; iIndex < 9; iIndex++)
                    {
                        oElementList.Add(ReadNextElement(oXmlTextReader));
                    }

                    //When a datarecord has an invalid id, just skip that record
                    if (oElementList[0].ToString() != "")
                    {
                        iWindowCount = iWindowCount + 1;
                        CTimeWindowData oTimeWindow = CTimeWindowData.Create();

                        FillTimeWindowDataObject(oElementList, oTimeWindow);

                        bool bIsNew = CDatabaseManager.GetInstance().CheckDuplicateRecord
                            (TableType.TABLE_TIMEWINDOW, oElementList[2].ToString());

                        if (bIsNew)
                        {
                            CDatabaseManager.GetInstance().InsertRecord(
                            BRATEZA.DataBaseManager.DataType.TIMEWINDOW, oTimeWindow);
                        }
                        else
                        {
                            CDatabaseManager.GetInstance().DeleteRecord(BRATEZA.DataBaseManager.DataType.TIMEWINDOWRESTORE, oElementList);

                            CDatabaseManager.GetInstance().InsertRecord(
                            BRATEZA.DataBaseManager.DataType.TIMEWINDOW, oTimeWindow);
                        }
                    }

                    UpdateProgress(oProgress);
                    ReadLines(oXmlTextReader, 3);  
                }
                string sDescription = m_oResourceManger.GetResourceString
                    ("R5M_IMPORT_XML_7","No.of Time Window records restored: ") + " " + iWindowCount.ToString();
                CActivityTypeSettings.GetInstance().WriteToActivity
                    (eActivityTypesID.ACTTYPE_PANEL_IMPORT, LoggedUser, sDescription);
                oProgress.ProgressValue = PROGRESS_MAX;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Copies fields 0 and 2 to 18 into the operator, decrypting the password in field 9 with
        /// CEncryption before it is stored. Empty Active, AuthorityLevel, Builtin and Language
        /// fields leave those properties at their defaults, while other text that does not parse
        /// makes bool.Parse or int.Parse throw.
        /// </summary>
        private void FillOperatorDataObject(ArrayList oArrayList, COperatorData oOperatorData)
        {
            oOperatorData.GUID = oArrayList[0].ToString();
            oOperatorData.Name = oArrayList[2].ToString();
            oOperatorData.Description = oArrayList[3].ToString();
            oOperatorData.Address = oArrayList[4].ToString();
            oOperatorData.City = oArrayList[5].ToString();
            oOperatorData.State = oArrayList[6].ToString();
            oOperatorData.ZipCode = oArrayList[7].ToString();
            oOperatorData.UserName = oArrayList[8].ToString();
            CEncryption oCryp = new CEncryption();
            oOperatorData.Password = oCryp.DecryptString(oArrayList[9].ToString());
            oOperatorData.CreateDate = GetDateInPCFormat(oArrayList[10].ToString());
            oOperatorData.LastModified = GetDateInPCFormat(oArrayList[11].ToString());
            if (oArrayList[12].ToString() != "")
            {
                oOperatorData.Active = bool.Parse(oArrayList[12].ToString());
            }
            oOperatorData.Note = oArrayList[13].ToString();
            oOperatorData.Phone = oArrayList[14].ToString();
            if (oArrayList[15].ToString() != "")
            {
                oOperatorData.AuthorityLevel = (short)int.Parse(oArrayList[15].ToString());
            }
            if(oArrayList[16].ToString() != "")
            {
                oOperatorData.Builtin = bool.Parse(oArrayList[16].ToString());
            }
            oOperatorData.CheckSum = oArrayList[17].ToString();
            if(oArrayList[18].ToString() != "")
            {
                oOperatorData.Language = int.Parse(oArrayList[18].ToString());
            }
        }


        /// <summary>
        /// Each numeric field is set only when it is non-empty. ID and Type are parsed as int and
        /// cast to short, which in an unchecked context keeps the low 16 bits, so 70000 becomes
        /// 4464.
        /// </summary>
        private void FillDataLockObject(ArrayList oArrayList, CDatalock oDataLock)
        {
            if (oArrayList[0].ToString() != "")
            {
                oDataLock.ID = (short)int.Parse(oArrayList[0].ToString());
            }
            if (oArrayList[1].ToString() != "")
            {
                oDataLock.Type = (short)int.Parse(oArrayList[1].ToString());
            }
            if (oArrayList[2].ToString() != "")
            {
                oDataLock.Value = int.Parse(oArrayList[2].ToString());
            }
            oDataLock.Name = oArrayList[3].ToString();
        }

        /// <summary>
        /// Uses the same empty checks as data locks; an empty name also leaves SecurityName at its
        /// default.
        /// </summary>
        private void FillSecurityObject(ArrayList oArrayList, CSecurity oSecurity)
        {
            if (oArrayList[0].ToString() != "")
            {
                oSecurity.SecurityID = (short)int.Parse(oArrayList[0].ToString());
            }
            if (oArrayList[1].ToString() != "")
            {
                oSecurity.SecurityName = oArrayList[1].ToString();
            }
            if (oArrayList[2].ToString() != "")
            {
                oSecurity.MinimumLevel = (short)int.Parse(oArrayList[2].ToString());
            }
        }

        /// <summary>
        /// Field 0 is the GUID that RestoreActivityData also uses for its duplicate check. Dates
        /// use the export format, and only the activity type is parsed as a number.
        /// </summary>
        private void FillActivityDataObject(ArrayList oArrayList, CActivityData oActivityData)
        {
            oActivityData.GUID = oArrayList[0].ToString();
            oActivityData.CreateDate = GetDateInPCFormat(oArrayList[2].ToString());
            if (oArrayList[3].ToString() != "")
            {
                oActivityData.ActivityTypeID = (short)int.Parse(oArrayList[3].ToString());
            }
            oActivityData.Category = oArrayList[4].ToString();
            oActivityData.Group = oArrayList[5].ToString();
            oActivityData.Details = oArrayList[6].ToString();
            oActivityData.PanelName = oArrayList[7].ToString();
            oActivityData.AccountNum = oArrayList[8].ToString();
            oActivityData.PanelType = oArrayList[9].ToString();
        }

        /// <summary>
        /// The panel GUID in field 5 is replaced by the new GUID when that panel was imported
        /// through this instance. Otherwise it is kept as is, for example for a panel that was
        /// skipped.
        /// </summary>
        private void FillHistoryDataObject(ArrayList oArrayList, CHistoryData oHistoryData)
        {
            oHistoryData.HistoryID = oArrayList[0].ToString();
            if (oArrayList[2].ToString() != "")
            {
                oHistoryData.EventID = int.Parse(oArrayList[2].ToString());
            }
            oHistoryData.EventDate = GetDateInPCFormat(oArrayList[3].ToString());
            oHistoryData.EventTime = oArrayList[4].ToString();
            if (m_oPnlAccountChanges.ContainsKey(oArrayList[5].ToString()))
            {              
                oHistoryData.PanelGUID = m_oPnlAccountChanges[oArrayList[5].ToString()].ToString();
            }
            else
            {
                oHistoryData.PanelGUID = oArrayList[5].ToString();
            }
            oHistoryData.AccountNum = oArrayList[7].ToString();
            oHistoryData.AreaNum = oArrayList[8].ToString();
            oHistoryData.Details = oArrayList[9].ToString();
            oHistoryData.CreateDate = GetDateInPCFormat(oArrayList[10].ToString());
            oHistoryData.EventName = oArrayList[11].ToString();
            oHistoryData.PanelName = oArrayList[12].ToString();
        }

        /// <summary>
        /// Start and end times are converted only when present. DayOfWeek is cast from int to byte,
        /// so in an unchecked context 300 would become 44.
        /// </summary>
        private void FillTimeWindowDataObject(ArrayList oArrayList, CTimeWindowData oTimeWindow)
        {
            oTimeWindow.GUID = oArrayList[0].ToString();
            oTimeWindow.WindowName = oArrayList[2].ToString();
            oTimeWindow.Description = oArrayList[3].ToString();
            if (oArrayList[4].ToString() != "")
            {
                oTimeWindow.StartTime = GetDateInPCFormat(oArrayList[4].ToString());
            }
            if (oArrayList[5].ToString() != "")
            {
                oTimeWindow.EndTime = GetDateInPCFormat(oArrayList[5].ToString());
            }
            if (oArrayList[6].ToString() != "")
            {
                oTimeWindow.Type = (short)int.Parse(oArrayList[6].ToString());
            }
            if (oArrayList[7].ToString() != "")
            {
                oTimeWindow.Status = (short)int.Parse(oArrayList[7].ToString());
            }
            if (oArrayList[8].ToString() != "")
            {
                oTimeWindow.DayOfWeek = (byte)int.Parse(oArrayList[8].ToString());
            }
        }

        /// <summary>
        /// The result starts as default(DateTime) and is passed to the helper by ref, so unless the
        /// helper assigns it, that default is the value callers store.
        /// </summary>
        private DateTime GetDateInPCFormat(string sDateTime)
        {
            DateTime dt = new DateTime();
            CUtility.ConvertCustomToPCFormat(sDateTime, EXPORT_DATE_FORMAT_XML, ref dt);
            return dt;
        }

        /// <summary>
        /// Removes a panel found by name and category, together with its account entries, system
        /// notes, data file, work list entry and history, and deletes the panel row last. The
        /// record looked up at the start supplies the GUID, file name and work list GUID for every
        /// later step.
        /// </summary>
        private void DeletePanelByName(string sPanelName, string sCategory)
        {
            //Get panel record
            ArrayList oList = new ArrayList();
            oList.Add(sPanelName);
            oList.Add(sCategory);

            CPanelSelectedFieldsData oPanelData =
                (CPanelSelectedFieldsData)CDatabaseManager.GetInstance().GetRecord
                (DataType.PANELPANELNAME, oList);


            //Delete pnlaccts
            oList.Clear();
            oList.Add(oPanelData.GUID);

            CDatabaseManager.GetInstance().DeleteRecord
                (DataType.PNLACCTS, oList);

            //Delete system notes
            CDatabaseManager.GetInstance().DeleteRecord
                    (DataType.PANELSYSTEMNOTES, oList);

            //Delete pif file
            string sFileName = CGlobalSettings.GetDataBaseFolder() + oPanelData.PifDataFile;
            // File.Delete does nothing when the file is absent, so a panel whose data file is
            // already gone can still be removed.
            System.IO.File.Delete(sFileName);

            //Delete worklist
            oList.Clear();
            // Each step clears the list and adds only the key it needs; the work list step is the
            // only one keyed by the work list GUID rather than the panel GUID.
            oList.Add(oPanelData.WorkListGUID);
            CDatabaseManager.GetInstance().DeleteRecord
                    (DataType.PANELWORKLIST, oList);

            //Delete history 
            oList.Clear();
            oList.Add(oPanelData.GUID);
            CDatabaseManager.GetInstance().DeleteRecord
                    (DataType.PANELHISTORY, oList);

            //Delete panel
            oList.Clear();
            oList.Add(oPanelData.GUID);
            CDatabaseManager.GetInstance().DeleteRecord
                (DataType.PANEL, oList);

        }

        /// <summary>
        /// With PROGRESS_MAX at 4, a value of 0 runs 1, 2, 3, 4 and then back to 0, so each call
        /// moves the bar one step and it starts over after the top.
        /// </summary>
        private void UpdateProgress(CProgress oProgress)
        {
            if (oProgress.ProgressValue < PROGRESS_MAX)
                oProgress.ProgressValue += 1;
            else
                oProgress.ProgressValue = 0;
        }

        #region 5.9.1 UOM

        /// <summary>
        /// Stores the UOM action mask for the new panel GUID. An empty mask writes nothing, and any
        /// parse or insert failure is swallowed so the panel import carries on.
        /// </summary>
        private void WriteUOMPanelSettings(string sActionMask, string sPanelTypeID, string sPanelGUID)
        {
            try
            {
                if (sActionMask != "")
                {
                    CUOMData oUomData = CUOMData.Create();


                    oUomData.ActionMask = int.Parse(sActionMask);
                    oUomData.GUID = sPanelGUID;
                    oUomData.PanelID = int.Parse(sPanelTypeID);
                    CDatabaseManager.GetInstance().InsertRecord(DataType.PANELUOM,
                        oUomData);
                }
            }
            catch
            {
            }
        }
        
         #endregion

        #region  Version Check

        /// <summary>
        /// Compares two dotted versions part by part as integers, returning 1 when the first is
        /// newer, 0 when they are equal and -1 when it is older. Both must have exactly three
        /// parts; otherwise, or when a part is not a number, -2 is returned. For example, 6.0.1
        /// against 5.9.1 gives 1 at the first part, and 5.9.0 gives -1 at the third.
        /// </summary>
        private int VersionComparator(string sVersion1, string sVersion2)
        {
            try
            {
                string[] sVersionOneTokens;
                string[] sVersionTwoTokens;

                sVersionOneTokens = sVersion1.Split('.');
                sVersionTwoTokens = sVersion2.Split('.');

                // -2 stays as the result when either version does not split into three parts.
                int iResult = -2;

                if ((sVersionOneTokens.Length == 3) && (sVersionTwoTokens.Length == 3))
                {
                    if (int.Parse(sVersionOneTokens[0]) > int.Parse(sVersionTwoTokens[0]))
                    {
                        iResult = 1;
                    }
                    else if (int.Parse(sVersionOneTokens[0]) == int.Parse(sVersionTwoTokens[0]))
                    {
                        if (int.Parse(sVersionOneTokens[1]) > int.Parse(sVersionTwoTokens[1]))
                        {
                            iResult = 1;
                        }
                        else if (int.Parse(sVersionOneTokens[1]) == int.Parse(sVersionTwoTokens[1]))
                        {
                            if (int.Parse(sVersionOneTokens[2]) > int.Parse(sVersionTwoTokens[2]))
                            {
                                iResult = 1;
                            }
                            else if (int.Parse(sVersionOneTokens[2]) == int.Parse(sVersionTwoTokens[2]))
                            {
                                iResult = 0; //both version are same
                            }
                            else
                            {
                                iResult = -1;
                            }
                        }
                        else
                        {
                            iResult = -1;
                        }
                    }
                    else
                    {
                        iResult = -1;
                    }
                }

                return iResult;
            }
            catch
            {
                return -2; //invalid version numbers
            }
        }

        #endregion
    }
}
