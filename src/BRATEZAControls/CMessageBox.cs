/*
 * Builds a modal message box whose size follows its content: an optional system icon at the top
 * left, a word-wrapped label beside it, and a right-aligned row of buttons below both. The
 * constructor is private, so the static Show is the only way in; it builds the form, shows it and
 * disposes it. GetIcon turns the standard MessageBoxIcon value into an icon, and GetAnswers turns
 * the MessageBoxButtons value into text/result pairs that the constructor lays out.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BRATEZA.BRATEZAControls
{
    /// <summary>
    /// The program's message box: an icon, the text and one button per answer.
    /// </summary>
    public class CMessageBox : Form
    {
        #region Constants

        /// <summary>
        /// Gap in pixels kept around the edges and between the icon, the text and the buttons.
        /// </summary>
        private const int MARGIN = 12;
        /// <summary>
        /// Widest the text may get before it wraps; the label is narrower when the text is short.
        /// </summary>
        private const int TEXT_WIDTH = 420;

        #endregion

        #region Constructors

        private CMessageBox(string sText, string sCaption, MessageBoxButtons eButtons, MessageBoxIcon eIcon)
        {
            Text = sCaption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;

            int iTextLeft = MARGIN;
            int iIconHeight = 0;
            Icon oIcon = GetIcon(eIcon);
            if (oIcon != null)
            {
                PictureBox oPicture = new PictureBox();
                oPicture.Image = oIcon.ToBitmap();
                oPicture.SizeMode = PictureBoxSizeMode.AutoSize;
                oPicture.Location = new Point(MARGIN, MARGIN);
                Controls.Add(oPicture);
                // The text starts to the right of the icon. For example, an icon 32 wide placed at
                // x 12 ends at 44, so the text starts at 56.
                iTextLeft = oPicture.Right + MARGIN;
                iIconHeight = oPicture.Height;
            }

            Label oLabel = new Label();
            oLabel.Location = new Point(iTextLeft, MARGIN);
            // A height of 0 leaves the height open, so the label's size is the text's size when
            // wrapped at TEXT_WIDTH, and the label is exactly as big as the text needs.
            oLabel.Size = TextRenderer.MeasureText(sText, oLabel.Font, new Size(TEXT_WIDTH, 0), TextFormatFlags.WordBreak);
            oLabel.Text = sText;
            Controls.Add(oLabel);
            if (oLabel.Height < iIconHeight)
            {
                // Text shorter than the icon is centred on it. A label 13 high beside an icon 32
                // high moves to 12 + 19 / 2 = 21, using integer division.
                oLabel.Top = MARGIN + (iIconHeight - oLabel.Height) / 2;
            }

            int iButtonTop = MARGIN + Math.Max(oLabel.Height, iIconHeight) + MARGIN;
            object[] oAnswers = GetAnswers(eButtons);
            // GetAnswers gives text/result pairs, so a list of 6 entries yields 3 buttons.
            int iButtonCount = oAnswers.Length / 2;
            // Buttons are 75 wide with 6 between them, so 3 buttons take 3 * 81 - 6 = 237.
            int iButtonsWidth = iButtonCount * (75 + 6) - 6;
            // The box is as wide as the text plus a margin, or the buttons plus two margins,
            // whichever is wider.
            int iWidth = Math.Max(oLabel.Right + MARGIN, iButtonsWidth + 2 * MARGIN);
            // Buttons line up with the right margin. With a width of 268 and one button, that
            // button starts at 268 - 12 - 75 = 181.
            int iButtonLeft = iWidth - MARGIN - iButtonsWidth;
            for (int iIndex = 0; iIndex < iButtonCount; iIndex++)
            {
                Button oButton = new Button();
                oButton.Text = (string)oAnswers[2 * iIndex];
                // A button with a DialogResult closes the modal form, and ShowDialog returns that
                // value.
                oButton.DialogResult = (DialogResult)oAnswers[2 * iIndex + 1];
                oButton.Size = new Size(75, 23);
                oButton.Location = new Point(iButtonLeft + iIndex * (75 + 6), iButtonTop);
                Controls.Add(oButton);
                if (iIndex == 0)
                {
                    AcceptButton = oButton;
                }
                // This is set on each pass, so it ends on the last button: Esc gives No for YesNo
                // and Cancel for YesNoCancel. With OK only, the one button is both the Accept and
                // the Cancel button.
                CancelButton = oButton;
            }
            ClientSize = new Size(iWidth, iButtonTop + 23 + MARGIN);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shows a modal message box and returns the answer chosen.
        /// </summary>
        /// <param name="sText">Message</param>
        /// <param name="sCaption">Title of the box</param>
        /// <param name="eButtons">The answers offered</param>
        /// <param name="eIcon">The icon shown beside the message</param>
        public static DialogResult Show(string sText, string sCaption, MessageBoxButtons eButtons, MessageBoxIcon eIcon)
        {
            // ShowDialog does not dispose the form, so the using block does it once the answer is
            // read. Closing from the title bar returns Cancel.
            using (CMessageBox oMessageBox = new CMessageBox(sText, sCaption, eButtons, eIcon))
            {
                return oMessageBox.ShowDialog();
            }
        }

        /// <summary>
        /// Returns the button texts with their results, in pairs, for a buttons value.
        /// </summary>
        private static object[] GetAnswers(MessageBoxButtons eButtons)
        {
            switch (eButtons)
            {
                case MessageBoxButtons.OKCancel:
                    return new object[] { "OK", DialogResult.OK, "Cancel", DialogResult.Cancel };
                case MessageBoxButtons.AbortRetryIgnore:
                    return new object[] { "Abort", DialogResult.Abort, "Retry", DialogResult.Retry, "Ignore", DialogResult.Ignore };
                case MessageBoxButtons.YesNoCancel:
                    return new object[] { "Yes", DialogResult.Yes, "No", DialogResult.No, "Cancel", DialogResult.Cancel };
                case MessageBoxButtons.YesNo:
                    return new object[] { "Yes", DialogResult.Yes, "No", DialogResult.No };
                case MessageBoxButtons.RetryCancel:
                    return new object[] { "Retry", DialogResult.Retry, "Cancel", DialogResult.Cancel };
                // OK, and any value not listed above, fall back to a single OK button.
                default:
                    return new object[] { "OK", DialogResult.OK };
            }
        }

        /// <summary>
        /// Returns the system icon for an icon value, or null for none.
        /// </summary>
        private static Icon GetIcon(MessageBoxIcon eIcon)
        {
            switch (eIcon)
            {
                case MessageBoxIcon.Error:
                    return SystemIcons.Error;
                case MessageBoxIcon.Warning:
                    return SystemIcons.Warning;
                case MessageBoxIcon.Information:
                    return SystemIcons.Information;
                case MessageBoxIcon.Question:
                    return SystemIcons.Question;
                // None, and any value not listed, give no icon; the text then starts at the left
                // margin. Stop and Hand share Error's value, Exclamation shares Warning's and
                // Asterisk shares Information's, so they get those icons.
                default:
                    return null;
            }
        }

        #endregion
    }
}
