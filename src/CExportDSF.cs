/*
 * Writes the chosen panels, given by the GUIDs in m_oPanelList, into one DSF document file, either
 * as an export or as a backup depending on BackUp. For each GUID, ExportData looks up the panel
 * row, its notes and its accounted-for rows in database tables, and reads the bytes of the panel's
 * PIF file through GetPifData. It passes all of these to a CDSFDocument and then saves the
 * document. A progress window advances once per panel. On success a message is shown and an
 * activity entry is written; on any exception the progress window is closed and the exception text
 * is shown.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.IO;

using BRATEZA.BRATEZAControls;
using BRATEZA.DataBaseManager;
using BRATEZA.ConfigurationSettings;
using BRATEZA.GlobalSettings;
using BRATEZA.UTIL;
namespace BRATEZA.Archive
{
	/// <summary>
	/// Summary description for ExportDSF.
	/// </summary>
	public class CExportDSF:CExport
	{
        #region Constrcutor
        public CExportDSF()
		{
		}
        #endregion

        #region Methods
        /// <summary>
        /// The progress window is created and shown before the try block, so the catch block can
        /// close it.
        /// </summary>
        public override void ExportData(string sExportFileName)
        {
            int iPanelCount = 0;
            int iTemplateCount = 0;
            CProgress oProgress = new CProgress();
            //update the form
            if (BackUp)
            {
                oProgress.Text = m_oResourceManager.GetResourceString("R5M_BACKUP_DSF_1", "Backup DSF");
                oProgress.ProgressText = m_oResourceManager.GetResourceString("R5M_BACKUP_DSF_2", "Backing up to DSF...");
            }
            else
            {
                oProgress.Text = m_oResourceManager.GetResourceString("R5M_EXPORT_DSF_1", "Export DSF");
                oProgress.ProgressText = m_oResourceManager.GetResourceString("R5M_EXPORT_DSF_2", "Exporting to DSF...");
            }
            // ProgressMax is set to the panel count and the value grows by one per loop pass, so
            // the bar is full once every panel has been added.
            oProgress.ProgressValue = 0;
            //set the max of the progress bar.
            oProgress.ProgressMax = m_oPanelList.Count;
            oProgress.Show();
            try
            {
                //get useful tables after
                DataTable dtPanelTable;

                // A backup reads OTHER_PanelTable and an export reads PanelTable; the notes and
                // accounted-for tables are the same in both modes.
                if (BackUp)
                   dtPanelTable = CDatabaseManager.GetInstance().GetDataTable(TableType.OTHER_PanelTable);
                else
                   dtPanelTable = CDatabaseManager.GetInstance().GetDataTable(TableType.PanelTable);


                DataTable dtNotesTable = CDatabaseManager.GetInstance().GetDataTable(TableType.ADDITIONAL_Notes);

                DataTable dtAccountedForTable = CDatabaseManager.GetInstance().GetDataTable(TableType.PANEL_AccountedFor);
                //get the panels which calcaulted
                //build up a filter to relate the Xpi-Panel-Accoutedfor to Panel Table
                string sSeperator = " or ";
                // For GUIDs A and B the loop builds "PanelGUID = 'A' or PanelGUID = 'B' or ".
                // TrimEnd then strips trailing spaces, 'o' and 'r' characters, which removes the
                // last separator and stops at the closing quote.
                string sFilter = "";
                for (int i = 0; i < m_oPanelList.Count; i++)
                {
                    sFilter += "PanelGUID = '" + m_oPanelList[i] + "'" + sSeperator;
                }
                sFilter = sFilter.TrimEnd(sSeperator.ToCharArray());
                //select the calced panels
                DataRow[] resultRows = dtAccountedForTable.Select(sFilter);
                // This count of accounted-for rows matching any listed panel is used, together
                // with the panel count, to size the document's arrays.
                int iCalcedPanelNumber = resultRows.Length;

                //create the regions
                CDSFDocument DsfDocument = new CDSFDocument();
                int iNumPanels = m_oPanelList.Count;
                DsfDocument.CreateArrayElements(iNumPanels, iCalcedPanelNumber);
                for (int i = 0; i < iNumPanels; i++)
                {
                    // The first matching row supplies Category and PIFDataFile for this panel.
                    DataRow[] panelRow = dtPanelTable.Select("GUID = '" + m_oPanelList[i].ToString() + "'");
                    // Category "U" is counted as a panel and any other value as a template; these
                    // counts are used only in the activity text.
                    if (panelRow[0]["Category"].ToString() == "U")
                        iPanelCount++;
                    else
                        iTemplateCount++;
                    // Index i ties the panel, PIF and notes data to the same slot, while
                    // SetPanelAccount receives only the rows.
                    DsfDocument.SetPanelData(i, panelRow);
                    DsfDocument.SetPIFData(i, GetPifData(panelRow[0]["PIFDataFile"].ToString()));

                    DataRow[] notesRow = dtNotesTable.Select("PanelGUID = '" + m_oPanelList[i].ToString() + "'");
                    DsfDocument.SetPanelNotes(i, notesRow);

                    DataRow[] accountedForRow = dtAccountedForTable.Select("PanelGUID = '" + m_oPanelList[i].ToString() + "'");
                    DsfDocument.SetPanelAccount(accountedForRow);

                    oProgress.ProgressValue = oProgress.ProgressValue + 1;
                }
                // After saving, oProgress is set to null so the catch block does not close it
                // again if a later step throws.
                DsfDocument.Save(sExportFileName);
                oProgress.Close();
                oProgress = null;
                if (BackUp)
                    CMessageBox.Show(m_oResourceManager.GetResourceString("R5M_CRUX_30", "Backup Complete"), m_oResourceManager.GetResourceString("R5M_CRUX_29", "Backup"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                    CMessageBox.Show(m_oResourceManager.GetResourceString("R5M_CRUX_28", "Export Complete"), m_oResourceManager.GetResourceString("R5M_CRUX_26", "Export"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                // The export entry logs only the panel count, while the backup entry logs both the
                // panel and template counts.
                if(!BackUp)
                {
                    CActivityTypeSettings.GetInstance().WriteToActivity(eActivityTypesID.DSF_EXPORT,LoggedUser,m_oResourceManager.GetResourceString("R5M_EXPORT_DSF_3","No. of panels exported: ")+iPanelCount.ToString());
                }
                else
                {
                    CActivityTypeSettings.GetInstance().WriteToActivity(eActivityTypesID.DSF_EXPORT,LoggedUser,m_oResourceManager.GetResourceString("R5M_EXPORT_DSF_4","No. of panels BackedUp: ")+iPanelCount.ToString()+" and  No.of templates BackedUp: "+iTemplateCount.ToString());
                }
            }
            catch (Exception ex)
            {
                // oProgress is null here when the failure came after the save step had already
                // closed the window.
                if(oProgress != null)
                {
                    oProgress.Close();
                }

                if (BackUp)
                    CMessageBox.Show(ex.ToString(), m_oResourceManager.GetResourceString("R5M_CRUX_29", "Backup"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                    CMessageBox.Show(ex.ToString(), m_oResourceManager.GetResourceString("R5M_CRUX_26", "Export"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Reads a whole PIF file into memory. The path is the database folder joined directly to
        /// the stored name, with no separator added in between.
        /// </summary>
        private byte[] GetPifData(string sPifFile)
        {
            byte[] bytesPIF;
            //open pif file
            string sPIFPath = CGlobalSettings.GetDataBaseFolder()+ sPifFile;

            // FileMode.Open throws if the file is missing, and ExportData's catch block reports
            // that error.
            FileStream fPifStream = File.Open(sPIFPath, FileMode.Open);
            BinaryReader bReaderPIF = new BinaryReader(fPifStream);

            //get the size of the file
            Int32 iPIFlength = (Int32)bReaderPIF.BaseStream.Length;

            //allocate a buffer 'size' bytes long
            bytesPIF = new byte[iPIFlength + 1];
            // The buffer is one byte longer than the file, so the last byte stays zero; for
            // example, a 100-byte file yields a 101-byte array.
            bReaderPIF.Read(bytesPIF, 0, iPIFlength);
            bReaderPIF.Close();

            return bytesPIF;
        }
        #endregion
    }
}
