using System;
using System.Windows.Forms;
using BRATEZA.BRATEZAControls;

namespace BRATEZA.ExceptionHandler
{
    /// <summary>
    /// Reports errors to the user (singleton).
    /// </summary>
    public class CErrorLog
    {
        #region Members

        private static CErrorLog m_oInstance = null;

        #endregion

        #region Constructors

        private CErrorLog()
        {
        }

        /// <summary>
        /// Returns the one instance of the error log.
        /// </summary>
        public static CErrorLog GetInstance()
        {
            if (m_oInstance == null)
            {
                m_oInstance = new CErrorLog();
            }
            return m_oInstance;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows the exception's message, and its inner exception's message when there is
        /// one, in an error message box.
        /// </summary>
        /// <param name="oException">The exception to report</param>
        public void ShowMessage(Exception oException)
        {
            string sText = oException.Message;
            if (oException.InnerException != null)
            {
                sText += Environment.NewLine + Environment.NewLine + oException.InnerException.Message;
            }
            CMessageBox.Show(sText, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        #endregion
    }
}
