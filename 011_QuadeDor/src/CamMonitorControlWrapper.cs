/*
 * Wraps a native camera monitor control in a WinForms user control bound to one host, and
 * remembers what it shows so that repeated requests are skipped. Connect starts the connection at
 * once if the window handle exists; otherwise it sets a pending flag that OnHandleCreated acts on,
 * and the connect-state event clears both flags. Both ShowCam overloads store the camera, the
 * compression and either a stream number or an archive time, then ask the native control to
 * refresh its camera info. During that refresh the camera-setup event records every camera the
 * host reports and lets only the current camera id be set up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using CamMonitorNativeLibrary;

namespace QuadeDor
{
    internal sealed class CamMonitorControlWrapper : UserControl
    {
        internal readonly string Host;

        private readonly List<string> _foundCameras;
        private ShowMode _showMode;
        private string _currentCamId;
        private int _currentCompress;
        private int _currentStream;
        private DateTime _archTime;

        /// <summary>
        /// True from issuing a connect until the next connect-state event, so duplicate connect
        /// calls are blocked.
        /// </summary>
        private bool _connecting;

        private enum ShowMode
        {
            Unknown,
            Stream,
            Archive
        }

        private CamMonitorControl _camMonitor = null;

        internal CamMonitorControlWrapper(string host)
        {
            _foundCameras = new List<string>();
            Host = host;

            _connecting = false;
            _currentCamId = null;
            _currentCompress = 0;
            _currentStream = 0;
            _showMode = ShowMode.Unknown;
            _archTime = DateTime.MinValue;

            _camMonitor = new CamMonitorControl();
            _camMonitor.BackColor = System.Drawing.Color.LightSteelBlue;
            _camMonitor.Name = "camMonitor";
            _camMonitor.OverlayMode = 1;
            _camMonitor.RestoreModeTimeout = 600000;
            
            _camMonitor.OnCameraSetup += new CamMonitorNativeLibrary._DCamMonitorEvents_OnCameraSetupEventHandler(onCameraSetup);
            _camMonitor.OnConnectStateChanged += new CamMonitorNativeLibrary._DCamMonitorEvents_OnConnectStateChangedEventHandler(onConnectStateChanged);
            _camMonitor.OnChangeCamInfo += new CamMonitorNativeLibrary._DCamMonitorEvents_OnGotCamInfoEventHandler(onChangeCamInfo);
            _camMonitor.Dock = DockStyle.Fill;
            Controls.Add(_camMonitor);
        }

        private int onChangeCamInfo(object sender, CamMonitorNativeLibrary._DCamMonitorEvents_OnGotCamInfo e)
        {
            return 1;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // A connect requested before the handle existed is issued here, once the control can
            // host the native connection.
            if (_needConnect && !_connecting)
            {
                Trace.WriteLine("OnHandleCreated\r\n");
                _camMonitor.Connect(Host, "", "", "", 0);
                _connecting = true;
            }
        }

        private void onConnectStateChanged(object sender, CamMonitorNativeLibrary._DCamMonitorEvents_OnConnectStateChangedEvent e)
        {
            Trace.WriteLine("OnConnectStateChanged\r\n");
            _connecting = false;
            _needConnect = false;
        }

        internal bool IsConnected()
        {
            return _camMonitor != null && _camMonitor.IsConnected() > 0;
        }
        internal void ShowCam(string camId, int? compress, int? stream)
        {
            // Both compress and stream must be given. A change of mode, camera, compression or
            // stream triggers a refresh, and an identical request is only traced. For example,
            // stream 0 then stream 1 on the same camera refreshes, while repeating stream 1 does
            // not.
            if(compress.HasValue && stream.HasValue &&
                (_showMode != ShowMode.Stream || string.IsNullOrEmpty(_currentCamId) || _currentCamId != camId ||
                (_currentCompress != compress || _currentStream != stream)))
            {
                _showMode = ShowMode.Stream;
                _currentCamId = camId;
                _currentCompress = compress.Value;
                _currentStream = stream.Value;
                Trace.WriteLine("_currentCamId: " + _currentCamId);
                _camMonitor.NeedChangeCamInfo();
            }
            else
            {
                Trace.WriteLine("Skip show stream " + camId);
            }
        }

        internal void ShowCam(string camId, int? compress, DateTime? dateTime)
        {
            // A given archive time is compared too, so a new time for the same camera and
            // compression seeks.
            if(_showMode != ShowMode.Archive || string.IsNullOrEmpty(_currentCamId) || _currentCamId != camId || _currentCompress != compress ||
                (dateTime.HasValue && _archTime != dateTime.Value))
            {
                _showMode = ShowMode.Archive;
                _currentCamId = camId;
                // A missing compression is stored as -1 and a missing time as the current time.
                _currentCompress = compress.HasValue ? compress.Value : -1;
                _archTime = dateTime.HasValue ? dateTime.Value : DateTime.Now;
                Trace.WriteLine("_currentCamId: " + _currentCamId);
                _camMonitor.NeedChangeCamInfo();

                // Besides the refresh, the monitor is told to jump to the archive frame at
                // _archTime, sent as a dd-MM-yy date and an HH:mm:ss time.
                _camMonitor.DoReactMonitor(
                    $"MONITOR|1|ARCH_FRAME_TIME|cam<{_currentCamId}>,date<{_archTime.ToString("dd-MM-yy")}>,time<{_archTime.ToString("HH:mm:ss")}>");
            }
        }

        internal void Connect()
        {
            // A connect that is already in progress or pending is not started again.
            if (_connecting || _needConnect)
            {
                return;
            }

            if (!IsHandleCreated)
            {
                _needConnect = true;
                return;
            }

            _camMonitor.Connect(Host, "", "", "", 0);
            _connecting = true;
        }

        private void onCameraSetup(object sender, _DCamMonitorEvents_OnCameraSetupEvent e)
        {
            if(!_foundCameras.Contains(e.camId.ToString()))
            {
                _foundCameras.Add(e.camId.ToString());
            }
            // Only the camera matching _currentCamId gets canSetup 1; every other reported camera
            // is still added to _foundCameras but refused.
            e.canSetup = e.camId.ToString() == _currentCamId ? 1 : 0;
        }
        /// <summary>
        /// Set when Connect runs before the window handle exists, and cleared by the connect-state
        /// event.
        /// </summary>
        private bool _needConnect;
    }
}
