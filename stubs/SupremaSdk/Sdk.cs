// Stand-in for the USB fingerprint scanner vendor's .NET SDK (namespace Suprema: UFScannerManager,
// UFScanner, UFMatcher), which can't be had: only the members part 041 calls. The "USB" scanner is
// the simulated scanner below (SimulatedScanner, started as `mono SupremaSdk.exe [port]`, default
// 5319) on 127.0.0.1: UFScannerManager.Init/Update find it by connecting to UFScannerManager.Port,
// UFScanner.StartCapturing asks it for frames. Lines:
//   SDK -> scanner  CAPTURE | STOP
//   scanner -> SDK  FRAME (no finger) | FRAME <finger> <quality>   (every 100 ms while capturing)
// The scanner's input lines: "finger <name> <quality>" puts a finger on it, "lift" takes it off,
// "sleep N" waits N ms.
// Extract derives a 384-byte template from the finger's name (the same finger, the same template);
// UFMatcher scores two templates by their share of equal bytes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Suprema
{
    public enum UFS_STATUS
    {
        UFS_OK = 0, UFS_ERROR = -1, UFS_ERR_NO_LICENSE = -101, UFS_ERR_LICENSE_NOT_MATCH = -102,
        UFS_ERR_LICENSE_EXPIRED = -103, UFS_ERR_NOT_SUPPORTED = -111, UFS_ERR_INVALID_PARAMETERS = -112,
        UFS_ERR_ALREADY_INITIALIZED = -201, UFS_ERR_NOT_INITIALIZED = -202, UFS_ERR_DEVICE_NUMBER_EXCEED = -203,
        UFS_ERR_LOAD_SCANNER_LIBRARY = -204, UFS_ERR_CAPTURE_RUNNING = -211, UFS_ERR_CAPTURE_FAILED = -212,
        UFS_ERR_FAKE_FINGER = -221, UFS_ERR_NOT_GOOD_IMAGE = -301, UFS_ERR_EXTRACTION_FAILED = -302,
    }

    public enum UFM_STATUS
    {
        UFM_OK = 0, UFM_ERROR = -1, UFM_ERR_NO_LICENSE = -101, UFM_ERR_LICENSE_NOT_MATCH = -102,
        UFM_ERR_LICENSE_EXPIRED = -103, UFM_ERR_NOT_SUPPORTED = -111, UFM_ERR_INVALID_PARAMETERS = -112,
        UFM_ERR_MATCH_TIMEOUT = -401, UFM_ERR_MATCH_ABORTED = -402, UFM_ERR_TEMPLATE_TYPE = -411,
    }

    public class UFScannerCaptureEventArgs : EventArgs
    {
        public bool FingerOn { get; internal set; }
        public Bitmap ImageFrame { get; internal set; }
    }

    /// <summary>Called for each frame while capturing: 1 goes on, 0 stops capturing.</summary>
    public delegate int UFS_CAPTURE_PROC(object sender, UFScannerCaptureEventArgs e);

    public class UFScannerManager
    {
        /// <summary>Loopback port of the scanner.</summary>
        public static int Port = 5319;
        readonly ISynchronizeInvoke _sync;
        bool _initialized;

        public UFScannerManager(ISynchronizeInvoke synchronizer) { _sync = synchronizer; Scanners = new UFScanners(); }

        public UFScanners Scanners { get; private set; }

        public UFS_STATUS Init()
        {
            lock (this)
            {
                if (_initialized) return UFS_STATUS.UFS_ERR_ALREADY_INITIALIZED;
                _initialized = true;
            }
            return Update();
        }

        /// <summary>Lists the scanners anew: each earlier one is closed, the one on the port connected.</summary>
        public UFS_STATUS Update()
        {
            lock (this)
            {
                if (!_initialized) return UFS_STATUS.UFS_ERR_NOT_INITIALIZED;
                Scanners.Close();
                try { Scanners.List.Add(new UFScanner(new TcpClient("127.0.0.1", Port), _sync)); }
                catch (SocketException) { }
                return UFS_STATUS.UFS_OK;
            }
        }

        public UFS_STATUS Uninit()
        {
            lock (this)
            {
                if (!_initialized) return UFS_STATUS.UFS_ERR_NOT_INITIALIZED;
                _initialized = false;
                Scanners.Close();
                return UFS_STATUS.UFS_OK;
            }
        }
    }

    public class UFScanners
    {
        internal readonly List<UFScanner> List = new List<UFScanner>();
        public int Count { get { return List.Count; } }
        /// <summary>The scanner at index, null when there is none.</summary>
        public UFScanner this[int index] { get { return index >= 0 && index < List.Count ? List[index] : null; } }
        internal void Close() { foreach (var s in List) s.Close(); List.Clear(); }
    }

    public class UFScanner
    {
        readonly TcpClient _client;
        readonly StreamWriter _writer;
        readonly ISynchronizeInvoke _sync;
        bool _capturing;
        DateTime _started;
        string _finger;
        int _quality;

        public event UFS_CAPTURE_PROC CaptureEvent;
        /// <summary>Capture limit in ms, 0 = none.</summary>
        public int Timeout { get; set; }
        public int TemplateSize { get; set; }

        internal UFScanner(TcpClient client, ISynchronizeInvoke sync)
        {
            _client = client;
            _sync = sync;
            TemplateSize = 1024;
            var stream = client.GetStream();
            _writer = new StreamWriter(stream) { AutoFlush = true };
            var reader = new StreamReader(stream);
            new Thread(() => read(reader)) { IsBackground = true }.Start();
        }

        public UFS_STATUS StartCapturing()
        {
            lock (this)
            {
                if (_capturing) return UFS_STATUS.UFS_ERR_CAPTURE_RUNNING;
                try { _writer.WriteLine("CAPTURE"); }
                catch (Exception) { return UFS_STATUS.UFS_ERR_CAPTURE_FAILED; }
                _capturing = true;
                _started = DateTime.Now;
                return UFS_STATUS.UFS_OK;
            }
        }

        /// <summary>Stops a running capture at once, without waiting for a frame.</summary>
        public UFS_STATUS AbortCapturing()
        {
            stop();
            return UFS_STATUS.UFS_OK;
        }

        /// <summary>The template of the finger of the last frame (at most TemplateSize bytes) and its quality.</summary>
        public UFS_STATUS Extract(byte[] template, out int templateSize, out int enrollQuality)
        {
            templateSize = 0;
            enrollQuality = 0;
            string finger;
            lock (this) { finger = _finger; enrollQuality = _quality; }
            if (finger == null) return UFS_STATUS.UFS_ERR_NOT_GOOD_IMAGE;
            if (template == null) return UFS_STATUS.UFS_ERR_INVALID_PARAMETERS;
            var bytes = new byte[384];
            new Random(seed(finger)).NextBytes(bytes);
            templateSize = Math.Min(Math.Min(TemplateSize, template.Length), bytes.Length);
            Array.Copy(bytes, template, templateSize);
            return UFS_STATUS.UFS_OK;
        }

        static int seed(string text)
        {
            int hash = 17;
            foreach (var c in text) hash = unchecked(hash * 31 + c);
            return hash;
        }

        /// <summary>A 64x64 image of ridges (rings) around a point given by the finger.</summary>
        static Bitmap image(string finger)
        {
            var bitmap = new Bitmap(64, 64);
            int s = seed(finger), cx = 16 + (s & 31), cy = 16 + ((s >> 5) & 31);
            for (int x = 0; x < 64; x++)
                for (int y = 0; y < 64; y++)
                    bitmap.SetPixel(x, y, (int)Math.Sqrt((x - cx) * (x - cx) + (y - cy) * (y - cy)) / 3 % 2 == 0 ? Color.Black : Color.White);
            return bitmap;
        }

        void read(StreamReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var f = line.Split(' ');
                    if (f[0] != "FRAME") continue;
                    var e = new UFScannerCaptureEventArgs { FingerOn = f.Length == 3 };
                    lock (this)
                    {
                        if (!_capturing) continue;
                        _finger = e.FingerOn ? f[1] : null;
                        _quality = e.FingerOn ? int.Parse(f[2]) : 0;
                    }
                    if (e.FingerOn) e.ImageFrame = image(f[1]);
                    var proc = CaptureEvent;
                    int result = proc == null ? 1 : _sync != null && _sync.InvokeRequired
                        ? (int)_sync.Invoke(proc, new object[] { this, e }) : proc(this, e);
                    if (result == 0 || (Timeout > 0 && (DateTime.Now - _started).TotalMilliseconds > Timeout))
                        stop();
                }
            }
            catch (Exception) { }
        }

        void stop()
        {
            lock (this)
            {
                _capturing = false;
                try { _writer.WriteLine("STOP"); } catch (Exception) { }
            }
        }

        internal void Close() { _client.Close(); }
    }

    public class UFMatcher
    {
        public UFMatcher() { InitResult = UFM_STATUS.UFM_OK; SecurityLevel = 4; }

        public UFM_STATUS InitResult { get; private set; }
        /// <summary>1 (loosest) to 7 (strictest).</summary>
        public int SecurityLevel { get; set; }

        /// <summary>Score: the share of equal bytes (0..1); matched when it reaches 0.5 + 0.05 * SecurityLevel.</summary>
        public UFM_STATUS VerifyEx(byte[] template1, int size1, byte[] template2, int size2, out float score, out bool matched)
        {
            score = 0;
            matched = false;
            if (template1 == null || template2 == null || size1 <= 0 || size2 <= 0 || size1 > template1.Length || size2 > template2.Length)
                return UFM_STATUS.UFM_ERR_INVALID_PARAMETERS;
            if (size1 != size2) return UFM_STATUS.UFM_ERR_TEMPLATE_TYPE;
            int equal = 0;
            for (int i = 0; i < size1; i++) if (template1[i] == template2[i]) equal++;
            score = (float)equal / size1;
            matched = score >= 0.5f + 0.05f * SecurityLevel;
            return UFM_STATUS.UFM_OK;
        }

        public UFM_STATUS Delete() { return UFM_STATUS.UFM_OK; }
    }
}

namespace SupremaSdk
{
    /// <summary>The simulated scanner: sends frames of the finger on it to each capturing connection.</summary>
    public class SimulatedScanner
    {
        volatile string _frame = "FRAME";
        public Action<string> Log = Console.WriteLine;

        /// <summary>An input line: "finger name quality" or "lift".</summary>
        public void Operate(string line)
        {
            var f = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (f.Length == 3 && f[0] == "finger") _frame = "FRAME " + f[1] + " " + int.Parse(f[2]);
            else if (f.Length == 1 && f[0] == "lift") _frame = "FRAME";
            else return;
            Log("scanner: " + _frame);
        }

        public void Serve(TcpListener listener)
        {
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => serve(client)) { IsBackground = true }.Start();
            }
        }

        void serve(TcpClient client)
        {
            var capturing = false;
            var stream = client.GetStream();
            var writer = new StreamWriter(stream) { AutoFlush = true };
            var reader = new StreamReader(stream);
            new Thread(() =>
            {
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null) { capturing = line == "CAPTURE"; Log("scanner <- " + line); }
                }
                catch (Exception) { }
                client.Close();
            }) { IsBackground = true }.Start();
            try
            {
                while (client.Connected)
                {
                    if (capturing) writer.WriteLine(_frame);
                    Thread.Sleep(100);
                }
            }
            catch (Exception) { }
        }

        static void Main(string[] args)
        {
            var listener = new TcpListener(IPAddress.Loopback, args.Length > 0 ? int.Parse(args[0]) : 5319);
            listener.Start();
            var scanner = new SimulatedScanner();
            new Thread(() => scanner.Serve(listener)) { IsBackground = true }.Start();
            Console.WriteLine("scanner on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            string input;
            while ((input = Console.ReadLine()) != null)
                if (input.StartsWith("sleep ")) Thread.Sleep(int.Parse(input.Substring(6)));
                else scanner.Operate(input);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
