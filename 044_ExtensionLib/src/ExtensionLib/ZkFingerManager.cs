using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ExtensionLib.Properties;
using zk.run;

namespace ExtensionLib
{
    /// <summary>
    /// Drives the scanner for FPCaptureForm: opens it, takes three prints of one finger and merges
    /// them through FingerDB, which refuses a finger already on file; reports through IFingerManager.
    /// </summary>
    internal sealed class ZkFingerManager : IDisposable
    {
        private readonly IFingerManager _view;
        private FPSDKWrapper.Scanner _scanner;
        private FPSDKWrapper.FingerDB _db;
        private CancellationTokenSource _cts;

        internal ZkFingerManager(IFingerManager view)
        {
            _view = view;
        }

        internal string Serial => _scanner == null ? string.Empty : _scanner.Data.SerialNumber;

        /// <summary>
        /// Opens the first scanner and loads the stored fingers (index 0-9) into the matching cache.
        /// </summary>
        internal bool Open(Dictionary<uint, byte[]> existed)
        {
            var err = FPSDKWrapper.Scanner.Connect(string.Empty, out _scanner);
            if (err != SDKError.OK)
            {
                _view.ProcessInfoMessage(string.Format(Resources.ScannerInitErrorFmt, err));
                return false;
            }
            _view.ProcessDeviceParameters(_scanner.Data);
            err = FPSDKWrapper.FingerDB.TryCreate(out _db, existed);
            if (err != SDKError.OK)
            {
                _view.ProcessInfoMessage(string.Format(Resources.FingersDataErrorFmt, err));
                return false;
            }
            _view.ProcessInfoMessage(_scanner.Data.ToString());
            return true;
        }

        internal async Task EnrollAsync(uint fid)
        {
            Cancel();
            _cts = new CancellationTokenSource();
            var token = _cts.Token;
            var templates = new List<byte[]>();
            for (int i = 0; i < 3; i++)
            {
                _view.ProcessBeginFinger(i);
                var got = await _scanner.TryEnrollAsync(token);
                if (token.IsCancellationRequested)
                {
                    _view.ProcessTemplateCanceled();
                    return;
                }
                if (got == null)
                {
                    _view.ProcessFingerFailed(i, string.Format(Resources.FingerCaptureErrorFmt, SDKError.TIMEOUT));
                    _view.ProcessTemplateFailed(string.Format(Resources.FingerCaptureErrorFmt, SDKError.TIMEOUT));
                    return;
                }
                _view.ProcessFingerImage(i, got.Item2);
                templates.Add(got.Item1);
            }
            byte[] result;
            var err = _db.RegFinger(fid, templates, out result);
            if (err == SDKError.ALREADY_EXISTS)
                _view.ProcessTemplateFailed(string.Format(Resources.FingerAlreadyExistsFmt, result[0] - 1, result[1]));
            else if (err != SDKError.OK)
                _view.ProcessTemplateFailed(string.Format(Resources.FingerCaptureErrorFmt, err));
            else
                _view.ProcessTemplateCompleted(new FPData(_scanner.Data.SerialNumber, _scanner.Data.ProductName, _scanner.Data.VendorName, DateTime.Now, result));
        }

        internal void Remove(uint fid) => _db?.RemoveFinger(fid);

        internal void Cancel() => _cts?.Cancel();

        public void Dispose()
        {
            Cancel();
            _db?.Dispose();
            _scanner?.Dispose();
        }
    }
}
