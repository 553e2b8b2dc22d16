/*
 * Keeps a pool of camera monitor controls, one per camera slot on each host, and hands them out by
 * camera id. GetCamMonitorControl finds the camera's host, takes a control there that is free or
 * already holds that camera, connects it if needed and records the camera and settings.
 * FreeAllControls clears those records, and SetupAllCameras later applies the recorded settings to
 * every control that still holds a camera.
 */
using EditorWpf;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadeDor
{
    internal sealed class CamHelper
    {
        /// <summary>
        /// One pooled control plus the camera and settings currently assigned to it; a null
        /// CurrentCam marks the control as free.
        /// </summary>
        private class CamCtrlInstance
        {
            internal CamMonitorControlWrapper Wrapper { get; private set; }

            internal string CurrentCam { get; set; }

            internal CamShowSettings ShowSettings { get; set; }

            internal CamCtrlInstance(string host)
            {
                CurrentCam = null;
                ShowSettings = null;
                Wrapper = new CamMonitorControlWrapper(host);
            }
        }

        private readonly IReadOnlyList<CamCtrlInstance> _camInstances;
        private readonly IReadOnlyDictionary<string, string> _camToHost;

        internal CamHelper(Dictionary<string, int> hostToCamCount, Dictionary<string, string> camToHost)
        {
            _camToHost = camToHost;

            // Builds one instance per camera slot. For example {"a": 2, "b": 1} gives three
            // instances, two bound to host a and one to host b.
            _camInstances =
                hostToCamCount
                .SelectMany(x => Enumerable.Range(0, x.Value).Select(r => new CamCtrlInstance(x.Key)))
                .ToList();
        }

        private void setupCamera(CamCtrlInstance instance)
        {
            if(instance == null)
            {
                return;
            }

            // Only the Archive and Stream types reach the control; any other ShowType is ignored.
            switch (instance.ShowSettings.ShowType)
            {
                case ShowTypes.Archive:
                    instance.Wrapper.ShowCam(instance.CurrentCam, instance.ShowSettings.Compression, instance.ShowSettings.TimeStamp);
                    break;
                case ShowTypes.Stream:
                    instance.Wrapper.ShowCam(instance.CurrentCam, instance.ShowSettings.Compression, instance.ShowSettings.Stream);
                    break;
            }
        }

        internal void FreeAllControls()
        {
            _camInstances.ToList().ForEach(ci =>
            {
                ci.CurrentCam = null;
                ci.ShowSettings = null;
            });
        }

        internal void SetupAllCameras()
        {
            _camInstances.Where(ci => !string.IsNullOrEmpty(ci.CurrentCam)).ToList().ForEach(ci =>
            {
                setupCamera(ci);
            });
        }

        internal CamMonitorControlWrapper GetCamMonitorControl(string expectedCamId, CamShowSettings settings)
        {
            string host;
            // An unknown camera id yields null. Otherwise the first control in pool order on the
            // camera's host that is either free or already assigned to this camera is taken.
            CamCtrlInstance found =
                !_camToHost.TryGetValue(expectedCamId, out host) ?
                    null
                    :
                    _camInstances.FirstOrDefault(ci => ci.Wrapper.Host == host && (ci.CurrentCam == null || ci.CurrentCam == expectedCamId));

            if (found == null || settings == null)
            {
                return null;
            }
            else
            {
                if (found.Wrapper != null)
                {
                    if (!found.Wrapper.IsConnected())
                    {
                        found.Wrapper.Connect();
                    }

                    // The assignment is only recorded here; the picture changes when
                    // SetupAllCameras calls setupCamera.
                    found.CurrentCam = expectedCamId;
                    found.ShowSettings = settings;
                }

                return found.Wrapper;
            }
        }
    }
}
