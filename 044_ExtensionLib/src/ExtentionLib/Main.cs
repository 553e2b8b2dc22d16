/*
 * Connects a fingerprint capture dialog to a person-extension host and wraps the native libzkfp
 * scanner library. The host calls ProcessExtention, which shows FPCaptureForm and copies its
 * templates and scanner serial into the parameter dictionary. FPSDKWrapper.Scanner initializes the
 * library, picks an opened device whose ScannerData can be read, and polls it for an image plus a
 * template. FingerDB holds an in-memory template cache that merges three captures into one
 * registration template and rejects fingers already present. Finger slot numbers are stored in the
 * cache offset by one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DebugForm;
using ExtentionLib.Properties;
using DRAREREX.LocalizationForm;

using PersonExtentions;

using ZK_FP_EXT;


namespace ExtentionLib
{
  /// <summary>
  /// Runs resource localization and the dump collector setup on the first Init call only; later
  /// calls do nothing.
  /// </summary>
  static class InitSingleton
  {
    static bool _inited = false;

    internal static void Init()
    {
      if(!_inited)
      {
        UILocalizer.Get().LocalizeResource(typeof(Resources));
        Utility.EnableDumpCollector();
        _inited = true;
      }
    }
  }

  public class FingersExtentionMain: IPersonExtention
  {
    public bool OnlyForExistedUsers { get { return false; } }

    public string VisibleName { get {
      InitSingleton.Init();
      return Resources.ExtVisibleName; } }

    /// <summary>
    /// Returns a new set on each read, holding the single reader type ZK_FP_READER.
    /// </summary>
    public HashSet<string> SuiatableReaders { get {
      return new HashSet<string> { "ZK_FP_READER" }; } }

    public Image ExtentionImage { get { return null; } }

    public bool IsNotifySessionStatus(string readerType) { return false; }

    /// <summary>
    /// Shows the capture dialog modally and returns false if it closes with anything but OK,
    /// leaving the parameters unfilled. On OK the dialog's result is stored under zk_fingerprints
    /// and the scanner serial under serial_number, overwriting earlier values for those keys.
    /// </summary>
    public bool ProcessExtention(ExtentionData extentionData, ref Dictionary<string, object> extentionParams)
    {
      InitSingleton.Init();
      // A null dictionary is replaced by a new one, and because it is passed by ref the caller
      // receives it even when false is returned.
      extentionParams = extentionParams ?? new Dictionary<string, object>();
      using(var d = new FPCaptureForm(extentionData, extentionParams))
      {
        if(DialogResult.OK != d.ShowDialog())
          return false;
        extentionParams["zk_fingerprints"] = d.GetResult();
        extentionParams["serial_number"] = d.GetScannerSerial();
        return true;
      }
    }
  }

  /// <summary>
  /// P/Invoke layer over libzkfp.dll; the native calls return an SDKError code or a handle, and the
  /// code below treats IntPtr.Zero handles as failure.
  /// </summary>
  internal static class FPSDKWrapper
  {
    #region sdk-wrapper

    [System.Runtime.InteropServices.DllImport("libzkfp.dll", EntryPoint = "ZKFPM_Init")]
    static extern SDKError init();

    [System.Runtime.InteropServices.DllImport("libzkfp.dll", EntryPoint = "ZKFPM_Terminate")]
    static extern SDKError terminate();

    [System.Runtime.InteropServices.DllImport("libzkfp.dll", EntryPoint = "ZKFPM_GetDeviceCount")]
    static extern int getDeviceCount();

    [System.Runtime.InteropServices.DllImport("libzkfp.dll", EntryPoint = "ZKFPM_OpenDevice")]
    static extern IntPtr openDevice(int index);

    [System.Runtime.InteropServices.DllImport("libzkfp.dll", EntryPoint = "ZKFPM_CloseDevice")]
    static extern SDKError closeDevice(IntPtr handle);

    [System.Runtime.InteropServices.DllImport("libzkfp.dll", EntryPoint = "ZKFPM_GetCaptureParamsEx")]
    static extern SDKError getCaptureParamsEx(IntPtr handle, ref int width, ref int height, ref int dpi);

    [System.Runtime.InteropServices.DllImport("libzkfp.dll", EntryPoint = "ZKFPM_SetParameters")]
    static extern SDKError setParameter(IntPtr handle, ParamCodes nParamCode, IntPtr paramValue, int cbParamValue);

    [System.Runtime.InteropServices.DllImport("libzkfp.dll", EntryPoint = "ZKFPM_GetParameters")]
    static extern SDKError getParameter(IntPtr handle, ParamCodes nParamCode, IntPtr paramValue, ref int cbParamValue);

    [System.Runtime.InteropServices.DllImport("libzkfp.dll", EntryPoint = "ZKFPM_AcquireFingerprint")]
    static extern SDKError acquireFingerprint(IntPtr handle, IntPtr fpImage, uint cbFPImage, IntPtr fpTemplate, ref int cbTemplate);

    [System.Runtime.InteropServices.DllImport("libzkfp.dll", EntryPoint = "ZKFPM_AcquireFingerprintImage")]
    static extern SDKError acquireFingerprintImage(IntPtr handle, IntPtr fpImage, uint cbFPImage);

    [System.Runtime.InteropServices.DllImport("libzkfp.dll", EntryPoint = "ZKFPM_CreateDBCache")]
    static extern IntPtr createDBCache();

    [System.Runtime.InteropServices.DllImport("libzkfp.dll", EntryPoint = "ZKFPM_CloseDBCache")]
    static extern SDKError closeDBCache(IntPtr hDBCache);

    [System.Runtime.InteropServices.DllImport("libzkfp.dll", EntryPoint = "ZKFPM_AddRegTemplateToDBCache")]
    static extern SDKError addRegTemplateToDBCache(IntPtr hDBCache, uint fid, IntPtr fpTemplate, uint cbTemplate);

    [System.Runtime.InteropServices.DllImport("libzkfp.dll", EntryPoint = "ZKFPM_DelRegTemplateFromDBCache")]
    static extern SDKError delRegTemplateFromDBCache(IntPtr hDBCache, uint fid);

    [System.Runtime.InteropServices.DllImport("libzkfp.dll", EntryPoint = "ZKFPM_ClearDBCache")]
    static extern SDKError clearDBCache(IntPtr hDBCache);

    [System.Runtime.InteropServices.DllImport("libzkfp.dll", EntryPoint = "ZKFPM_GenRegTemplate")]
    static extern SDKError genRegTemplate(IntPtr hDBCache, IntPtr temp1, IntPtr temp2, IntPtr temp3, IntPtr regTemp, ref int cbRegTemp);

    [System.Runtime.InteropServices.DllImport("libzkfp.dll", EntryPoint = "ZKFPM_Identify")]
    static extern SDKError identify(IntPtr hDBCache, IntPtr fpTemplate, uint cbTemplate, ref int FID, ref int score);
    #endregion

    /// <summary>
    /// Byte size of the unmanaged buffers for captured templates and merged registration templates;
    /// the native calls receive it as capacity and write back the real length.
    /// </summary>
    static readonly int MAX_TEMPLATE_SIZE = 2048;

    /// <summary>
    /// Any exception from the native call, for example when the library cannot be loaded, is
    /// swallowed, so callers never see a failure here.
    /// </summary>
    internal static void Terminate()
    {
      try
      {
        terminate();
      }
      catch { }
    }

    /// <summary>
    /// Owns one native template cache handle. Templates are added under id slot+1, so slot 0 is
    /// stored as id 1 and RemoveFinger(0) deletes id 1.
    /// </summary>
    internal sealed class FingerDB: IDisposable
    {
      bool _disposed;
      readonly IntPtr _dbCacheHandle;

      FingerDB(IntPtr handle)
      {
        _dbCacheHandle = handle;
      }
      /// <summary>
      /// Builds a cache from existing templates keyed by slot. Null or empty templates are skipped;
      /// each other template is copied into a temporary unmanaged buffer, added under key+1, and
      /// the buffer is freed right after. On the first failed add the cache is cleared and that
      /// error returned with db left null; an empty dictionary yields an empty cache.
      /// </summary>
      internal static SDKError TryCreate(out FingerDB db, Dictionary<uint, byte[]> existed)
      {
        db = null;

        IntPtr dbHandle = createDBCache();
        if(dbHandle == IntPtr.Zero)
          return SDKError.INITLIB;

        foreach(var pair in existed)
        {
          if(pair.Value == null || pair.Value.Length == 0)
            continue;

          IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(pair.Value.Length);
          System.Runtime.InteropServices.Marshal.Copy(pair.Value, 0, ptr, pair.Value.Length);
          SDKError error =
            addRegTemplateToDBCache(dbHandle, pair.Key + 1, ptr, (uint)pair.Value.Length);
          System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
          if(SDKError.OK != error)
          {
            clearDBCache(dbHandle);
            return error;
          }
        }

        db = new FingerDB(dbHandle);
        return SDKError.OK;
      }

      /// <summary>
      /// Merges three captures of one finger into a registration template for slot fid, 0 to 9; any
      /// other fid or template count returns FAIL before any native call. The merged template is
      /// first matched against the cache, and only when no match is reported is it added under
      /// fid+1 and copied out as result.
      /// </summary>
      internal SDKError RegFinger(uint fid, List<byte[]> templates, out byte[] result)
      {
        result = null;

        if(!(fid < 10 && templates != null && templates.Count == 3))
          return SDKError.FAIL;

        var ptrs = new List<IntPtr>();
        foreach(var each in templates)
        {
          IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(each.Length);
          System.Runtime.InteropServices.Marshal.Copy(each, 0, ptr, each.Length);
          ptrs.Add(ptr);
        }

        // The merge writes into this buffer and sets szResult to the bytes actually used; the
        // finally block frees it on every path.
        IntPtr allocResult = System.Runtime.InteropServices.Marshal.AllocHGlobal(MAX_TEMPLATE_SIZE);
        int szResult = MAX_TEMPLATE_SIZE;

        try
        {
          SDKError error =
            genRegTemplate(_dbCacheHandle, ptrs[0], ptrs[1], ptrs[2], allocResult, ref szResult);
          ptrs.ForEach(x => System.Runtime.InteropServices.Marshal.FreeHGlobal(x));
          if(SDKError.OK != error)
            return error;

          int fidFound = -1, scoreFound = -1;
          // An OK result here means the new finger matches one already in the cache.
          error = identify(_dbCacheHandle, allocResult, (uint)szResult, ref fidFound, ref scoreFound);
          if(error == SDKError.OK)
          {
            // Instead of a template, result carries two bytes: the low byte of the matched id and
            // of the score, so id 260 and score 75 give 4 and 75.
            result = new byte[] { (byte)(fidFound & 0xFF), (byte)(scoreFound & 0xFF) };
            return SDKError.ALREADY_EXISTS;
          }

          // Stored under fid+1, the same offset TryCreate uses, so later identify calls also match
          // this finger.
          error = addRegTemplateToDBCache(_dbCacheHandle, fid + 1, allocResult, (uint)szResult);
          if(SDKError.OK != error)
            return error;

          result = new byte[szResult];
          System.Runtime.InteropServices.Marshal.Copy(allocResult, result, 0, szResult);
          return SDKError.OK;
        }
        finally
        {
          System.Runtime.InteropServices.Marshal.FreeHGlobal(allocResult);
        }
      }

      /// <summary>
      /// Deletes the template stored for the slot, using the same +1 offset as TryCreate and
      /// RegFinger.
      /// </summary>
      internal SDKError RemoveFinger(uint fid)
      {
        return delRegTemplateFromDBCache(_dbCacheHandle, fid + 1);
      }

      /// <summary>
      /// Runs once; only a call from Dispose clears the cache, and the class has no finalizer.
      /// </summary>
      private void Dispose(bool disposing)
      {
        if(!_disposed)
        {
          if(disposing)
            clearDBCache(_dbCacheHandle);

          _disposed = true;
        }
      }

      public void Dispose()
      {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
      }
    }

    /// <summary>
    /// Owns one opened device handle together with the ScannerData read from it; instances are made
    /// only by Connect.
    /// </summary>
    internal sealed class Scanner: IDisposable
    {
      bool _isDisposed;
      readonly IntPtr _devHandle;
      internal ScannerData Data { get; private set; }
      readonly System.Drawing.Imaging.ColorPalette _grayPalette;

      /// <summary>
      /// Rejects a zero handle. The palette is taken from a throwaway 8-bit indexed bitmap and
      /// rewritten so index c shows gray 255-c, so 10 shows as 245: the ramp is inverted compared
      /// with the one in Utils.
      /// </summary>
      Scanner(IntPtr devHandle, ScannerData data)
      {
        if(devHandle == IntPtr.Zero)
          throw new ArgumentNullException("Invalid scanner handle");
        _devHandle = devHandle;
        Data = data;
        _grayPalette = new Bitmap(Data.ImageDimentions.Width, Data.ImageDimentions.Height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed).Palette;
        Enumerable.Range(0, 255).ToList().ForEach(c => { _grayPalette.Entries[c] = Color.FromArgb(255, 255 - c, 255 - c, 255 - c); });
      }

      /// <summary>
      /// Polls the device for a finger every 200 ms for about 3 seconds or until the token is
      /// cancelled. Each attempt writes the raw image straight into the locked bitmap's pixel
      /// memory and the template into an unmanaged buffer; on the first OK the template bytes are
      /// copied out, the bitmap is unlocked and both are returned. Timeout or cancellation returns
      /// null.
      /// </summary>
      internal async System.Threading.Tasks.Task<Tuple<byte[], Bitmap>> TryEnrollAsync(System.Threading.CancellationToken token)
      {
        IntPtr fpTemplatePtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(MAX_TEMPLATE_SIZE);
        int cbTemplTEmp = MAX_TEMPLATE_SIZE;
        var sw = new System.Diagnostics.Stopwatch();
        sw.Start();

        var fingerImage = new Bitmap(Data.ImageDimentions.Width, Data.ImageDimentions.Height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
        fingerImage.Palette = _grayPalette;
        var bmpData = fingerImage.LockBits(new Rectangle(0, 0, Data.ImageDimentions.Width, Data.ImageDimentions.Height),
          System.Drawing.Imaging.ImageLockMode.WriteOnly, fingerImage.PixelFormat);
        while(!token.IsCancellationRequested && sw.ElapsedMilliseconds < 3000)
        {
          // cbTemplTEmp goes in as the buffer capacity and comes back as the template's real
          // length, which sizes the copy below.
          var error = acquireFingerprint(_devHandle, bmpData.Scan0, (uint)Data.ImageRawSize, fpTemplatePtr, ref cbTemplTEmp);
          if(error == SDKError.OK)
          {
            byte[] template = new byte[cbTemplTEmp];
            System.Runtime.InteropServices.Marshal.Copy(fpTemplatePtr, template, 0, cbTemplTEmp);
            fingerImage.UnlockBits(bmpData);
            System.Diagnostics.Trace.WriteLine(string.Format("ZK: {0}", error));
            return Tuple.Create(template, fingerImage);
          }
          System.Diagnostics.Trace.WriteLine(string.Format("ZK: {0}", error));
          try
          {
            // Cancellation during the wait ends the method with null instead of throwing.
            await System.Threading.Tasks.Task.Delay(200, token);
          }
          catch(OperationCanceledException) { return null; }
        }
        return null;
      }

      /// <summary>
      /// Reads a 4-byte integer parameter. The value is read from the buffer even on failure, so
      /// callers must rely on the return value; success needs error 0 and a reported size of
      /// exactly 4.
      /// </summary>
      static bool tryReadIntParameter(IntPtr devHandle, ParamCodes paramCode, out int value, out SDKError error)
      {
        int cb = 4;
        var ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(cb);
        error = getParameter(devHandle, paramCode, ptr, ref cb);
        value = System.Runtime.InteropServices.Marshal.ReadInt32(ptr);
        System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
        System.Diagnostics.Trace.WriteLine(String.Format("zkfp: read {0}, value: {1}, cb: {2}. Error: {3}", paramCode, value, cb, error));
        return (int)error == 0 && cb == 4;
      }

      /// <summary>
      /// Reads up to 500 bytes; the native call sets cb to the real length, which sizes the
      /// returned array and the copy. Success needs error 0 and at least one byte.
      /// </summary>
      static bool tryReadArrParameter(IntPtr devHandle, ParamCodes paramCode, out byte[] value, out SDKError error)
      {
        int maxcb = 500, cb = maxcb;
        var ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(cb);
        error = getParameter(devHandle, paramCode, ptr, ref cb);
        value = new byte[cb];
        System.Runtime.InteropServices.Marshal.Copy(ptr, value, 0, cb);
        System.Runtime.InteropServices.Marshal.FreeHGlobal(ptr);
        System.Diagnostics.Trace.WriteLine(String.Format("zkfp: read ar {0}, value: {1}, cb: {2}. Error: {3}", paramCode,
          string.Join(" ", value.Select(b => b.ToString("X2"))),
          cb, error));
        return (int)error == 0 && cb > 0;
      }

      /// <summary>
      /// Decodes the array parameter as UTF-8; on failure value is null and the read's error is
      /// passed out.
      /// </summary>
      static bool tryReadStrParameter(IntPtr devHandle, ParamCodes paramCode, out string value, out SDKError error)
      {
        byte[] arr;
        if(!tryReadArrParameter(devHandle, paramCode, out arr, out error))
        {
          value = null;
          return false;
        }
        value = System.Text.Encoding.UTF8.GetString(arr);
        return true;
      }

      /// <summary>
      /// Fills ScannerData from the device: width and height first, then DPI, raw image byte size
      /// and serial. Short-circuit evaluation stops at the first failed read, so error holds that
      /// read's code and later fields stay unset. Vendor, product and VIDPID are set to empty
      /// strings and AntifakeEnabled to false instead of being read.
      /// </summary>
      internal static SDKError readScannerData(IntPtr devHandle, int index, out ScannerData sData)
      {
        System.Diagnostics.Trace.WriteLine(String.Format("zkfp: connect. readScannerData {0}", index));
        sData = new ScannerData { ListIndex = index };

        SDKError error;
        int imgWidth, imgHeigth;
        if(!tryReadIntParameter(devHandle, ParamCodes.IMG_WIDTH, out imgWidth, out error)
          || !tryReadIntParameter(devHandle, ParamCodes.IMG_HEIGHT, out imgHeigth, out error))
        {
          System.Diagnostics.Trace.WriteLine(String.Format("zkfp: connect. readScannerData. wh bad {0}", error));
          return error;
        }
        sData.ImageDimentions = new Size(imgWidth, imgHeigth);
        sData.VendorName = string.Empty;
        sData.ProductName = string.Empty;

        if(!tryReadIntParameter(devHandle, ParamCodes.IMG_DPI, out sData.ImageDPI, out error)
          || !tryReadIntParameter(devHandle, ParamCodes.IMG_SIZE, out sData.ImageRawSize, out error)
          || !tryReadStrParameter(devHandle, ParamCodes.SERIAL, out sData.SerialNumber, out error))
        {
          System.Diagnostics.Trace.WriteLine(String.Format("zkfp: connect. readScannerData. other bad {0}", error));
          return error;
        }
        sData.VIDPID = string.Empty;

        sData.AntifakeEnabled = false;
        System.Diagnostics.Trace.WriteLine(String.Format("zkfp: connect. readScannerData. success: {0}", sData));
        return SDKError.OK;
      }

      /// <summary>
      /// Initializes the library, treating ALREADY_INIT as success so repeated connects work, then
      /// opens devices in order. The first device whose data reads and whose serial matches is kept
      /// open and returned; a null or empty serial accepts the first readable one. Every other
      /// opened device is closed again, and NO_DEVICE is returned when none qualifies.
      /// </summary>
      internal static SDKError Connect(string serial, out Scanner result)
      {
        System.Diagnostics.Trace.WriteLine("zkfp: connect 0");
        result = null;
        var error = init();
        if(error != SDKError.OK && error != SDKError.ALREADY_INIT)
        {
          System.Diagnostics.Trace.WriteLine(String.Format("zkfp: connect. init error {0}", error));
          return error;
        }
        int devCount = getDeviceCount();
        System.Diagnostics.Trace.WriteLine(String.Format("zkfp: connect. devcount {0}", devCount));
        if(devCount <= 0)
        {
          System.Diagnostics.Trace.WriteLine("zkfp: connect. ret - devcount 0");
          // A zero count becomes code -3, the same code Enumerate returns when it finds nothing; a
          // negative count is passed through as the error.
          return (SDKError)(devCount == 0 ? -3 : devCount);
        }

        for(int i = 0; i < devCount; i++)
        {
          System.Diagnostics.Trace.WriteLine(String.Format("zkfp: connect. try open {0}", i));
          IntPtr devHandle = openDevice(i);
          if(devHandle == IntPtr.Zero)
          {
            System.Diagnostics.Trace.WriteLine(String.Format("zkfp: connect. skipped {0} (unable to open)", i));
            continue;
          }
          System.Diagnostics.Trace.WriteLine(String.Format("zkfp: connect. opened {0}. Handle {1}", i, devHandle));
          ScannerData sData;
          if(SDKError.OK == readScannerData(devHandle, i, out sData)
              && (string.IsNullOrEmpty(serial) || serial == sData.SerialNumber))
          {
            System.Diagnostics.Trace.WriteLine(String.Format("zkfp: connect. it`s ok. index {0}.", i));
            result = new Scanner(devHandle, sData);
            return SDKError.OK;
          }
          closeDevice(devHandle);
        }

        System.Diagnostics.Trace.WriteLine("zkfp: connect. bad end.");
        return SDKError.NO_DEVICE;
      }

      /// <summary>
      /// Lists the data of each device that opens and reads successfully, closing each right after
      /// reading, so no handle stays open; ListIndex records the device's position.
      /// </summary>
      internal static SDKError Enumerate(out List<ScannerData> result)
      {
        result = new List<ScannerData>();
        var initResult = init();
        if(initResult != SDKError.OK && initResult != SDKError.ALREADY_INIT)
          return initResult;
        int devCount = getDeviceCount();
        if(devCount <= 0)
          return (SDKError)(devCount == 0 ? -3 : devCount);
        for(int i = 0; i < devCount; i++)
        {
          IntPtr devHandle = openDevice(i);
          if(devHandle == IntPtr.Zero)
            continue;
          ScannerData sData;
          if(SDKError.OK == readScannerData(devHandle, i, out sData))
            result.Add(sData);
          closeDevice(devHandle);
        }

        // A list that stays empty despite a nonzero device count is reported as -3 as well.
        return result.Count > 0 ? SDKError.OK : (SDKError)(-3);
      }

      private void Dispose(bool disposing)
      {
        if(!_isDisposed)
        {
          if(disposing && _devHandle != IntPtr.Zero)
            closeDevice(_devHandle);

          _isDisposed = true;
        }
      }

      public void Dispose()
      {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
      }
    }
  }

  [SuppressMessage("Usage", "CA2231:Переопределите метод Equals при реализации оператора равенства", Justification = "не нужен, просто контейнер данных")]
  [SuppressMessage("Usage", "CA1815:Переопределите Equals и оператор равенства для структур значений", Justification = "не нужен, просто контейнер данных")]
  internal struct ScannerData
  {
    internal int ListIndex;
    internal Size ImageDimentions;
    internal int ImageDPI;
    internal int ImageRawSize;
    internal string VIDPID;
    internal bool AntifakeEnabled;
    internal string VendorName;
    internal string ProductName;
    internal string SerialNumber;

    /// <summary>
    /// Formats product, vendor and serial through a resource string; after readScannerData the
    /// first two are empty.
    /// </summary>
    public override string ToString()
    {
      return String.Format(Resources.ScannerInfoFmt, ProductName, VendorName, SerialNumber);
    }
  }
}
