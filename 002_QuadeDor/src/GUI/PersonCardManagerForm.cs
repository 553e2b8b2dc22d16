/*
 * Lets the user pick one pair of reader and card-data extension. Each dictionary entry adds one
 * row per extension, and the pair saved last time is preselected. A double-click on the list and
 * the Begin button both run the same final step. That step stores the chosen reader and extension
 * in SelectedReader and SelectedManager, saves the choice and sets DialogResult to OK, or to
 * Cancel when no single row is selected.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using QuadeDor.StorageObjects;
using AM.Extension.Infrastructure;
using QuadeDor.account_manager_run.Properties;
using JaldeRen;
using AM.GUI.Theme;

#endregion

namespace QuadeDor.GUI
{
    /// <summary>
    /// Форма выбора читалки и получения набора данных о карте/документе.
    /// </summary>
    internal class PersonCardManagerForm : ColorizedForm
    {
        /// <summary>
        /// Элемент выбора - конкретный тип получения данных о человеке по карте.
        /// </summary>
        private sealed class ManagerListItem : ListViewItem
        {
            /// <summary>
            /// Ссылка на выбранную читалку.
            /// </summary>
            internal readonly Reader Reader;

            /// <summary>
            /// Тип получения данных о человеке по карте.
            /// </summary>
            internal readonly ICardManagerExtension Extension;

            /// <summary>
            /// Create new manager list item.
            /// </summary>
            /// <param name="reader">Reader object.</param>
            /// <param name="extension">Manager type.</param>
            internal ManagerListItem(Reader reader, ICardManagerExtension extension)
                : base(reader.Name)
            {
                // The row keeps both objects so the choice can be handed back as they are; the
                // reader's name fills the first column and the extension's VisibleName fills the
                // second.
                Reader = reader;
                Extension = extension;
                SubItems.Add(Extension.VisibleName);
            }
        }

        private IContainer components;
        private ColorizedListView managersList;
        private ColumnHeader readerHeader;
        private ColumnHeader extensionHeader;
        private TableLayoutPanel mainLayout;
        private ColorizedButton beginButton;

        /// <summary>
        /// Получить выбранную читалку.
        /// </summary>
        internal Reader SelectedReader { get; private set; }

        /// <summary>
        /// Получить выбранный тип получения данных о человеке по карте.
        /// </summary>
        internal ICardManagerExtension SelectedManager { get; private set; }

        /// <summary>
        /// Create form.
        /// </summary>
        internal PersonCardManagerForm(Dictionary<Reader, List<ICardManagerExtension>> readerToManagers)
        {
            InitializeComponent();

            // The saved choice pairs a reader's CoreGuid with an extension's VisibleName; when it
            // is null, no row is preselected.
            Tuple<Guid, string> savedTuple = RegistryGUIHelper.Get().GetLastCardManager();

            managersList.BeginUpdate();
            foreach (KeyValuePair<Reader, List<ICardManagerExtension>> pair in readerToManagers)
            {
                foreach (var manager in pair.Value) {
                    ListViewItem item = managersList.Items.Add(new ManagerListItem(pair.Key, manager));

                    // A row is preselected only when both its reader's CoreGuid and its
                    // extension's VisibleName equal the saved pair.
                    if (savedTuple != null &&
                        pair.Key.CoreGuid == savedTuple.Item1 &&
                        manager.VisibleName == savedTuple.Item2)
                        item.Selected = true;
                }
            }
            managersList.EndUpdate();
        }
        
        /// <summary>
        /// Сделать конечный действия по выбору.
        /// </summary>
        private void doFinalSelectActions() 
        {
            // With no row selected, for instance when Begin is pressed before choosing, the result
            // is Cancel and SelectedReader and SelectedManager keep their previous values.
            if (managersList.SelectedItems.Count != 1)
            {
                DialogResult = DialogResult.Cancel;
                return;
            }

            ManagerListItem selectedManagerItem = managersList.SelectedItems[0] as ManagerListItem;
            if (selectedManagerItem == null)
            {
                DialogResult = DialogResult.Cancel;
                return;
            }

            // Сохраним сделанный выбор
            SelectedReader = selectedManagerItem.Reader;
            SelectedManager = selectedManagerItem.Extension;
            // Saving here makes this pair the one preselected the next time the form is built.
            RegistryGUIHelper.Get().SetLastCardManager(selectedManagerItem.Reader.CoreGuid, selectedManagerItem.Extension.VisibleName);
            DialogResult = DialogResult.OK;
        }

        private void onManagersListMouseDoubleClick(object sender, MouseEventArgs e) 
        {
            doFinalSelectActions();
        }

        private void onBegin(object sender, EventArgs e) 
        {
            doFinalSelectActions();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The list fills the top row across both columns, and the Begin button sits in a 140 by 30
        /// pixel cell at the bottom right.
        /// </summary>
        private void InitializeComponent()
        {
            this.managersList = new ColorizedListView();
            this.readerHeader = new ColumnHeader();
            this.extensionHeader = new ColumnHeader();
            this.mainLayout = new TableLayoutPanel();
            this.beginButton = new ColorizedButton();
            this.mainLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // managersList
            // 
            this.managersList.BackColor = Color.AliceBlue;
            this.managersList.Columns.AddRange(new ColumnHeader[] {
                this.readerHeader,
                this.extensionHeader});
            this.mainLayout.SetColumnSpan(this.managersList, 2);
            this.managersList.Dock = DockStyle.Fill;
            this.managersList.ForeColor = SystemColors.WindowText;
            this.managersList.FullRowSelect = true;
            this.managersList.GridLines = true;
            this.managersList.HideSelection = false;
            this.managersList.Location = new Point(3, 3);
            this.managersList.MultiSelect = false;
            this.managersList.Name = "managersList";
            this.managersList.Size = new Size(446, 256);
            this.managersList.TabIndex = 0;
            this.managersList.UseCompatibleStateImageBehavior = false;
            this.managersList.View = View.Details;
            this.managersList.MouseDoubleClick += new MouseEventHandler(this.onManagersListMouseDoubleClick);
            // 
            // readerHeader
            // 
            this.readerHeader.Text = Resources.GUICardManagerReader;
            this.readerHeader.Width = 234;
            // 
            // extensionHeader
            // 
            this.extensionHeader.Text = Resources.GUICardManagerColumnType;
            this.extensionHeader.TextAlign = HorizontalAlignment.Center;
            this.extensionHeader.Width = 194;
            // 
            // mainLayout
            // 
            this.mainLayout.ColumnCount = 2;
            this.mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.mainLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 140F));
            this.mainLayout.Controls.Add(this.managersList, 0, 0);
            this.mainLayout.Controls.Add(this.beginButton, 1, 1);
            this.mainLayout.Dock = DockStyle.Fill;
            this.mainLayout.Location = new Point(0, 0);
            this.mainLayout.Name = "mainLayout";
            this.mainLayout.RowCount = 2;
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.mainLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.mainLayout.Size = new Size(452, 292);
            this.mainLayout.TabIndex = 1;
            // 
            // beginButton
            // 
            this.beginButton.Dock = DockStyle.Fill;
            this.beginButton.Location = new Point(313, 263);
            this.beginButton.Margin = new Padding(1);
            this.beginButton.Name = "beginButton";
            this.beginButton.Size = new Size(138, 28);
            this.beginButton.TabIndex = 1;
            this.beginButton.Text = Resources.GUICardManagerBegin;
            this.beginButton.UseVisualStyleBackColor = true;
            this.beginButton.Click += new EventHandler(this.onBegin);
            // 
            // PersonCardManagerForm
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(452, 292);
            this.Controls.Add(this.mainLayout);
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PersonCardManagerForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = Resources.GUICardManagerSelectCaption;
            this.mainLayout.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
