using System;
using System.Drawing;
using System.Windows.Forms;
using BRATEZA.Archive;

namespace BRATEZA.BRATEZAControls
{
    /// <summary>
    /// Modal dialog shown by an import when the name of a panel or template is already in
    /// use: the user types a new name (OK), skips this one (Skip), skips every later clash
    /// (Skip All) or ends the import (Cancel).
    /// </summary>
    public class CChangeImportPanelName : Form
    {
        #region Members

        private string m_sPanelName;
        private bool m_bIsPanel = true;
        private short m_iPanelType;
        private ChangeImportPanelNameResults m_eResult = ChangeImportPanelNameResults.Cancel;
        private Label m_oMessageLabel;
        private TextBox m_oNameTextBox;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the dialog for a name that is already in use.
        /// </summary>
        /// <param name="sPanelName">The name in use</param>
        public CChangeImportPanelName(string sPanelName)
        {
            m_sPanelName = sPanelName;
            Text = "Import";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 130);

            m_oMessageLabel = new Label();
            m_oMessageLabel.Location = new Point(12, 12);
            m_oMessageLabel.Size = new Size(336, 40);
            Controls.Add(m_oMessageLabel);

            m_oNameTextBox = new TextBox();
            m_oNameTextBox.Location = new Point(12, 58);
            m_oNameTextBox.Size = new Size(336, 20);
            m_oNameTextBox.Text = sPanelName;
            Controls.Add(m_oNameTextBox);

            AcceptButton = AddButton("OK", ChangeImportPanelNameResults.Ok, 30);
            AddButton("Skip", ChangeImportPanelNameResults.Skip, 111);
            AddButton("Skip All", ChangeImportPanelNameResults.SkipAll, 192);
            CancelButton = AddButton("Cancel", ChangeImportPanelNameResults.Cancel, 273);
            ShowMessage();
        }

        #endregion

        #region Properties

        /// <summary>
        /// True for a panel, false for a template.
        /// </summary>
        public bool IsPanel
        {
            get { return m_bIsPanel; }
            set
            {
                m_bIsPanel = value;
                ShowMessage();
            }
        }

        /// <summary>
        /// The type of the panel being imported.
        /// </summary>
        public short PanelType
        {
            get { return m_iPanelType; }
            set { m_iPanelType = value; }
        }

        /// <summary>
        /// The name typed in the dialog.
        /// </summary>
        public string NewPanelName
        {
            get { return m_oNameTextBox.Text; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows the dialog and returns the user's answer; closing it counts as Cancel.
        /// </summary>
        public ChangeImportPanelNameResults DisplayDialog()
        {
            m_eResult = ChangeImportPanelNameResults.Cancel;
            ShowDialog();
            return m_eResult;
        }

        /// <summary>
        /// Adds an answer button at the bottom of the dialog.
        /// </summary>
        private Button AddButton(string sText, ChangeImportPanelNameResults eResult, int iLeft)
        {
            Button oButton = new Button();
            oButton.Text = sText;
            oButton.Tag = eResult;
            oButton.Location = new Point(iLeft, 95);
            oButton.Size = new Size(75, 23);
            oButton.Click += OnAnswerClick;
            Controls.Add(oButton);
            return oButton;
        }

        /// <summary>
        /// Says whether the panel or the template name is in use.
        /// </summary>
        private void ShowMessage()
        {
            m_oMessageLabel.Text = "The " + (m_bIsPanel ? "panel" : "template") + " name '" + m_sPanelName
                + "' is already in use. Enter a new name:";
        }

        #endregion

        #region Events

        private void OnAnswerClick(object sender, EventArgs e)
        {
            m_eResult = (ChangeImportPanelNameResults)((Button)sender).Tag;
            Close();
        }

        #endregion
    }
}
