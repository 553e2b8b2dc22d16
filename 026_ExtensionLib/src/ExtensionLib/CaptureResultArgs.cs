/*
 * Event payloads for the capture worker. A successful capture carries the rendered fingerprint
 * bitmap and a copy of the managed template struct. A failed capture carries a message string.
 */
namespace ExtensionLib
{
  using System;
  using System.Drawing;
  internal class CaptureEventArgs : EventArgs
  {
    internal Bitmap FingerprintPicture { get; private set; }
    internal TorlarelSDKWrapper.BSSDK_TEMPLATE_DATA Template { get; private set; }

    internal CaptureEventArgs(Bitmap fingerprintPicture, ref TorlarelSDKWrapper.BSSDK_TEMPLATE_DATA template)
    {
      FingerprintPicture = fingerprintPicture;
      Template = template;
    }
  }

  internal class CaptureFailedEventArgs : EventArgs
  {
    internal string Error { get; private set; }

    internal CaptureFailedEventArgs(string error)
    {
      Error = error;
    }
  }
}
