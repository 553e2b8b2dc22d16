namespace QuadeDor.GUI
{
    internal partial class LevelsAddRemoveControl
    {
        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        
        #endregion

        private System.Windows.Forms.ListView levelsList;
        private System.Windows.Forms.ColumnHeader _levelNameHeader;
        private System.Windows.Forms.ColumnHeader _levelCommentHeader;
        private System.Windows.Forms.ColumnHeader _levelTempBeginHeader;
        private System.Windows.Forms.ColumnHeader _levelTempExpiredHeader;
        private System.Windows.Forms.Button changeLevelsToAddButton;
        private System.Windows.Forms.TableLayoutPanel mainTableLayout;
        private System.Windows.Forms.ColumnHeader idColumnAdd;
        private System.Windows.Forms.ColumnHeader nameHeaderAdd;
        private System.Windows.Forms.ToolStripMenuItem levelsToAddChangeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem levelsToRemoveChangeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteMenuItem;
        private System.Windows.Forms.ToolStripMenuItem levelSetDatesMenuItem;
        private System.Windows.Forms.ToolStripMenuItem levelRemoveDatesMenuItem;
        private System.Windows.Forms.Button deleteLevelsButton;
        private System.Windows.Forms.Button changeLevelsToRemoveButton;
        private System.Windows.Forms.ToolTip _buttonsToolTip;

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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.levelsList = new AM.GUI.Theme.ColorizedListView();
            this._levelNameHeader = new System.Windows.Forms.ColumnHeader();
            this._levelCommentHeader = new System.Windows.Forms.ColumnHeader();
            this._levelTempBeginHeader = new System.Windows.Forms.ColumnHeader();
            this._levelTempExpiredHeader = new System.Windows.Forms.ColumnHeader();
            this.nameHeaderAdd = new System.Windows.Forms.ColumnHeader();
            this.idColumnAdd = new System.Windows.Forms.ColumnHeader();
            this.changeLevelsToAddButton = new AM.GUI.Theme.ColorizedButton();
            this.mainTableLayout = new System.Windows.Forms.TableLayoutPanel();
            this.changeLevelsToRemoveButton = new AM.GUI.Theme.ColorizedButton();
            this.deleteLevelsButton = new AM.GUI.Theme.ColorizedButton();
            this.levelsToAddChangeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.levelsToRemoveChangeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.levelSetDatesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.levelRemoveDatesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._buttonsToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.mainTableLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // levelsList
            // 
            this.levelsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._levelNameHeader,
            this._levelCommentHeader});
            this.levelsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.levelsList.FullRowSelect = true;
            this.levelsList.GridLines = true;
            this.levelsList.HideSelection = false;
            this.levelsList.Location = new System.Drawing.Point(29, 0);
            this.levelsList.Margin = new System.Windows.Forms.Padding(0);
            this.levelsList.Name = "levelsList";
            this.mainTableLayout.SetRowSpan(this.levelsList, 4);
            this.levelsList.Size = new System.Drawing.Size(451, 200);
            this.levelsList.TabIndex = 0;
            this.levelsList.UseCompatibleStateImageBehavior = false;
            this.levelsList.View = System.Windows.Forms.View.Details;
            // 
            // _levelNameHeader
            // 
            this._levelNameHeader.Text = QuadeDor.account_manager_run.Properties.Resources.AccessLevelCaption;
            this._levelNameHeader.Width = 254;
            // 
            // _levelCommentHeader
            // 
            this._levelCommentHeader.Text = QuadeDor.account_manager_run.Properties.Resources.GUICommonType;
            this._levelCommentHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._levelCommentHeader.Width = 80;
            // 
            // _levelTempBeginHeader
            // 
            this._levelTempBeginHeader.Text = QuadeDor.account_manager_run.Properties.Resources.StartTime;
            this._levelTempBeginHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._levelTempBeginHeader.Width = 80;
            // 
            // _levelTempExpiredHeader
            // 
            this._levelTempExpiredHeader.Text = QuadeDor.account_manager_run.Properties.Resources.EndTime;
            this._levelTempExpiredHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this._levelTempExpiredHeader.Width = 80;
            // 
            // nameHeaderAdd
            // 
            this.nameHeaderAdd.Text = "Level";
            this.nameHeaderAdd.Width = 254;
            // 
            // idColumnAdd
            // 
            this.idColumnAdd.Text = "Type";
            this.idColumnAdd.Width = 145;
            // 
            // changeLevelsToAddButton
            // 
            this.changeLevelsToAddButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.misc_change_green;
            this.changeLevelsToAddButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.changeLevelsToAddButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.changeLevelsToAddButton.Location = new System.Drawing.Point(2, 2);
            this.changeLevelsToAddButton.Margin = new System.Windows.Forms.Padding(2);
            this.changeLevelsToAddButton.Name = "changeLevelsToAddButton";
            this.changeLevelsToAddButton.Size = new System.Drawing.Size(25, 25);
            this.changeLevelsToAddButton.TabIndex = 1;
            this._buttonsToolTip.SetToolTip(this.changeLevelsToAddButton, QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuChangeAddAL);
            this.changeLevelsToAddButton.UseVisualStyleBackColor = true;
            // 
            // mainTableLayout
            // 
            this.mainTableLayout.ColumnCount = 2;
            this.mainTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.mainTableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainTableLayout.Controls.Add(this.levelsList, 1, 0);
            this.mainTableLayout.Controls.Add(this.changeLevelsToAddButton, 0, 0);
            this.mainTableLayout.Controls.Add(this.changeLevelsToRemoveButton, 0, 1);
            this.mainTableLayout.Controls.Add(this.deleteLevelsButton, 0, 2);
            this.mainTableLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainTableLayout.Location = new System.Drawing.Point(0, 0);
            this.mainTableLayout.Name = "mainTableLayout";
            this.mainTableLayout.RowCount = 4;
            this.mainTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.mainTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.mainTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.mainTableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainTableLayout.Size = new System.Drawing.Size(480, 200);
            this.mainTableLayout.TabIndex = 6;
            // 
            // changeLevelsToRemoveButton
            // 
            this.changeLevelsToRemoveButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.misc_change_red;
            this.changeLevelsToRemoveButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.changeLevelsToRemoveButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.changeLevelsToRemoveButton.Location = new System.Drawing.Point(2, 31);
            this.changeLevelsToRemoveButton.Margin = new System.Windows.Forms.Padding(2);
            this.changeLevelsToRemoveButton.Name = "changeLevelsToRemoveButton";
            this.changeLevelsToRemoveButton.Size = new System.Drawing.Size(25, 25);
            this.changeLevelsToRemoveButton.TabIndex = 8;
            this._buttonsToolTip.SetToolTip(this.changeLevelsToRemoveButton, QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuChangeRemoveAL);
            this.changeLevelsToRemoveButton.UseVisualStyleBackColor = true;
            // 
            // deleteLevelsButton
            // 
            this.deleteLevelsButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.misc_cancel;
            this.deleteLevelsButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.deleteLevelsButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.deleteLevelsButton.Location = new System.Drawing.Point(2, 60);
            this.deleteLevelsButton.Margin = new System.Windows.Forms.Padding(2);
            this.deleteLevelsButton.Name = "deleteLevelsButton";
            this.deleteLevelsButton.Size = new System.Drawing.Size(25, 25);
            this.deleteLevelsButton.TabIndex = 9;
            this._buttonsToolTip.SetToolTip(this.deleteLevelsButton, QuadeDor.account_manager_run.Properties.Resources.GUICommonMenuRemove);
            this.deleteLevelsButton.UseVisualStyleBackColor = true;
            // 
            // levelsToAddChangeMenuItem
            // 
            this.levelsToAddChangeMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_change_green;
            this.levelsToAddChangeMenuItem.Name = "levelsToAddChangeMenuItem";
            this.levelsToAddChangeMenuItem.Size = new System.Drawing.Size(32, 19);
            this.levelsToAddChangeMenuItem.Text = QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuChangeAddAL;
            this.levelsToAddChangeMenuItem.Visible = false;
            // 
            // levelsToRemoveChangeMenuItem
            // 
            this.levelsToRemoveChangeMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_change_red;
            this.levelsToRemoveChangeMenuItem.Name = "levelsToRemoveChangeMenuItem";
            this.levelsToRemoveChangeMenuItem.Size = new System.Drawing.Size(32, 19);
            this.levelsToRemoveChangeMenuItem.Text = QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuChangeRemoveAL;
            this.levelsToRemoveChangeMenuItem.Visible = false;
            // 
            // deleteMenuItem
            // 
            this.deleteMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_cancel;
            this.deleteMenuItem.Name = "deleteMenuItem";
            this.deleteMenuItem.Size = new System.Drawing.Size(32, 19);
            this.deleteMenuItem.Text = QuadeDor.account_manager_run.Properties.Resources.GUICommonMenuRemove;
            // 
            // levelSetDatesMenuItem
            // 
            this.levelSetDatesMenuItem.Name = "levelSetDatesMenuItem";
            this.levelSetDatesMenuItem.Size = new System.Drawing.Size(32, 19);
            this.levelSetDatesMenuItem.Text = QuadeDor.account_manager_run.Properties.Resources.GUIPersonTempLevelSetDateMenu;
            // 
            // levelRemoveDatesMenuItem
            // 
            this.levelRemoveDatesMenuItem.Name = "levelRemoveDatesMenuItem";
            this.levelRemoveDatesMenuItem.Size = new System.Drawing.Size(32, 19);
            this.levelRemoveDatesMenuItem.Text = QuadeDor.account_manager_run.Properties.Resources.GUIPersonTempLevelRemoveDateMenu;
            // 
            // LevelsAddRemoveControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainTableLayout);
            this.Name = "LevelsAddRemoveControl";
            this.Size = new System.Drawing.Size(480, 200);
            this.mainTableLayout.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
