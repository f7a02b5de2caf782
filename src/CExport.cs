using System.Collections;
using BRATEZA.GlobalSettings;
using BRATEZA.ConfigurationSettings;
using BRATEZA.DataBaseManager;
using BRATEZA.DataStorage;


namespace BRATEZA.Archive
{
    /// <summary>
    /// This is an abstract base class for all the formats that can be used to export
    /// Data from RAM. It comes with four assumptions
    /// 1) When subclassed, all formats will use the dataSet returned by datamanager for
    /// read / writing from / to the files
    /// 2) All the formats will handle all the data thats read to and pulled from the
    /// dataset. In other words there is no data thats read to the dataset that exclusively
    /// belongs to a particular format only; nor is there any data in the file that needs to be
    /// fed to a particular set only.
    /// 3) All the formats will use the same table names as that of the dataSet returned by
    /// datamanager
    /// 4) All the formats will support the same filter string for exllusion / inclusion of
    /// rows in the tables (panels are filtered by GUID of course!)
    /// </summary>
    public abstract class CExport
    {
        protected CResourceManger m_oResourceManager;
        protected ArrayList m_oPanelList;
        protected bool m_bBackUp;
        protected bool m_bExpAll;
        protected string m_sLoggedUserName;
        public abstract void ExportData(string sExportFileName);

        public CExport()
        {
            m_oResourceManager = CResourceManger.GetInstance();
        }

        //set-only property used if caller requires special filtering at the end usesr
        public virtual string FilterString
        {
            set { }
        }

        public ArrayList PanelList
        {
            set { m_oPanelList = value; }
        }

        public bool BackUp
        {
            get { return m_bBackUp; }
            set { m_bBackUp = value; }
        }

        public bool ExportAll
        {
            get { return m_bExpAll; }
            set { m_bExpAll = value; }
        }

        public string LoggedUser
        {
            get { return m_sLoggedUserName; }
            set { m_sLoggedUserName = value; }
        }
    }
}
