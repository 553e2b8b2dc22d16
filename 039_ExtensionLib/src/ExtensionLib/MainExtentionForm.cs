/*
 * A fixed dialog for viewing, replacing or clearing one person's fingerprint templates, held in
 * memory as a List of Template. Outside the form, the list always travels as Base64 of UTF-8 JSON.
 * The constructor takes that form from the caller, the core's GET_PERSON_FINGERS reply carries it,
 * FingerReadForm.FingersData returns it, and GetPersonFingersData writes it. When no stored data
 * is passed and PersonId is set, the load handler asks the core for the data and onCoreMessage
 * fills the list from the reply. Each change ends with updateControlsState, which decides which
 * buttons are enabled. OK only becomes available after an add or remove.
 */
using AM.Extension.Event;
using AM.Extension.Infrastructure;
using ExtensionLib.RalsalioLite_ext_lib.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace ExtensionLib
{
    public class MainExtentionForm : Form
    {
        private bool _needToRequestFingersData;
        private bool _dataChangedFlag;
        private IExtensionData _extentionData;
        private List<Template> _personFingersDataList;

        public MainExtentionForm(IExtensionData extentionData, string storedFingersData)
        {
            _dataChangedFlag = false;
            _personFingersDataList = new List<Template>();
            _needToRequestFingersData = !String.IsNullOrWhiteSpace(extentionData.PersonId);
            if (storedFingersData != null && !String.IsNullOrEmpty(storedFingersData))
            {
                try
                {
                    // Decodes Base64, then UTF-8, then JSON. Any failure falls back to an empty
                    // list. A JSON literal null instead leaves the field null, which
                    // updateControlsState treats as having no list.
                    var personFingersDataList = JsonConvert.DeserializeObject<List<Template>>(Encoding.UTF8.GetString(System.Convert.FromBase64String(storedFingersData)));
                    _personFingersDataList = personFingersDataList;
                }
                catch (Exception ex)
                {
                    _personFingersDataList = new List<Template>();

                    Trace.WriteLine($"MainExtentionForm: {ex.Message}");
                }

                _needToRequestFingersData = false;
            }
            _extentionData = extentionData;
            _extentionData.CoreConnector.OnCoreMessage += onCoreMessage;
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns the current list in the same Base64-of-JSON form the constructor accepts, so the
        /// caller can read it back after the dialog closes.
        /// </summary>
        internal string GetPersonFingersData()
        {
            var personFingersDataJson = JsonConvert.SerializeObject(this._personFingersDataList);
            return System.Convert.ToBase64String(Encoding.UTF8.GetBytes(personFingersDataJson));
        }

        private void updateControlsState()
        {
            // "anyTemplate" means only that a list exists, not that it has entries.
            var anyTemplate = _personFingersDataList != null;
            var numberOfTemplates = _personFingersDataList == null ? 0 : _personFingersDataList.Count;

            if (anyTemplate)
            {
                // set total finger templates number for user (for example: "Templates: 3 of 10");
                Utils.InvokeSetLabelText(infoLabel, String.Format(Resources.GUI_MEF_TOTAL_TEMPLATES_FORMAT, numberOfTemplates));
            }
            else
            {
                Utils.InvokeSetLabelText(infoLabel, Resources.BIOMETRIC_DATA_CORRECT);
            }

            // For example, with 0 templates Remove is disabled and Add is enabled, and with 1
            // template the reverse is true. Add is therefore offered only while the list is empty.
            Utils.InvokeSetControlEnabled(removeFingersButton, anyTemplate && (numberOfTemplates > 0));
            Utils.InvokeSetControlEnabled(addFingerButton, anyTemplate && (numberOfTemplates < 1));
            // Loading data from the core never sets the flag, so OK stays disabled until the user
            // adds or removes templates.
            Utils.InvokeSetControlEnabled(okButton, _dataChangedFlag && anyTemplate);
        }

        /// <summary>
        /// Only GET_PERSON_FINGERS is handled. An empty or missing parameter yields an empty list,
        /// and bad data is handled like in the constructor.
        /// </summary>
        private void onCoreMessage(object sender, CoreMessageArgs e)
        {
            string action = e.Event.Action;
            switch (action)
            {
                case ExtEvents.GET_PERSON_FINGERS:
                    string fingerprintsData = e.Event.GetParam("fingerprints_data");
                    if (String.IsNullOrEmpty(fingerprintsData))
                    {
                        _personFingersDataList = new List<Template>();
                    }
                    else
                    {
                        try
                        {
                            var personFingersDataList = JsonConvert.DeserializeObject<List<Template>>(Encoding.UTF8.GetString(System.Convert.FromBase64String(fingerprintsData)));
                            _personFingersDataList = personFingersDataList;
                        }
                        catch (Exception ex)
                        {
                            _personFingersDataList = new List<Template>();
                            Trace.WriteLine($"MainExtentionForm: {ex.Message}");
                        }
                    }
                    updateControlsState();
                    break;
                default:
                    break;
            }
        }


        private void onOkButton(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void onCancelButton(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void onAddFingerButton(object sender, EventArgs e)
        {
            // Detached while the capture dialog is open so that this form does not process core
            // messages during the capture. It is reattached at the end whatever the dialog
            // returns.
            _extentionData.CoreConnector.OnCoreMessage -= onCoreMessage;
            FingerReadForm frf = new FingerReadForm(_extentionData);

            if (frf.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // Replaces the whole list with the capture result instead of appending to it.
                    var personFingersDataList = JsonConvert.DeserializeObject<List<Template>>(Encoding.UTF8.GetString(System.Convert.FromBase64String(frf.FingersData)));
                    _personFingersDataList = personFingersDataList;
                }
                catch (Exception ex)
                {
                    _personFingersDataList = new List<Template>();

                    Trace.WriteLine($"MainExtentionForm: {ex.Message}");
                }
                // Set even when decoding failed, so OK can then accept an empty list.
                _dataChangedFlag = true;
                updateControlsState();
            }
            _extentionData.CoreConnector.OnCoreMessage += onCoreMessage;
        }

        private void onRemoveFingersButton(object sender, EventArgs e)
        {
            _personFingersDataList = new List<Template>();

            _dataChangedFlag = true;
            updateControlsState();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Detaches so that the connector stops calling into a form that is already closed.
            _extentionData.CoreConnector.OnCoreMessage -= onCoreMessage;
            base.OnClosed(e);
        }


        private void onMainExtentionFormLoad(object sender, EventArgs e)
        {
            // When a request is sent, the controls stay as the designer set them (label showing
            // GUI_FF_INIT_SESSION, Add, Remove and OK disabled) until the reply reaches
            // onCoreMessage.
            if (_needToRequestFingersData)
            {
                _extentionData.CoreConnector.NotifyEvent(ExtEvents.GET_PERSON_FINGERS, "person_id", _extentionData.PersonId);
            }
            else
            {
                updateControlsState();
            }
        }

        #region Form_n_controls_init
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainExtentionForm));
            this.infoLabel = new System.Windows.Forms.Label();
            this.addFingerButton = new System.Windows.Forms.Button();
            this.removeFingersButton = new System.Windows.Forms.Button();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // infoLabel
            // 
            this.infoLabel.Location = new System.Drawing.Point(0, 5);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(196, 57);
            this.infoLabel.TabIndex = 0;
            this.infoLabel.Text = Resources.GUI_FF_INIT_SESSION;
            this.infoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // addFingerButton
            // 
            this.addFingerButton.Enabled = false;
            this.addFingerButton.Image = ((System.Drawing.Image)(ExtensionLib.RalsalioLite_ext_lib.Properties.Resources.add_picture));
            this.addFingerButton.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.addFingerButton.Location = new System.Drawing.Point(12, 67);
            this.addFingerButton.Name = "addFingerButton";
            this.addFingerButton.Size = new System.Drawing.Size(171, 68);
            this.addFingerButton.TabIndex = 1;
            this.addFingerButton.Text = Resources.GUI_MEF_ADD_FINGER;
            this.addFingerButton.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.addFingerButton.UseVisualStyleBackColor = true;
            this.addFingerButton.Click += this.onAddFingerButton;
            // 
            // removeFingersButton
            // 
            this.removeFingersButton.Enabled = false;
            this.removeFingersButton.Image = ((System.Drawing.Image)(ExtensionLib.RalsalioLite_ext_lib.Properties.Resources.remove_picture));
            this.removeFingersButton.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.removeFingersButton.Location = new System.Drawing.Point(12, 145);
            this.removeFingersButton.Name = "removeFingersButton";
            this.removeFingersButton.Size = new System.Drawing.Size(171, 68);
            this.removeFingersButton.TabIndex = 2;
            this.removeFingersButton.Text = Resources.GUI_MEF_REMOVE_FINGERS;
            this.removeFingersButton.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.removeFingersButton.UseVisualStyleBackColor = true;
            this.removeFingersButton.Click += this.onRemoveFingersButton;
            // 
            // okButton
            // 
            this.okButton.Enabled = false;
            this.okButton.Location = new System.Drawing.Point(12, 223);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(82, 24);
            this.okButton.TabIndex = 4;
            this.okButton.Text = Resources.GUI_OK;
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += this.onOkButton;
            // 
            // cancelButton
            // 
            this.cancelButton.Location = new System.Drawing.Point(100, 223);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(82, 24);
            this.cancelButton.TabIndex = 3;
            this.cancelButton.Text = Resources.GUI_CANCEL;
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += this.onCancelButton;
            // 
            // MainExtentionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.ClientSize = new System.Drawing.Size(196, 258);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.removeFingersButton);
            this.Controls.Add(this.addFingerButton);
            this.Controls.Add(this.infoLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainExtentionForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = Resources.GUI_MEF_CAPTION;
            this.Load += this.onMainExtentionFormLoad;
            this.ResumeLayout(false);
        }
        private Label infoLabel;
        private Button addFingerButton;
        private Button removeFingersButton;
        private Button okButton;
        private Button cancelButton;
        #endregion
    }
}
