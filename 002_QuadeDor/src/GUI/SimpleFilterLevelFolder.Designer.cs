using AM.GUI.Theme;

namespace QuadeDor.GUI
{
    partial class SimpleFilterLevelFolder
    {
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label _folderLabel;
        private System.Windows.Forms.ComboBox _folderCombo;
        private System.Windows.Forms.Button _folderSearchButton;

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

        #region Код, автоматически созданный конструктором компонентов

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this._folderLabel = new System.Windows.Forms.Label();
            this._folderCombo = new System.Windows.Forms.ComboBox();
            this._folderSearchButton = new ColorizedButton();
            this.SuspendLayout();
            // 
            // _folderLabel
            // 
            this._folderLabel.Location = new System.Drawing.Point(8, 0);
            this._folderLabel.Name = "_folderLabel";
            this._folderLabel.Size = new System.Drawing.Size(120, 23);
            this._folderLabel.TabIndex = 0;
            this._folderLabel.Text = QuadeDor.account_manager_run.Properties.Resources.FolderName;
            this._folderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _folderCombo
            // 
            this._folderCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._folderCombo.FormattingEnabled = true;
            this._folderCombo.Location = new System.Drawing.Point(135, 1);
            this._folderCombo.Name = "_folderCombo";
            this._folderCombo.Size = new System.Drawing.Size(187, 21);
            this._folderCombo.Sorted = true;
            this._folderCombo.TabIndex = 1;
            this._folderCombo.SelectedIndexChanged += new System.EventHandler(this.onFolderComboSelectedIndexChanged);
            // 
            // _folderSearchButton
            // 
            this._folderSearchButton.Image = QuadeDor.account_manager_run.Properties.Resources.misc_search;
            this._folderSearchButton.Location = new System.Drawing.Point(328, 0);
            this._folderSearchButton.Name = "_folderSearchButton";
            this._folderSearchButton.Size = new System.Drawing.Size(23, 23);
            this._folderSearchButton.TabIndex = 29;
            this._folderSearchButton.UseVisualStyleBackColor = true;
            this._folderSearchButton.Click += new System.EventHandler(this.onFolderSearchButtonClick);
            // 
            // SimpleFilterLevelFolder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._folderLabel);
            this.Controls.Add(this._folderCombo);
            this.Controls.Add(this._folderSearchButton);
            this.Name = "SimpleFilterLevelFolder";
            this.Size = new System.Drawing.Size(356, 23);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
