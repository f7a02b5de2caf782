using System;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using BRATEZA.ExceptionHandler;
using BRATEZA.DataBaseManager;
using BRATEZA.DataStorage;
using BRATEZA.UTIL;
using BRATEZA.BRATEZAControls;
using BRATEZA.GlobalSettings;

namespace BRATEZA.Archive
{
    /// <summary>
    /// Derived class for exporting history to XML
    /// </summary>
    public class CHistoryExportXML : CExport
    {
        private const int HISTORY_DISPLAY_FIELD_COUNT = 6;
			private String m_sFilterString = "" ;

        public CHistoryExportXML() : base()
        {
        }

        /// <summary>
        /// Exports the history data to an XML or a CSV file
        /// </summary>
        /// <param name="sExportFileName">Name of the file where the data is to be saved</param>

        public override void ExportData(string sExportFileName)
        {
            try
            {
                // Names ending in "XML", in any case, take the XML path. Every other name is
                // written as CSV.
                bool bExported;
                if (sExportFileName.EndsWith("XML", StringComparison.OrdinalIgnoreCase))
                {
                    bExported = ExportHistoryXML(sExportFileName);
                }
                else
                {
                    bExported = ExportHistoryCSV(sExportFileName);
                }
                // This message appears only when the chosen export method wrote its file.
                if (bExported)
                    CMessageBox.Show(m_oResourceManager.GetResourceString("R5M_HIST_EXPORT_1", "History Export Complete"),
                                     m_oResourceManager.GetResourceString("R5M_HIST_EXPORT_4", "History Export"),
                                     MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception exp)
            {
                // Any failure is rethrown wrapped in BRATEZAGeneralException, with the original
                // exception kept as the inner exception.
                throw new BRATEZAGeneralException(m_oResourceManager.GetResourceString("R5M_HIST_EXPORT_2", "Cannot Export the History data into XML file"), exp);
            }
        }

        /// <summary>
        /// Exports the history data to an XML file
        /// </summary>
        /// <param name="sExportFileName">Name of the file where the data is to be saved</param>
        /// <returns>False when there was no data or the template was not valid</returns>

        private bool ExportHistoryXML(string sExportFileName)
        {
				CProgress oProgress = new CProgress();
            try
            {
					// A non-empty filter gets the "Where " prefix added before it is passed to the
					// database manager as the condition text. The filter itself is left as set.
					string sCondition = m_sFilterString;
					if(m_sFilterString != "")
					{
							sCondition = "Where " + m_sFilterString;
					}
                CDatabaseManager oDBManager = CDatabaseManager.GetInstance();
					DataTable dtHistory = oDBManager.GetDataTable(TableType.HISTORY_TABLE, ConditionType.NONE, sCondition);
                DataRow[] dtRowsHistory = dtHistory.Select("");

                // With no matching rows, the export stops here, before the progress window is
                // shown or any file is written.
                if (dtRowsHistory.Length == 0)
                {
                    CMessageBox.Show(m_oResourceManager.GetResourceString("R5M_HIST_EXPORT_3", "No data to export"),
                                     m_oResourceManager.GetResourceString("R5M_HIST_EXPORT_4", "History Export"),
                                     MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
					oProgress.Text = m_oResourceManager.GetResourceString("R5M_HIST_EXPORT_5", "History Export to XML");
					oProgress.ProgressText = m_oResourceManager.GetResourceString("R5M_HIST_EXPORT_6", "Exporting to XML...");
					oProgress.ProgressValue = 0;
					oProgress.ProgressMax = dtHistory.Rows.Count;
					oProgress.Show();

					// History.def is a template document. Its root must be "Historys", and its
					// first child is the record node that gets filled and cloned.
					XmlDocument xmlDoc = new XmlDocument();
					XmlTextReader xmlReader = new XmlTextReader(CGlobalSettings.GetDataBaseFolder() + "History.def");
					// Clearing the resolver stops the reader from fetching any external DTD or
					// entity referenced by the template file.
					xmlReader.XmlResolver = null;
					xmlDoc.Load(xmlReader);
					xmlReader.Close();
                XmlNode xmlNode = xmlDoc.DocumentElement;
					// A template with any other root is rejected, the progress window is closed
					// and no file is written.
					if (xmlNode.Name != "Historys")
					{
						oProgress.Close();
						CMessageBox.Show(m_oResourceManager.GetResourceString("R5M_HIST_EXPORT_7", "Not a valid History.def file"),
							m_oResourceManager.GetResourceString("R5M_HIST_EXPORT_4", "History Export"),
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return false;
					}

					int iTotalRows = dtRowsHistory.Length;
					XmlNode xmlActAccountNode = null;

					string sNodeName = null;

						// Six field elements are added to the template record before it is cloned,
						// so every clone carries them. Their names come from the field-name
						// resources, with spaces and slashes turned into underscores so they form
						// legal XML element names. For example, "Date/Time" becomes "Date_Time".
						for (int jIndex = 1; jIndex <= HISTORY_DISPLAY_FIELD_COUNT; jIndex++)
						{
							sNodeName = m_oResourceManager.GetResourceString(
								"R5M_HISTORY_LIST_FIELD_NAME_" + jIndex.ToString(), "").Replace(" ", "_");
							sNodeName = sNodeName.Replace("/", "_");
							XmlNode element = xmlDoc.CreateNode(XmlNodeType.Element, sNodeName, "");
							xmlDoc.DocumentElement.FirstChild.AppendChild(element);
						}
					// The loop starts at 1 because the template record already exists. After it
					// finishes, the root holds exactly one record node per row, so the walk below
					// can pair nodes with rows one to one.
					for (int iIndex = 1; iIndex < iTotalRows; iIndex++)
					{
						xmlActAccountNode = xmlNode.FirstChild.Clone();
						xmlNode.AppendChild(xmlActAccountNode);
						}
					xmlNode = xmlNode.FirstChild;
					// This walks record nodes and data rows in step. It relies on the root holding
					// only the record nodes created above.
					for (int iRowCount = 0; iRowCount < iTotalRows; iRowCount++)
					{
						XmlNode xmlElementNode = xmlNode.FirstChild;
						for (int iColumnCount = 0; iColumnCount < HISTORY_DISPLAY_FIELD_COUNT; iColumnCount++)
						{
							// Columns are read by position, so the first six columns of the
							// history table must be the display fields, in the same order as the
							// field-name resources.
							String sColValue = dtRowsHistory[iRowCount][iColumnCount].ToString();
							// Handles the history action being a time instead of a date.
							if(iColumnCount == 1 && dtRowsHistory[iRowCount][iColumnCount]!= System.DBNull.Value)
							{
								int iPanelType = 0;
								if(dtRowsHistory[iRowCount]["PanelType"] != System.DBNull.Value)
								{
									// PanelType must parse as a short. A non-numeric value throws,
									// which ends the export through the catch below.
									iPanelType = short.Parse(dtRowsHistory[iRowCount]["PanelType"].ToString());								
								}
								// If the date is min date or 12/30/1899
								if(((DateTime)dtRowsHistory[iRowCount][iColumnCount]).Year == 1899 || ((DateTime)dtRowsHistory[iRowCount][iColumnCount]).Year == 99)
								{						
									sColValue = DateTime.Parse(sColValue).ToString(CUtility.GetTimeFormatWithoutSec());
								}
								else if(iPanelType == 1 ||
									iPanelType == 2 ||
									iPanelType == 3 ||
									iPanelType == 4 ||
									iPanelType == 5 ||
									iPanelType == 6 ||
									iPanelType == 37 ||
									iPanelType == 38 ||
									iPanelType == 39 ||
									iPanelType == 49 ||
									iPanelType == 50 ||
									iPanelType == 51 ||
									iPanelType == 17 ||
									iPanelType == 18)
								{
									// For the panel types listed, the date is written without the
									// year. All other types get the full date and time, both
									// without seconds.
									sColValue = DateTime.Parse(sColValue).ToString(CUtility.GetDateTimeFormatWithoutYearAndSec());
								}
								else
								{
									sColValue = DateTime.Parse(sColValue).ToString(CUtility.GetDateTimeFormatWithoutSec());
								}
							}
							xmlElementNode.InnerText = sColValue;
							xmlElementNode = xmlElementNode.NextSibling;
	    					}
						xmlNode = xmlNode.NextSibling;
						// Progress counts finished rows, so it reaches ProgressMax after the last
						// row.
						oProgress.ProgressValue = iRowCount + 1;
						}
					// Save overwrites any existing file at this path.
					xmlDoc.Save(sExportFileName);
				  oProgress.Close();
				  oProgress = null;
				  return true;
            }
            catch (Exception exp)
            {
					// Close the progress bar if procedure causes an exception before updating the progress text
					if(null != oProgress)
					{
						oProgress.Close();
					}
					CErrorLog.GetInstance().ShowMessage(exp);
					throw;
            }
        }

        /// <summary>
        /// Exports the history data to a CSV file
        /// </summary>
        /// <param name="sExportFileName">Name of the file where the data is to be saved</param>
        /// <returns>False when there was no data</returns>

        private bool ExportHistoryCSV(string sExportFileName)
        {
				CProgress oProgress = new CProgress();
				StreamWriter historyExport = null;
            try
            {
					string sCondition = m_sFilterString;
					if(m_sFilterString != "")
					{
							sCondition = "Where " + m_sFilterString;
					}
                CDatabaseManager oDBManager = CDatabaseManager.GetInstance();
					// This path passes ConditionType.EQUAL, while the XML path passes
					// ConditionType.NONE, with the same filter text.
					DataTable dtHistory = oDBManager.GetDataTable(TableType.HISTORY_TABLE, ConditionType.EQUAL, sCondition);
                DataRow[] dtRowsHistory = dtHistory.Select("");
                if (dtRowsHistory.Length == 0)
                {
                    CMessageBox.Show(m_oResourceManager.GetResourceString("R5M_HIST_EXPORT_3", "No data to export"),
                                     m_oResourceManager.GetResourceString("R5M_HIST_EXPORT_4", "History Export"),
                                     MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
					oProgress.Text = m_oResourceManager.GetResourceString("R5M_HIST_EXPORT_5", "History Export to XML");
					oProgress.ProgressText = m_oResourceManager.GetResourceString("R5M_HIST_EXPORT_6", "Exporting to XML...");
					oProgress.ProgressValue = 0;
					oProgress.ProgressMax = dtHistory.Rows.Count;
					oProgress.Show();

					// FileMode.Create truncates an existing file of the same name.
					FileStream fileHistory = new FileStream(sExportFileName, FileMode.Create, FileAccess.Write);
					historyExport = new StreamWriter(fileHistory);

					String sRecord = "";

					// The header row uses the same six field-name resources as the XML element
					// names, each wrapped in double quotes.
					sRecord += "\"" + m_oResourceManager.GetResourceString("R5M_HISTORY_LIST_FIELD_NAME_1", "") +"\",";
					sRecord += "\"" + m_oResourceManager.GetResourceString("R5M_HISTORY_LIST_FIELD_NAME_2", "") +"\",";
					sRecord += "\"" + m_oResourceManager.GetResourceString("R5M_HISTORY_LIST_FIELD_NAME_3", "") +"\",";
					sRecord += "\"" + m_oResourceManager.GetResourceString("R5M_HISTORY_LIST_FIELD_NAME_4", "") +"\",";
					sRecord += "\"" + m_oResourceManager.GetResourceString("R5M_HISTORY_LIST_FIELD_NAME_5", "") +"\",";
					sRecord += "\"" + m_oResourceManager.GetResourceString("R5M_HISTORY_LIST_FIELD_NAME_6", "") +"\"";

					// TrimEnd removes any trailing comma, so the header and data rows end the same
					// way.
					sRecord = sRecord.TrimEnd(new char[] { ',' });

                historyExport.WriteLine(sRecord);

					String sColVal = "";

					foreach (DataRow drHistory in dtRowsHistory)
					{
						sRecord = "";
						for (int iColCount = 0; iColCount < HISTORY_DISPLAY_FIELD_COUNT; iColCount++)
						{
							sColVal = drHistory[iColCount].ToString();
							// Handles the history action being a time instead of a date.
							if(iColCount == 1 && drHistory[iColCount]!= System.DBNull.Value)
							{
								int iPanelType = 0;
								if(drHistory["PanelType"] != System.DBNull.Value)
								{
									iPanelType = short.Parse(drHistory["PanelType"].ToString());								
								}
								// If the date is mindate or 12/30/1899
								if(((DateTime)drHistory[iColCount]).Year == 1899 || ((DateTime)drHistory[iColCount]).Year == 99)
								{						
									sColVal = DateTime.Parse(sColVal).ToString(CUtility.GetTimeFormatWithoutSec());
								}
								else if(iPanelType == 1 ||
									iPanelType == 2 ||
									iPanelType == 3 ||
									iPanelType == 4 ||
									iPanelType == 5 ||
									iPanelType == 6 ||
									iPanelType == 37 ||
									iPanelType == 38 ||
									iPanelType == 39 ||
									iPanelType == 49 ||
									iPanelType == 50 ||
									iPanelType == 51 ||
									iPanelType == 17 ||
									iPanelType == 18)
								{
									sColVal = DateTime.Parse(sColVal).ToString(CUtility.GetDateTimeFormatWithoutYearAndSec());
								}
								else
								{
									sColVal = DateTime.Parse(sColVal).ToString(CUtility.GetDateTimeFormatWithoutSec());
								}
							}
							// Every value, including the formatted date, is wrapped in double
							// quotes, with its own quotes doubled, and followed by a comma.
							sRecord += "\"" + sColVal.Replace("\"", "\"\"") + "\",";
						}
						// This removes the single comma left after the last quoted value of the
						// row.
						sRecord = sRecord.TrimEnd(new char[] { ',' });
						historyExport.WriteLine(sRecord);
						oProgress.ProgressValue = oProgress.ProgressValue + 1;
                }
                // The writer is closed before its stream so buffered text is flushed to the file.
                historyExport.Close();
                fileHistory.Close();
					oProgress.Close();		
					oProgress = null;
					return true;
            }
            catch (Exception exp)
            {
					// Close the progress bar if procedure causes an exception before updating the progress text
					if(null != oProgress)
					{
						oProgress.Close();
					}
					// The writer is closed so that the export file is not left open.
					if(null != historyExport)
					{
						historyExport.Close();
					}
					CErrorLog.GetInstance().ShowMessage(exp);
					throw;
            }
        }

		  /// <summary>
		  /// Property to Set the Filter String for the data to be displayed
		  /// </summary>
		public override String FilterString
		{
			set {
				m_sFilterString=value;
			}
		}
    }
}
