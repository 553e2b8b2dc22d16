using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using ExtensionLib.Properties;
using QuadeDor;

namespace ExtensionLib.FingerprintsCapture
{
    internal delegate void NotificationHandler(object sender, NotificationEventArgs e);
    internal delegate void ImageCapturedHandler(object sender, ImageEventArgs e);

    /// <summary>Where the fingerprints come from: the device through the core, or a module on this machine.</summary>
    internal interface IFingerprintCapturer : IDisposable
    {
        Task InitializeAsync(CancellationToken token);
        Task<Dictionary<byte, FingerprintOption>> GetCurrentOptionsAsync(CancellationToken token);
        Task<FingerprintOption> CaptureAsync(int fingerNumber, CancellationToken token);
        event NotificationHandler Notification;
        event ImageCapturedHandler ImageCaptured;
    }

    /// <summary>The fingerprint window as the presenter sees it.</summary>
    internal interface IFPCView
    {
        void SetViewModel(object viewModel);
        void ShowDialog();
        event CancelEventHandler Closing;
        void Close();
    }

    /// <summary>A command the view's buttons run; CanExecute is asked again on Refresh.</summary>
    internal class DelegateCommand : ICommand
    {
        readonly Action _execute;
        readonly Func<bool> _canExecute;

        internal DelegateCommand(Action execute, Func<bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter) { return _canExecute(); }
        public void Execute(object parameter) { if (CanExecute(parameter)) _execute(); }
        internal void Refresh() { CanExecuteChanged?.Invoke(this, EventArgs.Empty); }
    }

    /// <summary>What the info labels and the picture show of the selected finger.</summary>
    internal class FPCFingerData
    {
        public string DateTime { get; set; } = "-";
        public string TypeId { get; set; } = "-";
        public string Name { get; set; } = "-";
        public string Guid { get; set; } = "-";
        public string HWType { get; set; } = "-";
        public string Serial { get; set; } = "-";
        public Image FingerImage { get; set; }
    }

    internal class FPCViewModel : INotifyPropertyChanged
    {
        string _infoText = Resources.SessionInitialization;
        bool _isBusy, _allowUserInput;
        int _selectedFinger, _visibleFingers;
        FPCFingerData _fingerData = new FPCFingerData();

        public event PropertyChangedEventHandler PropertyChanged;

        void set<T>(ref T field, T value, string name)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public string InfoText { get { return _infoText; } set { set(ref _infoText, value, nameof(InfoText)); } }
        public bool IsBusy { get { return _isBusy; } set { set(ref _isBusy, value, nameof(IsBusy)); } }
        public bool AllowUserInput { get { return _allowUserInput; } set { set(ref _allowUserInput, value, nameof(AllowUserInput)); } }
        /// <summary>Finger number 1..10, 0 for none.</summary>
        public int SelectedFinger { get { return _selectedFinger; } set { set(ref _selectedFinger, value, nameof(SelectedFinger)); } }
        /// <summary>Bit n-1 set: finger n has a fingerprint.</summary>
        public int VisibleFingers { get { return _visibleFingers; } set { set(ref _visibleFingers, value, nameof(VisibleFingers)); } }
        public FPCFingerData FingerData { get { return _fingerData; } set { set(ref _fingerData, value, nameof(FingerData)); } }
        public ICommand CaptureCommand { get; set; }
        public ICommand RemoveCommand { get; set; }
        public ICommand OkCommand { get; set; }
    }

    /// <summary>
    /// Runs the fingerprint window: opens the capturer's session, loads the person's fingers, captures
    /// or removes the selected finger, and on OK packs the fingers for the "hik_fingers" param.
    /// </summary>
    internal class FPCPresenter
    {
        readonly IFPCView _view;
        readonly IFingerprintCapturer _capturer;
        readonly FPCViewModel _vm = new FPCViewModel();
        readonly CancellationTokenSource _cts = new CancellationTokenSource();
        readonly Dictionary<byte, Image> _images = new Dictionary<byte, Image>();
        readonly DelegateCommand _capture, _remove, _ok;
        Dictionary<byte, FingerprintOption> _fingers;
        bool _changed, _accepted;

        internal string FingersData { get; private set; }

        internal FPCPresenter(IFPCView view, IFingerprintCapturer capturer)
        {
            _view = view;
            _capturer = capturer;
            _vm.CaptureCommand = _capture = new DelegateCommand(capture, () => _fingers != null && !_vm.IsBusy && _vm.SelectedFinger > 0);
            _vm.RemoveCommand = _remove = new DelegateCommand(remove, () => _fingers != null && !_vm.IsBusy && _fingers.ContainsKey((byte)_vm.SelectedFinger));
            _vm.OkCommand = _ok = new DelegateCommand(ok, () => _fingers != null && !_vm.IsBusy && _changed);
            _vm.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(FPCViewModel.SelectedFinger)) refresh(); };
            _capturer.Notification += (s, e) => GUIDispatcher.Invoke(() => _vm.InfoText = e.Message);
            _capturer.ImageCaptured += (s, e) => GUIDispatcher.Invoke(() =>
            {
                if (_vm.SelectedFinger > 0) _images[(byte)_vm.SelectedFinger] = e.Image;
                refresh();
            });
        }

        internal bool Run()
        {
            _view.SetViewModel(_vm);
            _view.Closing += (s, e) => _cts.Cancel();
            GUIDispatcher.Invoke(load);
            _view.ShowDialog();
            _cts.Cancel();
            return _accepted;
        }

        async void load()
        {
            _vm.IsBusy = true;
            try
            {
                await _capturer.InitializeAsync(_cts.Token);
                _fingers = new Dictionary<byte, FingerprintOption>(await _capturer.GetCurrentOptionsAsync(_cts.Token));
                _vm.InfoText = Resources.SelectFingerInvitation;
                _vm.AllowUserInput = true;
            }
            catch (OperationCanceledException) { return; }
            catch (Exception ex) { _vm.InfoText = Resources.InitializationError + ": " + ex.Message; }
            _vm.IsBusy = false;
            refresh();
        }

        async void capture()
        {
            byte finger = (byte)_vm.SelectedFinger;
            _vm.IsBusy = true;
            _vm.AllowUserInput = false;
            _images.Remove(finger);
            refresh();
            try
            {
                _fingers[finger] = await _capturer.CaptureAsync(finger, _cts.Token);
                _changed = true;
                _vm.InfoText = string.Format(Resources.PEXTFingersQualityCapturedFormat, finger);
            }
            catch (OperationCanceledException) { return; }
            catch (Exception ex) { _vm.InfoText = ex.Message; }
            _vm.IsBusy = false;
            _vm.AllowUserInput = true;
            refresh();
        }

        void remove()
        {
            _fingers.Remove((byte)_vm.SelectedFinger);
            _images.Remove((byte)_vm.SelectedFinger);
            _changed = true;
            refresh();
        }

        void ok()
        {
            FingersData = FingerprintOption.PackOptions(_fingers);
            _accepted = true;
            _view.Close();
        }

        void refresh()
        {
            _vm.VisibleFingers = _fingers == null ? 0 : _fingers.Keys.Aggregate(0, (m, n) => n >= 1 && n <= 10 ? m | 1 << (n - 1) : m);
            var data = new FPCFingerData();
            FingerprintOption option;
            Image image;
            if (_fingers != null && _fingers.TryGetValue((byte)_vm.SelectedFinger, out option))
            {
                data.DateTime = option.CaptureDateTime.ToString();
                var dev = option.CaptureDevice;
                if (dev != null)
                {
                    data.TypeId = dev.CoreType + " " + dev.CoreId;
                    data.Name = dev.CoreName;
                    data.Guid = dev.CoreGuid.ToString();
                    data.HWType = dev.HWType;
                    data.Serial = dev.Serial;
                }
            }
            if (_images.TryGetValue((byte)_vm.SelectedFinger, out image)) data.FingerImage = image;
            _vm.FingerData = data;
            _capture.Refresh();
            _remove.Refresh();
            _ok.Refresh();
        }
    }
}
