/*
 * Lets the operator choose a card reader and obtain card data for a person. The data comes either
 * from a matching card reader extension or from listening to the Root card-read event. onLoad
 * fills the combo, restores the reader saved in the registry, and starts reading automatically
 * when that reader is the only one. Each selection change saves the reader back. onBeginRead
 * either hands the whole job to the first extension that supports the reader type, or toggles a
 * listening mode that subscribes to Root.OnCardRead and arms the reader with
 * SetupReadCardFromReader. A matching read, marshalled onto the UI thread, sets CardResult and
 * closes the form with OK. Closing while listening unsubscribes and disarms the reader.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using QuadeDor.StorageObjects;
using QuadeDor.Objects;
using AM.Extension.Infrastructure;
using AM.Extension.Model;

namespace QuadeDor.GUI
{
    internal class PersonReadCardForm : AM.GUI.Theme.ColorizedForm
    {
        /// <summary>
        /// True from arming the reader until a cancel, an accepted card or closing. It decides
        /// whether onBeginRead starts or cancels, and whether read events are accepted.
        /// </summary>
        private bool _readInProgress;
        private readonly IReadOnlyList<Reader> _readers;
        private readonly Person _person;
        private readonly Root _root;

        #region Автоматическое построение формы

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.ComboBox controlReaderCombo;
        private System.Windows.Forms.Label controlReaderLabel;
        private System.Windows.Forms.Button beginReadButton;
        private System.Windows.Forms.Label statusLabel;

        private void InitializeComponent()
        {
            this.controlReaderCombo = new System.Windows.Forms.ComboBox();
            this.controlReaderLabel = new System.Windows.Forms.Label();
            this.beginReadButton = new AM.GUI.Theme.ColorizedButton();
            this.statusLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //  
            // controlReaderCombo
            //  
            this.controlReaderCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.controlReaderCombo.FormattingEnabled = true;
            this.controlReaderCombo.Location = new System.Drawing.Point(115, 12);
            this.controlReaderCombo.Name = "controlReaderCombo";
            this.controlReaderCombo.Size = new System.Drawing.Size(157, 21);
            this.controlReaderCombo.TabIndex = 0;
            this.controlReaderCombo.SelectedIndexChanged += new System.EventHandler(this.onControlReaderComboChanged);
            //  
            // controlReaderLabel
            //  
            this.controlReaderLabel.Location = new System.Drawing.Point(12, 12);
            this.controlReaderLabel.Name = "controlReaderLabel";
            this.controlReaderLabel.Size = new System.Drawing.Size(100, 20);
            this.controlReaderLabel.TabIndex = 1;
            this.controlReaderLabel.Text = account_manager_run.Properties.Resources.GUIReadCardFormReader;
            this.controlReaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            //  
            // beginReadButton
            //  
            this.beginReadButton.Location = new System.Drawing.Point(115, 39);
            this.beginReadButton.Name = "beginReadButton";
            this.beginReadButton.Size = new System.Drawing.Size(157, 23);
            this.beginReadButton.TabIndex = 2;
            this.beginReadButton.Text = account_manager_run.Properties.Resources.GUIReadCardFormBeginRead;
            this.beginReadButton.UseVisualStyleBackColor = true;
            this.beginReadButton.Click += new System.EventHandler(this.onBeginRead);
            //  
            // statusLabel
            //  
            this.statusLabel.Location = new System.Drawing.Point(12, 67);
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(260, 44);
            this.statusLabel.TabIndex = 3;
            this.statusLabel.Text = account_manager_run.Properties.Resources.GUIReadCardFormBeginReadNote;
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //  
            // PersonReadCardForm
            //  
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(284, 120);
            this.Controls.Add(this.statusLabel);
            this.Controls.Add(this.beginReadButton);
            this.Controls.Add(this.controlReaderLabel);
            this.Controls.Add(this.controlReaderCombo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PersonReadCardForm";
            this.Text = account_manager_run.Properties.Resources.GUIReadCardFormCaption;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.onClosing);
            this.Load += new System.EventHandler(this.onLoad);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// CardResult stays null and CardUploadedAndLocked stays false unless a read succeeds, so a
        /// cancelled dialog leaves both at these values.
        /// </summary>
        internal PersonReadCardForm(Root root, List<Reader> readers, Person person)
        {
            InitializeComponent();
            _root = root;
            _readers = readers;
            _readInProgress = false;
            CardResult = null;
            _person = person;
            CardUploadedAndLocked = false;
        }

        /// <summary>
        /// Изначально null. После окончания действия диалога - данные о считанной карте, если
        /// чтение не отменено
        /// </summary>
        internal ReadCardData CardResult { get; private set; }

        /// <summary>
        /// Система обаружила сигнал от <seealso cref="ICardReaderExtension.IsCardWriter"/>,
        /// карта была считана и связанные пропуска залочены
        /// </summary>
        internal bool CardUploadedAndLocked { get; private set; }

        private void onLoad(object sender, EventArgs e)
        {
            Guid readerGuid;
            controlReaderCombo.Items.AddRange(_readers.ToArray());

            // If the saved GUID is missing, unparsable or matches no reader, control reaches the
            // fallback that selects the first item.
            string lastSavedReader = RegistryGUIHelper.Get().GetLastCardReaderStrGuid();
            if ((!string.IsNullOrWhiteSpace(lastSavedReader)) &&
                (Guid.TryParse(lastSavedReader, out readerGuid)))
            {
                Reader lastReader = _readers.FirstOrDefault(r => r.CoreGuid == readerGuid);
                if (lastReader != null)
                {
                    // Setting SelectedItem raises onControlReaderComboChanged, which saves the
                    // same GUID again.
                    controlReaderCombo.SelectedItem = lastReader;
                    if (_readers.Count == 1)
                    {
                        // Auto-start happens only here. A single reader with no saved match is
                        // selected at index 0 without starting a read.
                        onBeginRead(this, new EventArgs());
                    }
                    return;
                }
            }
            controlReaderCombo.SelectedIndex = 0;
        }

        private void onControlReaderComboChanged(object sender, EventArgs e)
        {
            RegistryGUIHelper.Get().SetLastCardReaderStrGuid(
                (controlReaderCombo.SelectedItem as Reader).CoreGuid.ToString());
        }

        private void onBeginRead(object sender, EventArgs e)
        {
            Reader reader = controlReaderCombo.SelectedItem as Reader;
            // The first extension, in CardReaderExtentions order, whose SuitableReaders contains
            // the reader type handles the read.
            ICardReaderExtension extention = 
                CoreSingleton.Get().CardReaderExtentions.FirstOrDefault(
                    (ext) => ext.SuitableReaders.Contains(reader.CoreType) );
            if (extention != null)
            {
                // The connector is disposed once ProcessExtension returns.
                using (CoreConnectorImpl connector = new CoreConnectorImpl(CoreSingleton.Get().Root, reader.CoreType, reader.CoreId))
                {
                    CardResult = extention.ProcessExtension(new ExtentionData(connector, _person));
                    // A null result keeps the dialog open so the user can press the button again.
                    // CardUploadedAndLocked is set only when the extension is a card writer.
                    if (CardResult != null)
                    {
                        if (extention.IsCardWriter)
                        {
                            CardUploadedAndLocked = true;
                        }
                        DialogResult = DialogResult.OK;
                        Close();
                    }
                }
                // Returning here, whatever the outcome, keeps Root-based listening from starting
                // for a reader that an extension handles.
                return;
            }
            // A second press while listening cancels: the reader is disarmed with a null person
            // and false, the handler is removed, and the idle texts come back.
            if (_readInProgress)
            {
                _readInProgress = false;
                _root.SetupReadCardFromReader(reader, null, false);
                _root.OnCardRead -= onCardRead;
                controlReaderCombo.Enabled = true;
                beginReadButton.Text = account_manager_run.Properties.Resources.GUIReadCardFormBeginRead;
                statusLabel.Text = account_manager_run.Properties.Resources.GUIReadCardFormBeginReadNote;
            }
            else
            {
                controlReaderCombo.Enabled = false;
                _readInProgress = true;
                _root.OnCardRead += onCardRead;
                // The handler is attached before the reader is armed, so an event raised during
                // arming already reaches it. A null person is passed as an empty id.
                _root.SetupReadCardFromReader(reader, _person == null ? string.Empty : _person.CoreId, true);
                statusLabel.Text = account_manager_run.Properties.Resources.GUIReadCardFormPleaseBringCard;
                beginReadButton.Text = account_manager_run.Properties.Resources.GUIReadCardFormCancelReadNote;
            }
        }

        private void onCardReadInvoke(ReadCardArgs e)
        {
            Reader reader = controlReaderCombo.SelectedItem as Reader;
            // Root reports reads with the reader's type and id, so reads from other readers, and
            // reads that arrive after a cancel, are ignored.
            if ((_readInProgress) &&
                (reader != null) &&
                (e.ReaderCoreType == reader.CoreType) &&
                (e.ReaderCoreId == reader.CoreId) )
            {
                // When the Root parameter confirm_card_assignment is true, the operator sees the
                // facility and card code. Choosing Cancel returns with listening still active, so
                // another card can be presented.
                if ((_root.DrarerexParams.GetParamAsBool("confirm_card_assignment")) && (MessageBox.Show(
                    string.Format(account_manager_run.Properties.Resources.GUIReadCardFormAssignCardFormat,
                        e.CardData.Facility,
                        e.CardData.CardCode),
                    account_manager_run.Properties.Resources.GUIReadCardFormAssignCardCaption,
                    MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Question) == DialogResult.Cancel))
                {
                    return;
                }

                // The flag is cleared before Close so onClosing does not unsubscribe and disarm
                // the reader a second time.
                _readInProgress = false;
                _root.OnCardRead -= onCardRead;
                _root.SetupReadCardFromReader(reader, null, false);
                CardResult = e.CardData;
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void onCardRead(object sender, ReadCardArgs e)
        {
            // Invoke blocks the raising thread until onCardReadInvoke finishes on the form's UI
            // thread. That thread owns the controls, shows the message box and closes the form.
            Invoke(new Action<ReadCardArgs>(onCardReadInvoke), e);
        }

        private void onClosing(object sender, FormClosingEventArgs e)
        {
            // Covers Escape or the window close button while listening: without this, the Root
            // event would keep a handler on a closed form and the reader would stay armed.
            Reader reader = controlReaderCombo.SelectedItem as Reader;
            if (_readInProgress)
            {
                _root.OnCardRead -= onCardRead;
                _root.SetupReadCardFromReader(reader, null, false);
            }
        }
    }
}
