/*
 * Base class for importers: a subclass's ImportData takes a file name and returns a DialogResult,
 * with SkipAll, Restore, ImportHistory and ValidXMLtoImport set beforehand.
 */
using ViperTLB;
using System.Windows.Forms;


namespace BRATEZA.Archive
{
	public abstract class CImport
	{
		public CImport()
		{
		}

		private bool m_bSkipAll;
		private bool m_bRestore;
		protected string m_sLoggedUserName;

		/// <summary>
		/// Counters a subclass fills during ImportData; the read-only properties below report them
		/// afterwards.
		/// </summary>
		protected int m_iImportedAcctsCount;
		protected int m_iSkippedAcctsCount;
		protected int m_iRestrictedAcctsCount;
		protected _IMainInterface m_oViperLegacy;

		private bool m_bImportHistory;

		public abstract DialogResult ImportData(string sFileName);

		public bool SkipAll
		{
			get { return m_bSkipAll; }
			set { m_bSkipAll = value; }
		}
		public bool Restore
		{
			get { return m_bRestore; }
			set { m_bRestore = value; }
		}
		public string LoggedUser
		{
			get { return m_sLoggedUserName;}
			set { m_sLoggedUserName= value;}
		}
		public int ImportedAccountsCount
		{
			get { return m_iImportedAcctsCount; }
		}
        public int SkippedAccountsCount
        {
            get { return m_iSkippedAcctsCount; }
        }
        public int RestrictedAccountsCount
        {
            get { return m_iRestrictedAcctsCount; }
        }
		
		public _IMainInterface ViperObject
		{
			set { m_oViperLegacy = value; }
		}

		public bool ImportHistory
		{
			get { return m_bImportHistory; }
			set { m_bImportHistory = value; }
		}

        /// <summary>
        /// Unlike the other flags, this one starts true.
        /// </summary>
        private bool m_bValidXMLtoImport = true;
        public bool ValidXMLtoImport
        {
            get { return m_bValidXMLtoImport; }
            set { m_bValidXMLtoImport = value; }
        }
	}
}
