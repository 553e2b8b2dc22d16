namespace DebugForm
{
	partial class DebugForm
	{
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

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.logListView = new System.Windows.Forms.ListView();
			this.directionColumn = new System.Windows.Forms.ColumnHeader();
			this.timeColumn = new System.Windows.Forms.ColumnHeader();
			this.coreTypeColumn = new System.Windows.Forms.ColumnHeader();
			this.coreIdColumn = new System.Windows.Forms.ColumnHeader();
			this.actionColumn = new System.Windows.Forms.ColumnHeader();
			this.mainSplitter = new System.Windows.Forms.SplitContainer();
			this.controlLayout = new System.Windows.Forms.TableLayoutPanel();
			this.filtersEnabledCheck = new System.Windows.Forms.CheckBox();
			this.restartBtn = new System.Windows.Forms.Button();
			this.sutdownBtn = new System.Windows.Forms.Button();
			this.customButton = new System.Windows.Forms.Button();
			this.startBtn = new System.Windows.Forms.Button();
			this.dumpButton = new System.Windows.Forms.Button();
			this.stopBtn = new System.Windows.Forms.Button();
			this.clearBtn = new System.Windows.Forms.Button();
			this.logSettingsBtn = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.mainSplitter)).BeginInit();
			this.mainSplitter.Panel1.SuspendLayout();
			this.mainSplitter.Panel2.SuspendLayout();
			this.mainSplitter.SuspendLayout();
			this.controlLayout.SuspendLayout();
			this.SuspendLayout();
			// 
			// notifyIcon
			// 
			this.notifyIcon.Visible = true;
			this.notifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.onTrayDoubleClick);
			// 
			// logListView
			// 
			this.logListView.BackColor = System.Drawing.Color.Black;
			this.logListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.directionColumn,
			this.timeColumn,
			this.coreTypeColumn,
			this.coreIdColumn,
			this.actionColumn});
			this.logListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.logListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.logListView.ForeColor = System.Drawing.Color.Green;
			this.logListView.FullRowSelect = true;
			this.logListView.Location = new System.Drawing.Point(0, 0);
			this.logListView.MultiSelect = false;
			this.logListView.Name = "logListView";
			this.logListView.Size = new System.Drawing.Size(749, 349);
			this.logListView.TabIndex = 3;
			this.logListView.UseCompatibleStateImageBehavior = false;
			this.logListView.View = System.Windows.Forms.View.Details;
			this.logListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.onLogListViewDoubleClick);
			// 
			// directionColumn
			// 
			this.directionColumn.Text = "*";
			this.directionColumn.Width = 30;
			// 
			// timeColumn
			// 
			this.timeColumn.Text = global::DebugForm.Properties.Resources.ColumnTime;
			this.timeColumn.Width = 95;
			// 
			// coreTypeColumn
			// 
			this.coreTypeColumn.Text = global::DebugForm.Properties.Resources.ColumnCoreType;
			this.coreTypeColumn.Width = 141;
			// 
			// coreIdColumn
			// 
			this.coreIdColumn.Text = global::DebugForm.Properties.Resources.ColumnCoreId;
			this.coreIdColumn.Width = 101;
			// 
			// actionColumn
			// 
			this.actionColumn.Text = global::DebugForm.Properties.Resources.ColumnAction;
			this.actionColumn.Width = 167;
			// 
			// mainSplitter
			// 
			this.mainSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainSplitter.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
			this.mainSplitter.IsSplitterFixed = true;
			this.mainSplitter.Location = new System.Drawing.Point(0, 0);
			this.mainSplitter.Name = "mainSplitter";
			this.mainSplitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// mainSplitter.Panel1
			// 
			this.mainSplitter.Panel1.Controls.Add(this.logListView);
			// 
			// mainSplitter.Panel2
			// 
			this.mainSplitter.Panel2.Controls.Add(this.controlLayout);
			this.mainSplitter.Size = new System.Drawing.Size(749, 397);
			this.mainSplitter.SplitterDistance = 349;
			this.mainSplitter.TabIndex = 4;
			// 
			// controlLayout
			// 
			this.controlLayout.ColumnCount = 6;
			this.controlLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
			this.controlLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
			this.controlLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
			this.controlLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.controlLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
			this.controlLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
			this.controlLayout.Controls.Add(this.restartBtn, 5, 0);
			this.controlLayout.Controls.Add(this.sutdownBtn, 5, 1);
			this.controlLayout.Controls.Add(this.customButton, 4, 0);
			this.controlLayout.Controls.Add(this.startBtn, 0, 0);
			this.controlLayout.Controls.Add(this.dumpButton, 4, 1);
			this.controlLayout.Controls.Add(this.stopBtn, 0, 1);
			this.controlLayout.Controls.Add(this.filtersEnabledCheck, 2, 0);
			this.controlLayout.Controls.Add(this.clearBtn, 1, 1);
			this.controlLayout.Controls.Add(this.logSettingsBtn, 1, 0);
			this.controlLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.controlLayout.Location = new System.Drawing.Point(0, 0);
			this.controlLayout.Name = "controlLayout";
			this.controlLayout.RowCount = 2;
			this.controlLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.controlLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.controlLayout.Size = new System.Drawing.Size(749, 44);
			this.controlLayout.TabIndex = 5;
			// 
			// filtersEnabledCheck
			// 
			this.filtersEnabledCheck.Dock = System.Windows.Forms.DockStyle.Fill;
			this.filtersEnabledCheck.Enabled = false;
			this.filtersEnabledCheck.Location = new System.Drawing.Point(163, 3);
			this.filtersEnabledCheck.Name = "filtersEnabledCheck";
			this.controlLayout.SetRowSpan(this.filtersEnabledCheck, 2);
			this.filtersEnabledCheck.Size = new System.Drawing.Size(74, 38);
			this.filtersEnabledCheck.TabIndex = 6;
			this.filtersEnabledCheck.Text = global::DebugForm.Properties.Resources.MainFormFiltersEnabledCheck;
			this.filtersEnabledCheck.UseVisualStyleBackColor = true;
			// 
			// restartBtn
			// 
			this.restartBtn.Dock = System.Windows.Forms.DockStyle.Fill;
			this.restartBtn.Location = new System.Drawing.Point(669, 0);
			this.restartBtn.Margin = new System.Windows.Forms.Padding(0);
			this.restartBtn.Name = "restartBtn";
			this.restartBtn.Size = new System.Drawing.Size(80, 22);
			this.restartBtn.TabIndex = 9;
			this.restartBtn.Text = global::DebugForm.Properties.Resources.MainFormRestartBtn;
			this.restartBtn.UseVisualStyleBackColor = true;
			this.restartBtn.Click += new System.EventHandler(this.onRestartBtn);
			// 
			// sutdownBtn
			// 
			this.sutdownBtn.Dock = System.Windows.Forms.DockStyle.Fill;
			this.sutdownBtn.Location = new System.Drawing.Point(669, 22);
			this.sutdownBtn.Margin = new System.Windows.Forms.Padding(0);
			this.sutdownBtn.Name = "sutdownBtn";
			this.sutdownBtn.Size = new System.Drawing.Size(80, 22);
			this.sutdownBtn.TabIndex = 0;
			this.sutdownBtn.Text = global::DebugForm.Properties.Resources.MainFormShutdownBtn;
			this.sutdownBtn.UseVisualStyleBackColor = true;
			this.sutdownBtn.Click += new System.EventHandler(this.onSutdownBtn);
			// 
			// customButton
			// 
			this.customButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.customButton.Location = new System.Drawing.Point(589, 0);
			this.customButton.Margin = new System.Windows.Forms.Padding(0);
			this.customButton.Name = "customButton";
			this.customButton.Size = new System.Drawing.Size(80, 22);
			this.customButton.TabIndex = 7;
			this.customButton.Text = global::DebugForm.Properties.Resources.MainFormServiceBtn;
			this.customButton.UseVisualStyleBackColor = true;
			this.customButton.Visible = false;
			this.customButton.Click += new System.EventHandler(this.onCustomButton);
			// 
			// startBtn
			// 
			this.startBtn.Dock = System.Windows.Forms.DockStyle.Fill;
			this.startBtn.Enabled = false;
			this.startBtn.Location = new System.Drawing.Point(0, 0);
			this.startBtn.Margin = new System.Windows.Forms.Padding(0);
			this.startBtn.Name = "startBtn";
			this.startBtn.Size = new System.Drawing.Size(80, 22);
			this.startBtn.TabIndex = 1;
			this.startBtn.Text = global::DebugForm.Properties.Resources.MainFormStartBtn;
			this.startBtn.UseVisualStyleBackColor = true;
			this.startBtn.Click += new System.EventHandler(this.onStartBtn);
			// 
			// dumpButton
			// 
			this.dumpButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dumpButton.Location = new System.Drawing.Point(589, 22);
			this.dumpButton.Margin = new System.Windows.Forms.Padding(0);
			this.dumpButton.Name = "dumpButton";
			this.dumpButton.Size = new System.Drawing.Size(80, 22);
			this.dumpButton.TabIndex = 8;
			this.dumpButton.Text = global::DebugForm.Properties.Resources.MainFormMakeDumpBtn;
			this.dumpButton.UseVisualStyleBackColor = true;
			this.dumpButton.Click += new System.EventHandler(this.onMakeDumpButton);
			// 
			// stopBtn
			// 
			this.stopBtn.Dock = System.Windows.Forms.DockStyle.Fill;
			this.stopBtn.Location = new System.Drawing.Point(0, 22);
			this.stopBtn.Margin = new System.Windows.Forms.Padding(0);
			this.stopBtn.Name = "stopBtn";
			this.stopBtn.Size = new System.Drawing.Size(80, 22);
			this.stopBtn.TabIndex = 2;
			this.stopBtn.Text = global::DebugForm.Properties.Resources.MainFormStopBtn;
			this.stopBtn.UseVisualStyleBackColor = true;
			this.stopBtn.Click += new System.EventHandler(this.onStopBtn);
			// 
			// clearBtn
			// 
			this.clearBtn.Dock = System.Windows.Forms.DockStyle.Fill;
			this.clearBtn.Location = new System.Drawing.Point(80, 0);
			this.clearBtn.Margin = new System.Windows.Forms.Padding(0);
			this.clearBtn.Name = "clearBtn";
			this.clearBtn.Size = new System.Drawing.Size(80, 22);
			this.clearBtn.TabIndex = 3;
			this.clearBtn.Text = global::DebugForm.Properties.Resources.MainFormClearBtn;
			this.clearBtn.UseVisualStyleBackColor = true;
			this.clearBtn.Click += new System.EventHandler(this.onClearBtn);
			// 
			// logSettingsBtn
			// 
			this.logSettingsBtn.Dock = System.Windows.Forms.DockStyle.Fill;
			this.logSettingsBtn.Enabled = false;
			this.logSettingsBtn.Location = new System.Drawing.Point(80, 22);
			this.logSettingsBtn.Margin = new System.Windows.Forms.Padding(0);
			this.logSettingsBtn.Name = "logSettingsBtn";
			this.logSettingsBtn.Size = new System.Drawing.Size(80, 22);
			this.logSettingsBtn.TabIndex = 4;
			this.logSettingsBtn.Text = global::DebugForm.Properties.Resources.MainFormLogSettingsBtn;
			this.logSettingsBtn.UseVisualStyleBackColor = true;
			this.logSettingsBtn.Click += new System.EventHandler(this.onLogSettingsBtn);
			// 
			// DebugForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
			this.ClientSize = new System.Drawing.Size(749, 397);
			this.Controls.Add(this.mainSplitter);
			this.DoubleBuffered = true;
			this.Icon = global::DebugForm.Properties.Resources.defaultIcon;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(550, 200);
			this.Name = "DebugForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Visible = false;
			this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
			this.mainSplitter.Panel1.ResumeLayout(false);
			this.mainSplitter.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.mainSplitter)).EndInit();
			this.mainSplitter.ResumeLayout(false);
			this.controlLayout.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.NotifyIcon notifyIcon;
		private System.Windows.Forms.ListView logListView;
		private System.Windows.Forms.ColumnHeader directionColumn;
		private System.Windows.Forms.ColumnHeader timeColumn;
		private System.Windows.Forms.ColumnHeader coreTypeColumn;
		private System.Windows.Forms.ColumnHeader coreIdColumn;
		private System.Windows.Forms.ColumnHeader actionColumn;
		private System.Windows.Forms.SplitContainer mainSplitter;
		private System.Windows.Forms.Button logSettingsBtn;
		private System.Windows.Forms.Button clearBtn;
		private System.Windows.Forms.Button stopBtn;
		private System.Windows.Forms.Button startBtn;
		private System.Windows.Forms.Button sutdownBtn;
		private System.Windows.Forms.CheckBox filtersEnabledCheck;
		private System.Windows.Forms.Button customButton;
		private System.Windows.Forms.Button dumpButton;
		private System.Windows.Forms.TableLayoutPanel controlLayout;
		private System.Windows.Forms.Button restartBtn;
	}
}
