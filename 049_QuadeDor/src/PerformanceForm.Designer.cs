using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

namespace QuadeDor{
	public class PerformanceForm : Form
    {
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
		private Dictionary<string, IntrepidDiagControl> _diagCtrltoMTPIdSync;

		public PerformanceForm()
		{
			this.InitializeComponent();
			this._diagCtrltoMTPIdSync = new Dictionary<string, IntrepidDiagControl>();
		}
		
		internal void AddMTP(string mtpId, string mtpName)
		{
			if(!this._diagCtrltoMTPIdSync.ContainsKey(mtpId))
			{
				var diagControl = new IntrepidDiagControl();
				this._diagCtrltoMTPIdSync[mtpId] = diagControl;
				
				var page = new TabPage(mtpName);
				page.Controls.Add(diagControl);
				this.diagTab.TabPages.Add(page);
			}
		}

		internal void UpdateSegmentsData(string mtpId, string id, string name, bool isCableA, byte begin, byte end)
		{
			IntrepidDiagControl diagControl;
			if(this._diagCtrltoMTPIdSync.TryGetValue(mtpId, out diagControl))
			{
				diagControl.UpdateSegmentData(id, name, isCableA, begin, end);
			}
		}
	
		internal void PushCableData(string mtpId, byte[] rawData)
		{
			IntrepidDiagControl diagControl;
			if(this._diagCtrltoMTPIdSync.TryGetValue(mtpId, out diagControl))
			{
				diagControl.PushCableData(rawData);
			}
		}
	
		private void onClosing(object sender, FormClosingEventArgs e)
		{
			e.Cancel = true;
			this.Hide();
		}
		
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
		
        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PerformanceForm));
			this.diagTab = new System.Windows.Forms.TabControl();
			this.SuspendLayout();
			// 
			// diagTab
			// 
			this.diagTab.Dock = System.Windows.Forms.DockStyle.Fill;
			this.diagTab.Location = new System.Drawing.Point(0, 0);
			this.diagTab.Name = "diagTab";
			this.diagTab.SelectedIndex = 0;
			this.diagTab.Size = new System.Drawing.Size(446, 216);
			this.diagTab.TabIndex = 3;
			// 
			// PerformanceForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Gold;
			this.ClientSize = new System.Drawing.Size(446, 216);
			this.Controls.Add(this.diagTab);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "PerformanceForm";
			this.Text = "PerformanceForm";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.onClosing);
			this.ResumeLayout(false);

        }
		private TabControl diagTab;
        #endregion
    }
}
