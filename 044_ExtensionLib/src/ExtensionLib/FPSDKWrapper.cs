using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Diagnostics;
using System.Text;

namespace ExtensionLib {
    /// <summary>
    /// readScannerData fills this. It always leaves VIDPID, VendorName and ProductName empty and
    /// AntifakeEnabled false.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ScannerData {
        internal Int32 ListIndex;
        internal Size ImageDimentions;
        internal Int32 ImageDPI;
        internal Int32 ImageRawSize;
        internal String VIDPID;
        internal Boolean AntifakeEnabled;
        internal String VendorName;
        internal String ProductName;
        internal String SerialNumber;

        override public string ToString() {
            return String.Format(Properties.Resources.ScannerInfoFmt, ProductName, VendorName, SerialNumber);
        }
    }

    internal static partial class FPSDKWrapper {
#if !LIBZKFP_STANDIN

        [DllImport("libzkfp.dll", EntryPoint = "ZKFPM_Init")]
        private static extern SDKError init();

        [DllImport("libzkfp.dll", EntryPoint = "ZKFPM_Terminate")]
        private static extern SDKError terminate();

        [DllImport("libzkfp.dll", EntryPoint = "ZKFPM_GetDeviceCount")]
        private static extern Int32 getDeviceCount();

        [DllImport("libzkfp.dll", EntryPoint = "ZKFPM_OpenDevice")]
        private static extern IntPtr openDevice(Int32 index);

        [DllImport("libzkfp.dll", EntryPoint = "ZKFPM_CloseDevice")]
        private static extern SDKError closeDevice(IntPtr handle);

        [DllImport("libzkfp.dll", EntryPoint = "ZKFPM_GetCaptureParamsEx")]
        private static extern SDKError getCaptureParamsEx(IntPtr handle, ref Int32 width, ref Int32 height, ref Int32 dpi);

        [DllImport("libzkfp.dll", EntryPoint = "ZKFPM_SetParameters")]
        private static extern SDKError setParameter(IntPtr handle, ParamCodes nParamCode, IntPtr paramValue, Int32 cbParamValue);

        [DllImport("libzkfp.dll", EntryPoint = "ZKFPM_GetParameters")]
        private static extern SDKError getParameter(IntPtr handle, ParamCodes nParamCode, IntPtr paramValue, ref Int32 cbParamValue);

        [DllImport("libzkfp.dll", EntryPoint = "ZKFPM_AcquireFingerprint")]
        private static extern SDKError acquireFingerprint(IntPtr handle, IntPtr fpImage, UInt32 cbFPImage, IntPtr fpTemplate, ref Int32 cbTemplate);

        [DllImport("libzkfp.dll", EntryPoint = "ZKFPM_AcquireFingerprintImage")]
        private static extern SDKError acquireFingerprintImage(IntPtr handle, IntPtr fpImage, UInt32 cbFPImage);

        [DllImport("libzkfp.dll", EntryPoint = "ZKFPM_CreateDBCache")]
        private static extern IntPtr createDBCache();

        [DllImport("libzkfp.dll", EntryPoint = "ZKFPM_CloseDBCache")]
        private static extern SDKError closeDBCache(IntPtr hDBCache);

        [DllImport("libzkfp.dll", EntryPoint = "ZKFPM_AddRegTemplateToDBCache")]
        private static extern SDKError addRegTemplateToDBCache(IntPtr hDBCache, UInt32 fid, IntPtr fpTemplate, UInt32 cbTemplate);

        [DllImport("libzkfp.dll", EntryPoint = "ZKFPM_DelRegTemplateFromDBCache")]
        private static extern SDKError delRegTemplateFromDBCache(IntPtr hDBCache, UInt32 fid);

        [DllImport("libzkfp.dll", EntryPoint = "ZKFPM_ClearDBCache")]
        private static extern SDKError clearDBCache(IntPtr hDBCache);

        [DllImport("libzkfp.dll", EntryPoint = "ZKFPM_GenRegTemplate")]
        private static extern SDKError genRegTemplate(IntPtr hDBCache, IntPtr temp1, IntPtr temp2, IntPtr temp3, IntPtr regTemp, ref Int32 cbRegTemp);

        [DllImport("libzkfp.dll", EntryPoint = "ZKFPM_Identify")]
        private static extern SDKError identify(IntPtr hDBCache, IntPtr fpTemplate, UInt32 cbTemplate, ref Int32 FID, ref Int32 score);
#endif

        /// <summary>
        /// Every exception is swallowed, including a failure to load the library, so shutdown never
        /// throws.
        /// </summary>
        internal static void Terminate() {
            try {
                terminate();
            } catch {
            }
        }

        /// <summary>
        /// Buffer size for both single and registration templates. The SDK writes the actual length
        /// back through the ref count.
        /// </summary>
        private static readonly Int32 MAX_TEMPLATE_SIZE = 2048;
        /// <summary>
        /// SDK matching cache holding the person's enrolled fingers. It is used to refuse a new
        /// print that matches any finger already on file.
        /// </summary>
        internal sealed class FingerDB : IDisposable {
            private Boolean _disposed;
            private readonly IntPtr _dbCacheHandle;

            private FingerDB(IntPtr handle) {
                _dbCacheHandle = handle;
            }

            /// <summary>
            /// existed is keyed by finger index 0-9, and null or empty templates are skipped. SDK
            /// ids are index + 1 here, in RegFinger and in RemoveFinger, so all three must shift
            /// the same way. On the first failed add the cache is cleared, the error is returned,
            /// and db stays null.
            /// </summary>
            internal static SDKError TryCreate(out FingerDB db, Dictionary<UInt32, byte[]> existed) {
                db = null;

                IntPtr handle = createDBCache();
                if (handle == IntPtr.Zero) {
                    return SDKError.INITLIB;
                }
                foreach (KeyValuePair<UInt32, byte[]> kvp in existed) {
                    if (kvp.Value != null && kvp.Value.Length > 0) {
                        IntPtr tmpl = Marshal.AllocHGlobal(kvp.Value.Length);
                        Marshal.Copy(kvp.Value, 0, tmpl, kvp.Value.Length);
                        SDKError err = addRegTemplateToDBCache(handle, kvp.Key + 1, tmpl, (UInt32)kvp.Value.Length);
                        // The native copy is freed whether or not the add succeeded.
                        Marshal.FreeHGlobal(tmpl);

                        if (err != SDKError.OK) {
                            clearDBCache(handle);
                            return err;
                        }
                    }
                }
                db = new FingerDB(handle);

                return SDKError.OK;
            }

            /// <summary>
            /// Merges exactly three captures of one finger into a registration template. fid must
            /// be 0-9. If the merge matches anything in the cache, ALREADY_EXISTS is returned with
            /// result = {low byte of matched SDK id, low byte of score}. For example, finger index
            /// 3 matched with score 80 gives {4, 80}. On OK the template is added to the cache, so
            /// later duplicates of it are refused too, and result holds its bytes.
            /// </summary>
            internal SDKError RegFinger(UInt32 fid, List<byte[]> templates, out byte[] result) {
                result = null;
                if (fid >= 10 || templates == null || templates.Count != 3) {
                    return SDKError.FAIL;
                }

                List<IntPtr> pointers = new List<IntPtr>();
                foreach (byte[] bytes in templates) {
                    IntPtr templatePtr = Marshal.AllocHGlobal(bytes.Length);
                    Marshal.Copy(bytes, 0, templatePtr, bytes.Length);
                    pointers.Add(templatePtr);
                }
                IntPtr regTemplatePtr = Marshal.AllocHGlobal(MAX_TEMPLATE_SIZE);
                Int32 cbRegTemplate = MAX_TEMPLATE_SIZE;
                try {
                    SDKError err = genRegTemplate(_dbCacheHandle, pointers[0], pointers[1], pointers[2], regTemplatePtr, ref cbRegTemplate);
                    // The three inputs are freed right after the merge whatever its outcome; the
                    // merged buffer is freed in finally.
                    pointers.ForEach(x => { Marshal.FreeHGlobal(x); });
                    if (err != SDKError.OK) {
                        return err;
                    }
                    Int32 identFid = -1, identScore = -1;
                    // Only an OK from identify counts as a match. Any other code is treated as no
                    // match, and enrollment goes on.
                    err = identify(_dbCacheHandle, regTemplatePtr, (UInt32)cbRegTemplate, ref identFid, ref identScore);
                    if (err == SDKError.OK) {
                        result = new byte[2] { (byte)(identFid & 0xFF), (byte)(identScore & 0xFF) };
                        return SDKError.ALREADY_EXISTS;
                    }

                    err = addRegTemplateToDBCache(_dbCacheHandle, fid + 1, regTemplatePtr, (UInt32)cbRegTemplate);
                    if (err != SDKError.OK) {
                        return err;
                    }

                    result = new Byte[cbRegTemplate];
                    Marshal.Copy(regTemplatePtr, result, 0, cbRegTemplate);
                    return SDKError.OK;
                } finally {
                    Marshal.FreeHGlobal(regTemplatePtr);
                }
            }

            /// <summary>
            /// Uses the same +1 shift. This frees the slot so the finger can be enrolled again
            /// without being reported as a duplicate.
            /// </summary>
            internal SDKError RemoveFinger(UInt32 fid) {
                return delRegTemplateFromDBCache(_dbCacheHandle, fid + 1);
            }

            private void Dispose(Boolean disposing) {
                if (!_disposed) {
                    if (disposing) {
                        clearDBCache(_dbCacheHandle);
                        closeDBCache(_dbCacheHandle);
                    }

                    _disposed = true;
                }
            }

            #region Члены IDisposable
            public void Dispose() {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            #endregion
        }

        /// <summary>
        /// Holds an open device handle and the data read from it. The handle is closed only through
        /// Dispose.
        /// </summary>
        internal sealed class Scanner : IDisposable {
            internal ScannerData Data { get; private set; }
            private Boolean _isDisposed;
            private readonly IntPtr _devHandle;
            private readonly ColorPalette _grayPalette;

            private Scanner(IntPtr devHandle, ScannerData data) {
                if (devHandle == IntPtr.Zero) {
                    throw new ArgumentNullException("Invalid scanner handle");
                }
                _devHandle = devHandle;
                Data = data;
                // The palette is taken from a throwaway bitmap of the scanner's size. Its entries
                // are inverted, so raw 0 shows as white and raw 200 as gray 55.
                _grayPalette = new Bitmap(Data.ImageDimentions.Width, Data.ImageDimentions.Height, PixelFormat.Format8bppIndexed).Palette;
                Enumerable.Range(0, 256).ToList().ForEach((c) => _grayPalette.Entries[c] = Color.FromArgb(255, 255 - c, 255 - c, 255 - c));
            }

            /// <summary>
            /// Polls every 200 ms for up to 3 s, roughly 15 attempts. It returns the template and
            /// image on the first good capture, and null on timeout or cancel. The raw image is
            /// written straight into the locked bitmap bits, so ImageRawSize has to fit that
            /// buffer.
            /// </summary>
            internal async Task<Tuple<byte[], Bitmap>> TryEnrollAsync(CancellationToken token) {
                IntPtr fpTemplatePtr = Marshal.AllocHGlobal(MAX_TEMPLATE_SIZE);
                Int32 cbTemplTEmp = MAX_TEMPLATE_SIZE;

                Stopwatch sw = new Stopwatch();
                sw.Start();
                Bitmap fingerImage = new Bitmap(Data.ImageDimentions.Width, Data.ImageDimentions.Height, PixelFormat.Format8bppIndexed);
                fingerImage.Palette = _grayPalette;
                BitmapData bmpData = fingerImage.LockBits(new Rectangle(0, 0, Data.ImageDimentions.Width, Data.ImageDimentions.Height), ImageLockMode.WriteOnly, fingerImage.PixelFormat);
                while (!token.IsCancellationRequested && sw.ElapsedMilliseconds < 3000) { // 3 sec
                    SDKError err = acquireFingerprint(_devHandle, bmpData.Scan0, (UInt32)Data.ImageRawSize, fpTemplatePtr, ref cbTemplTEmp);
                    if (err == SDKError.OK) {
                        byte[] template = new byte[cbTemplTEmp];
                        Marshal.Copy(fpTemplatePtr, template, 0, cbTemplTEmp);
                        Marshal.FreeHGlobal(fpTemplatePtr);
                        fingerImage.UnlockBits(bmpData);
                        Trace.WriteLine(String.Format("ZK: {0}", err));
                        return Tuple.Create(template, fingerImage);
                    } else {
                        Trace.WriteLine(String.Format("ZK: {0}", err));
                        // 0.2 sec
                        try { 
                            await Task.Delay(200, token); 
                        } catch (OperationCanceledException) { 
                            Marshal.FreeHGlobal(fpTemplatePtr);
                            return null; 
                        }
                    }
                }

                Marshal.FreeHGlobal(fpTemplatePtr);
                return null;
            }
            /// <summary>
            /// Succeeds only if the SDK reports OK and exactly 4 bytes.
            /// </summary>
            private static Boolean tryReadIntParameter(IntPtr devHandle, ParamCodes paramCode, out Int32 value, out SDKError error) {
                Int32 cb = sizeof(Int32);
                IntPtr ptrValue = Marshal.AllocHGlobal(cb);
                error = getParameter(devHandle, paramCode, ptrValue, ref cb);
                value = Marshal.ReadInt32(ptrValue);
                Marshal.FreeHGlobal(ptrValue);
                Trace.WriteLine(String.Format("zkfp: read {0}, value: {1}, cb: {2}. Error: {3}", paramCode, value, cb, error));
                return error == SDKError.OK && cb == sizeof(Int32);
            }

            /// <summary>
            /// Offers up to 500 bytes. The returned array has the length the SDK wrote back.
            /// </summary>
            private static Boolean tryReadArrParameter(IntPtr devHandle, ParamCodes paramCode, out byte[] value, out SDKError error) {
                Int32 cb = 500;
                IntPtr ptrValue = Marshal.AllocHGlobal(cb);
                error = getParameter(devHandle, paramCode, ptrValue, ref cb);
                value = new byte[cb];
                Marshal.Copy(ptrValue, value, 0, cb);
                Marshal.FreeHGlobal(ptrValue);
                Trace.WriteLine(String.Format("zkfp: read ar {0}, value: {1}, cb: {2}. Error: {3}", paramCode, String.Join(" ", value.Select(b => b.ToString("X2"))), cb, error));
                return error == SDKError.OK && cb > 0;
            }

            private static Boolean tryReadStrParameter(IntPtr devHandle, ParamCodes paramCode, out String value, out SDKError error) {
                byte[] bytes;
                if (!tryReadArrParameter(devHandle, paramCode, out bytes, out error)) {
                    value = null;
                    return false;
                }
                // Connect compares this exact decoded string, and the host receives it as the
                // serial.
                value = Encoding.UTF8.GetString(bytes);
                return true;
            }

            /// <summary>
            /// Width and height are read first and fail early. The remaining reads stop at the
            /// first failure, whose error is returned.
            /// </summary>
            internal static SDKError readScannerData(IntPtr devHandle, Int32 index, out ScannerData sData) {
                Trace.WriteLine(String.Format("zkfp: connect. readScannerData {0}", index));
                sData = new ScannerData() { ListIndex = index };

                SDKError err;
                Int32 width, height;
                if (!tryReadIntParameter(devHandle, ParamCodes.IMG_WIDTH, out width, out err) ||
                    !tryReadIntParameter(devHandle, ParamCodes.IMG_HEIGHT, out height, out err)) {
                    Trace.WriteLine(String.Format("zkfp: connect. readScannerData. wh bad {0}", err));
                    return err;
                }
                sData.ImageDimentions = new Size(width, height);
                
                sData.VendorName = String.Empty;
                sData.ProductName = String.Empty;

                if (!tryReadIntParameter(devHandle, ParamCodes.IMG_DPI, out sData.ImageDPI, out err) ||
                    !tryReadIntParameter(devHandle, ParamCodes.IMG_SIZE, out sData.ImageRawSize, out err) ||
                    !tryReadStrParameter(devHandle, ParamCodes.SERIAL, out sData.SerialNumber, out err)) {
                    Trace.WriteLine(String.Format("zkfp: connect. readScannerData. other bad {0}", err));
                    return err;
                }

                sData.VIDPID = String.Empty;
                sData.AntifakeEnabled = false;

                Trace.WriteLine(String.Format("zkfp: connect. readScannerData. success: {0}", sData.ToString()));
                return SDKError.OK;
            }

            /// <summary>
            /// Init tolerates ALREADY_INIT, so repeated calls are fine. An empty serial takes the
            /// first readable device; otherwise only a device with an equal serial is taken. A
            /// negative device count is returned as the error code itself.
            /// </summary>
            internal static SDKError Connect(String serial, out Scanner result) {
                Trace.WriteLine("zkfp: connect 0");
                result = null;
                SDKError err = FPSDKWrapper.init();
                if (err != SDKError.OK && err != SDKError.ALREADY_INIT) {
                    Trace.WriteLine(String.Format("zkfp: connect. init error {0}", err));
                    return err;
                }

                Int32 devCount = FPSDKWrapper.getDeviceCount();
                Trace.WriteLine(String.Format("zkfp: connect. devcount {0}", devCount));
                if (devCount <= 0) {
                    Trace.WriteLine("zkfp: connect. ret - devcount 0");
                    return devCount == 0 ? SDKError.NO_DEVICE : (SDKError)devCount;
                }
                for (Int32 i = 0; i < devCount; i++) {
                        Trace.WriteLine(string.Format("zkfp: connect. try open {0}", i));
                        IntPtr handle;
                        handle = FPSDKWrapper.openDevice(i);
                        if (handle == IntPtr.Zero) {
                            Trace.WriteLine(string.Format("zkfp: connect. skipped {0} (unable to open)", i));
                            continue;
                        }
                        Trace.WriteLine(string.Format("zkfp: connect. opened {0}. Handle {1}", i, handle));
                        ScannerData sData;
                        if (readScannerData(handle, i, out sData) == SDKError.OK) {
                            if (string.IsNullOrEmpty(serial) || serial == sData.SerialNumber) {
                                Trace.WriteLine(String.Format("zkfp: connect. it`s ok. index {0}.", i));
                                result = new Scanner(handle, sData);
                                return SDKError.OK;
                            }
                        }
                        FPSDKWrapper.closeDevice(handle);
                }
                Trace.WriteLine(String.Format("zkfp: connect. bad end."));
                return SDKError.NO_DEVICE;
            }

            /// <summary>
            /// Each device is opened only to read its data, then closed. Returns OK only if at
            /// least one device was readable.
            /// </summary>
            internal static SDKError Enumerate(out List<ScannerData> result) {
                result = new List<ScannerData>();
                SDKError err = FPSDKWrapper.init();
                if (err != SDKError.OK && err != SDKError.ALREADY_INIT) {
                    return err;
                }

                Int32 devCount = FPSDKWrapper.getDeviceCount();
                if (devCount <= 0) {
                    return devCount == 0 ? SDKError.NO_DEVICE : (SDKError)devCount;
                }
                for (Int32 i = 0; i < devCount; ++i) {
                    IntPtr handle = FPSDKWrapper.openDevice(i);
                    if (handle != IntPtr.Zero) {
                        ScannerData sData;
                        if (readScannerData(handle, i, out sData) == SDKError.OK) {
                            result.Add(sData);
                        }
                        FPSDKWrapper.closeDevice(handle);
                    }
                }

                return result.Count > 0 ? SDKError.OK : SDKError.NO_DEVICE;
            }

            /// <summary>
            /// The device is closed only on an explicit Dispose, never from a finalizer.
            /// </summary>
            private void Dispose(Boolean disposing) {
                if (!_isDisposed) {
                    if (disposing && _devHandle != IntPtr.Zero) {
                        FPSDKWrapper.closeDevice(_devHandle);
                    }

                    _isDisposed = true;
                }
            }

            #region Члены IDisposable
            public void Dispose() {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            #endregion
        }
    }
}
