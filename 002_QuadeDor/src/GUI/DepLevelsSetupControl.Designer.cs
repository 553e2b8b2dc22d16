namespace QuadeDor.GUI
{
	partial class DepLevelsSetupControl
	{
		/// <summary> 
		/// Требуется переменная конструктора.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Освободить все используемые ресурсы.
		/// </summary>
		/// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Код компонента

		/// <summary> 
		/// Обязательный метод для поддержки конструктора - не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._levelsButtonsPanel = new System.Windows.Forms.TableLayoutPanel();
			this._levelRemoveButton = new AM.GUI.Theme.ColorizedButton();
			this._levelChangeButton = new AM.GUI.Theme.ColorizedButton();
			this._levelSetAnywhereButton = new AM.GUI.Theme.ColorizedButton();
			this._levelsList = new AM.GUI.Theme.ColorizedListView();
			this._levelSetNowhereButton = new AM.GUI.Theme.ColorizedButton();
			this._levelNameHeader = new System.Windows.Forms.ColumnHeader();
			this._levelChangeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._levelSetAnywhereMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._levelSetNowhereMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._levelRemoveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._buttonsToolTip = new System.Windows.Forms.ToolTip(this.components);
			this._levelsButtonsPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _levelsButtonsPanel
			// 
			this._levelsButtonsPanel.ColumnCount = 2;
			this._levelsButtonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._levelsButtonsPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 29F));
			this._levelsButtonsPanel.Controls.Add(this._levelSetAnywhereButton, 1, 1);
			this._levelsButtonsPanel.Controls.Add(this._levelsList, 0, 0);
			this._levelsButtonsPanel.Controls.Add(this._levelRemoveButton, 1, 3);
			this._levelsButtonsPanel.Controls.Add(this._levelSetNowhereButton, 1, 2);
			this._levelsButtonsPanel.Controls.Add(this._levelChangeButton, 1, 4);
			this._levelsButtonsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._levelsButtonsPanel.Location = new System.Drawing.Point(0, 0);
			this._levelsButtonsPanel.Name = "_levelsButtonsPanel";
			this._levelsButtonsPanel.RowCount = 6;
			this._levelsButtonsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._levelsButtonsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
			this._levelsButtonsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
			this._levelsButtonsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
			this._levelsButtonsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
			this._levelsButtonsPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._levelsButtonsPanel.Size = new System.Drawing.Size(480, 200);
			this._levelsButtonsPanel.TabIndex = 22;
			// 
			// _levelRemoveButton
			// 
			this._levelRemoveButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.misc_cancel;
			this._levelRemoveButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this._levelRemoveButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this._levelRemoveButton.ForeColor = System.Drawing.SystemColors.ControlText;
			this._levelRemoveButton.Location = new System.Drawing.Point(0, 100);
			this._levelRemoveButton.Margin = new System.Windows.Forms.Padding(0);
			this._levelRemoveButton.Name = "_levelRemoveButton";
			this._levelRemoveButton.Size = new System.Drawing.Size(29, 29);
			this._levelRemoveButton.TabIndex = 21;
			this._buttonsToolTip.SetToolTip(this._levelRemoveButton, QuadeDor.account_manager_run.Properties.Resources.GUICommonMenuRemove);
			this._levelRemoveButton.UseVisualStyleBackColor = true;
			// 
			// _levelChangeButton
			// 
			this._levelChangeButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.misc_select;
			this._levelChangeButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this._levelChangeButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this._levelChangeButton.ForeColor = System.Drawing.SystemColors.ControlText;
			this._levelChangeButton.Location = new System.Drawing.Point(0, 129);
			this._levelChangeButton.Margin = new System.Windows.Forms.Padding(0);
			this._levelChangeButton.Name = "_levelChangeButton";
			this._levelChangeButton.Size = new System.Drawing.Size(29, 29);
			this._levelChangeButton.TabIndex = 21;
			this._buttonsToolTip.SetToolTip(this._levelChangeButton, QuadeDor.account_manager_run.Properties.Resources.GUICommonMenuChange);
			this._levelChangeButton.UseVisualStyleBackColor = true;
			// 
			// _levelSetAnywhereButton
			// 
			this._levelSetAnywhereButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.level_always_small;
			this._levelSetAnywhereButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this._levelSetAnywhereButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this._levelSetAnywhereButton.ForeColor = System.Drawing.SystemColors.ControlText;
			this._levelSetAnywhereButton.Location = new System.Drawing.Point(0, 42);
			this._levelSetAnywhereButton.Margin = new System.Windows.Forms.Padding(0);
			this._levelSetAnywhereButton.Name = "_levelSetAnywhereButton";
			this._levelSetAnywhereButton.Size = new System.Drawing.Size(29, 29);
			this._levelSetAnywhereButton.TabIndex = 1;
			this._buttonsToolTip.SetToolTip(this._levelSetAnywhereButton, QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuFullAL);
			this._levelSetAnywhereButton.UseVisualStyleBackColor = true;
			// 
			// _levelsList
			// 
			this._levelsList.BackColor = System.Drawing.Color.AliceBlue;
			this._levelsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._levelNameHeader});
			this._levelsList.Dock = System.Windows.Forms.DockStyle.Fill;
			this._levelsList.ForeColor = System.Drawing.SystemColors.WindowText;
			this._levelsList.FullRowSelect = true;
			this._levelsList.GridLines = true;
			this._levelsList.HideSelection = false;
			this._levelsList.SmallImageList = new System.Windows.Forms.ImageList();
			this._levelsList.SmallImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this._levelsList.SmallImageList.ImageSize = new System.Drawing.Size(16, 16);
			this._levelsList.SmallImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.level_small_icon);
			this._levelsList.SmallImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.level_common_small_icon);
			this._levelsList.SmallImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.level_always_small_icon);
			this._levelsList.SmallImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.level_never_small_icon);
			this._levelsList.SmallImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.level_always_common_small_icon);
			this._levelsList.SmallImageList.Images.Add(global::QuadeDor.account_manager_run.Properties.Resources.level_never_common_small_icon);
			this._levelsList.Location = new System.Drawing.Point(30, 1);
			this._levelsList.Margin = new System.Windows.Forms.Padding(1);
			this._levelsList.Name = "_levelsList";
			this._levelsButtonsPanel.SetRowSpan(this._levelsList, 6);
			this._levelsList.Size = new System.Drawing.Size(449, 198);
			this._levelsList.TabIndex = 20;
			this._levelsList.UseCompatibleStateImageBehavior = false;
			this._levelsList.View = System.Windows.Forms.View.Details;
			// 
			// _levelNameHeader
			// 
			this._levelNameHeader.Text = global::QuadeDor.account_manager_run.Properties.Resources.AccessLevelCaption;
			this._levelNameHeader.Width = 266;
			// 
			// _levelSetNowhereButton
			// 
			this._levelSetNowhereButton.BackgroundImage = global::QuadeDor.account_manager_run.Properties.Resources.level_never_small;
			this._levelSetNowhereButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this._levelSetNowhereButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this._levelSetNowhereButton.ForeColor = System.Drawing.SystemColors.ControlText;
			this._levelSetNowhereButton.Location = new System.Drawing.Point(0, 71);
			this._levelSetNowhereButton.Margin = new System.Windows.Forms.Padding(0);
			this._levelSetNowhereButton.Name = "_levelSetNowhereButton";
			this._levelSetNowhereButton.Size = new System.Drawing.Size(29, 29);
			this._levelSetNowhereButton.TabIndex = 2;
			this._buttonsToolTip.SetToolTip(this._levelSetNowhereButton, QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuNowhereAL);
			this._levelSetNowhereButton.UseVisualStyleBackColor = true;
			// 
			// _levelChangeMenuItem
			// 
			this._levelChangeMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_select;
			this._levelChangeMenuItem.Name = "_levelChangeMenuItem";
			this._levelChangeMenuItem.Size = new System.Drawing.Size(32, 19);
			this._levelChangeMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonMenuChange;
			// 
			// _levelSetAnywhereMenuItem
			// 
			this._levelSetAnywhereMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.level_always_small;
			this._levelSetAnywhereMenuItem.Name = "_levelSetAnywhereMenuItem";
			this._levelSetAnywhereMenuItem.Size = new System.Drawing.Size(32, 19);
			this._levelSetAnywhereMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuFullAL;
			// 
			// _levelSetNowhereMenuItem
			// 
			this._levelSetNowhereMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.level_never_small;
			this._levelSetNowhereMenuItem.Name = "_levelSetNowhereMenuItem";
			this._levelSetNowhereMenuItem.Size = new System.Drawing.Size(32, 19);
			this._levelSetNowhereMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUIPersonMenuNowhereAL;
			// 
			// _levelRemoveMenuItem
			// 
			this._levelRemoveMenuItem.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_cancel;
			this._levelRemoveMenuItem.Name = "_levelRemoveMenuItem";
			this._levelRemoveMenuItem.Size = new System.Drawing.Size(32, 19);
			this._levelRemoveMenuItem.Text = global::QuadeDor.account_manager_run.Properties.Resources.GUICommonMenuRemove;
			// 
			// DepLevelsSetupControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._levelsButtonsPanel);
			this.Name = "DepLevelsSetupControl";
			this.Size = new System.Drawing.Size(480, 200);
			this._levelsButtonsPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.TableLayoutPanel _levelsButtonsPanel;
		private System.Windows.Forms.ColumnHeader _levelNameHeader;
		private AM.GUI.Theme.ColorizedButton _levelRemoveButton;
		private System.Windows.Forms.ToolStripMenuItem _levelChangeMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _levelSetAnywhereMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _levelSetNowhereMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _levelRemoveMenuItem;
		private System.Windows.Forms.ToolTip _buttonsToolTip;
		private AM.GUI.Theme.ColorizedButton _levelChangeButton;
		private AM.GUI.Theme.ColorizedButton _levelSetAnywhereButton;
		private AM.GUI.Theme.ColorizedListView _levelsList;
		private AM.GUI.Theme.ColorizedButton _levelSetNowhereButton;

	}
}
