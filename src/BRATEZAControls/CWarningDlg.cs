/*
 * Builds a fixed-size warning dialog with the system warning icon, a fixed restore message and OK
 * and Cancel buttons; ShowWarningDialog shows it modally and hands back the result.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BRATEZA.BRATEZAControls
{
    /// <summary>
    /// Modal warning shown before a restore: OK goes on, Cancel leaves the database as it is.
    /// </summary>
    public class CWarningDlg : Form
    {
        #region Constructors

        public CWarningDlg()
        {
            Text = "Restore";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(400, 115);

            PictureBox oPicture = new PictureBox();
            oPicture.Image = SystemIcons.Warning.ToBitmap();
            oPicture.SizeMode = PictureBoxSizeMode.AutoSize;
            oPicture.Location = new Point(12, 12);
            Controls.Add(oPicture);

            Label oLabel = new Label();
            // The text starts at x 56, to the right of the icon placed at x 12.
            oLabel.Location = new Point(56, 12);
            oLabel.Size = new Size(332, 56);
            oLabel.Text = "A restore replaces the accounts and records of the database with those of "
                + "the backup file. Accounts of the same name are overwritten. Do you want to continue?";
            Controls.Add(oLabel);

            Button oOkButton = new Button();
            oOkButton.Text = "OK";
            // This DialogResult closes the dialog and becomes ShowWarningDialog's return value.
            oOkButton.DialogResult = DialogResult.OK;
            // The buttons are right-aligned: Cancel ends at 313 + 75 = 388, which is 12 short of
            // the 400-wide client area.
            oOkButton.Location = new Point(232, 80);
            oOkButton.Size = new Size(75, 23);
            Controls.Add(oOkButton);

            Button oCancelButton = new Button();
            oCancelButton.Text = "Cancel";
            oCancelButton.DialogResult = DialogResult.Cancel;
            oCancelButton.Location = new Point(313, 80);
            oCancelButton.Size = new Size(75, 23);
            Controls.Add(oCancelButton);

            // Enter chooses OK and Esc chooses Cancel.
            AcceptButton = oOkButton;
            CancelButton = oCancelButton;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows the warning; returns OK to go on with the restore, Cancel otherwise.
        /// </summary>
        public DialogResult ShowWarningDialog()
        {
            // Closing from the title bar also returns Cancel. ShowDialog leaves the form
            // undisposed, so the caller disposes it.
            return ShowDialog();
        }

        #endregion
    }
}
