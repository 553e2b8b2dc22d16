// Stands in for the vendor library of the desktop fingerprint enrolment module (reader
// HIK_CR_K1F820_F) that 016_ExtensionLib reaches through the static class FPWrapper: only the
// members the plug-in calls. The module is kept here in memory: open or closed, its versions,
// and the finger lying on its 160x160 sensor, read from the file named by FPMODULE_FINGER (any
// bytes: they are the 8-bit gray pixels, tiled over the sensor). An enrolment presses the finger
// ENROLL_PRESSES times, raising PRESS_FINGER, CAPTURED_IMAGE, RISE_FINGER and ENROLL_TIME each
// time, and builds the template from the pixels (the mean of each 20x20 block); no finger (no
// file, or an empty one) ends it with TIMEOUT, a closed module with CONNECTION_ERR.
using System;
using System.IO;
using System.Linq;

namespace QuadeDor
{
    public class FPImage
    {
        public byte[] ImageBytes { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }

        public FPImage(byte[] imageBytes, int width, int height)
        {
            ImageBytes = imageBytes;
            Width = width;
            Height = height;
        }
    }

    public class EnrollEventArgs : EventArgs
    {
        public FPWrapper.Messages MsgType { get; private set; }
        public object Parameter { get; private set; }

        public EnrollEventArgs(FPWrapper.Messages msgType, object parameter)
        {
            MsgType = msgType;
            Parameter = parameter;
        }
    }

    public static class FPWrapper
    {
        public enum Errors { SUCCESS, CONNECTION_ERR, TIMEOUT, ENROLL_FAIL, PARAM_ERR }

        public enum Messages { CAPTURED_IMAGE, ENROLL_TIME, PRESS_FINGER, RISE_FINGER }

        public const int SensorWidth = 160, SensorHeight = 160, ENROLL_PRESSES = 3, Block = 20;

        public static event EventHandler<EnrollEventArgs> EnrollEvent;

        static readonly object s_lock = new object();
        static bool s_open;

        public static Errors FPModule_OpenDevice()
        {
            lock (s_lock) s_open = true;
            return Errors.SUCCESS;
        }

        public static void FPModule_CloseDevice()
        {
            lock (s_lock) s_open = false;
        }

        static bool isOpen(out Errors error)
        {
            lock (s_lock) error = s_open ? Errors.SUCCESS : Errors.CONNECTION_ERR;
            return error == Errors.SUCCESS;
        }

        public static bool TryGetSDKVersion(out string version, out Errors error)
        {
            version = isOpen(out error) ? "FPModule SDK 1.0" : null;
            return error == Errors.SUCCESS;
        }

        public static bool TryGetDeviceInfo(out string info, out Errors error)
        {
            info = isOpen(out error) ? "K1F820-F 1.0" : null;
            return error == Errors.SUCCESS;
        }

        /// <summary>The finger on the sensor, or null when none lies there.</summary>
        static byte[] finger()
        {
            var path = Environment.GetEnvironmentVariable("FPMODULE_FINGER");
            var bytes = string.IsNullOrEmpty(path) || !File.Exists(path) ? null : File.ReadAllBytes(path);
            if (bytes == null || bytes.Length == 0) return null;
            return Enumerable.Range(0, SensorWidth * SensorHeight).Select(i => bytes[i % bytes.Length]).ToArray();
        }

        static void raise(Messages msg, object parameter)
        {
            EnrollEvent?.Invoke(null, new EnrollEventArgs(msg, parameter));
        }

        public static bool TryEnroll(out byte templateLength, out byte[] template, out Errors error)
        {
            templateLength = 0;
            template = null;
            if (!isOpen(out error)) return false;
            byte[] pixels = null;
            for (int press = 1; press <= ENROLL_PRESSES; press++)
            {
                raise(Messages.PRESS_FINGER, press);
                pixels = finger();
                if (pixels == null) { error = Errors.TIMEOUT; return false; }
                raise(Messages.CAPTURED_IMAGE, new FPImage(pixels, SensorWidth, SensorHeight));
                raise(Messages.RISE_FINGER, press);
                raise(Messages.ENROLL_TIME, press);
            }
            int bw = SensorWidth / Block, bh = SensorHeight / Block;
            template = new byte[bw * bh];
            for (int by = 0; by < bh; by++)
                for (int bx = 0; bx < bw; bx++)
                {
                    int sum = 0;
                    for (int y = 0; y < Block; y++)
                        for (int x = 0; x < Block; x++)
                            sum += pixels[(by * Block + y) * SensorWidth + bx * Block + x];
                    template[by * bw + bx] = (byte)(sum / (Block * Block));
                }
            templateLength = (byte)template.Length;
            return true;
        }
    }
}
