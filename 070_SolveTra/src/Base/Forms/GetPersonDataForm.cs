using System;
using System.Drawing;
using System.Windows.Forms;
using AM.Extension.Event;
using AM.Extension.Infrastructure;
using DRAREREX.Misc;
using SolveTra.Properties;

namespace SolveTra.Base.Forms
{
    /// <summary>
    /// Waits for the person's stored data from the controller: on show it sends the request (DoReact)
    /// and closes with OK on the first core message that validation accepts as its answer.
    /// </summary>
    internal class GetPersonDataForm : Form
    {
        private readonly IExtensionData _extensionData;
        private readonly Msg _request;
        private readonly Func<Msg, Msg, bool> _validation;
        private readonly Label _waitLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Name = "_waitLabel" };
        private readonly Button _cancelButton = new Button { Dock = DockStyle.Bottom, Name = "_cancelButton", DialogResult = DialogResult.Cancel };
        private Msg _result;

        public GetPersonDataForm(IExtensionData extensionData, Msg request, Func<Msg, Msg, bool> validation)
        {
            _extensionData = extensionData;
            _request = request;
            _validation = validation;
            Text = Resources.FaceEditForm_WaitingAction;
            _waitLabel.Text = Resources.FaceEditForm_WaitingAction;
            _cancelButton.Text = Resources.All_Cancel;
            ClientSize = new Size(300, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            CancelButton = _cancelButton;
            Controls.Add(_waitLabel);
            Controls.Add(_cancelButton);
        }

        public Msg GetData() { return _result; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            _extensionData.CoreConnector.OnCoreMessage += onCoreMessage;
            _extensionData.CoreConnector.DoReact(_request);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _extensionData.CoreConnector.OnCoreMessage -= onCoreMessage;
            base.OnFormClosed(e);
        }

        private void onCoreMessage(object sender, CoreMessageArgs e)
        {
            if (!_validation(_request, e.Event))
                return;
            BeginInvoke(new Action(() =>
            {
                _result = e.Event;
                DialogResult = DialogResult.OK;
            }));
        }
    }
}
