// Stands in for the fingerprint scanner SDK "libzkfp.dll" that 044_ExtensionLib reaches through
// the P/Invoke members of its class FPSDKWrapper (ExtensionLib): the same private static members,
// managed, compiled into the plug-in in their place (only those the part calls). One scanner
// (300x400 pixels, 500 dpi, serial ZKSTANDIN01) is kept here in memory with the template caches.
// The finger on the sensor is read from the file named by ZKFP_FINGER at each capture (any bytes:
// the 8-bit pixels, tiled over the sensor); no file, or an empty one, is no finger (CAPTURE).
// A template is the mean of each 20x20 block; two templates match when at least 80 % of their
// blocks differ by no more than 8 (the score is that share), so a finger's three captures merge
// and a finger already in a cache is identified.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace ExtensionLib
{
    internal static partial class FPSDKWrapper
    {
        const int Width = 300, Height = 400, Dpi = 500, Block = 20, Threshold = 80;
        const string Serial = "ZKSTANDIN01";
        static readonly object s_lock = new object();
        static bool s_init, s_open;
        static int s_lastCache;
        static readonly Dictionary<IntPtr, Dictionary<uint, byte[]>> s_caches = new Dictionary<IntPtr, Dictionary<uint, byte[]>>();
        static readonly IntPtr DeviceHandle = new IntPtr(0x2C);

        static SDKError init()
        {
            lock (s_lock)
            {
                var was = s_init;
                s_init = true;
                return was ? SDKError.ALREADY_INIT : SDKError.OK;
            }
        }

        static SDKError terminate()
        {
            lock (s_lock) { s_init = s_open = false; }
            return SDKError.OK;
        }

        static int getDeviceCount() { lock (s_lock) return s_init ? 1 : (int)SDKError.NOT_INIT; }

        static IntPtr openDevice(int index)
        {
            lock (s_lock)
            {
                if (!s_init || index != 0) return IntPtr.Zero;
                s_open = true;
                return DeviceHandle;
            }
        }

        static SDKError closeDevice(IntPtr handle)
        {
            lock (s_lock)
            {
                if (handle != DeviceHandle) return SDKError.INVALID_HANDLE;
                s_open = false;
                return SDKError.OK;
            }
        }

        static SDKError getParameter(IntPtr handle, ParamCodes code, IntPtr value, ref int cb)
        {
            if (handle != DeviceHandle || !s_open) return SDKError.INVALID_HANDLE;
            byte[] bytes;
            switch (code)
            {
                case ParamCodes.IMG_WIDTH: bytes = BitConverter.GetBytes(Width); break;
                case ParamCodes.IMG_HEIGHT: bytes = BitConverter.GetBytes(Height); break;
                case ParamCodes.IMG_DPI: bytes = BitConverter.GetBytes(Dpi); break;
                case ParamCodes.IMG_SIZE: bytes = BitConverter.GetBytes(Width * Height); break;
                case ParamCodes.SERIAL: bytes = Encoding.UTF8.GetBytes(Serial); break;
                default: return SDKError.NOT_SUPPORT;
            }
            if (cb < bytes.Length) return SDKError.MEMORY_NOT_ENOUGH;
            Marshal.Copy(bytes, 0, value, bytes.Length);
            cb = bytes.Length;
            return SDKError.OK;
        }

        static SDKError acquireFingerprint(IntPtr handle, IntPtr image, uint cbImage, IntPtr template, ref int cbTemplate)
        {
            if (handle != DeviceHandle || !s_open) return SDKError.INVALID_HANDLE;
            if (cbImage < Width * Height) return SDKError.MEMORY_NOT_ENOUGH;
            var file = Environment.GetEnvironmentVariable("ZKFP_FINGER");
            var finger = file != null && File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
            if (finger.Length == 0) return SDKError.CAPTURE;
            var pixels = Enumerable.Range(0, Width * Height).Select(i => finger[i % finger.Length]).ToArray();
            var t = new byte[(Width / Block) * (Height / Block)];
            for (int by = 0; by < Height / Block; by++)
                for (int bx = 0; bx < Width / Block; bx++)
                {
                    int sum = 0;
                    for (int y = 0; y < Block; y++)
                        for (int x = 0; x < Block; x++)
                            sum += pixels[(by * Block + y) * Width + bx * Block + x];
                    t[by * (Width / Block) + bx] = (byte)(sum / (Block * Block));
                }
            if (cbTemplate < t.Length) return SDKError.MEMORY_NOT_ENOUGH;
            Marshal.Copy(pixels, 0, image, pixels.Length);
            Marshal.Copy(t, 0, template, t.Length);
            cbTemplate = t.Length;
            return SDKError.OK;
        }

        static byte[] read(IntPtr p, int cb)
        {
            var b = new byte[cb];
            Marshal.Copy(p, b, 0, cb);
            return b;
        }

        static int score(byte[] a, byte[] b) =>
            a.Length != b.Length || a.Length == 0 ? 0 : 100 * a.Zip(b, (x, y) => Math.Abs(x - y) <= 8 ? 1 : 0).Sum() / a.Length;

        static IntPtr createDBCache()
        {
            lock (s_lock)
            {
                if (!s_init) return IntPtr.Zero;
                var h = new IntPtr(++s_lastCache);
                s_caches[h] = new Dictionary<uint, byte[]>();
                return h;
            }
        }

        static SDKError closeDBCache(IntPtr cache)
        {
            lock (s_lock)
                return s_caches.Remove(cache) ? SDKError.OK : SDKError.INVALID_HANDLE;
        }

        static SDKError addRegTemplateToDBCache(IntPtr cache, uint fid, IntPtr template, uint cbTemplate)
        {
            lock (s_lock)
            {
                if (!s_caches.ContainsKey(cache)) return SDKError.INVALID_HANDLE;
                s_caches[cache][fid] = read(template, (int)cbTemplate);
                return SDKError.OK;
            }
        }

        static SDKError delRegTemplateFromDBCache(IntPtr cache, uint fid)
        {
            lock (s_lock)
                return !s_caches.ContainsKey(cache) ? SDKError.INVALID_HANDLE : s_caches[cache].Remove(fid) ? SDKError.OK : SDKError.DEL_FINGER;
        }

        static SDKError clearDBCache(IntPtr cache)
        {
            lock (s_lock)
            {
                if (!s_caches.ContainsKey(cache)) return SDKError.INVALID_HANDLE;
                s_caches[cache].Clear();
                return SDKError.OK;
            }
        }

        /// <summary>The three captures must be of one finger; the registration template is their mean.</summary>
        static SDKError genRegTemplate(IntPtr cache, IntPtr t1, IntPtr t2, IntPtr t3, IntPtr reg, ref int cbReg)
        {
            int n = (Width / Block) * (Height / Block);
            var t = new[] { read(t1, n), read(t2, n), read(t3, n) };
            if (score(t[0], t[1]) < Threshold || score(t[0], t[2]) < Threshold) return SDKError.MERGE;
            if (cbReg < n) return SDKError.MEMORY_NOT_ENOUGH;
            Marshal.Copy(Enumerable.Range(0, n).Select(i => (byte)((t[0][i] + t[1][i] + t[2][i]) / 3)).ToArray(), 0, reg, n);
            cbReg = n;
            return SDKError.OK;
        }

        /// <summary>OK with the best matching finger's id and score, else VERIFY_FP.</summary>
        static SDKError identify(IntPtr cache, IntPtr template, uint cbTemplate, ref int fid, ref int matchScore)
        {
            var t = read(template, (int)cbTemplate);
            lock (s_lock)
            {
                if (!s_caches.ContainsKey(cache)) return SDKError.INVALID_HANDLE;
                var best = s_caches[cache].Select(kv => new { kv.Key, Score = score(kv.Value, t) }).OrderByDescending(m => m.Score).FirstOrDefault();
                if (best == null || best.Score < Threshold) return SDKError.VERIFY_FP;
                fid = (int)best.Key;
                matchScore = best.Score;
                return SDKError.OK;
            }
        }
    }
}
