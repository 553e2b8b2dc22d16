// Stand-in for the camera-monitor ActiveX control (CamMonitorNativeLibrary.CamMonitorControl and the
// ACTIVEXLib.CamMonitor interface of its OCX) and the video server it connects to: no COM here.
// The video server at a host offers the cameras listed in the environment variable CAMMONITOR_CAMERAS
// (comma separated, "1,2,3,4" when unset). The control keeps its connection, the cameras it added and
// the archive position it was sent, raises the control's events, and prints each change as a line
// "cammonitor HOST: ..." on standard error, where a test or an operator reads what is shown.
// A camera's video frames (002's photo form asks for them with SetCallBackOptions) are the bytes of the
// image file named by the environment variable CAMMONITOR_FRAME, raised every 200 ms while asked for.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CamMonitorNativeLibrary
{
    public class _DCamMonitorEvents_OnCameraSetupEvent
    {
        public int camId;
        public int canSetup;

        public _DCamMonitorEvents_OnCameraSetupEvent(int camId, int canSetup)
        {
            this.camId = camId;
            this.canSetup = canSetup;
        }
    }

    public class _DCamMonitorEvents_OnConnectStateChangedEvent
    {
        public int state;

        public _DCamMonitorEvents_OnConnectStateChangedEvent(int state)
        {
            this.state = state;
        }
    }

    public class _DCamMonitorEvents_OnGotCamInfo
    {
        public int camId;

        public _DCamMonitorEvents_OnGotCamInfo(int camId)
        {
            this.camId = camId;
        }
    }

    public class _DCamMonitorEvents_OnVideoFrameEvent
    {
        public int camId;
        public object frame;
    }

    public delegate void _DCamMonitorEvents_OnVideoFrameEventHandler(object sender, _DCamMonitorEvents_OnVideoFrameEvent e);
    public delegate void _DCamMonitorEvents_OnCameraSetupEventHandler(object sender, _DCamMonitorEvents_OnCameraSetupEvent e);
    public delegate void _DCamMonitorEvents_OnConnectStateChangedEventHandler(object sender, _DCamMonitorEvents_OnConnectStateChangedEvent e);
    public delegate int _DCamMonitorEvents_OnGotCamInfoEventHandler(object sender, _DCamMonitorEvents_OnGotCamInfo e);

    /// <summary>The monitor control: one connection to a video server, the cameras it shows.</summary>
    public class CamMonitorControl : UserControl, ACTIVEXLib.CamMonitor
    {
        public event _DCamMonitorEvents_OnCameraSetupEventHandler OnCameraSetup;
        public event _DCamMonitorEvents_OnConnectStateChangedEventHandler OnConnectStateChanged;
        public event _DCamMonitorEvents_OnGotCamInfoEventHandler OnChangeCamInfo;
        public event _DCamMonitorEvents_OnVideoFrameEventHandler OnVideoFrame;

        public int OverlayMode { get; set; }
        public uint RestoreModeTimeout { get; set; }
        public int CamButtonsOptions { get; set; }
        public int CamMenuOptions { get; set; }
        public int CamMenuProcessingOptions { get; set; }
        public int KeysOptions { get; set; }
        public int MainPanelOptions { get; set; }

        /// <summary>The host connected to, null before Connect.</summary>
        public string Host { get; private set; }
        /// <summary>The cameras now in the monitor.</summary>
        public List<string> ShownCameras { get; } = new List<string>();
        /// <summary>The last archive position sent (camera, date dd-MM-yy, time HH:mm:ss).</summary>
        public string ArchivePosition { get; private set; }

        private bool _connected;

        /// <summary>The cameras the video server offers.</summary>
        public static List<int> ServerCameras()
        {
            var list = Environment.GetEnvironmentVariable("CAMMONITOR_CAMERAS");
            return (string.IsNullOrWhiteSpace(list) ? "1,2,3,4" : list)
                .Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).Select(int.Parse).ToList();
        }

        public void Connect(string host, string login, string password, string param, int flags)
        {
            Host = host;
            _connected = true;
            report("connected");
            OnConnectStateChanged?.Invoke(this, new _DCamMonitorEvents_OnConnectStateChangedEvent(1));
        }

        public void Disconnect()
        {
            _connected = false;
            _callbackOptions = 0;
            report("disconnected");
        }

        private int _callbackOptions;

        /// <summary>Bit 1 of options asks for the camera's frames: while it is set and the control is connected,
        /// a frame read from CAMMONITOR_FRAME is raised every 200 ms from the video thread.</summary>
        public void SetCallBackOptions(int camId, int options)
        {
            report("callback " + camId + " " + options);
            bool started = (_callbackOptions & 1) != 0;
            _callbackOptions = options;
            if (started || (options & 1) == 0) return;
            new System.Threading.Thread(() =>
            {
                while (_connected && (_callbackOptions & 1) != 0)
                {
                    var file = Environment.GetEnvironmentVariable("CAMMONITOR_FRAME");
                    if (file != null && System.IO.File.Exists(file))
                        OnVideoFrame?.Invoke(this, new _DCamMonitorEvents_OnVideoFrameEvent { camId = camId, frame = System.IO.File.ReadAllBytes(file) });
                    System.Threading.Thread.Sleep(200);
                }
            }) { IsBackground = true }.Start();
        }

        public int IsConnected()
        {
            return _connected ? 1 : 0;
        }

        /// <summary>
        /// Asks the owner which of the server's cameras to set up (OnCameraSetup), then shows those.
        /// </summary>
        public void NeedChangeCamInfo()
        {
            if (!_connected)
            {
                return;
            }
            ShownCameras.Clear();
            foreach (int cam in ServerCameras())
            {
                var e = new _DCamMonitorEvents_OnCameraSetupEvent(cam, 1);
                OnCameraSetup?.Invoke(this, e);
                if (e.canSetup != 0)
                {
                    ShownCameras.Add(cam.ToString());
                    OnChangeCamInfo?.Invoke(this, new _DCamMonitorEvents_OnGotCamInfo(cam));
                }
            }
            report("show " + string.Join(",", ShownCameras));
        }

        public void RemoveAllCams()
        {
            ShownCameras.Clear();
            report("removed all");
        }

        /// <summary>
        /// Takes a monitor reaction "MONITOR|1|ACTION|name<value>,...": ADD_CAM adds cam, ARCH_FRAME_TIME
        /// moves the archive of cam to date/time.
        /// </summary>
        public void DoReactMonitor(string react)
        {
            var parts = react.Split('|');
            if (parts.Length < 4 || parts[0] != "MONITOR")
            {
                report("refused " + react);
                return;
            }
            var values = Regex.Matches(parts[3], @"(\w+)<([^>]*)>?").Cast<Match>()
                .ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
            string cam;
            values.TryGetValue("cam", out cam);
            switch (parts[2])
            {
                case "ADD_CAM":
                    if (cam != null && !ShownCameras.Contains(cam))
                    {
                        ShownCameras.Add(cam);
                    }
                    report("add " + cam);
                    break;
                case "ARCH_FRAME_TIME":
                    string date, time;
                    values.TryGetValue("date", out date);
                    values.TryGetValue("time", out time);
                    ArchivePosition = string.Format("{0} {1} {2}", cam, date, time);
                    report("archive " + ArchivePosition);
                    break;
                default:
                    report("unknown " + parts[2]);
                    break;
            }
        }

        private void report(string what)
        {
            Console.Error.WriteLine("cammonitor {0}: {1}", Host, what);
        }
    }
}

namespace ACTIVEXLib
{
    /// <summary>The OCX's dispatch interface, as the AxHost wrapper (011's CamControlOcxWrapper) casts it.</summary>
    public interface CamMonitor
    {
        void Connect(string host, string login, string password, string param, int flags);
        void RemoveAllCams();
        void DoReactMonitor(string react);
    }
}
