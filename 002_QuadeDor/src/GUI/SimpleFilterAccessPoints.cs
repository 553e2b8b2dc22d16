/*
 * A base filter control that lets the user restrict a search to one access point reader or to a
 * reader type, and leaves the matching to subclasses through filterReader and filterReaderType.
 * The constructor and both button handlers all go through updateAPFilterOptions, which stores the
 * choice, refreshes the result label and signals a change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuadeDor.StorageObjects;
using Properties = QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI
{
    abstract class SimpleFilterAccessPoints<T> : SimpleSearchFilterBase<T> where T : StorageObject
    {
        protected String filterReaderType { get; private set; }
        protected Reader filterReader { get; private set; }

        protected SimpleFilterAccessPoints()
        {
            InitializeComponent();
            // Both properties start null, so passing String.Empty counts as a change: the label
            // gets the any-access-points text and onFilterOptionChanged runs once during
            // construction.
            updateAPFilterOptions(null, String.Empty);
        }

        private void updateAPFilterOptions(Reader reader, string readerType)
        {
            // Repeating the current choice does nothing, so pressing reset on an already cleared
            // filter raises no change.
            if (reader != filterReader || filterReaderType != readerType)
            {
                filterReader = reader;
                filterReaderType = readerType;

                if (filterReader != null)
                {
                    _apFilterResultLabel.Text = filterReader.Name;
                }
                else
                {
                    // With no reader, a blank type means no filtering; otherwise the type's
                    // display name is looked up in the storage's ObjParamsInfos by the type key.
                    _apFilterResultLabel.Text = String.IsNullOrWhiteSpace(filterReaderType) ? 
                        Properties.Resources.GUIALSearchAnyAccessPoints : 
                        CoreSingleton.Get().Storage.ObjParamsInfos[filterReaderType].TypeName;
                }

                onFilterOptionChanged();
            }
        }

        private void onResetFilterButtonClick(object sender, EventArgs e)
        {
            updateAPFilterOptions(null, String.Empty);
        }

        private void onApSearchButtonClick(object sender, EventArgs e)
        {
            AccessPoinSearchForm dialog = new AccessPoinSearchForm(CoreSingleton.Get().Storage.Readers.ToList(), true, true);
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                List<Reader> value = dialog.GetResult();
                // Only the first returned reader is kept; an empty list clears the reader, so the
                // type result alone decides the filter.
                updateAPFilterOptions(value.Count == 0 ? null : value.First(), dialog.GetTypeResult());
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Visual Studio Controls

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label _apFilterLabel;
        private System.Windows.Forms.Label _apFilterResultLabel;
        private System.Windows.Forms.Button _apSearchButton;
        private System.Windows.Forms.Button _resetFilterButton;

        private void InitializeComponent()
        {
            this._apFilterLabel = new System.Windows.Forms.Label();
            this._apFilterResultLabel = new System.Windows.Forms.Label();
            this._apSearchButton = new AM.GUI.Theme.ColorizedButton();
            this._resetFilterButton = new AM.GUI.Theme.ColorizedButton();
            this.SuspendLayout();
            // 
            // _apFilterLabel
            // 
            this._apFilterLabel.Location = new System.Drawing.Point(8, 6);
            this._apFilterLabel.Name = "_apFilterLabel";
            this._apFilterLabel.Size = new System.Drawing.Size(120, 45);
            this._apFilterLabel.TabIndex = 21;
            this._apFilterLabel.Text = Properties.Resources.GUIALSearchAPOrApType;
            this._apFilterLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _apFilterResultLabel
            // 
            this._apFilterResultLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._apFilterResultLabel.Location = new System.Drawing.Point(134, 6);
            this._apFilterResultLabel.Name = "_apFilterResultLabel";
            this._apFilterResultLabel.Size = new System.Drawing.Size(188, 45);
            this._apFilterResultLabel.Text = Properties.Resources.GUIALSearchAnyAccessPoints;
            this._apFilterResultLabel.TabIndex = 22;
            this._apFilterResultLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _apSearchButton
            // 
            this._apSearchButton.Image = Properties.Resources.misc_search;
            this._apSearchButton.Location = new System.Drawing.Point(328, 28);
            this._apSearchButton.Name = "_apSearchButton";
            this._apSearchButton.Size = new System.Drawing.Size(23, 23);
            this._apSearchButton.TabIndex = 23;
            this._apSearchButton.UseVisualStyleBackColor = true;
            this._apSearchButton.Click += new System.EventHandler(this.onApSearchButtonClick);
            // 
            // _resetFilterButton
            // 
            this._resetFilterButton.Image = Properties.Resources.misc_cancel;
            this._resetFilterButton.Location = new System.Drawing.Point(328, 6);
            this._resetFilterButton.Name = "_resetFilterButton";
            this._resetFilterButton.Size = new System.Drawing.Size(23, 23);
            this._resetFilterButton.TabIndex = 24;
            this._resetFilterButton.UseVisualStyleBackColor = true;
            this._resetFilterButton.Click += new System.EventHandler(this.onResetFilterButtonClick);
            // 
            // SimpleFilterAccessPoints
            //             
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;            
            this.Controls.Add(this._apFilterLabel);
            this.Controls.Add(this._apFilterResultLabel);
            this.Controls.Add(this._apSearchButton);
            this.Controls.Add(this._resetFilterButton);
            this.Name = "SimpleFilterAccessPoints";
            this.Size = new System.Drawing.Size(356, 56);
            this.ResumeLayout(false);

        }

        #endregion        
    }
}
