/*
 * A WinForms user control for editing a list of document links. Each list row wraps one link, and
 * selecting exactly one row loads its number, note, dates and duration into the editors below and
 * enables them. Editing any of those fields builds a new link from the editor values and pushes it
 * into the selected row. The add and remove buttons change the list itself, and the
 * _preventUIChanges flag stops change events raised by code that fills controls from writing back.
 * GetResult reads the links out in list order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using JaldeRen;
using System.Windows.Forms;
using AM.GUI.Theme;

using QuadeDor.StorageObjects;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI.Worktime
{
    public class ModifyExculpatoryControl : UserControl
    {
        /// <summary>
        /// Row whose link the editors currently show; null when no row is selected.
        /// </summary>
        ExculpatoryDocListItem _lastSelectedLink;
        /// <summary>
        /// Set while code fills controls or the list, so the change handlers ignore the events this
        /// raises.
        /// </summary>
        bool _preventUIChanges;
        /// <summary>
        /// Editors enabled and disabled together as the selection comes and goes.
        /// </summary>
        readonly List<Control> _settingsControls;

        IContainer components;
        TableLayoutPanel mainLayout;
        ColorizedListView excList;
        ColumnHeader documentColumn;
        ColumnHeader docNumColumn;
        ColumnHeader startColumn;
        ColumnHeader endColumn;
        Label noteLabel;
        Label beginLabel;
        DateTimePicker beginPicker;
        DateTimePicker endPicker;
        Button documentAddButton;
        Button documentRemoveButton;
        ColumnHeader durColumn;
        Label durLabel;
        TextBox noteText;
        DateTimePicker durPicker;
        TextBox numberText;
        Label numberLabel;
        Label endLabel;

        public ModifyExculpatoryControl()
            : base()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates these controls; before that the
            // fields are null.
            _settingsControls = new List<Control>() { durPicker, noteText, beginPicker, endPicker, numberText, documentRemoveButton};
            _lastSelectedLink = null;
        }
        internal ModifyExculpatoryControl(IEnumerable<WTDocumentLink> links)
            : base()
        {
            _lastSelectedLink = null;
            InitializeComponent();
            _settingsControls = new List<Control>() { durPicker, noteText, beginPicker, endPicker, numberText, documentRemoveButton};
            // Filling the list under the flag keeps the selection handler from reacting to Clear
            // and AddRange.
            _preventUIChanges = true;
            excList.BeginUpdate();
            excList.Items.Clear();
            if (links.Count() > 0)
                excList.Items.AddRange(links.Select(l => new ExculpatoryDocListItem(l)).ToArray());
            GUIHelper.SetListViewDoubleBuffered(excList);
            Utils.ResizeListColumsProperly(excList, false);
            excList.EndUpdate();
            _preventUIChanges = false;
        }

        /// <summary>
        /// Keeps begin no later than end. If begin moves past end, end becomes begin plus one
        /// month, so begin 10 Mar with end 1 Mar gives end 10 Apr. That assignment raises the other
        /// picker's event, which re-enters with the opposite flag, finds the order valid and saves.
        /// The outer call then saves again.
        /// </summary>
        void onPickerChanged(bool isBegin)
        {
            if (!_preventUIChanges)
            {
                if (_lastSelectedLink != null)
                {
                    if (isBegin)
                    {
                        if (beginPicker.Value > endPicker.Value)
                            endPicker.Value = beginPicker.Value.AddMonths(1);
                    }
                    else
                    {
                        if (endPicker.Value < beginPicker.Value)
                            beginPicker.Value = endPicker.Value.AddMonths(-1);
                    }
                    onSetingsChanged(this, new EventArgs());
                }
            }
        }

        void onBeginChanged(object sender, EventArgs e)
        {
            onPickerChanged(true);
        }

        void onEndChanged(object sender, EventArgs e)
        {
            onPickerChanged(false);
        }

        void onDocumentListSelectionChanged(object sender, EventArgs e)
        {
            if (!_preventUIChanges)
            {
                _preventUIChanges = true;
                SuspendLayout();

                // MultiSelect is off, so any count other than one means nothing is selected.
                // Editors are cleared and disabled only when a row was selected before.
                if (excList.SelectedItems.Count != 1)
                {
                    if (_lastSelectedLink != null)
                    {
                        _lastSelectedLink = null;
                        numberText.Text = String.Empty;
                        noteText.Text = String.Empty;
                        durPicker.Value = durPicker.MinDate;
                        durPicker.Checked = false;
                        beginPicker.Value = beginPicker.MinDate;
                        endPicker.Value = endPicker.MinDate;


                        _settingsControls.ForEach(c => c.Enabled = false);
                    }
                }
                else
                {
                    ExculpatoryDocListItem wtdl = excList.SelectedItems[0] as ExculpatoryDocListItem;
                    // Reloading only on a real change keeps a repeated event from overwriting the
                    // editor values.
                    if (_lastSelectedLink != wtdl)
                    {
                        _lastSelectedLink = wtdl;
                        numberText.Text = wtdl.DocumentLink.Number;
                        noteText.Text = wtdl.DocumentLink.Note;
                        
                        beginPicker.Value = wtdl.DocumentLink.DateBegin;
                        endPicker.Value = wtdl.DocumentLink.DateEnd;

                        // A missing duration shows as an unchecked picker at its minimum date.
                        if (wtdl.DocumentLink.Duration.HasValue)
                        {
                            durPicker.Value = wtdl.DocumentLink.Duration.Value;
                            durPicker.Checked = true;
                        }
                        else
                        {
                            durPicker.Value = durPicker.MinDate;
                            durPicker.Checked = false;
                        }

                        _settingsControls.ForEach(c => c.Enabled = true);
                    }
                }

                ResumeLayout();
                _preventUIChanges = false;
            }
        }

        void onAddDocument(object sender, EventArgs e)
        {
            // The new link runs from today to tomorrow, is created now, gets a fresh Guid, and has
            // no duration and an empty number and note.
            if (ObjListSearchFormBase<WTDocument>.CreateWTDocumentSearchForm(WTDocumentTypes.Exculpatory).DoSearch(out WTDocument doc))
            {
                var wtdl = new ExculpatoryDocListItem(
                    new WTDocumentLink(doc, DateTime.Now.Date, DateTime.Now.Date.AddDays(1), DateTime.Now, Guid.NewGuid(), null, String.Empty, String.Empty));
                excList.BeginUpdate();
                excList.SelectedItems.Clear();
                excList.Items.Add(wtdl);
                // Selecting the row raises SelectedIndexChanged, which loads it into the editors.
                wtdl.Selected = true;
                Utils.ResizeListColumsProperly(excList,false);
                excList.EndUpdate();
                excList.Focus();
            }
        }

        void onRemoveDocument(object sender, EventArgs e)
        {
            if(_lastSelectedLink != null)
            {
                // The remove button is enabled only while a row is selected.
                excList.Items.Remove(_lastSelectedLink);
            }
        }

        internal List<WTDocumentLink> GetResult()
        {
            // Returns the link held by each row, in list order, including edits already pushed
            // into the rows.
            return Enumerable.Range(0, excList.Items.Count).Select(i =>
                (excList.Items[i] as ExculpatoryDocListItem).DocumentLink).ToList();
        }

        void onSetingsChanged(object sender, EventArgs e)
        {
            if (!_preventUIChanges)
            {
                var srcItem = _lastSelectedLink;
                if (srcItem == null) return;
                // Document, creation date and Guid come from the old link. A duration is stored
                // only when the picker is checked and its time of day is at least one second, so a
                // checked 00:00:00 is saved as null.
                srcItem.Update(new WTDocumentLink(_lastSelectedLink.DocumentLink.Document, this.beginPicker.Value, this.endPicker.Value, _lastSelectedLink.DocumentLink.DateCreate,
                    _lastSelectedLink.DocumentLink.CoreGuid, durPicker.Checked && durPicker.Value.TimeOfDay.TotalSeconds >= 1 ? durPicker.Value : (DateTime?)null, this.numberText.Text, this.noteText.Text));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a 5-column, 6-row table: the list spans columns 1–4 and rows 0–2, the buttons
        /// sit in column 0, and the editors fill rows 3–5. The editors start disabled, and the
        /// change handlers are wired here.
        /// </summary>
        void InitializeComponent()
        {
            mainLayout = new TableLayoutPanel();
            documentColumn = new ColumnHeader();
            docNumColumn = new ColumnHeader();
            startColumn = new ColumnHeader();
            endColumn = new ColumnHeader();
            durColumn = new ColumnHeader();
            noteLabel = new Label();
            beginLabel = new Label();
            beginPicker = new DateTimePicker();
            endPicker = new DateTimePicker();
            excList = new ColorizedListView();
            documentAddButton = new ColorizedButton();
            documentRemoveButton = new ColorizedButton();
            noteText = new TextBox();
            durLabel = new Label();
            durPicker = new DateTimePicker();
            endLabel = new Label();
            numberLabel = new Label();
            numberText = new TextBox();
            mainLayout.SuspendLayout();
            SuspendLayout();
            // mainLayout
            mainLayout.ColumnCount = 5;
            mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 29f));
            mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150f));
            mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100f));
            mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100f));
            mainLayout.Controls.Add(numberText, 4, 4);
            mainLayout.Controls.Add(numberLabel, 3, 4);
            mainLayout.Controls.Add(endLabel, 0, 4);
            mainLayout.Controls.Add(durLabel, 3, 3);
            mainLayout.Controls.Add(excList, 1, 0);
            mainLayout.Controls.Add(noteLabel, 0, 5);
            mainLayout.Controls.Add(beginLabel, 0, 3);
            mainLayout.Controls.Add(beginPicker, 2, 3);
            mainLayout.Controls.Add(endPicker, 2, 4);
            mainLayout.Controls.Add(documentAddButton, 0, 0);
            mainLayout.Controls.Add(documentRemoveButton, 0, 1);
            mainLayout.Controls.Add(noteText, 2, 5);
            mainLayout.Controls.Add(durPicker, 4, 3);
            mainLayout.Dock = DockStyle.Fill;
            mainLayout.Location = new Point(0, 0);
            mainLayout.Margin = new Padding(0);
            mainLayout.Name = "mainLayout";
            mainLayout.RowCount = 6;
            mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 29f));
            mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 29f));
            mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 24f));
            mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 24f));
            mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 24f));
            mainLayout.Size = new Size(448, 179);
            mainLayout.TabIndex = 0;
            // excList
            excList.BackColor = Color.AliceBlue;
            excList.Columns.AddRange(new ColumnHeader[] { documentColumn, docNumColumn, startColumn, endColumn, durColumn });
            mainLayout.SetColumnSpan(excList, 4);
            excList.Dock = DockStyle.Fill;
            excList.ForeColor = SystemColors.WindowText;
            excList.FullRowSelect = true;
            excList.GridLines = true;
            excList.HideSelection = false;
            excList.Location = new Point(25, 1);
            excList.Margin = new Padding(1);
            excList.MultiSelect = false;
            excList.Name = "excList";
            mainLayout.SetRowSpan(excList, 3);
            excList.Size = new Size(422, 105);
            excList.SmallImageList = new ImageList();
            excList.SmallImageList.ColorDepth = ColorDepth.Depth32Bit;
            excList.SmallImageList.ImageSize = new Size(16, 16);
            excList.SmallImageList.Images.Add(Resources.wt_doc_exc_small_icon);
            excList.SmallImageList.Images.Add(Resources.wt_doc_ovr_small_icon);
            excList.TabIndex = 1;
            excList.UseCompatibleStateImageBehavior = false;
            excList.View = View.Details;
            excList.SelectedIndexChanged += onDocumentListSelectionChanged;
            // columns
            documentColumn.Text = Resources.WTDocumentCaption;
            documentColumn.Width = 144;
            docNumColumn.Text = Resources.WTDocNumber;
            docNumColumn.Width = 50;
            startColumn.Text = Resources.WTCommonBegin;
            startColumn.TextAlign = HorizontalAlignment.Center;
            endColumn.Text = Resources.WTCommonEnd;
            endColumn.TextAlign = HorizontalAlignment.Center;
            endColumn.Width = 68;
            durColumn.Text = Resources.WTDocDurShort;
            durColumn.TextAlign = HorizontalAlignment.Center;
            durColumn.Width = 76;
            // noteLabel
            mainLayout.SetColumnSpan(noteLabel, 2);
            noteLabel.Dock = DockStyle.Fill;
            noteLabel.Location = new Point(3, 155);
            noteLabel.Name = "noteLabel";
            noteLabel.Size = new Size(92, 24);
            noteLabel.TabIndex = 2;
            noteLabel.Text = Resources.WTDocNote;
            noteLabel.TextAlign = ContentAlignment.MiddleLeft;
            // beginLabel
            mainLayout.SetColumnSpan(beginLabel, 2);
            beginLabel.Dock = DockStyle.Fill;
            beginLabel.Location = new Point(3, 107);
            beginLabel.Name = "beginLabel";
            beginLabel.Size = new Size(92, 24);
            beginLabel.TabIndex = 3;
            beginLabel.Text = Resources.WTCommonBegin;
            beginLabel.TextAlign = ContentAlignment.MiddleLeft;
            // beginPicker
            beginPicker.Format = DateTimePickerFormat.Short;
            beginPicker.Dock = DockStyle.Fill;
            beginPicker.Enabled = false;
            beginPicker.Location = new Point(100, 110);
            beginPicker.Margin = new Padding(2, 3, 1, 2);
            beginPicker.Name = "beginPicker";
            beginPicker.Size = new Size(147, 20);
            beginPicker.TabIndex = 7;
            beginPicker.Value = beginPicker.MinDate;
            beginPicker.ValueChanged += onBeginChanged;
            // endPicker
            endPicker.Format = DateTimePickerFormat.Short;
            endPicker.Dock = DockStyle.Fill;
            endPicker.Enabled = false;
            endPicker.Location = new Point(100, 134);
            endPicker.Margin = new Padding(2, 3, 1, 2);
            endPicker.Name = "endPicker";
            endPicker.Size = new Size(147, 20);
            endPicker.TabIndex = 8;
            endPicker.Value = endPicker.MinDate;
            endPicker.ValueChanged += onEndChanged;
            // documentAddButton
            documentAddButton.BackgroundImage = Resources.misc_add;
            documentAddButton.BackgroundImageLayout = ImageLayout.Center;
            documentAddButton.Dock = DockStyle.Fill;
            documentAddButton.Location = new Point(1, 1);
            documentAddButton.Margin = new Padding(1);
            documentAddButton.Name = "documentAddButton";
            documentAddButton.Size = new Size(22, 22);
            documentAddButton.TabIndex = 9;
            documentAddButton.UseVisualStyleBackColor = true;
            documentAddButton.Click += onAddDocument;
            // documentRemoveButton
            documentRemoveButton.BackgroundImage = Resources.misc_cancel;
            documentRemoveButton.BackgroundImageLayout = ImageLayout.Center;
            documentRemoveButton.Dock = DockStyle.Fill;
            documentRemoveButton.Enabled = false;
            documentRemoveButton.Location = new Point(1, 25);
            documentRemoveButton.Margin = new Padding(1);
            documentRemoveButton.Name = "documentRemoveButton";
            documentRemoveButton.Size = new Size(22, 22);
            documentRemoveButton.TabIndex = 10;
            documentRemoveButton.UseVisualStyleBackColor = true;
            documentRemoveButton.Click += onRemoveDocument;
            // noteText
            mainLayout.SetColumnSpan(noteText, 3);
            noteText.Dock = DockStyle.Fill;
            noteText.Enabled = false;
            noteText.Location = new Point(99, 158);
            noteText.Margin = new Padding(1, 3, 1, 1);
            noteText.Name = "noteText";
            noteText.Size = new Size(348, 20);
            noteText.TabIndex = 11;
            noteText.TextChanged += onSetingsChanged;
            // durLabel
            durLabel.Dock = DockStyle.Fill;
            durLabel.Location = new Point(251, 107);
            durLabel.Name = "durLabel";
            durLabel.Size = new Size(94, 24);
            durLabel.TabIndex = 12;
            durLabel.Text = Resources.WTCommonDur;
            durLabel.TextAlign = ContentAlignment.MiddleLeft;
            // durPicker
            durPicker.Format = DateTimePickerFormat.Custom;
            durPicker.CustomFormat = "HH':'mm':'ss";
            durPicker.Location = new Point(350, 109);
            durPicker.Margin = new Padding(2);
            durPicker.Name = "durPicker";
            durPicker.ShowUpDown = true;
            durPicker.Size = new Size(96, 20);
            durPicker.TabIndex = 13;
            durPicker.ShowCheckBox = true;
            durPicker.Enabled = false;
            durPicker.ValueChanged += onSetingsChanged;
            // endLabel
            mainLayout.SetColumnSpan(endLabel, 2);
            endLabel.Dock = DockStyle.Fill;
            endLabel.Location = new Point(3, 131);
            endLabel.Name = "endLabel";
            endLabel.Size = new Size(92, 24);
            endLabel.TabIndex = 14;
            endLabel.Text = Resources.WTCommonEnd;
            endLabel.TextAlign = ContentAlignment.MiddleLeft;
            // numberLabel
            numberLabel.Dock = DockStyle.Fill;
            numberLabel.Location = new Point(251, 131);
            numberLabel.Name = "numberLabel";
            numberLabel.Size = new Size(94, 24);
            numberLabel.TabIndex = 15;
            numberLabel.Text = Resources.WTDocNumber;
            numberLabel.TextAlign = ContentAlignment.MiddleLeft;
            // numberText
            numberText.Dock = DockStyle.Fill;
            numberText.Enabled = false;
            numberText.Location = new Point(350, 134);
            numberText.Margin = new Padding(2, 3, 1, 1);
            numberText.Name = "numberText";
            numberText.Size = new Size(97, 20);
            numberText.TabIndex = 16;
            numberText.TextChanged += onSetingsChanged;
            // ModifyExculpatoryControl
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(mainLayout);
            DoubleBuffered = true;
            Name = "ModifyExculpatoryControl";
            Size = new Size(448, 179);
            mainLayout.ResumeLayout(false);
            mainLayout.PerformLayout();
            ResumeLayout(false);
        }
    }
}
