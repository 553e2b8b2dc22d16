using System.ComponentModel;
using System.Windows.Forms;
using AM.GUI.Theme;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI.Worktime
{
	partial class UpdateDBForm
	{
		/// <summary>
		/// Обязательная переменная конструктора.
		/// </summary>
		private IContainer components = null;

		/// <summary>
		/// Требуемый метод для поддержки конструктора — не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			executionProgress		= new ProgressBar();
			triggersInfoLabel		= new Label();
			triggersStateLabel		= new Label();
			abortButton				= new ColorizedButton();
			recalcByJournalButton	= new ColorizedButton();
			recalcByProtocolButton	= new ColorizedButton();
			updateDBButton			= new ColorizedButton();
			triggersSetupButton		= new ColorizedButton();
			SuspendLayout();
			// 
			// recalcByProtocolButton
			// 
			recalcByProtocolButton.ForeColor			= System.Drawing.SystemColors.ControlText;
			recalcByProtocolButton.Location				= new System.Drawing.Point(12, 67);
			recalcByProtocolButton.Name					= "recalcByProtocolButton";
			recalcByProtocolButton.Size					= new System.Drawing.Size(122, 46);
			recalcByProtocolButton.TabIndex				= 2;
			recalcByProtocolButton.Text					= Resources.WTUtilRecalcByProto;
			recalcByProtocolButton.UseVisualStyleBackColor = true;
			recalcByProtocolButton.Click				+= onRecalcByProtocol;
			// 
			// updateDBButton
			// 
			updateDBButton.ForeColor					= System.Drawing.SystemColors.ControlText;
			updateDBButton.Location						= new System.Drawing.Point(267, 67);
			updateDBButton.Name							= "updateDBButton";
			updateDBButton.Size							= new System.Drawing.Size(122, 46);
			updateDBButton.TabIndex						= 5;
			updateDBButton.Text							= Resources.WTUpdateDB;
			updateDBButton.UseVisualStyleBackColor		= true;
			updateDBButton.Click						+= onUpdateDBButton;
			// 
			// recalcByJournalButton
			// 
			recalcByJournalButton.ForeColor				= System.Drawing.SystemColors.ControlText;
			recalcByJournalButton.Location				= new System.Drawing.Point(140, 67);
			recalcByJournalButton.Name					= "recalcByJournalButton";
			recalcByJournalButton.Size					= new System.Drawing.Size(122, 46);
			recalcByJournalButton.TabIndex				= 6;
			recalcByJournalButton.Text					= Resources.WTUtilRecalcByJournal;
			recalcByJournalButton.UseVisualStyleBackColor = true;
			recalcByJournalButton.Click					+= onRecalcByJournal;
			// 
			// executionProgress
			// 
			executionProgress.Enabled         = false;
			executionProgress.Location        = new System.Drawing.Point(12, 38);
			executionProgress.Name            = "executionProgress";
			executionProgress.Size            = new System.Drawing.Size(346, 23);
			executionProgress.Style           = System.Windows.Forms.ProgressBarStyle.Continuous;
			executionProgress.TabIndex        = 7;
			// 
			// abortButton
			// 
			abortButton.BackgroundImage					= Resources.misc_cancel;
			abortButton.BackgroundImageLayout			= ImageLayout.Stretch;
			abortButton.Enabled							= false;
			abortButton.ForeColor						= System.Drawing.SystemColors.ControlText;
			abortButton.Location						= new System.Drawing.Point(364, 37);
			abortButton.Name							= "abortButton";
			abortButton.Size							= new System.Drawing.Size(26, 25);
			abortButton.TabIndex						= 8;
			abortButton.UseVisualStyleBackColor			= true;
			abortButton.Click							+= onAbortButton;
			// 
			// triggersInfoLabel
			// 
			triggersInfoLabel.Location					= new System.Drawing.Point(12, 9);
			triggersInfoLabel.Name						= "triggersInfoLabel";
			triggersInfoLabel.Size						= new System.Drawing.Size(72, 23);
			triggersInfoLabel.TabIndex					= 9;
			triggersInfoLabel.Text						= Resources.WTUtilTriggersLabel;
			triggersInfoLabel.TextAlign					= System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// triggersStateLabel
			// 
			triggersStateLabel.BorderStyle				= System.Windows.Forms.BorderStyle.FixedSingle;
			triggersStateLabel.Location					= new System.Drawing.Point(90, 9);
			triggersStateLabel.Name						= "triggersStateLabel";
			triggersStateLabel.Size						= new System.Drawing.Size(142, 23);
			triggersStateLabel.TabIndex					= 10;
			triggersStateLabel.Text						= "?";
			triggersStateLabel.TextAlign				= System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// triggersSetupButton
			// 
			triggersSetupButton.ForeColor				= System.Drawing.SystemColors.ControlText;
			triggersSetupButton.Location				= new System.Drawing.Point(238, 8);
			triggersSetupButton.Name					= "triggersSetupButton";
			triggersSetupButton.Size					= new System.Drawing.Size(152, 24);
			triggersSetupButton.TabIndex				= 11;
			triggersSetupButton.Text					= Resources.WTUtilUpdateTriggers;
			triggersSetupButton.UseVisualStyleBackColor	= true;
			triggersSetupButton.Click					+= onTriggersSetupButton;
			// 
			// UpdateDBForm
			// 
			AutoScaleDimensions							= new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode								= System.Windows.Forms.AutoScaleMode.Font;
			ClientSize									= new System.Drawing.Size(400, 125);
			Controls.Add(triggersSetupButton);
			Controls.Add(triggersStateLabel);
			Controls.Add(triggersInfoLabel);
			Controls.Add(abortButton);
			Controls.Add(executionProgress);
			Controls.Add(recalcByJournalButton);
			Controls.Add(recalcByProtocolButton);
			Controls.Add(updateDBButton);
			Icon										= Resources.wt_tool_icon;
			Name										= "UpdateDBForm";
			StartPosition								= System.Windows.Forms.FormStartPosition.CenterParent;
			Text										= Resources.WTUtilCaption;
			ResumeLayout(false);

		}
		
		private ColorizedButton recalcByProtocolButton;
		private ColorizedButton updateDBButton;
		private ColorizedButton recalcByJournalButton;
		private ProgressBar executionProgress;
		private ColorizedButton abortButton;
		private Label triggersInfoLabel;
		private Label triggersStateLabel;
		private ColorizedButton triggersSetupButton;
	}
}
