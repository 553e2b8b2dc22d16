using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AM.Extension.Event;
using AM.Extension.Infrastructure;
using DRAREREX.Misc;
using SolveTra.Fingerprints.Data;
using SolveTra.Fingerprints.Intellect;
using SolveTra.Person;
using SolveTra.Properties;

namespace SolveTra.Fingerprints.Forms
{
    /// <summary>
    /// Checks a finger on the controller against the person's stored prints: Start sends
    /// PEXT_FINGERPRINTS_AUTENTIFICATION with the templates; the controller's _PROCESS/_SUCCESS/_FAIL
    /// replies of this session show the progress and whether a print matched.
    /// </summary>
    internal class FingerprintAutentificationForm : Form
    {
        private readonly IExtensionData _extensionData;
        private readonly Label _infoLabel = new Label { Name = "_infoLabel", Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
        private readonly Button _startButton = new Button { Name = "_startButton", Dock = DockStyle.Top };
        private readonly Button _closeButton = new Button { Name = "_closeButton", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
        private List<FingerprintData> _data = new List<FingerprintData>();
        private Guid _session = Guid.Empty;

        public FingerprintAutentificationForm(IExtensionData extensionData)
        {
            _extensionData = extensionData;
            Text = Resources.FingerprintAutentificationForm_Caption;
            _startButton.Text = Resources.FingerprintAutentificationForm_StartCapturing;
            _closeButton.Text = Resources.All_Ok;
            _infoLabel.Text = Resources.FingerprintAutentificationForm_WaitingAction;
            ClientSize = new Size(320, 160);
            Controls.Add(_infoLabel);
            Controls.Add(_startButton);
            Controls.Add(_closeButton);
            _startButton.Click += startButtonClick;
            _extensionData.CoreConnector.OnCoreMessage += onCoreMessage;
        }

        public void SetData(List<FingerprintData> data) { _data = data; }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _extensionData.CoreConnector.OnCoreMessage -= onCoreMessage;
            base.OnFormClosed(e);
        }

        private void startButtonClick(object sender, EventArgs e)
        {
            _session = Guid.NewGuid();
            var msg = new Msg(_extensionData.CoreConnector.ReaderCoreType, _extensionData.CoreConnector.ReaderCoreId, FingerprintIntellectModuleConsts.Reacts.PEXT_FINGERPRINTS_AUTENTIFICATION);
            msg.SetParam(FingerprintIntellectModuleConsts.ReactsParams.OPERATION_SESSION_GUID, _session);
            msg.SetParam(FingerprintIntellectModuleConsts.ReactsParams.PERSON_ID, _extensionData.PersonId);
            msg.SetParamInt(FingerprintIntellectModuleConsts.ReactsParams.COUNT, _data.Count);
            for (int i = 0; i < _data.Count; i++)
            {
                msg.SetParam(string.Format(FingerprintIntellectModuleConsts.ReactsParams.TEMPLATE1_N, i), _data[i].Template1.ByteArrayToString());
                msg.SetParam(string.Format(FingerprintIntellectModuleConsts.ReactsParams.TEMPLATE2_N, i), _data[i].Template2.ByteArrayToString());
            }
            _infoLabel.Text = Resources.FingerprintAutentificationForm_Autentification;
            _extensionData.CoreConnector.DoReact(msg);
        }

        private void onCoreMessage(object sender, CoreMessageArgs e)
        {
            var ev = e.Event;
            if (_session == Guid.Empty || ev.GetParamAsGuid(FingerprintIntellectModuleConsts.EventsParams.OPERATION_SESSION_GUID) != _session)
                return;
            string text;
            switch (ev.Action)
            {
                case FingerprintIntellectModuleConsts.Events.PEXT_FINGERPRINTS_AUTENTIFICATION_PROCESS:
                    text = ev.GetParam(FingerprintIntellectModuleConsts.EventsParams.TEXT);
                    break;
                case FingerprintIntellectModuleConsts.Events.PEXT_FINGERPRINTS_AUTENTIFICATION_SUCCESS:
                    int found = 0;
                    for (int i = 0; i < ev.GetParamAsInt32(FingerprintIntellectModuleConsts.EventsParams.COUNT); i++)
                        if (ev.GetParamAsBool(string.Format(FingerprintIntellectModuleConsts.EventsParams.MATCH_RESULT_N, i)))
                            found++;
                    text = found > 0 ? string.Format(Resources.FingerprintAutentificationForm_MatchesFoundN, found) : Resources.FingerprintAutentificationForm_MatchesNotFound;
                    break;
                case FingerprintIntellectModuleConsts.Events.PEXT_FINGERPRINTS_AUTENTIFICATION_FAIL:
                    text = string.Format(Resources.All_ErrorN, ev.GetParam(FingerprintIntellectModuleConsts.EventsParams.ERROR));
                    break;
                default:
                    return;
            }
            BeginInvoke(new Action(() => _infoLabel.Text = text));
        }
    }
}
