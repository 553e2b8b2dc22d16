/*
 * A Windows Forms dialog that reads a card or biometric data through an IReaderClient and exposes
 * the result as CardNumber and FacilityCode or as PersonData. Callers must set ReaderInfo with
 * SetReaderInfo before showing it and may call SetAutoReadMode. On Load the client is chosen by
 * ReaderInfo.Type and started, then the saved request and reader options are fetched. In auto-read
 * mode the saved request is replayed at once and DialogResult is set; otherwise the reader list is
 * filled and the user runs an action from a tab. A successful read overwrites the saved request
 * for the Uid, and one CancellationTokenSource aborts pending client calls when the form is
 * disposed.
 */
using dralaria.dralaria_extlib.models;

using common.readers.amext.models;
using common.readers.amext.properties;
using common.readers.amext.readers_server;
using common.readers.amext.utils;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Drawing;

namespace common.readers.amext.views
{
    public partial class ReaderDialog : Form
    {
        /// <summary>
        /// Its token is passed to every client call, so cancelling it in Dispose aborts reads that
        /// are still in flight.
        /// </summary>
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();
        /// <summary>
        /// Context of the thread that constructs the form; readerClient_Message posts events back
        /// to it.
        /// </summary>
        private readonly SynchronizationContext _context = SynchronizationContext.Current;

        /// <summary>
        /// Created once in onLoadAsync, where the null check keeps a later Load from creating a
        /// second client, and disposed with the form.
        /// </summary>
        private IReaderClient _readerClient;
        /// <summary>
        /// Last saved request for ReaderInfo.Uid; when it is null, auto-read returns false and no
        /// driver is preselected from it.
        /// </summary>
        private ReaderRequest _readerConfig;
        private ReaderOption _readerOption;

        /// <summary>
        /// Designer values captured in the constructor, so that turning auto-read off can restore
        /// them.
        /// </summary>
        private bool _defaultShowInTaskbar;
        private FormBorderStyle _defaultFormBorderStyle;
        private Size _defaultSize;
        private Cursor _defaultCursor;

        public ReaderDialog()
        {
            InitializeComponent();

            _defaultShowInTaskbar = this.ShowInTaskbar;
            _defaultFormBorderStyle = this.FormBorderStyle;
            _defaultSize = this.Size;
            _defaultCursor = this.Cursor;

            // Drops the two designer rows so the settings grid starts empty until a reader is
            // selected.
            settingsLayout.RowCount = 0; // Hide, not visible
            settingsLayout.RowStyles.Clear();
            this.Text = Resources.PersonExtentionName;
        }

        /// <summary>
        /// Contains reader info
        /// </summary>
        public ReaderInfo ReaderInfo
        {
            get;
            private set;
        }

        /// <summary>
        /// AutoRead mode status
        /// </summary>
        public bool AutoReadMode
        {
            get;
            private set;
        }

        /// <summary>
        /// Card number, mode 1
        /// </summary>
        public string CardNumber
        {
            get;
            private set;
        }

        /// <summary>
        /// Facility code, mode 1
        /// </summary>
        public string FacilityCode
        {
            get;
            private set;
        }

        /// <summary>
        /// Read person data, mode 2
        /// </summary>
        public Dictionary<string, object> PersonData
        {
            get;
            private set;
        }

        /// <summary>
        /// Set reader info
        /// </summary>
        /// <param name="readerInfo"></param>
        public void SetReaderInfo(ReaderInfo readerInfo)
        {
            if (readerInfo == null)
            {
                throw new ArgumentNullException(nameof(readerInfo));
            }

            this.ReaderInfo = readerInfo;
        }

        /// <summary>
        /// Set auto read mode.
        /// Form will not be shown
        /// </summary>
        /// <param name="autoReadMode"></param>
        public void SetAutoReadMode(bool autoReadMode)
        {
            this.AutoReadMode = autoReadMode;
            this.ShowInTaskbar = !autoReadMode && _defaultShowInTaskbar;
            this.FormBorderStyle = autoReadMode ? FormBorderStyle.None : _defaultFormBorderStyle;
            if (autoReadMode)
            {
                // With the layout removed and the border gone, the form shows nothing while it
                // reads, and onLoadAsync also shrinks it to Size.Empty.
                Controls.Remove(frameLayout);
            }
            else
            {
                // The check keeps the layout from being added twice when auto-read is turned off
                // while it is already off.
                if (!Controls.Contains(frameLayout))
                {
                    Controls.Add(frameLayout);
                }
            }
        }

        /// <summary>
        /// Read data from reader and present them in reader dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void ReaderDialog_Load(object sender, EventArgs e)
        {
            try
            {
                await this.onLoadAsync(_cts.Token);
            }
            catch (Exception ex)
            {
                // Any failure, including a missing ReaderInfo or a client error, is shown, and
                // setting DialogResult closes the modal dialog with Abort.
                MessageBox.Show(this, ex.Message, Resources.ErrorCaption + " " + ex.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.DialogResult = DialogResult.Abort;
            }
        }

        private async Task onLoadAsync(CancellationToken token)
        {
            if (this.ReaderInfo == null)
            {
                throw new InvalidOperationException("ReaderInfo is not specified");
            }

            // Auto-read shrinks the form to nothing, and normal mode restores the designer size.
            Size = this.AutoReadMode ? Size.Empty : _defaultSize;
            Cursor = Cursors.WaitCursor;

            if (_readerClient == null)
            {
                _readerClient = ReaderStrategy.GetReader(ReaderInfo.Type);
                _readerClient.Message += readerClient_Message;
                // The steps run in order: Start completes before LoadRequest and GetReaderOptions
                // are called.
                await _readerClient.Start(token);
                _readerConfig = await _readerClient.LoadRequest(ReaderInfo.Uid, token);
                this._readerOption = await _readerClient.GetReaderOptions(token);
            }

            // Auto-read skips building the UI; its bool result maps to OK or Cancel, which closes
            // the dialog.
            if (AutoReadMode)
            {
                var result = await autoRead(token);
                DialogResult = result ? DialogResult.OK : DialogResult.Cancel;
                return;
            }

            this.SuspendLayout();

            switch (ReaderInfo.Kind)
            {
                case ReaderKind.CardReader:
                    {
                        // Card readers list only readers that have at least one action passing the
                        // WhereReader filter.
                        readerBox.Items.AddRange(_readerOption.Readers.Where(x => x.Actions.WhereReader().Any()).ToArray());
                        break;
                    }

                case ReaderKind.Biometric:
                default:
                    {
                        // Biometric and any other kind list every reader, unfiltered.
                        readerBox.Items.AddRange(_readerOption.Readers);
                        break;
                    }
            }

            // Preselects the reader whose driver matches the saved request. With no saved request
            // the comparison is against null, so unless some reader has a null Driver the first
            // item is chosen, or -1 if the list is empty.
            var choice = readerBox.Items.Cast<Reader>().FirstOrDefault(r => r.Driver == _readerConfig?.Driver);
            // Changing to a non-negative index fires readerBox_SelectedIndexChanged, which builds
            // the settings and the action tabs.
            readerBox.SelectedIndex = choice == null ? (readerBox.Items.Count == 0 ? -1 : 0) : readerBox.Items.IndexOf(choice);
            Cursor = _defaultCursor;
            this.ResumeLayout();
        }

        private void readerClient_Message(CrMessage message)
        {
            // An event that arrives off the UI thread is reposted through _context and handled
            // again on that thread.
            if (this.InvokeRequired)
            {
                _context.Post((m) => readerClient_Message((CrMessage)m), message);
                return;
            }

            // Keeps the log at three lines at most by dropping the oldest before the new one is
            // added.
            if (listBox.Items.Count == 3)
            {
                listBox.Items.RemoveAt(0);
            }

            listBox.Items.Add(message.Text);
        }

        private void readerBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.SuspendLayout();

            // The pattern check skips the case where nothing is selected.
            if (readerBox.SelectedItem is Reader reader)
            {
                settingsLayout.FillProperties(reader.Properties);
                // manualAction is passed to FillView as the handler that runs a tab's action.
                tabView.FillView(reader, manualAction, ReaderInfo.Kind);
            }

            this.ResumeLayout(true);
        }

        /// <summary>
        /// The handler is async void, so exceptions are caught here; otherwise they would escape to
        /// the UI thread.
        /// </summary>
        private async void manualAction(object sender, EventArgs e)
        {
            try
            {
                await this.processManualAction(_cts.Token);
            }
            catch (Exception) when (_cts.IsCancellationRequested)
            {
                // application is closing and communication channel is disposing
                // ignore errors
            }
            catch (Exception ex)
            {
                // Errors not caused by cancellation are shown, but the dialog stays open.
                MessageBox.Show(this, ex.Message, Resources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Builds a request from the selected reader, the values in the settings grid and the
        /// inputs of the selected tab, then runs the read for the reader kind; success sets OK.
        /// </summary>
        private async Task processManualAction(CancellationToken token)
        {
            var selectedReader = readerBox.Items[readerBox.SelectedIndex] as Reader;
            var properties = settingsLayout.FillParams(selectedReader.Properties);
            // The selected tab's Name must equal an action Id; if none matches, First throws and
            // manualAction reports the error.
            var selectedAction = selectedReader.Actions.First(x => x.Id == tabView.SelectedTab.Name);
            var inputs = tabView.SelectedTab.FillParams(selectedAction.Input);
            // A new Reaction copies the template's name, id and output but carries the entered
            // inputs, which leaves the reader's action definition unchanged.
            var reaction = new Reaction
            {
                Name = selectedAction.Name,
                Id = selectedAction.Id,
                Input = inputs,
                Output = selectedAction.Output
            };

            var readerRequest = new ReaderRequest
            {
                Driver = selectedReader.Driver,
                Properties = properties,
                Action = reaction,
                AutoRead = new Param { Value = this.ReaderInfo.AutoRead }
            };

            Func<ReaderRequest, CancellationToken, Task<bool>> onAction;
            switch (ReaderInfo.Kind)
            {
                case ReaderKind.CardReader:
                    // Prompt shown before the card read; readCard replaces it with the error if
                    // one is returned.
                    resultText.Text = Resources.AttachCardText;
                    onAction = readCard;
                    break;

                case ReaderKind.Biometric:
                default:
                    onAction = readBiometrics;
                    break;
            }

            // On failure the error is already in resultText and the dialog stays open for another
            // try.
            var ready = await onAction(readerRequest, token);
            if (ready)
            {
                DialogResult = DialogResult.OK;
            }
        }

        private async Task<bool> autoRead(CancellationToken token)
        {
            // Nothing was saved for this Uid, so there is no request to replay and the dialog
            // closes with Cancel.
            if (this._readerConfig == null)
            {
                return false;
            }

            // Creates AutoRead if the saved request lacks it, then overwrites its value with the
            // current ReaderInfo flag, so the saved flag is not replayed as it was.
            this._readerConfig.AutoRead = this._readerConfig.AutoRead ?? new Param();
            this._readerConfig.AutoRead.Value = this.ReaderInfo.AutoRead;
            // Auto-read uses readCard for card readers and readBiometrics for any other kind.
            return ReaderInfo.Kind == ReaderKind.CardReader ? await readCard(this._readerConfig, token) : await readBiometrics(this._readerConfig, token);
        }

        private async Task<bool> readCard(ReaderRequest req, CancellationToken token)
        {
            var result = await _readerClient.PerformAction(req, token);
            // A non-empty Error means failure; the request is then not saved and the message is
            // shown.
            if (!string.IsNullOrEmpty(result.Error))
            {
                this.resultText.Text = result.Error;
                return false;
            }

            // Only requests that succeeded are saved, so the next auto-read replays the last
            // request that worked.
            await _readerClient.SaveRequest(ReaderInfo.Uid, req, token); // overwrite last request

            // The result must contain entries with the Ids card and facility; otherwise First
            // throws and the exception reaches the caller's handler.
            CardNumber = result.ResultData.First(x => x.Id == "card").Value.ToString();
            FacilityCode = result.ResultData.First(x => x.Id == "facility").Value.ToString();
            return true;
        }

        private async Task<bool> readBiometrics(ReaderRequest req, CancellationToken token)
        {
            var result = await _readerClient.PerformAction(req, token);
            if (!string.IsNullOrEmpty(result.Error))
            {
                this.resultText.Text = result.Error;
                return false;
            }

            await _readerClient.SaveRequest(ReaderInfo.Uid, req, token); // overwrite last request

            // Every result entry is stored under its Id, except photo.
            var personData = new Dictionary<string, object>();
            foreach (var param in result.ResultData)
            {
                if (param.Id == "photo")
                {
                    // photo holds base64 image bytes. The image is copied into a new Bitmap
                    // because an image made by Image.FromStream needs its stream, which is
                    // disposed here, and the copy is stored under service_photo.
                    using (var ms = new MemoryStream(Convert.FromBase64String(param.Value.ToString())))
                    using (var img = Image.FromStream(ms))
                    {
                        personData["service_photo"] = new Bitmap(img);
                    }
                }
                else
                {
                    // Other values are stored as strings; if an Id repeats, the last value is
                    // kept.
                    personData[param.Id] = param.Value.ToString();
                }
            }

            PersonData = personData;
            // An empty result counts as a failed read, even though the request was already saved
            // above.
            return personData.Count > 0;
        }

        [SuppressMessage("IDisposableAnalyzers.Correctness", "IDISP007:Don't dispose injected.", Justification = "Need this")]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (disposing)
            {
                // Cancelling first lets pending client calls see cancellation, so manualAction's
                // filter ignores their errors; the client is disposed after that.
                _cts.Cancel();
                _cts.Dispose();

                _readerClient?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
