/*
 * Reads and writes DSF archive files: an 8-byte descriptor holding the entry count and the 1-based
 * position of the table of contents, then the data blocks, then a version text block, then the
 * table itself, one 255-byte space-padded ASCII key and a 4-byte 1-based offset per entry, with
 * VERSIONINFO last. For export, CreateArrayElements sizes the arrays, the Set methods build blocks
 * and reserve offsets, and Save writes everything. For import, the file constructor opens the file
 * and LoadDocument parses it, either into panel blocks or, for RAM2/RAM3 files, into a key-to-text
 * table. The getters and properties then read from those until Close.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using System.Data;


using BRATEZA.GlobalSettings;
using BRATEZA.ExceptionHandler;
using BRATEZA.DataBaseManager;
using BRATEZA.DataStorage;
using BRATEZA.ConfigurationSettings;
using BRATEZA.UTIL;

namespace BRATEZA.Archive
{
	public class CDSFDocument
	{
		#region Member Variables
		
		/// <summary>
		/// Written as the version text of every export and used as the threshold in
		/// SetDelimiterForVersion, so a file saved here reads back with the newer delimiters.
		/// </summary>
		private const string	BRATEZA_VERSION_TAG = "EXPORT=RPS;VERSION=3.2.23";
		private const string	RAMIV_VERSION_TAG_13 = "EXPORT=RPS;VERSION=3.2.13";
		private const string	RAMIV_VERSION_TAG = "EXPORT=RPS;VERSION=3.2.60";

		/// <summary>
		/// Holds the entry count and the 1-based file position where the table entries begin; that
		/// position also marks where the last entry's block ends.
		/// </summary>
		private SFileDescriptor		m_oFileDescriptor;
		private SPanelInfo[]		m_oArrayPanelInfo;
		private SPanelAccount[]		m_oArrayPanelAccount;
		private STOCTag				m_oTOCTag;
		/// <summary>
		/// Entries in file order; their offsets are 1-based and must rise in this order for
		/// DataLength to give block sizes.
		/// </summary>
		private STOCEntry[]			m_oArrayTOCEntry;
		/// <summary>
		/// The same entries keyed by trimmed key text, filled only by LoadDocument; its Count is
		/// the entry count DataLength compares against.
		/// </summary>
		private Hashtable			m_oTOCEntry;


		/// <summary>
		/// Next free table slot during export; each Set call takes one slot per block it adds.
		/// </summary>
		private int					m_iTOCIndex;
		/// <summary>
		/// Export counter of accounts across SetPanelAccount calls; it is also appended to each
		/// account key.
		/// </summary>
		private int					m_iAccountIndex;
		/// <summary>
		/// During import, advanced after each PANEL-NOTES entry, so after LoadDocument it equals
		/// the number of panels read.
		/// </summary>
		private int					m_iPanelInfoIndex;
		/// <summary>
		/// During import, advanced after each PANEL-ACCOUNT entry, giving the number of accounts
		/// read.
		/// </summary>
		private int					m_iPanelAccountIndex;


		private string				m_sDelimiterPanelNotes;
		
		private string				m_sDelimiterPanel;
		private string				m_sDelimiterTOCEntry;
		/// <summary>
		/// Running 1-based position of the next block during export; AddToTOC and Save advance it
		/// by each block's byte length.
		/// </summary>
		private int					m_iOffset;

		private string				m_sImportFilename;
		private string				m_sPanelGUID = "";
		private	string				m_sPIFFileName = "";

		private FileStream			m_oImportFileStream;
		private BinaryReader		m_oBinaryReader;

		private CResourceManger		m_oResourceManger;

		/// <summary>
		/// Filled only when LoadDocument takes the RAM2/RAM3 path, so the account properties that
		/// read it are meaningful only after such a load.
		/// </summary>
		private Hashtable			m_oDSFDATA;
		private bool				m_bIsRAM2Import;

		#endregion

		#region Constructors

		/// <summary>
		/// Sets up an empty export document: no entries, the current version tag and the newer
		/// delimiters.
		/// </summary>
		public CDSFDocument()
		{
			
			m_oFileDescriptor = new SFileDescriptor();
			m_oFileDescriptor.NumberOfTOCEntries = 0;
			m_oFileDescriptor.Offset = 0;

			m_oTOCTag = new STOCTag();
			m_oTOCTag.m_sVersionInfo = BRATEZA_VERSION_TAG;

			m_iTOCIndex = 0;
			m_iAccountIndex = 0;
			m_iPanelInfoIndex = 0;
			m_iPanelAccountIndex = 0;

			m_sDelimiterPanel = BRATEZA.DataStorage.CDataStorage.PANEL_DATA_DELIMITER;
			m_sDelimiterPanelNotes = BRATEZA.DataStorage.CDataStorage.PANEL_DATA_DELIMITER;
			m_sDelimiterTOCEntry = BRATEZA.DataStorage.CDataStorage.PANEL_DATA_DELIMITER;
			// Offset for BRATEZA version tag starts at 9 because descriptor will always be 8 bytes and TOC tag starts after.
			m_iOffset = 9;

			m_oResourceManger = CResourceManger.GetInstance();
		}
		/// <summary>
		/// Opens the file for reading and keeps it open until Close, because GetPIFDataForPanel and
		/// ReadPifData seek in it after LoadDocument returns.
		/// </summary>
		public CDSFDocument(string sFilename) : this()
		{

			m_sImportFilename = sFilename;
			m_oImportFileStream = new FileStream(m_sImportFilename, FileMode.Open, FileAccess.Read);
			m_oBinaryReader = new BinaryReader(m_oImportFileStream);
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Checks the descriptor against the file length and reads the entries. The VERSIONINFO
		/// block then picks the format and delimiters. RAM2/RAM3 files become a key-to-text table,
		/// and RPS/RAMIV files have their panel, notes and account blocks sorted into arrays; any
		/// other format throws.
		/// </summary>
		public void LoadDocument()
		{
			//Read the File Descriptor
			m_oBinaryReader.BaseStream.Seek(0, SeekOrigin.Begin);
			m_oFileDescriptor.NumberOfTOCEntries = m_oBinaryReader.ReadInt32();
			m_oFileDescriptor.Offset =  m_oBinaryReader.ReadInt32();

			//Each TOC entry is a 255 byte key followed by a 4 byte offset and all of them must fit in the file
			long lFileLength = m_oImportFileStream.Length;
			// Example: in a 1,000-byte file with the table at position 483, at most (1000 - 482) /
			// 259 = 2 entries fit.
			if (m_oFileDescriptor.Offset < 1 || m_oFileDescriptor.Offset > lFileLength ||
				m_oFileDescriptor.NumberOfTOCEntries < 0 ||
				m_oFileDescriptor.NumberOfTOCEntries > (lFileLength - (m_oFileDescriptor.Offset - 1)) / (255 + sizeof(Int32)))
			{
				throw new BRATEZAGeneralException(m_oResourceManger.GetResourceString("R5M_IMPORT_DSF_1", "Not a valid DSF file to import!"));
			}

			//Read the TOC Entries
			m_oBinaryReader.BaseStream.Seek (m_oImportFileStream.Length - sizeof (Int32), SeekOrigin.Begin);
			ASCIIEncoding ascii = new ASCIIEncoding();

			m_oArrayTOCEntry = new STOCEntry[m_oFileDescriptor.NumberOfTOCEntries]; 
			m_oTOCEntry = new Hashtable();
			// Offsets are 1-based, so one is subtracted to get the stream position.
			m_oBinaryReader.BaseStream.Seek(m_oFileDescriptor.Offset - 1, SeekOrigin.Begin);
			
			string []sKey;
			int iNoOfPanels = 0;
			int iNoOfPanelAccounts = 0;

			for (int i = 0; i < m_oFileDescriptor.NumberOfTOCEntries; i++)
			{
				m_oArrayTOCEntry[i].byArray = m_oBinaryReader.ReadBytes(255);
				// ReadBytes returns an empty array at end of file; such an entry keeps a null key
				// and is not added to the table.
				if (m_oArrayTOCEntry[i].byArray.Length != 0)
				{
					m_oArrayTOCEntry[i].key = ascii.GetString(m_oArrayTOCEntry[i].byArray, 0, 255).Trim();
					m_oArrayTOCEntry[i].Offset = m_oBinaryReader.ReadInt32();
					// ItemNo is the 1-based position that DataLength and ReadItemString take.
					m_oArrayTOCEntry[i].ItemNo = i + 1; 
					// Hashtable.Add throws on a key already present, so a duplicate key ends the
					// load.
					m_oTOCEntry.Add(m_oArrayTOCEntry[i].key, m_oArrayTOCEntry[i]);
				}

			}

			// The file must have a VERSIONINFO entry whose block can be read; its text decides
			// format and delimiters.
			if ( ReadItemString(((STOCEntry)m_oTOCEntry["VERSIONINFO"]).ItemNo, out m_oTOCTag.m_sVersionInfo) != 0 )
			{
				throw new BRATEZAGeneralException(m_oResourceManger.GetResourceString("R5M_IMPORT_DSF_1", "Not a valid DSF file to import!"));
			}

			// Example: "EXPORT=RPS;VERSION=3.2.23" gives "RPS".
			string sExportFileType = Parameter(m_oTOCTag.m_sVersionInfo, "EXPORT", ";");
			SetDelimiterForVersion();

			// RAM2/RAM3 files are read whole into m_oDSFDATA, and the panel arrays stay unset.
			if(sExportFileType == "RAM2" || sExportFileType == "RAM3")
			{
				m_oDSFDATA = GetDataFromRAM2DSF();
				m_bIsRAM2Import = true;
				return;
			}
			else if(sExportFileType == "RPS" || sExportFileType == "RAMIV")
			{
			//Read The Lines Data
			for ( int i = 0; i < m_oFileDescriptor.NumberOfTOCEntries ; i++)
			{
				// This first pass only counts panels and accounts to size the arrays; the type is
				// the second key field, e.g. "DATABASE;PANELS;G1" counts as a panel.
				if (m_oArrayTOCEntry[i].key != null && m_oArrayTOCEntry[i].key != "" )
				{
					sKey = m_oArrayTOCEntry[i].key.Split(m_sDelimiterTOCEntry.ToCharArray()[0]);
					if (sKey.Length > 1)
					{
						if (sKey[1].CompareTo("PANELS") == 0) 
						{
							iNoOfPanels++;
						}
						if (sKey[1].CompareTo("PANEL-ACCOUNT") == 0)
						{
							iNoOfPanelAccounts++;
						}

					}
				}
			}

			m_oArrayPanelInfo = new SPanelInfo[iNoOfPanels];
			m_oArrayPanelAccount = new SPanelAccount[iNoOfPanelAccounts];
			int iSize;
			int iLinesCount = m_oFileDescriptor.NumberOfTOCEntries - 1;  // We are adding 1 more TOC entry for saving BRATEZA Version tag. Not to consider that tag while reading
			for ( int i = 0; i < iLinesCount; i++)
			{
				// A block's length is the gap to the next entry's offset; zero-length blocks, such
				// as empty notes, are not read.
				iSize = DataLength(i + 1);
				sKey = m_oArrayTOCEntry[i].key.Split(m_sDelimiterTOCEntry.ToCharArray()[0]);
				if ( (iSize != 0) && (sKey.Length > 1) )
				{
					m_oBinaryReader.BaseStream.Seek(m_oArrayTOCEntry[i].Offset - 1, SeekOrigin.Begin);
					if (sKey[1].CompareTo("PANELS") == 0) 
						m_oArrayPanelInfo[m_iPanelInfoIndex].PanelData.byArray = m_oBinaryReader.ReadBytes(iSize);
					if (sKey[1].CompareTo("PIFDATA") == 0) 
					{
						// The data file block is not read here; its 0-based position and size are
						// kept, and GetPIFDataForPanel reads it later from the still-open file.
						m_oArrayPanelInfo[m_iPanelInfoIndex].PifData.Offset = m_oBinaryReader.BaseStream.Position;
						m_oArrayPanelInfo[m_iPanelInfoIndex].PifData.Size = iSize;
					}
					if (sKey[1].CompareTo("PANEL-NOTES") == 0)
						m_oArrayPanelInfo[m_iPanelInfoIndex].PanelNotes.byArray = m_oBinaryReader.ReadBytes(iSize);
					if (sKey[1].CompareTo("PANEL-ACCOUNT") == 0)
					{
						m_oArrayPanelAccount[m_iPanelAccountIndex].byArray = m_oBinaryReader.ReadBytes(iSize);
					}
				}
					// The indices advance whether or not the block had data. Blocks go to the
					// current panel until its PANEL-NOTES entry is passed, which matches the data,
					// PIFDATA, notes order the Set calls produce, so an empty notes entry still
					// closes its panel.
					if (sKey.Length > 1)
					{
				if (sKey[1].CompareTo("PANEL-NOTES") == 0)
					m_iPanelInfoIndex++;
				if (sKey[1].CompareTo("PANEL-ACCOUNT") == 0)
					m_iPanelAccountIndex++;
			}
			}
			return;
			}
			// Reached when the version text names any other format, including the "ERROR" that
			// Parameter returns for text it cannot split.
			throw new BRATEZAGeneralException(m_oResourceManger.GetResourceString("R5M_IMPORT_DSF_1", "Not a valid DSF file to import!")); 
		}

		/// <summary>
		/// Chooses delimiters by string comparison with the current tag:
		/// "EXPORT=RPS;VERSION=3.2.13" sorts before "EXPORT=RPS;VERSION=3.2.23" and gets ';' for
		/// panel data, while "3.2.60" sorts after and gets the newer delimiter. Table keys use ';'
		/// in both cases.
		/// </summary>
		private void SetDelimiterForVersion()
		{
			if (string.Compare(m_oTOCTag.m_sVersionInfo, BRATEZA_VERSION_TAG) < 0)
			{
				//This version of BRATEZA uses ';' for panel data and TOC and '\x0010' for notes.
				m_sDelimiterPanel = ";";
				m_sDelimiterPanelNotes = BRATEZA.DataStorage.CDataStorage.PANEL_DATA_DELIMITER;
				m_sDelimiterTOCEntry = ";";
			}
			else
			{
				//This version of BRATEZA uses '\x0010' for panel data and notes and ';' for TOC.
				m_sDelimiterPanel = BRATEZA.DataStorage.CDataStorage.PANEL_DATA_DELIMITER;
				m_sDelimiterPanelNotes = BRATEZA.DataStorage.CDataStorage.PANEL_DATA_DELIMITER;
				m_sDelimiterTOCEntry = ";";
			}
		}

		/// <summary>
		/// Decodes the panel's data block as ASCII; its fields are separated by Delimiter.
		/// </summary>
		public string GetPanelData(int iIndex)
		{
			ASCIIEncoding ascii = new ASCIIEncoding();
			return ascii.GetString(m_oArrayPanelInfo[iIndex].PanelData.byArray);
		}

		/// <summary>
		/// Seeks to the stored 0-based position, so it needs the file LoadDocument read and must
		/// run before Close.
		/// </summary>
		public byte[] GetPIFDataForPanel(int iIndex)
		{
			m_oBinaryReader.BaseStream.Seek(m_oArrayPanelInfo[iIndex].PifData.Offset, SeekOrigin.Begin);
			return m_oBinaryReader.ReadBytes(m_oArrayPanelInfo[iIndex].PifData.Size);
		}

		/// <summary>
		/// A panel whose notes block was empty returns an empty string.
		/// </summary>
		public string GetPanelNotes(int iIndex)
		{
			ASCIIEncoding ascii = new ASCIIEncoding();
			if (m_oArrayPanelInfo[iIndex].PanelNotes.byArray != null )
				return ascii.GetString(m_oArrayPanelInfo[iIndex].PanelNotes.byArray);
			return "";
		}

		/// <summary>
		/// Returns the whole account text and, through sRefPanelGUId, its first field, or its
		/// fourth field when the first is "-1". An account with no bytes gives two empty strings.
		/// </summary>
		public string GetPanelAccounts(int iIndex, out string sRefPanelGUId)
		{
			ASCIIEncoding ascii = new ASCIIEncoding();
			if (m_oArrayPanelAccount[iIndex].byArray != null )
			{
				string sData = ascii.GetString(m_oArrayPanelAccount[iIndex].byArray);
				string[] stringArray = sData.Split(Delimiter);
				if (stringArray[0] == "-1")
					sRefPanelGUId =  stringArray[3];
				else
					sRefPanelGUId =  stringArray[0];
				return ascii.GetString(m_oArrayPanelAccount[iIndex].byArray);
			}
			sRefPanelGUId = "";
			return "";
		}

		/// <summary>
		/// Closes the file; after this the data file blocks can no longer be read.
		/// </summary>
		public void Close()
		{
			if ( m_oImportFileStream != null )
				m_oImportFileStream.Close();

			if ( m_oBinaryReader != null )
				m_oBinaryReader.Close();
		}

		/// <summary>
		/// Sizes the export arrays: three entries per panel (data, data file, notes), one per
		/// account and one for VERSIONINFO. Example: 2 panels and 3 accounts give 10 entries.
		/// </summary>
		public void CreateArrayElements(int NumberOfElements, int NumberofPanelAccounts)
		{
			m_oArrayPanelInfo = new SPanelInfo[NumberOfElements];
			m_oArrayPanelAccount = new SPanelAccount[NumberofPanelAccounts];
			m_oArrayTOCEntry = new STOCEntry[3 * NumberOfElements + NumberofPanelAccounts + 1];
		}

		/// <summary>
		/// Serializes only the first row, each column as text followed by the panel delimiter, the
		/// last one included. Its GUID column becomes the key suffix that SetPIFData and
		/// SetPanelNotes reuse, so this call comes first for each panel.
		/// </summary>
		public void SetPanelData(int iIndex, object oPanelData)
		{
			DataRow[] oPanelDataRow = (DataRow[])oPanelData;
			SPanelData oPanelInfo = new SPanelData();
			oPanelInfo.sGUID = oPanelDataRow[0]["GUID"].ToString();
			m_oArrayPanelInfo[iIndex].PanelData = oPanelInfo;


			ASCIIEncoding ascii = new ASCIIEncoding();
			StringBuilder strBuilder = new StringBuilder();
			string dateValue = "";
			for (int i = 0; i < oPanelDataRow[0].ItemArray.Length ; i++)
			{
				if (oPanelDataRow[0][i] is DateTime)
				{
					// Dates are written in the fixed "M/d/yyyy h:mm:ss tt" format that CImportDSF
					// reads, so the text does not depend on the machine's culture.
					dateValue = ((DateTime)oPanelDataRow[0][i]).ToString("M/d/yyyy h:mm:ss tt", System.Globalization.CultureInfo.InvariantCulture);
					strBuilder.Append(dateValue + m_sDelimiterPanel);
				}
				else
				{
					strBuilder.Append(oPanelDataRow[0][i].ToString() + m_sDelimiterPanel);
				}
			}
			
			m_oArrayPanelInfo[iIndex].PanelData.byArray = ascii.GetBytes(strBuilder.ToString());
			m_oArrayPanelInfo[iIndex].PanelData.SizeofPanelData = m_oArrayPanelInfo[iIndex].PanelData.byArray.Length;

			m_oArrayTOCEntry[m_iTOCIndex].key = "DATABASE;PANELS;" 
				+ m_oArrayPanelInfo[iIndex].PanelData.sGUID.ToString();
			AddToTOC(m_iTOCIndex++, m_oArrayPanelInfo[iIndex], m_oArrayPanelInfo[iIndex].PanelData.SizeofPanelData); 
		}

		/// <summary>
		/// Stores the bytes as given and reserves their length as the block size.
		/// </summary>
		public void SetPIFData(int iIndex, byte[] byPifData)
		{
			m_oArrayPanelInfo[iIndex].PifData.byArray = byPifData;
			m_oArrayTOCEntry[m_iTOCIndex].key = "DATABASE;PIFDATA;" 
				+ m_oArrayPanelInfo[iIndex].PanelData.sGUID;
			AddToTOC(m_iTOCIndex++, m_oArrayPanelInfo[iIndex], byPifData.Length); 
		}

		/// <summary>
		/// Always adds a notes entry, even with no notes, because the reader closes each panel at
		/// its PANEL-NOTES entry. Text is built only when exactly one row is given; otherwise the
		/// block is zero bytes and shares its offset with the next block.
		/// </summary>
		public void SetPanelNotes(int iIndex, object oPanelData)
		{
			DataRow[] oPanelDataRow = (DataRow[])oPanelData;
			SPanelNotes oPanelInfo;
			oPanelInfo = new SPanelNotes();
			
			m_oArrayPanelInfo[iIndex].PanelNotes = oPanelInfo;
			m_oArrayPanelInfo[iIndex].PanelNotes.byArray = null;
			m_oArrayPanelInfo[iIndex].PanelNotes.SizeofPanelData = 0;

			if (oPanelDataRow.Length == 1 )
			{
				m_oArrayPanelInfo[iIndex].PanelNotes = oPanelInfo;
				ASCIIEncoding ascii = new ASCIIEncoding();
				StringBuilder strBuilder = new StringBuilder();
				for (int i = 0; i < oPanelDataRow[0].ItemArray.Length ; i++)
				{
						strBuilder.Append(oPanelDataRow[0][i].ToString() + m_sDelimiterPanel);
				}
			
				m_oArrayPanelInfo[iIndex].PanelNotes.byArray = ascii.GetBytes(strBuilder.ToString());
				m_oArrayPanelInfo[iIndex].PanelNotes.SizeofPanelData = m_oArrayPanelInfo[iIndex].PanelNotes.byArray.Length;
			}
			m_oArrayTOCEntry[m_iTOCIndex].key = "DATABASE;PANEL-NOTES;" 
				+ m_oArrayPanelInfo[iIndex].PanelData.sGUID;
			AddToTOC(m_iTOCIndex++, m_oArrayPanelInfo[iIndex], m_oArrayPanelInfo[iIndex].PanelNotes.SizeofPanelData); 

		}

		/// <summary>
		/// Adds one block and one entry per row, each taking the next account index; Save places
		/// rows after the panel whose GUID matches their PanelGUID column.
		/// </summary>
		public void SetPanelAccount(object oPanelAccount)
		{
			DataRow[] oPanelAccountRow = (DataRow[])oPanelAccount;
			SPanelAccount oPanelInfo;
			oPanelInfo = new SPanelAccount();
			ASCIIEncoding ascii = new ASCIIEncoding();
			for (int i = 0; i < oPanelAccountRow.Length ; i++)
			{
				oPanelInfo.sGUID = oPanelAccountRow[i]["PanelGUID"].ToString();
				m_oArrayPanelAccount[m_iAccountIndex] = oPanelInfo;
				StringBuilder strBuilder = new StringBuilder();
				for (int j = 0; j < oPanelAccountRow[i].ItemArray.Length ; j++)
				{
					strBuilder.Append(oPanelAccountRow[i][j].ToString() + m_sDelimiterPanel);
				}
			
				m_oArrayPanelAccount[m_iAccountIndex].byArray = ascii.GetBytes(strBuilder.ToString());
				m_oArrayPanelAccount[m_iAccountIndex].SizeofPanelData = m_oArrayPanelAccount[m_iAccountIndex].byArray.Length;

				// The account number makes the key unique when a panel has several accounts.
				m_oArrayTOCEntry[m_iTOCIndex].key = "DATABASE;PANEL-ACCOUNT;" 
					+ m_oArrayPanelAccount[m_iAccountIndex].sGUID + ";" + m_iAccountIndex;
				AddToTOC(m_iTOCIndex++, m_oArrayPanelAccount[m_iAccountIndex], m_oArrayPanelAccount[m_iAccountIndex].SizeofPanelData); 
				m_iAccountIndex++;
			}
		}

		/// <summary>
		/// Gives the entry the current position and moves the position on by the block size.
		/// Example: from 9, a 100-byte block gets 9 and the next block starts at 109.
		/// </summary>
		private void AddToTOC(int iIndex, object oPanelInfo, int iSizeInbytes)
		{
			m_oArrayTOCEntry[iIndex].Offset = m_iOffset;
			m_iOffset += iSizeInbytes; 
		}

		/// <summary>
		/// Writes blocks in this order: each panel's data, its data file, its notes, then its accounts. The
		/// offsets from AddToTOC hold only if the calls were made in that same order and every
		/// account belongs to a panel that was exported.
		/// </summary>
		public void Save(string sExportFileName)
		{
			ASCIIEncoding ascii = new ASCIIEncoding();

			StringBuilder strBuilder = new StringBuilder();
			strBuilder.Append( m_oTOCTag.m_sVersionInfo);
			// The version block is the version text plus the panel delimiter, placed right after
			// the data blocks.
			m_oTOCTag.byArray = ascii.GetBytes(strBuilder.ToString() + m_sDelimiterPanel );
			m_oTOCTag.Offset = m_iOffset;
			m_iOffset += m_oTOCTag.byArray.Length;

			for (int i = 0; i < m_oArrayTOCEntry.Length; i++)
			{
				strBuilder = new StringBuilder();
				strBuilder.Append(m_oArrayTOCEntry[i].key);
				// Setting Length pads with '\0' or cuts the key to exactly 255 characters; the
				// padding becomes spaces, which LoadDocument trims off.
				strBuilder.Length = 255;
				strBuilder.Replace('\0', ' ');
				m_oArrayTOCEntry[i].byArray = ascii.GetBytes(strBuilder.ToString());
			}
			
			// The last slot, left free by CreateArrayElements, becomes VERSIONINFO pointing at the
			// version block; being last, its block ends where the table begins.
			m_oArrayTOCEntry[m_oArrayTOCEntry.Length - 1].key = "VERSIONINFO";
			m_oArrayTOCEntry[m_oArrayTOCEntry.Length - 1].Offset = m_oTOCTag.Offset;
			strBuilder = new StringBuilder();
			strBuilder.Append(m_oArrayTOCEntry[m_oArrayTOCEntry.Length - 1].key);
			strBuilder.Length = 255;
			strBuilder.Replace('\0', ' ');
			m_oArrayTOCEntry[m_oArrayTOCEntry.Length - 1].byArray = ascii.GetBytes(strBuilder.ToString());

			m_oFileDescriptor.NumberOfTOCEntries = m_oArrayTOCEntry.Length;
			// The table entries start right after the version block, which is where DataLength
			// ends the last entry's block on reading.
			m_oFileDescriptor.Offset = m_iOffset;
			FileStream fileStream = new FileStream(sExportFileName, FileMode.Create, FileAccess.Write);
			BinaryWriter writerObject =  new BinaryWriter(fileStream);
			writerObject.Write(m_oFileDescriptor.NumberOfTOCEntries);
			writerObject.Write(m_oFileDescriptor.Offset);

			for (int i = 0; i < m_oArrayPanelInfo.Length; i++)
			{
				String sPanelGUId = m_oArrayPanelInfo[i].PanelData.sGUID;
				writerObject.Write(m_oArrayPanelInfo[i].PanelData.byArray);
				if (m_oArrayPanelInfo[i].PifData.byArray != null)
				{
					writerObject.Write(m_oArrayPanelInfo[i].PifData.byArray);
				}
				if (m_oArrayPanelInfo[i].PanelNotes.byArray != null)
				{
					writerObject.Write(m_oArrayPanelInfo[i].PanelNotes.byArray);
				}

				for (int j =0 ; j < m_oArrayPanelAccount.Length; j++)
				{
					if (m_oArrayPanelAccount[j].sGUID ==  sPanelGUId)
					{
						writerObject.Write(m_oArrayPanelAccount[j].byArray);
					}
				}
			}
			writerObject.Write(m_oTOCTag.byArray);

			for (int i = 0; i < m_oArrayTOCEntry.Length; i++)
			{
				writerObject.Write(m_oArrayTOCEntry[i].byArray);
				writerObject.Write(m_oArrayTOCEntry[i].Offset);
			}	
			

			fileStream.Close();
		}

		#endregion

		#region Public Properties
		/// <summary>
		/// Set by LoadDocument to the number of panels read; the setter overwrites that count.
		/// </summary>
		public int NumberOfPanelInfos
		{
			get
			{
				return m_iPanelInfoIndex;
			}
			set
			{
				m_iPanelInfoIndex = value;
			}
		}
		public int NumberOfPanelAccounts
		{
			get
			{
				return m_iPanelAccountIndex;
			}
		}

		/// <summary>
		/// First character of the panel delimiter chosen for the file's version.
		/// </summary>
		public char Delimiter
		{
			get
			{
				return m_sDelimiterPanel[0];
			}
		}
		public char NotesDelimiter
		{
			get
			{
				return m_sDelimiterPanelNotes[0];
			}
		}
		#endregion

		#region Private Functions

		/// <summary>
		/// Reads the block of a 1-based item as ASCII text; returns 0, or -1 with an empty string
		/// when reading throws.
		/// </summary>
		private long ReadItemString(int nItemNo, out string sValue)
		{
			try
			{
				ASCIIEncoding ascii = new ASCIIEncoding();
				int iSize = DataLength(nItemNo);
				m_oBinaryReader.BaseStream.Seek(m_oArrayTOCEntry[nItemNo - 1].Offset - 1, SeekOrigin.Begin);
				sValue = ascii.GetString(m_oBinaryReader.ReadBytes(iSize));
				return 0;
			}
			catch
			{
				sValue = "";
				return -1;
			}

		}

		/// <summary>
		/// Returns the byte length of a 1-based item's block as the gap to the next entry's offset,
		/// or for the last entry the gap to the table position. Example: offsets 9 and 120 give
		/// 111. It returns 0 when the length is negative, the start is below 1, the block runs past
		/// the end of the file, or anything throws.
		/// </summary>
		private int DataLength(int nItemNo)
		{
			try
			{
				long nLength = 0;
				long nStart = m_oArrayTOCEntry[nItemNo - 1].Offset;
				if (nItemNo < m_oTOCEntry.Count )
				{
					nLength = m_oArrayTOCEntry[nItemNo].Offset - nStart ;
				}
				else 
				{
					nLength = m_oFileDescriptor.Offset - nStart;
				}
				if (nLength < 0 || nStart < 1 || nStart - 1 + nLength > m_oImportFileStream.Length)
				{
					return 0;
				}
				return (int)nLength;
			}
			catch
			{
				return 0;
			}
		}

		/// <summary>
		/// Takes the value after '=' in the first delimited part only, whatever sParameter names.
		/// Text with no delimiter is accepted only as RAM2 or RAM3, and anything else yields
		/// "ERROR"; the result is uppercased.
		/// </summary>
		private string Parameter(string sExportVersion, string sParameter, string sDelimiter)
		{
			string sResultValue = "ERROR";
			string [] sArray = sExportVersion.Split(sDelimiter.ToCharArray());
			if ( sArray.Length > 1 )
			{
				string [] sArray2 = sArray[0].Split('=');
				if ( sArray2.Length > 1 )
				{
					sResultValue = sArray2[1];
				}
			}
			else if ( string.Compare(sExportVersion, "RAM2", true) == 0 || 
				string.Compare(sExportVersion, "RAM3", true) == 0  )
			{
				sResultValue = sExportVersion ;
			}
			return sResultValue.ToUpper();
		}

		public bool IsRam2Import
		{
			get { return m_bIsRAM2Import ;}
		}

		public string PanelName
		{
			get{ return m_oDSFDATA["Account Title"].ToString() ;}
			set{ m_oDSFDATA["Account Title"] = value ;}
		}

		/// <summary>
		/// Looks up the panel type table by ProductID and the file's PanelType text, and returns
		/// the first column of the first row, or 0 when it is empty.
		/// </summary>
		public short PanelType
		{
			get 
			{
				ArrayList lstFilterCriteria = new ArrayList ();
				lstFilterCriteria.Add (ProductID);
				lstFilterCriteria.Add (m_oDSFDATA ["PanelType"].ToString ());

				DataTable objDS = CDatabaseManager.GetInstance().GetDataTable(TableType.TABLE_PANELDEFTYPE, ConditionType.CONDITION_BY_PRODUCTID_PANELTYPE, lstFilterCriteria);
				int iPanelType = 0;

				if (objDS.Rows[0][0].ToString() != "")
				{
					iPanelType = int.Parse (objDS.Rows[0][0].ToString());
				}

				return (short)iPanelType; 
			}
		}

		public int ProductID
		{
			// int.Parse throws when the stored text is not a number.
			get{ return int.Parse(m_oDSFDATA["ProductID"].ToString()) ;}
		}

		public string ZoneNotes
		{
			get
			{
				if ( m_oDSFDATA["Zone_Notes"] != null )
					return m_oDSFDATA["Zone_Notes"].ToString() ;
				return ""; 
			}
		}

		public string AccountNotes
		{
			get
			{
				if ( m_oDSFDATA["Acct_Notes"] != null )
					return m_oDSFDATA["Acct_Notes"].ToString() ;
				return ""; 
			}
		}

		public string Notes
		{
			get
			{
				if ( m_oDSFDATA["Notes"] != null )
					return m_oDSFDATA["Notes"].ToString() ;
				return ""; 
			}
		}

		public int TOCEntryCount
		{
			get { return m_oTOCEntry.Count ;}
		}

		public string GUID
		{
			get 
			{
				// Created on first read when no GUID was set, then kept.
				if (m_sPanelGUID == "")
					m_sPanelGUID = CUtility.GetGUID();
				return m_sPanelGUID;
			}

			set
			{
				m_sPanelGUID = value;
			}
		}

        /// <summary>
        /// Name / Account Title
        /// </summary>
        public string Name
		{
			get { return m_oDSFDATA["Account Title"].ToString() ;}
		}

		/// <summary>
		/// Description / MasterRx#         
		/// </summary>
		public string Description
		{
			get 
			{
				if ( m_oDSFDATA["MasterRx#"] != null )
					return m_oDSFDATA["MasterRx#"].ToString() ;
				return "" ;
			}
			set{ m_oDSFDATA["MasterRx#"] = value; }
		}

		public string Address
		{
			get 
			{
				string streetName = "" ;
				string cityName = "";
				string state ="";
				string zip ="";

				if ( m_oDSFDATA["Street Name"] != null )
					streetName = m_oDSFDATA["Street Name"].ToString() ;

				if ( m_oDSFDATA["State"] != null )
					state = m_oDSFDATA["State"].ToString() ;

				if ( m_oDSFDATA["City Name"] != null )
					cityName = m_oDSFDATA["City Name"].ToString() ;

				if ( m_oDSFDATA["Zip"] != null )
					zip = m_oDSFDATA["Zip"].ToString() ;

				// Missing fields are empty. Example: street "A" and city "B" alone give "A½B½½".
				return streetName + "½" + cityName + "½" + state + "½" + zip ;
			}
		}

		public string Contact
		{
			get 
			{
				if (m_oDSFDATA["Contact Name"] != null )
					return m_oDSFDATA["Contact Name"].ToString() ;
				return "" ;
			}
		}

		public string DataPhone
		{
			get 
			{
				if ( m_oDSFDATA["Premises Phone"] != null )
					return m_oDSFDATA["Premises Phone"].ToString() ;
				return "" ;
			}
		}

		/// <summary>
		/// Reads every entry with a nonzero length and an offset above 1 as ASCII text under its
		/// key.
		/// </summary>
		private Hashtable GetDataFromRAM2DSF()
		{
			Hashtable oDSFData = new Hashtable();
			int nDataLen = 0;

			ASCIIEncoding ascii = new ASCIIEncoding();
			for (int i = 0; i < m_oFileDescriptor.NumberOfTOCEntries; i++)
			{
				nDataLen = DataLength(i + 1);
				if ( nDataLen != 0 && m_oArrayTOCEntry[i].Offset > 1 )
				{
					m_oBinaryReader.BaseStream.Seek(m_oArrayTOCEntry[i].Offset - 1, SeekOrigin.Begin);
					oDSFData.Add( m_oArrayTOCEntry[i].key, ascii.GetString(m_oBinaryReader.ReadBytes(nDataLen)) );
				}
			}

			return oDSFData;
		}

		//Filled by  CDSFDocument.GetDataFromRAM2DSF();
		
		public void FillAccountData(string sGUID)
		{
			CAccountData oAccountData = CAccountData.Create();
			oAccountData.GUID = sGUID;
			oAccountData.PanelType = PanelType;
			oAccountData.Name = Name;
			oAccountData.Description = Description; 
			oAccountData.Address = Address; 
			oAccountData.Contact = Contact; 
			oAccountData.DataPhone = DataPhone; 
			oAccountData.CreateDate = System.DateTime.Now; 
			oAccountData.LastModified = System.DateTime.Now;
			oAccountData.TempPassCode = ",,"; 
			oAccountData.Template = "0";
			oAccountData.RomRevision = "";
			oAccountData.Locked = -1;
			oAccountData.Category = "U";			
			oAccountData.PifDataFile = PIFFileName; 

			CDatabaseManager.GetInstance().InsertRecord(DataType.RAM_ACCOUNT, oAccountData);
		}

		/// <summary>
		/// Increments the stored file counter and names the file from it as eight zero-padded
		/// digits. For example, counter 41 gives "00000042.dat".
		/// </summary>
		public string CreatePIFFile()
		{
			string sFileName = "" ;


			
			//Create a file for the Panel . Temporary method till the PIFfilename scheme is known
			DataTable objDS =  CDatabaseManager.GetInstance().GetDataTable(TableType.TABLE_LOTTERY);
			DataRow oRow = objDS.Rows[0];
			CLottery oLottery = CLottery.Create();
			oLottery.LoadData(oRow);
			int iValue = oLottery.FileID + 1 ; 
			oLottery.FileID = iValue;
			// The counter is stored before the name is returned, so each call uses up a number
			// even if no file is written.
			CDatabaseManager.GetInstance().SetRecord(DataType.LOTTERY,oLottery);
			
			sFileName = String.Format("{0,0:00000000}",iValue) + ".dat";  //* Added zeroes before the FileName

			PIFFileName = sFileName;
			return sFileName ;
		}

		/// <summary>
		/// Writes the block of the "PIF" entry to the database folder under sNewPIFFile; folder and
		/// name are joined with no separator added.
		/// </summary>
		public void ReadPifData(string sNewPIFFile)
		{
			// The block is read again as bytes, because its ASCII text in m_oDSFDATA has every
			// byte of 128 or more turned into '?'.
			STOCEntry oPifEntry = (STOCEntry)m_oTOCEntry["PIF"];
			m_oBinaryReader.BaseStream.Seek(oPifEntry.Offset - 1, SeekOrigin.Begin);
			byte[] byPifData = m_oBinaryReader.ReadBytes(DataLength(oPifEntry.ItemNo));
			string sDBDir = CGlobalSettings.GetDataBaseFolder();
			System.IO.FileInfo objFile = new System.IO.FileInfo(sDBDir + sNewPIFFile);
			using (System.IO.FileStream objFileStream  = objFile.Create())
			{
				System.IO.BinaryWriter objBinaryWriter = new System.IO.BinaryWriter(objFileStream);
				// Example for a 100-byte block: the listed types get two zero bytes plus bytes 2
				// to 98, 99 bytes in all, so the first two bytes are zeroed and the last is
				// dropped; other types get bytes 0 to 98.
				switch (ProductID)
				{
	                case (int)ENUM_PANEL_TYPE.SK1000:
					case (int)ENUM_PANEL_TYPE.SK2000:
					case (int)ENUM_PANEL_TYPE.VIP:
					case (int)ENUM_PANEL_TYPE.VISTA: 
					case (int)ENUM_PANEL_TYPE.ALL_SK:
					case (int)ENUM_PANEL_TYPE.VISTA_128:
						byte[] unusedHeader = new byte[2];
						objBinaryWriter.Write(unusedHeader, 0, 2);
						objBinaryWriter.Write(byPifData, 2, byPifData.Length - 3); 
						break;
	                default:
						//The last byte of pif data read from dsf file has a ^Z as last byte this needs to be removed. 
						objBinaryWriter.Write(byPifData,0, byPifData.Length - 1);
						break;
				}
			}
		}

		/// <summary>
		/// Appends this file's system notes to the shared all-accounts notes record, or creates
		/// that record when none exists. Any other exception is caught and dropped.
		/// </summary>
		public void WriteSystemNotes()
		{
			try
			{
				ArrayList lstFilterCriteria = new ArrayList();
				lstFilterCriteria.Add("0");
				lstFilterCriteria.Add((int)SystemNotesType.ALL_ACCOUNTS_NOTES);
				string sTmpSysNotes = "";

				CSystemNotesData oSysNotes;
				oSysNotes = CSystemNotesData.Create();
				try
				{
					//Get Existing System Notes and append to it
					oSysNotes = (CSystemNotesData)CDatabaseManager.GetInstance().GetRecord(DataType.RAM_SYSTEM_NOTES, lstFilterCriteria);
					// Line feeds become CRLF and trailing delimiter characters are trimmed off.
					sTmpSysNotes = SystemNotes.Replace("\n", "\r\n").TrimEnd((BRATEZA.DataStorage.CDataStorage.PANEL_DATA_DELIMITER).ToCharArray());

                    oSysNotes.Memo = oSysNotes.Memo + "\r\n-------------\r\n" + sTmpSysNotes;
                    int iLength = oSysNotes.Memo.Length;
                    // Keeps the first 8000 characters. Example: a combined memo of 8,150
                    // characters loses its last 150, which come from the new notes.
                    if (iLength > 8000)
                    {
                        oSysNotes.Memo = oSysNotes.Memo.Remove(8000, iLength - 8000);
					}

					CDatabaseManager.GetInstance().SetRecord(DataType.RAM_SYSTEM_NOTES, oSysNotes);

				}
				catch (NoRecordException )
				{
					//Create new system notes with these notes
					oSysNotes.NoteHeader = "System Note";
					sTmpSysNotes = SystemNotes.Replace("\n", "\r\n").TrimEnd((BRATEZA.DataStorage.CDataStorage.PANEL_DATA_DELIMITER).ToCharArray());
					oSysNotes.Memo = sTmpSysNotes ;
					oSysNotes.PanelGUID = "0";
					CDatabaseManager.GetInstance().InsertRecord(DataType.RAM_SYSTEM_NOTES, oSysNotes);
				}
			}
			catch
			{
			}
		}

		public string PIFFileName
		{
			get { return m_sPIFFileName ;}
			set { m_sPIFFileName = value ;}
		}
        public string SystemNotes
        {
            get
            {
                if (m_oDSFDATA["System_Notes"] != null)
                    return m_oDSFDATA["System_Notes"].ToString();
                return "";
            }
        }

        #endregion Functions

    }
}
