/*
 * Shows front and optional back card-template previews for a person in a split window that
 * survives between uses. Setup loads both PreviewControls and collapses the back panel when it is
 * not needed. GetAsBitmaps renders the same templates for a list of persons. Ordinary closing only
 * hides the window, and FinalClosing is the way to actually close it.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using QuadeDor.StorageObjects;
using System.Drawing;

namespace QuadeDor.GUI
{
    /// <summary>
    /// Окно предварительного просмотра для печати
    /// </summary>
    internal class PrintPreviewForm : AM.GUI.Theme.ColorizedForm
    {
        /// <summary>
        /// Стандартный способ закрытия приводит к скрытию, так как окно не должно закрываться
        /// </summary>
        private bool _finalClosing;

        internal PrintPreviewForm()
            : base()
        {
            // The preview controls are created before InitializeComponent, which adds them to the
            // splitter panels and sets their layout.
            _frontPreview = new PreviewControl();
            _backPreview = new PreviewControl();
            _finalClosing = false;
            InitializeComponent();
        }

        internal bool Setup(string front, string back, int angleRotate, Person person, bool doubleSided, bool refresh)
        {
            // An empty template name counts as success even if the control's Setup fails, so the
            // result is false only when a non-empty template fails. Example: front loads and back
            // is empty, so the result is true and the back panel is collapsed.
            bool bFrontResult = _frontPreview.Setup(front, angleRotate, person, refresh) || string.IsNullOrWhiteSpace(front);
            bool bBackResult = _backPreview.Setup(back, angleRotate, person, refresh) || string.IsNullOrWhiteSpace(back);
            // The back panel shows only when doubleSided is true, a back template is named and it
            // loaded.
            _templatesSplitter.Panel2Collapsed = (!doubleSided) || 
                string.IsNullOrWhiteSpace(back) || (!bBackResult);
            return bFrontResult && bBackResult;
        }

        internal List<Image> GetAsBitmaps(List<Person> persons, int angle, bool doubleSided)
        {
            // Images are ordered per person, front then back. Two persons with doubleSided give
            // four images: F1, B1, F2, B2. An empty list gives an empty result.
            List<Image> result = new List<Image>();
            foreach (var p in persons)
            {
                result.Add(_frontPreview.RenderAsBitmap(p, angle));
                if (doubleSided)
                {
                    result.Add(_backPreview.RenderAsBitmap(p, angle));
                }
            }
            return result;
        }

        internal void FinalClosing()
        {
            _finalClosing = true;
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // base.OnClosing runs only on the final close. Every other close request is cancelled
            // and the window is just hidden, keeping its loaded previews.
            if (_finalClosing)
            {
                base.OnClosing(e);
                return;
            }
            e.Cancel = true;
            Visible = false;
        }

        #region Автоматическое построение формы

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._templatesSplitter = new System.Windows.Forms.SplitContainer();
            ((System.ComponentModel.ISupportInitialize)(this._templatesSplitter)).BeginInit();
            this._templatesSplitter.Panel1.SuspendLayout();
            this._templatesSplitter.Panel2.SuspendLayout();
            this._templatesSplitter.SuspendLayout();
            this.SuspendLayout();
            // 
            // _templatesSplitter
            // 
            this._templatesSplitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this._templatesSplitter.Location = new System.Drawing.Point(0, 0);
            this._templatesSplitter.Name = "_templatesSplitter";
            // 
            // _templatesSplitter.Panel1
            // 
            this._templatesSplitter.Panel1.Controls.Add(this._frontPreview);
            // 
            // _templatesSplitter.Panel2
            // 
            this._templatesSplitter.Panel2.Controls.Add(this._backPreview);
            this._templatesSplitter.Size = new System.Drawing.Size(544, 400);
            this._templatesSplitter.SplitterDistance = 270;
            this._templatesSplitter.TabIndex = 2;
            // 
            // _frontPreview
            // 
            this._frontPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this._frontPreview.Location = new System.Drawing.Point(0, 0);
            this._frontPreview.Name = "_frontPreview";
            this._frontPreview.Size = new System.Drawing.Size(270, 400);
            this._frontPreview.TabIndex = 0;
            // 
            // _backPreview
            // 
            this._backPreview.Dock = System.Windows.Forms.DockStyle.Fill;
            this._backPreview.Location = new System.Drawing.Point(0, 0);
            this._backPreview.Name = "_backPreview";
            this._backPreview.Size = new System.Drawing.Size(270, 400);
            this._backPreview.TabIndex = 0;
            // 
            // PrintPreviewForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(450, 340);
            this.Controls.Add(this._templatesSplitter);
            this.Icon = account_manager_run.Properties.Resources.printer;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(450, 343);
            this.Name = "PrintPreviewForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = account_manager_run.Properties.Resources.GUIPrintPreviewFormCaption;
            this.TopMost = true;
            this._templatesSplitter.Panel1.ResumeLayout(false);
            this._templatesSplitter.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._templatesSplitter)).EndInit();
            this._templatesSplitter.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer _templatesSplitter;
        private QuadeDor.GUI.PreviewControl _frontPreview;
        private QuadeDor.GUI.PreviewControl _backPreview;

        #endregion
    }
}
