/*
 * Writes panel records into one indented UTF-16 XML file under an RPS root; in backup mode it also
 * writes operators, data locks, activities, history, time windows and security rows. ExportData
 * opens the shared XmlTextWriter and progress window, then calls ExportEnterpriseData. That runs
 * ExportPanelData, which calls StartPanelExport for each panel row to emit PanelData, hex-encoded
 * PifData, PanelNotes, AccountInfo and UOMPanelSettings in that order. Row values are written by
 * FillXMLData, which pairs enum member names with row columns by position, so each enum's order
 * must match its table's column order. Several sections write empty placeholder elements when a
 * table or lookup is empty, and each section logs its record count to the activity log.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;

using System.Data;
using System.Windows.Forms;

using BRATEZA.ExceptionHandler;
using BRATEZA.DataStorage;
using BRATEZA.DataBaseManager;
using BRATEZA.ConfigurationSettings;
using BRATEZA.GlobalSettings;
using BRATEZA.BRATEZAControls;
using BRATEZA.UTIL;

namespace BRATEZA.Archive
{
    #region Enum Declaration
    //Panel Data Details
    public enum PanelData { PanelID = 0, PanelType, Name, Description, Alias, Address,
                            City, State, ZipCode, Contact, CreateDate, LastModified, Active,
                            LastCommunication, VoicePhone, Dataphone, Template, RomRevision,
                            PIFDataFile, Locked, ModemID, TempPassCode, Category, AccountID,
                            LastReceive, LastSend, TwoFishKey, EncryptionType, UnattendedStatus,ZoneOffset,
                            GUID, EncryptionKeyID, DataLockID, EntId, ConnectionType, WorkListGUID, PanelGUID, TimeWindowGUID,
                            ProcessDate, Priority, ActionMask, Status };
 
    //Pif Data
    public enum PifData { Length = 0, PifBinToHexData };

    /// <summary>
    /// Element names for one Account entry; ExportAccountInfo fills AccountID and AreaNumber by
    /// position from the first two columns of a panel account-area row.
    /// </summary>
    public enum Account { AccountID = 0, AreaNumber };

    /// <summary>
    /// Element names for a PanelNotes entry, filled by position from a note row's first three
    /// columns, or written empty when a panel has no notes.
    /// </summary>
    public enum PanelNotes { NoteTypeID = 0, NoteHeader, Memo };
      
    /// <summary>
    /// In this class these names are written only as empty elements, by ExportAreaData.
    /// </summary>
    public enum Area { AreaNumber, AreaEnabled };
  
    //Operator Data
    public enum OperatorData { GUID, OperatorID, Name, Description, Address,
                               City, State, ZipCode, UserName, Password, CreateDate,
                               LastModified, Active, Notes, Phone, AuthorityLevel, BuiltIn,CheckSum,LangID};

    //DataLock Data
    public enum DataLockData { ID, Type, Value, Name };

    //Activity Data
    public enum ActivityData { GUID, AcitivityID, CreateDate, ID, Category, Group, Details,
                               PanelName, AccountNum, PanelType };

    //History Data
    public enum HistoryData { GUID, HistoryID, EventID, EventDate, EventTime, PanelGUID, PanelID, 
                              AccountNum, AreaNum, Details, CreateDate, EventName, PanelName};

    public enum EnterpriseData{EntID, Name, Description};

    public enum PanelDataEnum
    {
      PanelID = 0, PanelType, Name, Description, Alias, Address,
      City, State, ZipCode, Contact, CreateDate, LastModified, Active,
      LastCommunication, VoicePhone, Dataphone, Template, RomRevision,
      PIFDataFile, Locked, ModemID, TempPassCode, Category, AccountID,
      LastReceive, LastSend, TwoFishKey, EncryptionType, UnattendedStatus, ZoneOffset,
      GUID, EncryptionKeyID, DataLockID, EntID, ConnectionType, WorkListGUID, PanelGUID, TimeWindowGUID,
      ProcessDate, Priority, ActionMask, Status
    };

    public enum PanelNotesEnum
    {
      NoteTypeID = 0, NoteHeader, Memo
    };

    /// <summary>
    /// Numbering starts at 1, so ZoneNote is 1, PanelNote 2 and SystemNote 3.
    /// </summary>
    public enum NoteTypeID
    {
      ZoneNote = 1, PanelNote, SystemNote
    };

    public enum PanelAccountEnum
    {
      AccountID = 0, AreaNumber
    };

   //Holiday Details
    public enum Holiday { HolidayId=0,Name, Description, Date, Recursive};

    public enum ChangeImportEnterpriseNameResults { Ok, Skip, SkipAll, Cancel };
    public enum ChangeImportPanelNameResults { Ok, Skip, SkipAll, Cancel };
    #endregion

    //Struct to SavePifData in array
    internal struct PifDataStruct
    {
        public long Offset;
        public int Size;
        public byte[] byArray;
    };
   
    //Menu Descriptor to have Index and Offset of the table data  
    internal struct SFileDescriptor
    {
        public int NumberOfTOCEntries;
        public int Offset;
    }

    //Panel Data with Zipcompress
    internal struct SPanelData
    {
        public string sGUID;
        public int SizeofPanelData;
        public byte[] byArray;
    };

    internal struct SPanelAccount
    {
        public string sGUID;
        public int SizeofPanelData;
        public byte[] byArray;
    };

    //Struct to Save Panel Data information in resource database
    internal struct SPanelInfo
    {
        public SPanelData PanelData;
        public PifDataStruct PifData; 
        public SPanelNotes PanelNotes;
    };


    /// <summary>
    /// Uses BackUp, ExportAll, m_oPanelList, m_oResourceManager and LoggedUser, which are not
    /// declared in this class and come through CExport. BackUp switches between a plain panel
    /// export and a full backup, and ExportAll chooses between every panel and the selected list.
    /// </summary>
    public class CExportXML : CExport
    {
        //Call static class, instance 
        //CResourceManager      -   Resource Manager instance
        //MyXmlWriter           - Xml Writer to Export data in XML  format

        #region Class Variables

        XmlTextWriter m_MyXmlWriter;
        CProgress m_oProgress = null;
        /// <summary>
        /// m_oDataTable holds the panel view loaded by ExportPanelData. m_oPanelNotes and
        /// m_oPnlActs hold all note rows and all account-area rows, which StartPanelExport filters
        /// by panel GUID.
        /// </summary>
        DataTable m_oDataTable = null;
        /// <summary>
        /// The quoted '/' and ':' make the separators literal whatever the current culture, giving
        /// day, month, four-digit year and a 24-hour time such as 14:07:09.
        /// </summary>
        const string EXPORT_DATE_FORMAT_XML = "dd'/'MM'/'yyyy HH':'mm':'ss";
        DataTable m_oPanelNotes = null;
        DataTable m_oPnlActs = null;

        /// <summary>
        /// Holds the hex text of the most recently read .pif file. GetPifData clears and refills
        /// it, and ExportPIFData reads it straight after, so it only ever reflects the current
        /// panel.
        /// </summary>
        private StringBuilder m_sPIFData = new StringBuilder();
        private string m_sDataBaseFolder = ""; //Database Folder Path
        /// <summary>
        /// StartPanelExport sets this to true before a panel's notes, and ExportPanelNotes clears
        /// it once the first note has written its count attribute.
        /// </summary>
        private bool m_bFirstPanelNote = true;

        /// <summary>
        /// Rows whose Category is "U" add to m_nPanelExpCount and every other row adds to
        /// m_nTemplateExpCount. Both start at zero with the instance and are logged at the end of
        /// ExportPanelData.
        /// </summary>
        int m_nPanelExpCount;
        int m_nTemplateExpCount;
        #endregion

        #region LOCAL FUNCTIONS

        //Read Database Folder from Configuration file to store .pif and database files 
        public CExportXML()
        {
            // The folder is read once here. GetPifData prepends it unchanged to each PIFDataFile
            // value and inserts no separator between them.
            m_sDataBaseFolder = CGlobalSettings.GetDataBaseFolder();
        }
        //Export data with Xml elements <elements></elements>
        public override void ExportData(string sExportFileName)
        {
            

            // The progress window is created before the try, and BackUp picks the caption pair.
            // Every later section reuses this one window and resets its ProgressValue and
            // ProgressMax.
            m_oProgress = new BRATEZA.BRATEZAControls.CProgress();
            if (BackUp)
            {
                m_oProgress.Text = m_oResourceManager.GetResourceString("R5M_BACKUP_XML_1", "Backup XML");
                m_oProgress.ProgressText = m_oResourceManager.GetResourceString("R5M_BACKUP_XML_2", "Backing up to XML...");
            }
            else
            {
                m_oProgress.Text = m_oResourceManager.GetResourceString("R5M_EXPORT_XML_1", "Export XML");
                m_oProgress.ProgressText = m_oResourceManager.GetResourceString("R5M_EXPORT_XML_2", "Exporting to XML...");
            }

            try
            {
                // Opening the writer on a file name creates the file or overwrites an existing
                // one, and Encoding.Unicode makes the output UTF-16.
                m_MyXmlWriter = new XmlTextWriter(sExportFileName, Encoding.Unicode);
                m_MyXmlWriter.WriteStartDocument();
                // Indented formatting applies to the elements written after this point.
                m_MyXmlWriter.Formatting = Formatting.Indented;
                m_MyXmlWriter.WriteStartElement("RPS");
                // ExportVersion is the first child of RPS and carries the value CGlobalSettings
                // returns for FolderType.Export.
                m_MyXmlWriter.WriteElementString("ExportVersion", CGlobalSettings.GetFolderValue(FolderType.Export));

                m_oProgress.Show();

                // The panel section is written in both modes; the sections below follow as
                // siblings under RPS only when BackUp is set.
                ExportEnterpriseData();

                // Each backup section shows its own exception in a message box and passes it on,
                // so a failing section stops the backup, which is then reported as failed.
                if (BackUp)
                {
                    ExportOperatorData();
                    ExportDataLockData();
                    ExportActivityData();
                    ExportHistoryData();
                    ExportTimeWindowsData();
                    ExportSecurityData();
                }

                // The steps run in a fixed order: close RPS, end the document, flush, then close.
                // The completion message appears only after the file has been fully written and
                // closed.
                m_MyXmlWriter.WriteEndElement(); //RPS
                m_MyXmlWriter.WriteEndDocument();

                m_MyXmlWriter.Flush();
                m_MyXmlWriter.Close();

                m_oProgress.Close();
                m_oProgress = null;

                if (BackUp)
                {
                    CMessageBox.Show(m_oResourceManager.GetResourceString("R5M_CRUX_30", "Backup Complete"),
                        m_oResourceManager.GetResourceString("R5M_CRUX_29", "Backup"),
                        System.Windows.Forms.MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                }
                else
                {
                    CMessageBox.Show(m_oResourceManager.GetResourceString("R5M_CRUX_28", "Export Complete"),
                        m_oResourceManager.GetResourceString("R5M_CRUX_26", "Export"),
                        System.Windows.Forms.MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                }

            }
            catch (Exception Ex)
            {
                if (m_oProgress != null)
                    m_oProgress.Close();
                // The writer is closed so that the export file is not left open.
                if (m_MyXmlWriter != null)
                    m_MyXmlWriter.Close();

                // The original exception becomes the inner exception of a BRATEZAGeneralException
                // whose message depends on BackUp, so the caller receives one wrapped error for
                // any failing section.
                if (BackUp)
                {
                    throw new BRATEZAGeneralException(m_oResourceManager.GetResourceString("R5M_EXPORT_XML_7", "Cannot Backup the data into XML file"), Ex);
                }
                else
                {
                    throw new BRATEZAGeneralException(m_oResourceManager.GetResourceString("R5M_EXPORT_XML_6", "Cannot Export the data into XML file"), Ex);
                }
            }

        }

        //Get Pif Data from File to store in database
        private void GetPifData(string sPifFile)
        {
            // Reads the whole .pif file named by sPifFile from the database folder and replaces
            // m_sPIFData with its bytes as uppercase hex, two characters per byte. If File.Open
            // fails, the exception propagates and ends the export through ExportData's catch.
            byte[] Bytes;   // make the array to hold the file content
            int size; // record the length of the file content
            string sPath = m_sDataBaseFolder + sPifFile;
            BinaryReader r = new BinaryReader(File.Open(sPath,
                                              FileMode.Open, FileAccess.Read));

            // The stream length is cast to int, so the whole .pif file is read into memory in a
            // single array. An empty file gives size 0 and an empty string.
            size = (int)r.BaseStream.Length;
            Bytes = new byte[size];    // Make a byte array to hold the file content
            r.Read(Bytes, 0, size);
            r.Close();
            // Convert binary value to Hex.
            int low, high;
            // The array holds two characters per byte plus one terminator slot. The '\0' is not
            // appended to m_sPIFData, since it is not a legal character in XML text.
            char[] HexArray = new char[size * 2 + 1];
            int i = 0;
            for (int ByteLoop = 0; ByteLoop < size; ByteLoop++)
            {
                // low takes the byte's upper four bits and high its lower four. low is stored
                // first, so the hex reads in normal byte order.
                low = ((Bytes[ByteLoop] >> 4) & 0x0F);
                high = ((Bytes[ByteLoop]) & 0x0F);
                // Adding 48 maps 0 to 9 onto '0' to '9'. Results above 57 come from 10 to 15 and
                // get 7 more to land on 'A' to 'F'. For byte 0xAF, the upper 10 gives 58 and then
                // 65, 'A'; the lower 15 gives 63 and then 70, 'F'; so the pair is "AF".
                low = low + 48;
                high = high + 48;
                if (low > 57) low = low + 7;
                if (high > 57) high = high + 7;
                HexArray[i++] = (char)low;
                HexArray[i++] = (char)high;

            }
            HexArray[i] = '\0';
            // Clearing first stops one panel's hex from being appended to the previous panel's.
            // Only the first i characters, the hex pairs, are copied in.
            m_sPIFData.Remove(0, m_sPIFData.Length);
            m_sPIFData.Append(HexArray, 0, i);
            
        }

        #region Export Entire Data
      
        //Export Enterprise Data
        private void ExportEnterpriseData()
        {
            // Enterprise export consists of the panel section alone.
            ExportPanelData();
        }

        //Export Use Data
        private void ExportUserData(int nNodeCount)
        {
            // Writes a Users wrapper holding a single User element, whose children are every User
            // enum name with an empty value.
            m_MyXmlWriter.WriteStartElement("Users");
            m_MyXmlWriter.WriteStartElement("User");

            string[] User = Enum.GetNames(typeof(User));
            FillXMLData(User, User.Length);
            m_MyXmlWriter.WriteEndElement();
            m_MyXmlWriter.WriteEndElement();
            m_MyXmlWriter.Flush();
        }

        //Export Holiday Data
        private void ExportHolidayData(int nNodeCount)
        {
            // Writes Holidays with one Holiday holding the first nNodeCount Holiday names as empty
            // elements; for nNodeCount 1, only HolidayId is written.
            m_MyXmlWriter.WriteStartElement("Holidays");
            m_MyXmlWriter.WriteStartElement("Holiday");

            string[] Holiday = Enum.GetNames(typeof(Holiday));
            FillXMLData(Holiday, nNodeCount);
            m_MyXmlWriter.WriteEndElement();
            m_MyXmlWriter.WriteEndElement();
            m_MyXmlWriter.Flush();
        }

        //Export Schedule Data
        private void ExportScheduleData(int nNodeCount)
        {
            // The first nNodeCount Schedule names are written empty. A Holidays block with just
            // HolidayId is then nested inside the still-open Schedule element before it closes.
            m_MyXmlWriter.WriteStartElement("Schedules");
            m_MyXmlWriter.WriteStartElement("Schedule");

            string[] Schedule = Enum.GetNames(typeof(Schedule));
            FillXMLData(Schedule, nNodeCount);
            ExportHolidayData(1);
            m_MyXmlWriter.WriteEndElement();
            m_MyXmlWriter.WriteEndElement();
            m_MyXmlWriter.Flush();
        }

        //Export User Group Data
        private void ExportUserGroupData(  int nNodeCount)
        {
            // Users and Schedules are written while UserGroup is still open, so both become its
            // children after the UserGroup fields.
            m_MyXmlWriter.WriteStartElement("UserGroups");
            m_MyXmlWriter.WriteStartElement("UserGroup");

            string[] UserGroup = Enum.GetNames(typeof(UserGroup));
            FillXMLData(UserGroup, nNodeCount);
            ExportUserData(1);
            ExportScheduleData(1);

            m_MyXmlWriter.WriteEndElement();
            m_MyXmlWriter.WriteEndElement();
            m_MyXmlWriter.Flush();
        }
        //Export Panel Data
        private void ExportPanelData()
        {

            // Progress restarts at zero. Its maximum depends on the mode: the length of the
            // selected panel list, or the row count of the panel view.
            m_oProgress.ProgressValue = 0;

            m_MyXmlWriter.WriteStartElement("Panels");

            // All three tables are loaded once into fields, so StartPanelExport can filter notes
            // and account rows per panel without reloading them.
            m_oDataTable = CDatabaseManager.GetInstance().GetDataTable(TableType.PanelViewTable);

            m_oPanelNotes = CDatabaseManager.GetInstance().GetDataTable(TableType.PanelNotesTable);
            m_oPnlActs = CDatabaseManager.GetInstance().GetDataTable(TableType.PanelAccountAreaTable);

            // With ExportAll false, only panels whose GUIDs appear in m_oPanelList are written. A
            // GUID that matches no row writes nothing but still advances progress, and a GUID
            // matching several rows writes a Panel for each.
            if (ExportAll == false)
            {
                m_oProgress.ProgressMax = m_oPanelList.Count;
                for (int i = 0; i < m_oPanelList.Count; i++)
                {
                    DataRow[] dataRow = m_oDataTable.Select("GUID = '" + m_oPanelList[i].ToString() + "'");
                    foreach (DataRow oDataRow in dataRow)
                    {
                        m_MyXmlWriter.WriteStartElement("Panel");
                        StartPanelExport(oDataRow);
                        m_MyXmlWriter.WriteEndElement();
                    }
                    m_oProgress.ProgressValue++;
                }
            }
            else
            {
                
                m_oProgress.ProgressMax = m_oDataTable.Rows.Count;
                // bAnyRows stays false only when the panel view has no rows at all.
                bool bAnyRows = false;
                foreach (DataRow oDataRow in m_oDataTable.Rows)
                {
                    bAnyRows=true;
                    m_MyXmlWriter.WriteStartElement("Panel");
                    StartPanelExport(oDataRow);
                    m_MyXmlWriter.WriteEndElement();
                    m_oProgress.ProgressValue++;
                }
                
                // If new user try to export all, needs to export atleast dummy row
                if (!bAnyRows)
                {
                    // The placeholder Panel holds PanelData, PifData, PanelNotes and
                    // AccountInfo/Account with empty values. It has no UOMPanelSettings element
                    // and adds nothing to either export count.
                    m_MyXmlWriter.WriteStartElement("Panel");
                    //Export Panel Data
                    m_MyXmlWriter.WriteStartElement("PanelData");
                    string[] InitArray = Enum.GetNames(typeof(PanelData));
                    this.FillXMLData(InitArray, InitArray.Length);
                    m_MyXmlWriter.WriteEndElement();

                    //Export Panel PIF data
                    m_MyXmlWriter.WriteStartElement("PifData");
                    string[] PIFInitArray = Enum.GetNames(typeof(PifData));
                    this.FillXMLData(PIFInitArray, PIFInitArray.Length);
                    m_MyXmlWriter.WriteEndElement();

                    //Export Panel Notes
                    m_MyXmlWriter.WriteStartElement("PanelNotes");
                    string[] arrPNInitArray = Enum.GetNames(typeof(PanelNotes));
                    this.FillXMLData(arrPNInitArray, arrPNInitArray.Length);
                    m_MyXmlWriter.WriteEndElement();

                    m_MyXmlWriter.WriteStartElement("AccountInfo");
                    m_MyXmlWriter.WriteStartElement("Account");
                    string[] PAccount = Enum.GetNames(typeof(Account));
                    FillXMLData(PAccount, PAccount.Length);
                    m_MyXmlWriter.WriteEndElement();
                    m_MyXmlWriter.WriteEndElement();


                    m_MyXmlWriter.WriteEndElement();
                }
            }

            // An activity entry is written in both modes; only backup adds the template count. For
            // example, three "U" rows and two others log "3" panels for an export, and 3 panels
            // and 2 templates for a backup.
            if (BackUp == false)
            {
                string sNoOfPanelsExported = m_oResourceManager.GetResourceString("R5M_EXPORT_XML_8", "No. of panels exported: ") + " " + m_nPanelExpCount.ToString();
                CActivityTypeSettings.GetInstance().WriteToActivity
                                                   (eActivityTypesID.DatabaseExported, LoggedUser, sNoOfPanelsExported);
            }
            else
            {
                string sNoOfPanelsExported = m_oResourceManager.GetResourceString("R5M_EXPORT_XML_8", "No. of panels exported: ") + " " + m_nPanelExpCount.ToString()+ " " +
                                              m_oResourceManager.GetResourceString("R5M_EXPORT_XML_10", "and  No.of templates exported: ") + " "+m_nTemplateExpCount.ToString();
                CActivityTypeSettings.GetInstance().WriteToActivity
                                                   (eActivityTypesID.DatabaseExported, LoggedUser, sNoOfPanelsExported);
            
             }
            // Closes the Panels element opened at the start of this method.
            m_MyXmlWriter.WriteEndElement();
        }

        //Write NodeNames and Values in file till Node Count
        private void FillXMLData(string[] sNodeNames, DataRow oDataRow)
        {
            // Value i comes from column i of the row, not from a column named sNodeNames[i], so
            // the row needs at least as many columns as names, in the same order. DateTime values
            // use EXPORT_DATE_FORMAT_XML and everything else uses ToString, so a DBNull becomes an
            // empty element.
            int i = 0;

            for (i = 0; i < sNodeNames.Length; i++)
            {
                string sTemp = "";
                if (oDataRow[i] is DateTime)
                {
                    sTemp = ((DateTime)oDataRow[i]).ToString(EXPORT_DATE_FORMAT_XML);
                }
                else
                {
                    sTemp = oDataRow[i].ToString();
                }

                m_MyXmlWriter.WriteElementString(sNodeNames[i], sTemp);
            }
        }

        //Write NodeNames and Values in file till Node Count
        private void FillXMLData(string[] sNodeNames, int nNodeCount)
        {
            // Writes the first nNodeCount names with empty text. A count of 0 writes nothing, and
            // a count above the array length throws.
            for (int i = 0; i < nNodeCount; i++)
            {
                m_MyXmlWriter.WriteElementString(sNodeNames[i], "");
            }
        }

        private void ExportPanelNotes(DataRow oPanelNote, int nPanelNoteCount)
        {
            m_MyXmlWriter.WriteStartElement("PanelNotes");
            // StartPanelExport sets m_bFirstPanelNote before each panel's notes, so only the
            // first PanelNotes element of a panel carries the PanelNoteCount attribute.
            if (m_bFirstPanelNote)
            {
                m_MyXmlWriter.WriteAttributeString("PanelNoteCount",
                                        nPanelNoteCount.ToString());
                m_bFirstPanelNote = false;
            }
            // NoteTypeID, NoteHeader and Memo are filled from the note row's first three columns
            // by position.
            string[] PNNodeNames = Enum.GetNames(typeof(PanelNotes));
            FillXMLData(PNNodeNames, oPanelNote);
            m_MyXmlWriter.WriteEndElement();
            m_MyXmlWriter.Flush();
        }

        //Export PIF data with Length and Hex binary .pif file(\Database\*.pif)
        private void ExportPIFData(DataRow oDataRow)
        {
            // GetPifData must run first, because it refills m_sPIFData, which the two elements
            // below read.
            GetPifData(oDataRow["PIFDataFile"].ToString());
            m_MyXmlWriter.WriteStartElement("PifData");

	        // The hex string holds two characters per byte, so halving it gives the file's byte
	        // count. For example, a 3-byte file gives 6 hex characters, and 6 / 2 = 3.
	        int length = m_sPIFData.Length/2;
	        m_MyXmlWriter.WriteElementString(PifData.Length.ToString(), length.ToString());
            m_MyXmlWriter.WriteElementString(PifData.PifBinToHexData.ToString(), m_sPIFData.ToString());
            m_MyXmlWriter.WriteEndElement();
        }

        private void ExportUOMPanelSettings(DataRow oDataRow)
        {
            try
            {
                // The UOM record is looked up by the panel's GUID. NoRecordException leads to an
                // all-empty UOMPanelSettings element instead; any other exception propagates and
                // ends the export.
                CUOMData oRecord = (CUOMData)CDatabaseManager.GetInstance().GetRecord(DataType.UOMData,
                                                                        new object[] { oDataRow["GUID"].ToString() });

                m_MyXmlWriter.WriteStartElement("UOMPanelSettings");
                //Export ActionMask
                m_MyXmlWriter.WriteElementString(UOMPanelSettings.ActionMask.ToString(), oRecord.ActionMask.ToString());

                // The element named after UOMPanelSettings.PanelID takes the row's PanelType
                // column value.
                m_MyXmlWriter.WriteElementString(UOMPanelSettings.PanelID.ToString(), oDataRow["PanelType"].ToString());

                m_MyXmlWriter.WriteEndElement();

            }
            catch (NoRecordException)
            {
                m_MyXmlWriter.WriteStartElement("UOMPanelSettings");
                //export with null values
                string[] UOMPanelNames = Enum.GetNames(typeof(UOMPanelSettings));
                this.FillXMLData(UOMPanelNames, UOMPanelNames.Length);
                m_MyXmlWriter.WriteEndElement();
            }
            catch (Exception oEx)
            {
                throw oEx;
            }
        }
        //Export Panel Information
        private void ExportPanelViewData(DataRow oDataRow)
        {
            int nCount = 0;
            m_MyXmlWriter.WriteStartElement("PanelData");

            // PanelData has 42 names, matched by position to the panel view columns. Export mode
            // copies 42 names into an array, fills them from the row and writes any further names
            // empty; backup mode fills every name from the row. At 42 names both modes write the
            // same elements, so a new name would be exported empty but would need a matching
            // column for backup.
            string[] arrNames = Enum.GetNames(typeof(PanelData));
            
            if (BackUp == false)
            {
                int nExportFieldCount = 42;
                string[] strArr = new string[nExportFieldCount];

                for (nCount = 0; nCount < nExportFieldCount; nCount++)
                    strArr[nCount] = arrNames[nCount];

                this.FillXMLData(strArr, oDataRow);

                for (; nCount < arrNames.Length; nCount++)
                {
                    m_MyXmlWriter.WriteElementString(arrNames[nCount],"");
                }
            }
            else
            {
                this.FillXMLData(arrNames , oDataRow);
            }
            m_MyXmlWriter.WriteEndElement();
        }

        //Export Panel Account Information
        private void ExportAccountInfo(DataRow oDataRow)
        {
            m_MyXmlWriter.WriteStartElement("Account");
            // AccountID and AreaNumber are taken from the account row's first two columns.
            string[] PAccount = Enum.GetNames(typeof(Account));
            FillXMLData(PAccount, oDataRow);
            m_MyXmlWriter.WriteEndElement();
        }
        private void ExportAreaData()
        {
            // Writes an Area with empty AreaNumber and AreaEnabled, then UserGroups/UserGroup
            // holding only the first UserGroup name empty plus a nested Schedules block. The three
            // end calls below close UserGroup, UserGroups and Area in that order.
            m_MyXmlWriter.WriteStartElement("Area");
            string[] oArea = Enum.GetNames(typeof(Area));
            FillXMLData(oArea, oArea.Length);

            m_MyXmlWriter.WriteStartElement("UserGroups");
            m_MyXmlWriter.WriteStartElement("UserGroup");

            string[] UserGroup = Enum.GetNames(typeof(UserGroup));
            FillXMLData(UserGroup,1);
            ExportScheduleData(1);

            m_MyXmlWriter.WriteEndElement();
            m_MyXmlWriter.WriteEndElement();

            m_MyXmlWriter.WriteEndElement(); //Area
        }

        private void StartPanelExport(DataRow oDataRow)
        {
            // A null row writes nothing, which leaves the caller's Panel element empty and the
            // counts unchanged.
            if (oDataRow != null)
            {
               
                // Children of Panel follow a fixed order: PanelData, PifData, PanelNotes,
                // AccountInfo, UOMPanelSettings.
                ExportPanelViewData(oDataRow);//Export Panel Data - xml nodes

                this.ExportPIFData(oDataRow);//Export Pif File data - xml nodes

                DataRow[] panelNotes = m_oPanelNotes.Select("PanelGUID = '" + oDataRow["GUID"].ToString() + "'");
                // Each note row becomes its own PanelNotes element. With no notes, a single
                // PanelNotes of empty values keeps the same structure.
                if (panelNotes.Length > 0)
                {
                    m_bFirstPanelNote = true;
                    foreach (System.Data.DataRow oPNDataRow in panelNotes)
                    {
                     
                        ExportPanelNotes(oPNDataRow, panelNotes.Length);

                    }
                }
                else
                {
                    m_MyXmlWriter.WriteStartElement("PanelNotes");

                    string[] PNNodeNames = Enum.GetNames(typeof(PanelNotes));
                    FillXMLData(PNNodeNames, (PNNodeNames.Length));
                    m_MyXmlWriter.WriteEndElement();

                }
                //Get the AccountInfo for selected panel
                DataRow[] oPanelActs = m_oPnlActs.Select("PanelGUID = '" + oDataRow["GUID"].ToString() + "'");

                //Export Account Information
                m_MyXmlWriter.WriteStartElement("AccountInfo");
                // AccountInfo holds one Account per matching account-area row, or a single empty
                // Account when there are none.
                foreach (System.Data.DataRow oPADataRow in oPanelActs )
                {
                    ExportAccountInfo(oPADataRow);
                }
                if (oPanelActs.Length == 0)
                {
                    m_MyXmlWriter.WriteStartElement("Account");
                    string[] PAccount = Enum.GetNames(typeof(Account));
                    FillXMLData(PAccount, PAccount.Length);
                    m_MyXmlWriter.WriteEndElement();
                }
                m_MyXmlWriter.WriteEndElement();

                this.ExportUOMPanelSettings(oDataRow);

                m_MyXmlWriter.Flush();

                // Category "U" counts as a panel; any other value, including an empty one, counts
                // as a template.
                if (oDataRow["Category"].ToString() == "U")
                {
                    m_nPanelExpCount++;
                }
                else
                {
                    m_nTemplateExpCount++;
                }


            }
        }

        /// <summary>
        /// Export all Operators
        /// </summary>
        private void ExportOperatorData()
        {
            try
            {
                // With no operator rows the method returns before writing anything, so the backup
                // then has no Operators element at all.
                DataTable dt = CDatabaseManager.GetInstance().GetDataTable(TableType.OperatorViewTable);
                int nRecordsCount = dt.Rows.Count;

                if (nRecordsCount == 0)
                    return;


                // Each section restarts the shared progress bar at zero against its own row count.
                m_oProgress.ProgressValue = 0;
                m_oProgress.ProgressMax = nRecordsCount;

                m_MyXmlWriter.WriteStartElement("Operators");

                foreach (DataRow row in dt.Rows)
                {
                    m_MyXmlWriter.WriteStartElement("OperatorData");

                    // Operator names are paired with the operator view's columns by position, so
                    // the enum order must follow that view.
                    string[] OperatorNames = Enum.GetNames(typeof(OperatorData));
                    FillXMLData(OperatorNames, row);

                    m_MyXmlWriter.WriteEndElement();
                    m_oProgress.ProgressValue++;
                }


                m_MyXmlWriter.WriteEndElement();
                m_MyXmlWriter.Flush();

                int numberOfOperator = nRecordsCount - 1;
                string sNumOfRecords = m_oResourceManager.GetResourceString("R5M_EXPORT_XML_11", "No. of operators backed up: ") + " " + numberOfOperator.ToString();
                CActivityTypeSettings.GetInstance().WriteToActivity
                                                   (eActivityTypesID.DatabaseExported, LoggedUser, sNumOfRecords);
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message);
                throw;
            }

        }

        /// <summary>
        /// Export all DataLocks
        /// </summary>
        private void ExportDataLockData()
        {
            try
            {
                DataTable dt = CDatabaseManager.GetInstance().GetDataTable(TableType.DataLockTable);
                int nRecordsCount = dt.Rows.Count;

                // With no rows, no DataLock element is written and no activity entry is logged.
                if (nRecordsCount == 0)
                    return;

                m_oProgress.ProgressValue = 0;
                m_oProgress.ProgressMax = nRecordsCount;

                m_MyXmlWriter.WriteStartElement("DataLock");

                foreach (DataRow row in dt.Rows)
                {
                    m_MyXmlWriter.WriteStartElement("DataLockData");
                    string[] DataLockNames = Enum.GetNames(typeof(DataLockData));
                    FillXMLData(DataLockNames, row);

                    m_MyXmlWriter.WriteEndElement();
                    m_oProgress.ProgressValue++;
                }

                m_MyXmlWriter.WriteEndElement();
                m_MyXmlWriter.Flush();

                string sNumOfRecords = m_oResourceManager.GetResourceString("R5M_EXPORT_XML_12", "No. of DataLock records backed up: ") + " " + nRecordsCount.ToString();  
                CActivityTypeSettings.GetInstance().WriteToActivity
                                                   (eActivityTypesID.DatabaseExported, LoggedUser, sNumOfRecords);
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message);
                throw;
            }

        }

        /// <summary>
        /// Export all Activities
        /// </summary>
        private void ExportActivityData()
        {
            try
            {
                DataTable dt = CDatabaseManager.GetInstance().GetDataTable(TableType.ActivityReportTable);
                int nRecordsCount = dt.Rows.Count;

                // An empty activity table still yields an Activities element with one empty
                // ActivityData child, and a count of 0 is logged.
                if (nRecordsCount == 0)
                {
                    m_MyXmlWriter.WriteStartElement("Activities");
                    m_MyXmlWriter.WriteStartElement("ActivityData");

                    string[] ActivityNames = Enum.GetNames(typeof(ActivityData));
                    FillXMLData(ActivityNames, ActivityNames.Length);

                    m_MyXmlWriter.WriteEndElement();
                    m_MyXmlWriter.WriteEndElement();
                    string sNumOfRecords = m_oResourceManager.GetResourceString("R5M_EXPORT_XML_14", "No. of Activities backed up: ") + " " + nRecordsCount.ToString();
                    CActivityTypeSettings.GetInstance().WriteToActivity
                                                       (eActivityTypesID.DatabaseExported, LoggedUser, sNumOfRecords);
                    return;
                }

                m_oProgress.ProgressValue = 0;
                m_oProgress.ProgressMax = nRecordsCount;


                m_MyXmlWriter.WriteStartElement("Activities");

                foreach (DataRow row in dt.Rows)
                {
                    m_MyXmlWriter.WriteStartElement("ActivityData");
                    string[] ActivityNames = Enum.GetNames(typeof(ActivityData));
                    // Activity values are taken by column position from the activity report table,
                    // in ActivityData order.
                    FillXMLData(ActivityNames, row);

                    m_MyXmlWriter.WriteEndElement();
                    m_oProgress.ProgressValue++;
                }

                m_MyXmlWriter.WriteEndElement();
                m_MyXmlWriter.Flush();
                string sTemp = m_oResourceManager.GetResourceString("R5M_EXPORT_XML_14", "No. of Activities backed up: ") + " " + nRecordsCount.ToString();
                CActivityTypeSettings.GetInstance().WriteToActivity
                                                   (eActivityTypesID.DatabaseExported, LoggedUser, sTemp);
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message);
                throw;
            }

        }

        /// <summary>
        /// Export all History data
        /// </summary>
        private void ExportHistoryData()
        {
            try
            {
                DataTable dt = CDatabaseManager.GetInstance().GetDataTable(TableType.HistoryReportTable);
                int nRecordsCount = dt.Rows.Count;

                // An empty history table still yields a History element with one empty HistoryData
                // child, and a count of 0 is logged.
                if (nRecordsCount == 0)
                {
                    m_MyXmlWriter.WriteStartElement("History");
                    m_MyXmlWriter.WriteStartElement("HistoryData");

                    string[] HistoryNames = Enum.GetNames(typeof(HistoryData));
                    FillXMLData(HistoryNames, HistoryNames.Length);

                    m_MyXmlWriter.WriteEndElement();
                    m_MyXmlWriter.WriteEndElement();
                    string sNumOfRecords = m_oResourceManager.GetResourceString("R5M_EXPORT_XML_13", "No. of History records  backed up: ") + " " + nRecordsCount.ToString();
                    CActivityTypeSettings.GetInstance().WriteToActivity
                                                       (eActivityTypesID.DatabaseExported, LoggedUser, sNumOfRecords);
                    return;
                }

                m_oProgress.ProgressValue = 0;
                m_oProgress.ProgressMax = nRecordsCount;

                m_MyXmlWriter.WriteStartElement("History");

                foreach (DataRow row in dt.Rows)
                {
                    m_MyXmlWriter.WriteStartElement("HistoryData");
                    string[] HistoryNames = Enum.GetNames(typeof(HistoryData));
                    // History values are taken by column position from the history report table,
                    // in HistoryData order.
                    FillXMLData(HistoryNames, row);

                    m_MyXmlWriter.WriteEndElement();
                    m_oProgress.ProgressValue++;
                }

                m_MyXmlWriter.WriteEndElement();
                m_MyXmlWriter.Flush();
                string sNoOfRecords = m_oResourceManager.GetResourceString("R5M_EXPORT_XML_13", "No. of History records  backed up: ") + " " + nRecordsCount.ToString();
                CActivityTypeSettings.GetInstance().WriteToActivity
                                                   (eActivityTypesID.DatabaseExported, LoggedUser, sNoOfRecords);
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message);
                throw;
            }

        }

        /// <summary>
        /// Export all TimeWindows
        /// </summary>
        private void ExportTimeWindowsData()
        {
            try
            {
                DataTable dt = CDatabaseManager.GetInstance().GetDataTable(TableType.TimeWindowsViewTable);
                int nRecordsCount = dt.Rows.Count;

                // An empty time window table still yields a TimeWindows element with one empty
                // TimeWindowData child, and a count of 0 is logged.
                if (nRecordsCount == 0)
                {
                    m_MyXmlWriter.WriteStartElement("TimeWindows");
                    m_MyXmlWriter.WriteStartElement("TimeWindowData");

                    string[] TimeWindowNames = Enum.GetNames(typeof(TimeWindowData));
                    FillXMLData(TimeWindowNames, TimeWindowNames.Length);

                    m_MyXmlWriter.WriteEndElement();
                    m_MyXmlWriter.WriteEndElement();
                    string sNumOfRecords = m_oResourceManager.GetResourceString("R5M_EXPORT_XML_15", "No. of Time Window records  backed up: ") + " " + nRecordsCount.ToString();
                    CActivityTypeSettings.GetInstance().WriteToActivity
                                                       (eActivityTypesID.DatabaseExported,LoggedUser, sNumOfRecords);
                    return;
                }

                m_oProgress.ProgressValue = 0;
                m_oProgress.ProgressMax = nRecordsCount;

                m_MyXmlWriter.WriteStartElement("TimeWindows");

                foreach (DataRow row in dt.Rows)
                {
                    m_MyXmlWriter.WriteStartElement("TimeWindowData");
                    string[] TimeWindowNames = Enum.GetNames(typeof(TimeWindowData));
                    // Time window values are taken by column position from the time windows view,
                    // in TimeWindowData order.
                    FillXMLData(TimeWindowNames, row);

                    m_MyXmlWriter.WriteEndElement();
                    m_oProgress.ProgressValue++;
                }

                m_MyXmlWriter.WriteEndElement();
                m_MyXmlWriter.Flush();
                string sNoOfRecords = m_oResourceManager.GetResourceString("R5M_EXPORT_XML_15", "No. of Time Window records  backed up: ") + " " + nRecordsCount.ToString();
                CActivityTypeSettings.GetInstance().WriteToActivity
                                                   (eActivityTypesID.DatabaseExported, LoggedUser, sNoOfRecords);
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message);
                throw;
            }

        }

        /// <summary>
        /// Export all Security
        /// </summary>
        private void ExportSecurityData()
        {
            try
            {
                DataTable dt = CDatabaseManager.GetInstance().GetDataTable(TableType.SecurityTable);
                int nRecordsCount = dt.Rows.Count;

                // With no security rows the method returns before writing, so no Security element
                // appears and nothing is logged.
                if (nRecordsCount == 0)
                    return;

                m_oProgress.ProgressValue = 0;
                m_oProgress.ProgressMax = nRecordsCount;

                m_MyXmlWriter.WriteStartElement("Security");

                foreach (DataRow row in dt.Rows)
                {
                    m_MyXmlWriter.WriteStartElement("SecurityData");
                    string[] SecurityNames = Enum.GetNames(typeof(SecurityData));
                    // Security values are taken by column position from the security table, in
                    // SecurityData order.
                    FillXMLData(SecurityNames, row);

                    m_MyXmlWriter.WriteEndElement();
                    m_oProgress.ProgressValue++;
                }

                m_MyXmlWriter.WriteEndElement();
                m_MyXmlWriter.Flush();
                string sNumOfRecords = m_oResourceManager.GetResourceString("R5M_EXPORT_XML_24", "No. of Security records backed up: ") + " " + nRecordsCount.ToString();
                CActivityTypeSettings.GetInstance().WriteToActivity
                                                   (eActivityTypesID.DatabaseExported, LoggedUser, sNumOfRecords);
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message);
                throw;
            }

        }
        #endregion
        #endregion
    }
}
