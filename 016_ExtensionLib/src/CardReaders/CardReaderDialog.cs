using System;
using System.Drawing;
using System.Windows.Forms;
using AM.Extension.Infrastructure;
using AM.Extension.Model;
using ExtensionLib.Properties;

namespace ExtensionLib.CardReaders
{
    /// <summary>
    /// The desktop card reader: it types the number of the card laid on it, ended by Enter, into the
    /// focused field; Continue takes that number as the card read.
    /// </summary>
    internal class CardReaderDialog : Form
    {
        readonly Label infoLabel = new Label { Location = new Point(8, 8), Size = new Size(330, 40), Name = "infoLabel" };
        readonly TextBox cardTextBox = new TextBox { Location = new Point(8, 52), Size = new Size(330, 20), Name = "cardTextBox" };
        readonly Button okButton = new Button { Location = new Point(150, 84), Size = new Size(90, 26), Name = "okButton", Enabled = false };
        readonly Button cancelButton = new Button { Location = new Point(248, 84), Size = new Size(90, 26), Name = "cancelButton", DialogResult = DialogResult.Cancel };

        internal ReadCardData CardData { get; private set; }

        internal CardReaderDialog()
        {
            Text = Resources.FormCaption;
            ClientSize = new Size(346, 118);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            infoLabel.Text = Resources.ApplyCard;
            okButton.Text = Resources.CaptionApply;
            cancelButton.Text = Resources.ButtonCancel;
            cardTextBox.TextChanged += (s, e) => okButton.Enabled = cardTextBox.Text.Trim().Length > 0;
            okButton.Click += (s, e) => accept();
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Controls.AddRange(new Control[] { infoLabel, cardTextBox, okButton, cancelButton });
        }

        internal DialogResult ShowDialog(ICoreConnector coreConnector)
        {
            Text = Resources.FormCaption + " " + coreConnector.ReaderCoreType;
            return ShowDialog();
        }

        void accept()
        {
            ulong card;
            if (!ulong.TryParse(cardTextBox.Text.Trim(), out card))
            {
                infoLabel.Text = Resources.Error;
                cardTextBox.SelectAll();
                return;
            }
            CardData = new ReadCardData(0, card);
            DialogResult = DialogResult.OK;
        }
    }
}
