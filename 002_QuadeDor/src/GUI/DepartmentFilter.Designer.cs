using QuadeDor.GUI;
using Properties = QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
    partial class DepartmentFilter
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
            this.fieldDescriptionLabel = new System.Windows.Forms.Label();
            this.invertCheck = new System.Windows.Forms.CheckBox();
            this.departmentSearchButton = new AM.GUI.Theme.ColorizedButton();
            this.depInfoLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // fieldDescriptionLabel
            // 
            this.fieldDescriptionLabel.Location = new System.Drawing.Point(3, 3);
            this.fieldDescriptionLabel.Name = "fieldDescriptionLabel";
            this.fieldDescriptionLabel.Size = new System.Drawing.Size(157, 18);
            this.fieldDescriptionLabel.TabIndex = 2;
            this.fieldDescriptionLabel.Text = Properties.Resources.DepartmentCaption;
            this.fieldDescriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // invertCheck
            // 
            this.invertCheck.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.invertCheck.Location = new System.Drawing.Point(173, 3);
            this.invertCheck.Name = "invertCheck";
            this.invertCheck.Size = new System.Drawing.Size(124, 17);
            this.invertCheck.TabIndex = 4;
            this.invertCheck.Text = Properties.Resources.GUIExpressionInvert;
            this.invertCheck.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.invertCheck.UseVisualStyleBackColor = true;
            // 
            // departmentSearchButton
            // 
            this.departmentSearchButton.Image = global::QuadeDor.account_manager_run.Properties.Resources.misc_search;
            this.departmentSearchButton.Location = new System.Drawing.Point(271, 39);
            this.departmentSearchButton.Name = "departmentSearchButton";
            this.departmentSearchButton.Size = new System.Drawing.Size(23, 23);
            this.departmentSearchButton.TabIndex = 5;
            this.departmentSearchButton.UseVisualStyleBackColor = true;
            this.departmentSearchButton.Click += new System.EventHandler(this.onBrowseDepartment);
            // 
            // depInfoLabel
            // 
            this.depInfoLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.depInfoLabel.Location = new System.Drawing.Point(6, 40);
            this.depInfoLabel.Name = "depInfoLabel";
            this.depInfoLabel.Size = new System.Drawing.Size(259, 20);
            this.depInfoLabel.TabIndex = 6;
            this.depInfoLabel.Text = this._department == null ? Properties.Resources.GUICustomDateValueNoSet : this._department.Name;
            this.depInfoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // DepartmentFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.depInfoLabel);
            this.Controls.Add(this.departmentSearchButton);
            this.Controls.Add(this.invertCheck);
            this.Controls.Add(this.fieldDescriptionLabel);
            this.Name = "DepartmentFilter";
            this.Size = new System.Drawing.Size(ExpressonRaw.EXPRESSION_WIDTH, ExpressonRaw.EXPRESSION_HEIGHT);
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Label fieldDescriptionLabel;
        private System.Windows.Forms.CheckBox invertCheck;
        private System.Windows.Forms.Button departmentSearchButton;
        private System.Windows.Forms.Label depInfoLabel;
    }

  
}
