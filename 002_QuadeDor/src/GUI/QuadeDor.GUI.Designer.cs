using AM.GUI.Theme;
using System.ComponentModel;

namespace QuadeDor.GUI
{
  partial class ExpressionController
  {
    private System.ComponentModel.IContainer components = null;
    
    private System.Windows.Forms.Button addExpressionButton;
    private System.Windows.Forms.Button searchButton;
    private System.Windows.Forms.Label searchResultsLabel;
    private System.Windows.Forms.Label searchLimitLabel;
    private System.Windows.Forms.ComboBox searchLimitCombo;

    #region Component Designer generated code

    private void InitializeComponent()
    {
      addExpressionButton = new ColorizedButton();
      searchButton = new ColorizedButton();
      searchResultsLabel = new System.Windows.Forms.Label();
      searchLimitLabel = new System.Windows.Forms.Label();
      searchLimitCombo = new System.Windows.Forms.ComboBox();
      SuspendLayout();
      // 
      // addExpressionButton
      // 
      addExpressionButton.Location = new System.Drawing.Point(10, 38);
      addExpressionButton.Name = "addExpressionButton";
      addExpressionButton.Size = new System.Drawing.Size(150, 40);
      addExpressionButton.TabIndex = 0;
      addExpressionButton.Text = account_manager_run.Properties.Resources.GUIExpressionControllerAddRule;
      addExpressionButton.UseVisualStyleBackColor = true;
      addExpressionButton.Click += new System.EventHandler(onAddExpressionRaw);
      // 
      // searchButton
      // 
      searchButton.Image = account_manager_run.Properties.Resources.misc_search;
      searchButton.Location = new System.Drawing.Point(166, 38);
      searchButton.Name = "searchButton";
      searchButton.Size = new System.Drawing.Size(95, 40);
      searchButton.TabIndex = 1;
      searchButton.UseVisualStyleBackColor = true;
      searchButton.Click += new System.EventHandler(onCalcResult);
      // 
      // searchResultsLabel
      // 
      searchResultsLabel.Location = new System.Drawing.Point(10, 78);
      searchResultsLabel.Name = "searchResultsLabel";
      searchResultsLabel.Size = new System.Drawing.Size(251, 31);
      searchResultsLabel.TabIndex = 2;
      searchResultsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // searchLimitLabel
      // 
      searchLimitLabel.Location = new System.Drawing.Point(10, 11);
      searchLimitLabel.Name = "searchLimitLabel";
      searchLimitLabel.Size = new System.Drawing.Size(150, 21);
      searchLimitLabel.TabIndex = 3;
      searchLimitLabel.Text = account_manager_run.Properties.Resources.GUISearchLimitCaption;
      searchLimitLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // searchLimitCombo
      // 
      searchLimitCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      searchLimitCombo.FormattingEnabled = true;
      searchLimitCombo.Items.AddRange(new object[] { "100", "250", "500", "1000", "5000", account_manager_run.Properties.Resources.GUISearchNoLimit });
      searchLimitCombo.Location = new System.Drawing.Point(166, 11);
      searchLimitCombo.Name = "searchLimitCombo";
      searchLimitCombo.Size = new System.Drawing.Size(95, 21);
      searchLimitCombo.TabIndex = 4;
      // 
      // ExpressionController
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      Controls.Add(searchLimitCombo);
      Controls.Add(searchLimitLabel);
      Controls.Add(searchResultsLabel);
      Controls.Add(searchButton);
      Controls.Add(addExpressionButton);
      Name = "ExpressionController";
      Size = new System.Drawing.Size(674, 502);
      ResumeLayout(false);
    }

    #endregion
  }
}
