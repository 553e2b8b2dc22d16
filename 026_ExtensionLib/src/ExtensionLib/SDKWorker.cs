/*
 * Drives a fingerprint reader on its own background thread. Start launches captureProc, which
 * initializes the native library, registers the state and image callbacks and then polls. While
 * BeginCapture has set the capture flag, it enrolls repeatedly and raises OnCaptureResult for each
 * template of higher quality than the last one; setup failures raise OnCaptureFailed instead.
 * StopCapture cancels the current native call and clears the flag, and Stop ends the loop and
 * waits for the thread. The caller's thread and the capture thread share two volatile flags, the
 * SDK handle and an image buffer guarded by a lock.
 */
namespace ExtensionLib
{
  using System;
  using System.Drawing;
  using System.IO;
  using System.Reflection;
  using System.Runtime.InteropServices;
  using System.Threading;

  internal class SDKWorker
  {
    // internal event - - - - -
    internal event EventHandler<CaptureEventArgs> OnCaptureResult;
    internal event EventHandler<CaptureFailedEventArgs> OnCaptureFailed;

    // constructor and methods - - - - -
    internal SDKWorker()
    {
      _sdkHandle = IntPtr.Zero;
      _mainThreadAlive = false;
      _captureFingerFlag = false;
      _captureThread = null;
      _imageBytesLocker = new Object();
      _lastImageBytes = null;
      // The delegates are kept in fields so they stay reachable while native code holds the
      // function pointers made from them. Without this, the garbage collector could reclaim a
      // delegate the SDK still calls.
      _cic = image_callback;
      _csc = state_callback;
    }

    private void raiseCaptureResult(Bitmap fingerprintPicture, ref TorlarelSDKWrapper.BSSDK_TEMPLATE_DATA template)
    {
      // Copying the handler to a local keeps a concurrent unsubscribe from making it null between
      // the check and the call.
      EventHandler<CaptureEventArgs> handler = OnCaptureResult;
      if (handler != null)
      {
        handler(this, new CaptureEventArgs(fingerprintPicture, ref template));
      }
    }

    private void raiseCaptureFailed(string error)
    {
      EventHandler<CaptureFailedEventArgs> handler = OnCaptureFailed;
      if (handler != null)
      {
        handler(this, new CaptureFailedEventArgs(error));
      }
    }

    internal void Start(int? quality)
    {
      // The requested quality is clamped to the Utils range: 10 becomes 25, 150 becomes 100 and 70
      // stays 70. Null leaves the SDK's own setting untouched.
      _quality = (quality == null ? default(int?) : Math.Min(Utils.QUALITY_MAX, Math.Max(Utils.QUALITY_MIN, (int)quality)));
      // Later calls while a thread is alive don't start another one.
      if (_captureThread == null || !_captureThread.IsAlive)
      {
        // A new thread starts idle and waits for BeginCapture.
        _captureFingerFlag = false;
        _mainThreadAlive = true;
        _captureThread = new Thread(captureProc);
        _captureThread.Start();
      }
    }

    internal void Stop()
    {
      _captureFingerFlag = false;
      _mainThreadAlive = false;
      if (_captureThread != null && _captureThread.IsAlive)
      {
        // The loop checks the alive flag every 50 ms. If the thread has not ended after two
        // seconds, this throws InvalidOperationException instead of waiting further.
        if (!_captureThread.Join(2000))
        {
          throw new InvalidOperationException("Unable to terminate capture thread!");
        }
      }
    }

    internal void BeginCapture()
    {
      // The capture thread sees the flag on its next pass, at most about half a second later.
      _captureFingerFlag = true;
    }

    internal void StopCapture()
    {
      if (_sdkHandle != IntPtr.Zero)
      {
        // The handle is nonzero only between a successful initialization and the uninitialization
        // on the capture thread.
        TorlarelSDKWrapper.fpsdk5_cancel(_sdkHandle);
      }
      _captureFingerFlag = false;
    }

    internal bool Compare(ref TorlarelSDKWrapper.BSSDK_TEMPLATE_DATA t1, ref TorlarelSDKWrapper.BSSDK_TEMPLATE_DATA t2)
    {
      // Uses the live SDK handle, so the capture thread must already have initialized the library.
      return TorlarelSDKWrapper.fpsdk5_compare(_sdkHandle, ref t1, ref t2);
    }

    private void captureProc()
    {
      string oldCurrentDirectory = Environment.CurrentDirectory;
      // Initialization runs with the working directory set to the FS80Libs folder next to this
      // assembly, and each exit path below restores the previous directory.
      Environment.CurrentDirectory = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "FS80Libs");
      IntPtr SDKHandle;
      TorlarelSDKWrapper.BSSDKErrors bsse;
      try
      {
        bsse = TorlarelSDKWrapper.fpsdk5_init_library(out SDKHandle);
      }
      catch
      {
        // An exception from the native call, such as the library failing to load, is reported as
        // ERROR_LIBS. A non-OK result code is reported as ERROR_SCANNER.
        Environment.CurrentDirectory = oldCurrentDirectory;
        raiseCaptureFailed(Properties.Resources.ERROR_LIBS);
        return;
      }
      if (bsse != TorlarelSDKWrapper.BSSDKErrors.OK)
      {
        Environment.CurrentDirectory = oldCurrentDirectory;
        raiseCaptureFailed(Properties.Resources.ERROR_SCANNER);
        return;
      }
      Environment.CurrentDirectory = oldCurrentDirectory;
      _sdkHandle = SDKHandle;
      TorlarelSDKWrapper.fpsdk5_set_state_callback(_sdkHandle, IntPtr.Zero, _csc);
      TorlarelSDKWrapper.fpsdk5_set_image_callback(_sdkHandle, IntPtr.Zero, _cic);
      if (_quality != null)
      {
        bsse = TorlarelSDKWrapper.SetQuality(_sdkHandle, (int)_quality);
        if (bsse != TorlarelSDKWrapper.BSSDKErrors.OK)
        {
          raiseCaptureFailed(Properties.Resources.ERROR_QUALITY_SET);
          return;
        }
      }
      // Best quality reported so far in the current capture session; null means none yet.
      uint? lastQuality = null;
      TorlarelSDKWrapper.BSSDK_TEMPLATE_DATA template = new TorlarelSDKWrapper.BSSDK_TEMPLATE_DATA();
      while (_mainThreadAlive)
      {
        Console.WriteLine("heartbit");
        if (_captureFingerFlag)
        {
          int quality;
          if (TorlarelSDKWrapper.fpsdk5_enroll(_sdkHandle, ref template, out quality) != TorlarelSDKWrapper.BSSDKErrors.OK)
          {
            // A failed enrollment is retried after 100 ms, skipping the longer wait at the end of
            // the loop.
            Thread.Sleep(100);
            continue;
          }
          // Only improvements are reported: with enrollment qualities 40, 35 and 60, events are
          // raised for 40 and 60. The flags are checked again because Stop or StopCapture may have
          // run during the native call.
          if (_captureFingerFlag && _mainThreadAlive && (lastQuality == null || (uint)lastQuality < template.quality))
          {
            lastQuality = (uint?)template.quality;
            // Holding the lock keeps image_callback from overwriting the frame while the bitmap is
            // built. The event handlers also run here, on the capture thread, with the lock held.
            lock (_imageBytesLocker)
            {
              raiseCaptureResult(Utils.CreateFingerBitmap(_lastImageBytes), ref template);
            }
          }
        }
        else
        {
          // Clearing the best quality makes the next capture session report its first template.
          lastQuality = null;
        }
        // The pause of up to 10 × 50 ms is split into slices so that Stop is noticed within 50 ms.
        for (int i = 0; i < 10; i++)
        {
          if (!_mainThreadAlive)
          {
            break;
          }
          Thread.Sleep(50);
        }
      }
      // Zeroing the handle after uninitializing makes StopCapture skip the cancel call.
      TorlarelSDKWrapper.fpsdk5_uninit(out SDKHandle);
      _sdkHandle = IntPtr.Zero;
      Console.WriteLine("Capture thread ends!!!");
    }

    // state_callback - - - - -
    private void state_callback(IntPtr ctx, UInt32 message)
    {
      TorlarelSDKWrapper.FingerMessage fingerMessage = (TorlarelSDKWrapper.FingerMessage)message;
      Console.WriteLine("enroll message - " + fingerMessage.ToString());
    }

    // image_callback - - - - -
    private void image_callback(IntPtr ctx, IntPtr ptr, UInt32 length)
    {
      lock (_imageBytesLocker)
      {
        // The buffer is sized from the first frame only. Later frames are copied into the same
        // array, up to its stored length.
        if (_lastImageBytes == null)
        {
          _lastImageBytes = new byte[length];
        }
        Marshal.Copy(ptr, _lastImageBytes, 0, _lastImageBytes.Length);
      }
    }

    // finals - - - - -
    #region

    private IntPtr _sdkHandle;
    /// <summary>
    /// Written by the caller's thread and read by the capture thread; volatile makes each read see
    /// the latest write.
    /// </summary>
    private volatile bool _mainThreadAlive;
    private volatile bool _captureFingerFlag;
    private Thread _captureThread;
    private int? _quality;
    private Object _imageBytesLocker;
    private byte[] _lastImageBytes;
    private TorlarelSDKWrapper.torlarelsdk5_image_callback_func _cic;
    private TorlarelSDKWrapper.torlarelsdk5_state_callback_func _csc;

    #endregion
  }
}
