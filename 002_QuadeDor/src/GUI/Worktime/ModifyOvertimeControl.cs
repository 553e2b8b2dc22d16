/*
 * Shows a list of overtime document links and lets the user edit the begin date, duration and
 * number of the single selected one. The constructor fills the list with one OvertimeDocListItem
 * per link. Selecting an item copies its link into the editors, and any later editor change builds
 * a new WTDocumentLink and pushes it into that item through Update. The _preventUIChanges flag
 * keeps these two directions from triggering each other. Adding opens a search for overtime
 * documents, and GetResult reads the links back in list order.
 */
namespace QuadeDor.GUI.Worktime
{
    #region Import

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using QuadeDor.StorageObjects;
    using Properties = QuadeDor.account_manager_run.Properties;
    #endregion

    public class ModifyOvertimeControl : UserControl
    {
        #region Constructors
        /// <summary>
        /// Runs only the designer setup, so the list starts empty and no editor group is built.
        /// </summary>
        public ModifyOvertimeControl()
        {
            this.InitializeComponent();

            this._lastSelectedLink = null;
        }

        /// <summary>
        /// Инициализирует элемент управления ссылками на документы, в которых описана переработка сотрудника. 
        /// </summary>
        /// <param name="links">Ссылки на документы, описывающие факт переработки.</param>
        internal ModifyOvertimeControl(IEnumerable<WTDocumentLink> links)
        {
            this._lastSelectedLink = null;
            this.InitializeComponent();

            // These editors and the remove button are enabled and disabled together, so removing
            // needs a selected item.
            this._settingsControls = new List<Control>
            {
                this.durPicker,
                this.beginPicker,
                this.numberText,
                this.documentRemoveButton
            };

            // Raised while the list is refilled, so the selection handler below returns at once
            // instead of loading values mid-fill.
            this._preventUIChanges = true;
            this.ovrList.BeginUpdate();
            this.ovrList.Items.Clear();
            // Count() walks the whole sequence, and AddRange runs only when there is at least one
            // link.
            if (links.Count() > 0)
            {
                this.ovrList.Items.AddRange(links.Select(l => new OvertimeDocListItem(l)).ToArray());
            }

            JaldeRen.GUIHelper.SetListViewDoubleBuffered(this.ovrList);
            Utils.ResizeListColumsProperly(this.ovrList, false);
            this.ovrList.EndUpdate();
            this._preventUIChanges = false;
        }
        #endregion

        #region Event handlers
        private void onDocumentListSelectionChanged(object sender, EventArgs e)
        {
            // Set while this control is writing values itself, so nested selection events are
            // ignored.
            if (this._preventUIChanges)
                return;

            // Setting the pickers and text box raises their change events, and the flag makes
            // onSetingsChanged skip them rather than write the loaded values back into the item.
            this._preventUIChanges = true;
            this.SuspendLayout();
            // MultiSelect is off, so this branch means nothing is selected; editors are reset only
            // if something was loaded before.
            if (this.ovrList.SelectedItems.Count != 1)
            {
                if (this._lastSelectedLink != null)
                {
                    this._lastSelectedLink = null;
                    this.numberText.Text = string.Empty;
                    this.durPicker.Value = this.durPicker.MinDate;
                    this.durPicker.Checked = false;
                    this.beginPicker.Value = this.beginPicker.MinDate;
                    this._settingsControls.ForEach(c => c.Enabled = false);
                }
            }
            else
            {
                var lv = this.ovrList.SelectedItems[0] as OvertimeDocListItem;
                // Reselecting the already loaded item keeps the editors as they are.
                if (this._lastSelectedLink != lv)
                {
                    this._lastSelectedLink = lv;
                    this.numberText.Text = lv.DocumentLink.Number;
                    this.beginPicker.Value = lv.DocumentLink.DateBegin;
                    // A link without a duration shows the duration picker unchecked at its minimum
                    // date.
                    if (lv.DocumentLink.Duration.HasValue)
                    {
                        this.durPicker.Value = lv.DocumentLink.Duration.Value;
                        this.durPicker.Checked = true;
                    }
                    else
                    {
                        this.durPicker.Value = this.durPicker.MinDate;
                        this.durPicker.Checked = false;
                    }
                    this._settingsControls.ForEach(c => c.Enabled = true);
                }
            }

            this.ResumeLayout();
            this._preventUIChanges = false;
        }

        private void onAddDocument(object sender, EventArgs e)
        {
            WTDocument doc;
            // DoSearch reports through its result whether a document was picked, and hands it out
            // through doc.
            if (ObjListSearchFormBase<WTDocument>.CreateWTDocumentSearchForm(WTDocumentTypes.Overtime).DoSearch(out doc))
            {
                // The new link starts at today's midnight, gets tomorrow's midnight as its second
                // date, now as its creation time, a fresh Guid, no duration and an empty number.
                var result = new OvertimeDocListItem(new WTDocumentLink(doc, DateTime.Now.Date, DateTime.Now.Date.AddDays(1), DateTime.Now, System.Guid.NewGuid(), null, string.Empty, string.Empty));
                this.ovrList.BeginUpdate();
                // Selecting the new item fires the selection handler, which loads it into the
                // editors.
                this.ovrList.SelectedItems.Clear();
                this.ovrList.Items.Add(result);
                result.Selected = true;
                Utils.ResizeListColumsProperly(this.ovrList, false);
                this.ovrList.EndUpdate();
                this.ovrList.Focus();
            }
        }

        private void onRemoveDocument(object sender, EventArgs e)
        {
            // Removes the item currently loaded into the editors; with nothing loaded the click
            // does nothing.
            if (this._lastSelectedLink != null)
            {
                this.ovrList.Items.Remove(this._lastSelectedLink);
            }
        }
        #endregion

        #region Other
        internal List<WTDocumentLink> GetResult()
        {
            // Links come back in the list's current order, including any edits pushed in by
            // onSetingsChanged.
            return Enumerable.Range(0, this.ovrList.Items.Count).Select(i => (this.ovrList.Items[i] as OvertimeDocListItem).DocumentLink).ToList();
        }

        private void onSetingsChanged(object sender, EventArgs e)
        {
            // Skips changes made while values are being loaded and changes with no item loaded.
            if (!this._preventUIChanges && this._lastSelectedLink != null)
            {
                // Document, creation time and CoreGuid come from the old link; the second date
                // becomes DateTime.MaxValue. A duration is kept only if the picker is checked and
                // its time of day is at least one second, so a checked 00:00:00 is stored as no
                // duration.
                this._lastSelectedLink.Update(new WTDocumentLink(this._lastSelectedLink.DocumentLink.Document, this.beginPicker.Value, DateTime.MaxValue, this._lastSelectedLink.DocumentLink.DateCreate, this._lastSelectedLink.DocumentLink.CoreGuid, this.durPicker.Checked && this.durPicker.Value.TimeOfDay.TotalSeconds >= 1 ? new DateTime?(this.durPicker.Value) : default(DateTime?), this.numberText.Text, string.Empty));
            }
        }

        #region Disposal
        /// <summary>
        ///   Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"> true if managed resources should be
        ///                          disposed; otherwise, false. </param>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer component container only on explicit disposal.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Designer Part
        /// <summary>
        ///   Required method for Designer support - do not
        ///   modify the contents of this method with the
        ///   code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ovrList = new AM.GUI.Theme.ColorizedListView();
            this.documentAddButton = new AM.GUI.Theme.ColorizedButton();
            this.documentRemoveButton = new AM.GUI.Theme.ColorizedButton();
            this.documentColumn = new System.Windows.Forms.ColumnHeader();
            this.docNumColumn = new System.Windows.Forms.ColumnHeader();
            this.startColumn = new System.Windows.Forms.ColumnHeader();
            this.durColumn = new System.Windows.Forms.ColumnHeader();
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.numberText = new System.Windows.Forms.TextBox();
            this.numberLabel = new System.Windows.Forms.Label();
            this.durLabel = new System.Windows.Forms.Label();
            this.beginLabel = new System.Windows.Forms.Label();
            this.beginPicker = new System.Windows.Forms.DateTimePicker();
            this.durPicker = new System.Windows.Forms.DateTimePicker();
            this.mainLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // ovrList
            // 
            this.ovrList.BackColor = System.Drawing.Color.AliceBlue;
            this.ovrList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.documentColumn,
            this.docNumColumn,
            this.startColumn,
            this.durColumn});
            this.mainLayout.SetColumnSpan(this.ovrList, 4);
            this.ovrList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ovrList.ForeColor = System.Drawing.SystemColors.WindowText;
            this.ovrList.FullRowSelect = true;
            this.ovrList.GridLines = true;
            this.ovrList.HideSelection = false;
            this.ovrList.Location = new System.Drawing.Point(25, 1);
            this.ovrList.Margin = new System.Windows.Forms.Padding(1);
            this.ovrList.MultiSelect = false;
            this.ovrList.Name = "ovrList";
            this.mainLayout.SetRowSpan(this.ovrList, 3);
            this.ovrList.Size = new System.Drawing.Size(422, 129);
            this.ovrList.SmallImageList = new System.Windows.Forms.ImageList();
            this.ovrList.SmallImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.ovrList.SmallImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.ovrList.SmallImageList.Images.Add(Properties.Resources.wt_doc_exc_small_icon);
            this.ovrList.SmallImageList.Images.Add(Properties.Resources.wt_doc_ovr_small_icon);
            this.ovrList.TabIndex = 1;
            this.ovrList.UseCompatibleStateImageBehavior = false;
            this.ovrList.View = System.Windows.Forms.View.Details;
            this.ovrList.SelectedIndexChanged += new System.EventHandler(this.onDocumentListSelectionChanged);
            // 
            // documentColumn
            // 
            this.documentColumn.Text = Properties.Resources.WTDocumentCaption;
            this.documentColumn.Width = 144;
            // 
            // docNumColumn
            // 
            this.docNumColumn.Text = Properties.Resources.WTDocNumber;
            this.docNumColumn.Width = 50;
            // 
            // startColumn
            // 
            this.startColumn.Text = Properties.Resources.WTCommonBegin;
            this.startColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // durColumn
            // 
            this.durColumn.Text = Properties.Resources.WTDocDurShort;
            this.durColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.durColumn.Width = 76;
            // 
            // mainLayout
            // 
            this.mainLayout.ColumnCount = 5;
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.mainLayout.Controls.Add(this.numberText, 4, 4);
            this.mainLayout.Controls.Add(this.numberLabel, 3, 4);
            this.mainLayout.Controls.Add(this.durLabel, 3, 3);
            this.mainLayout.Controls.Add(this.ovrList, 1, 0);
            this.mainLayout.Controls.Add(this.beginLabel, 0, 3);
            this.mainLayout.Controls.Add(this.beginPicker, 2, 3);
            this.mainLayout.Controls.Add(this.documentAddButton, 0, 0);
            this.mainLayout.Controls.Add(this.documentRemoveButton, 0, 1);
            this.mainLayout.Controls.Add(this.durPicker, 4, 3);
            this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainLayout.Location = new System.Drawing.Point(0, 0);
            this.mainLayout.Margin = new System.Windows.Forms.Padding(0);
            this.mainLayout.Name = "mainLayout";
            this.mainLayout.RowCount = 5;
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this.mainLayout.Size = new System.Drawing.Size(448, 179);
            this.mainLayout.TabIndex = 0;
            // 
            // numberText
            // 
            this.numberText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.numberText.Enabled = false;
            this.numberText.Location = new System.Drawing.Point(350, 158);
            this.numberText.Margin = new System.Windows.Forms.Padding(2, 3, 1, 1);
            this.numberText.Name = "numberText";
            this.numberText.Size = new System.Drawing.Size(97, 20);
            this.numberText.TabIndex = 16;
            this.numberText.TextChanged += new System.EventHandler(this.onSetingsChanged);
            // 
            // numberLabel
            // 
            this.numberLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.numberLabel.Location = new System.Drawing.Point(251, 155);
            this.numberLabel.Name = "numberLabel";
            this.numberLabel.Size = new System.Drawing.Size(94, 24);
            this.numberLabel.TabIndex = 15;
            this.numberLabel.Text = Properties.Resources.WTDocNumber;
            this.numberLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // durLabel
            // 
            this.durLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.durLabel.Location = new System.Drawing.Point(251, 131);
            this.durLabel.Name = "durLabel";
            this.durLabel.Size = new System.Drawing.Size(94, 24);
            this.durLabel.TabIndex = 12;
            this.durLabel.Text = Properties.Resources.WTCommonDur;
            this.durLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // beginLabel
            // 
            this.mainLayout.SetColumnSpan(this.beginLabel, 2);
            this.beginLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.beginLabel.Location = new System.Drawing.Point(3, 131);
            this.beginLabel.Name = "beginLabel";
            this.beginLabel.Size = new System.Drawing.Size(92, 24);
            this.beginLabel.TabIndex = 3;
            this.beginLabel.Text = Properties.Resources.WTCommonBegin;
            this.beginLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // beginPicker
            // 
            this.beginPicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.beginPicker.Dock = System.Windows.Forms.DockStyle.Fill;
            this.beginPicker.Enabled = false;
            this.beginPicker.Location = new System.Drawing.Point(100, 134);
            this.beginPicker.Margin = new System.Windows.Forms.Padding(2, 3, 1, 2);
            this.beginPicker.Name = "beginPicker";
            this.beginPicker.Size = new System.Drawing.Size(147, 20);
            this.beginPicker.TabIndex = 7;
            this.beginPicker.Value = this.beginPicker.MinDate;
            this.beginPicker.ValueChanged += new System.EventHandler(this.onSetingsChanged);
            // 
            // documentAddButton
            // 
            this.documentAddButton.BackgroundImage = Properties.Resources.misc_add;
            this.documentAddButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.documentAddButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.documentAddButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.documentAddButton.Location = new System.Drawing.Point(1, 1);
            this.documentAddButton.Margin = new System.Windows.Forms.Padding(1);
            this.documentAddButton.Name = "documentAddButton";
            this.documentAddButton.Size = new System.Drawing.Size(22, 22);
            this.documentAddButton.TabIndex = 9;
            this.documentAddButton.UseVisualStyleBackColor = true;
            this.documentAddButton.Click += new System.EventHandler(this.onAddDocument);
            // 
            // documentRemoveButton
            // 
            this.documentRemoveButton.BackgroundImage = Properties.Resources.misc_cancel;
            this.documentRemoveButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.documentRemoveButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.documentRemoveButton.Enabled = false;
            this.documentRemoveButton.ForeColor = System.Drawing.SystemColors.ControlText;
            this.documentRemoveButton.Location = new System.Drawing.Point(1, 25);
            this.documentRemoveButton.Margin = new System.Windows.Forms.Padding(1);
            this.documentRemoveButton.Name = "documentRemoveButton";
            this.documentRemoveButton.Size = new System.Drawing.Size(22, 22);
            this.documentRemoveButton.TabIndex = 10;
            this.documentRemoveButton.UseVisualStyleBackColor = true;
            this.documentRemoveButton.Click += new System.EventHandler(this.onRemoveDocument);
            // 
            // durPicker
            // 
            this.durPicker.Enabled = false;
            this.durPicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.durPicker.CustomFormat = "HH':'mm':'ss";
            this.durPicker.Location = new System.Drawing.Point(350, 133);
            this.durPicker.Margin = new System.Windows.Forms.Padding(2);
            this.durPicker.Name = "durPicker";
            this.durPicker.ShowUpDown = true;
            this.durPicker.Size = new System.Drawing.Size(96, 20);
            this.durPicker.TabIndex = 13;
            this.durPicker.ValueChanged += new System.EventHandler(this.onSetingsChanged);
            // 
            // ModifyOvertimeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainLayout);
            this.DoubleBuffered = true;
            this.Name = "ModifyOvertimeControl";
            this.Size = new System.Drawing.Size(448, 179);
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        #endregion

        #region Fields
        /// <summary>
        /// Item whose link is shown in the editors, or null when none is loaded.
        /// </summary>
        private OvertimeDocListItem _lastSelectedLink;
        /// <summary>
        /// Guard flag shared by the constructor, the selection handler and onSetingsChanged.
        /// </summary>
        private bool _preventUIChanges;
        /// <summary>
        /// Editors switched on or off as one group by the selection handler.
        /// </summary>
        private readonly List<Control> _settingsControls;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel mainLayout;
        private AM.GUI.Theme.ColorizedListView ovrList;
        private System.Windows.Forms.ColumnHeader documentColumn;
        private System.Windows.Forms.ColumnHeader docNumColumn;
        private System.Windows.Forms.ColumnHeader startColumn;
        private System.Windows.Forms.Label beginLabel;
        private System.Windows.Forms.DateTimePicker beginPicker;
        private System.Windows.Forms.ColumnHeader durColumn;
        private System.Windows.Forms.Label durLabel;
        private System.Windows.Forms.DateTimePicker durPicker;
        private System.Windows.Forms.TextBox numberText;
        private System.Windows.Forms.Label numberLabel;
        private AM.GUI.Theme.ColorizedButton documentAddButton;
        private AM.GUI.Theme.ColorizedButton documentRemoveButton;
        #endregion
    }
}
