using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ACTIVEXLib;
using Trace = System.Diagnostics.Trace;

namespace QuadeDor
{
    internal sealed partial class CamControlOcxWrapper : AxHost
    {
        internal readonly string Host;
        internal event EventHandler<CamListArgs> OnCamerasList;

        enum ShowMode
        {
            Unknown,
            Stream,
            Archive
        }

        /// <summary>
        /// Camera ids collected by onCamListChange as decimal strings; each reported id is
        /// appended, with no check for duplicates.
        /// </summary>
        private readonly List<string> _foundCameras;
        /// <summary>
        /// True once the current selection has been sent to the OCX; each ShowCam that changes the
        /// selection clears it, so a later end-of-list marker can show a camera that was not yet
        /// listed.
        /// </summary>
        private bool _shown;
        private ShowMode _showMode;
        private string _currentCamId;
        private int _currentCompress;
        private int _currentStream;
        private DateTime _archTime;
        /// <summary>
        /// Set after the first Connect, so that hiding and showing the control again does not
        /// reconnect.
        /// </summary>
        private bool _connected;

        internal CamControlOcxWrapper(string host) : base("3A41B075-E368-4F94-9E59-5F26DC102BF4")
        {
# pragma warning disable CA2214
            _foundCameras = new List<string>();
            VisibleChanged += new EventHandler(onVisibleChanged);
# pragma warning restore CA2214

            Host = host;
            _connected = false;
            _currentCamId = null;
            _currentCompress = 0;
            _currentStream = 0;
            _shown = false;
            _showMode = ShowMode.Unknown;
            _archTime = DateTime.MinValue;
        }

        /// <summary>
        /// The OCX exists once the wrapper is shown: it connects to its host then.
        /// </summary>
        private void onVisibleChanged(object sender, EventArgs e)
        {
            var m = getOcxEx();
            // Connect runs only when the control becomes visible, the OCX exists and no connection
            // was made yet; on later visibility changes nothing happens because _connected stays
            // true.
            if (Visible && m != null && !_connected)
            {
                m.Connect(Host, "", "", "", 0);
                _connected = true;
            }
        }

        private CamMonitor getOcxEx()
        {
            return GetOcx() as CamMonitor;
        }

        internal bool IsConnected()
        {
            var m = getOcxEx();
            // Both checks are needed: _connected can stay true while GetOcx returns null.
            return m != null && _connected;
        }

        private void onCamListChange(int cam_id, int action)
        {
            // An id of -1 marks the end of a list: it first shows a selection made before its
            // camera was known, then reports the whole list to subscribers.
            if (cam_id == -1)
            {
                // _shown keeps a selection from being sent again when several end-of-list markers
                // arrive.
                if (_showMode != ShowMode.Unknown && !_shown && !string.IsNullOrEmpty(_currentCamId) &&
                    _foundCameras.Contains(_currentCamId))
                {
                    _shown = true;
                    showCam();
                }

                OnCamerasList?.Invoke(this, new CamListArgs(_foundCameras));

                return;
            }

            // For example, cam_id 5 is stored as "5", so it matches the string ids passed to
            // ShowCam.
            _foundCameras.Add(cam_id.ToString());
        }

        private void showCam()
        {
            // Clears whatever is displayed, so only the current camera remains after the commands
            // below.
            getOcxEx().RemoveAllCams();
            if (_showMode == ShowMode.Archive)
            {
                Trace.WriteLine($"Show archive {_currentCamId}, timestamp: {_archTime}");
                getOcxEx().DoReactMonitor(
                    $"MONITOR|1|ADD_CAM|cam<{_currentCamId}>,cam_id<{_currentCamId}>,compress<{_currentCompress}>");
                // Moves the camera just added to _archTime, sent as day-month-two-digit-year and
                // 24-hour time.
                getOcxEx().DoReactMonitor(
                    $"MONITOR|1|ARCH_FRAME_TIME|cam<{_currentCamId}>,compress<{_currentCompress}>,date<{_archTime.ToString("dd-MM-yy")}>,time<{_archTime.ToString("HH:mm:ss")}>");
            }
            else if (_showMode == ShowMode.Stream)
            {
                Trace.WriteLine("Show cam " + _currentCamId);
                // Stream 0 adds the camera without a stream_id; otherwise stream_id joins camera
                // and stream with a dot, e.g. camera "3" with stream 2 gives stream_id<3.2>.
                getOcxEx().DoReactMonitor(_currentStream == 0
                    ? $"MONITOR|1|ADD_CAM|cam<{_currentCamId}>,cam_id<{_currentCamId}>,compress<{_currentCompress}>"
                    : $"MONITOR|1|ADD_CAM|cam<{_currentCamId}>,cam_id<{_currentCamId}>,compress<{_currentCompress}>,stream_id<{_currentCamId}.{_currentStream}>");
            }
        }

        internal void ShowCam(string camId, int compress, int stream)
        {
            // Repeating the current stream selection only writes a trace line, so the view is not
            // rebuilt.
            if (_showMode != ShowMode.Stream || string.IsNullOrEmpty(_currentCamId) || _currentCamId != camId ||
                _currentCompress != compress || _currentStream != stream)
            {
                _showMode = ShowMode.Stream;
                _currentCamId = camId;
                _currentCompress = compress;
                _currentStream = stream;
                _shown = false;

                // If the camera is not listed yet, the selection stays pending until
                // onCamListChange sees the end-of-list marker.
                if (_foundCameras.Contains(camId))
                {
                    _shown = true;
                    showCam();
                }
            }
            else 
            {
                Trace.WriteLine("Skip show stream " + camId);
            }
        }

        internal void ShowCam(string camId, int compress, DateTime dateTime)
        {
            // The time is not compared here: the same camera and compress with another dateTime
            // leaves the state and the display unchanged.
            if (_showMode != ShowMode.Archive || string.IsNullOrEmpty(_currentCamId) || _currentCamId != camId ||
                _currentCompress != compress)

            {
                _showMode = ShowMode.Archive;
                _currentCamId = camId;
                _currentCompress = compress;
                _archTime = dateTime;
                _shown = false;

                if (_foundCameras.Contains(camId))
                {
                    _shown = true;
                    showCam();
                }
            }
        }
    }
}
