using System.Drawing;
using System.Windows.Forms;

namespace BRATEZA.BRATEZAControls
{
    /// <summary>
    /// Modeless window that shows the progress of a long job: a text and a progress bar.
    /// The jobs run on the thread that shows it, so every change repaints the window at once.
    /// </summary>
    public class CProgress : Form
    {
        #region Members

        private Label m_oTextLabel;
        private ProgressBar m_oProgressBar;

        #endregion

        #region Constructors

        public CProgress()
        {
            // A title from the start keeps the caption, and so the client size, when callers set theirs.
            Text = "Progress";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(400, 80);

            m_oTextLabel = new Label();
            m_oTextLabel.AutoEllipsis = true;
            m_oTextLabel.Location = new Point(12, 12);
            m_oTextLabel.Size = new Size(376, 20);
            Controls.Add(m_oTextLabel);

            m_oProgressBar = new ProgressBar();
            m_oProgressBar.Location = new Point(12, 40);
            m_oProgressBar.Size = new Size(376, 23);
            Controls.Add(m_oProgressBar);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The text shown above the progress bar.
        /// </summary>
        public string ProgressText
        {
            set
            {
                m_oTextLabel.Text = value;
                Application.DoEvents();
            }
        }

        /// <summary>
        /// The position of the progress bar.
        /// </summary>
        public int ProgressValue
        {
            get { return m_oProgressBar.Value; }
            set
            {
                m_oProgressBar.Value = value;
                Application.DoEvents();
            }
        }

        /// <summary>
        /// The value at which the progress bar is full.
        /// </summary>
        public int ProgressMax
        {
            set { m_oProgressBar.Maximum = value; }
        }

        #endregion
    }
}
