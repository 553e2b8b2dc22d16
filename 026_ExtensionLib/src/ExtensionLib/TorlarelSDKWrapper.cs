/*
 * Declares the cdecl entry points of fingerprintsdk5.dll and the delegate types the SDK calls back
 * through. The native calls take templates as unmanaged buffers, so the enroll and compare
 * wrappers copy template bytes between managed arrays and memory from Marshal.AllocHGlobal,
 * freeing it after each call. SetQuality uses the same pattern for the generic parameter call. The
 * two enums name the SDK's result codes and the bit flags in state messages.
 */
namespace ExtensionLib
{
  using System;
  using System.Runtime.InteropServices;

  internal class TorlarelSDKWrapper
  {
    // constants - - - - -
    internal const int FINGERPRINT_DEFAULT_QUALITY = 85;
    internal const int FINGERPRINT_PRESENT_QUALITY = 25;
    /// <summary>
    /// Byte size of one template; enroll allocates and copies exactly this many bytes.
    /// </summary>
    internal const int FINGERPRINT_TEMPLATE_SIZE = 384;
    /// <summary>
    /// Parameter id that SetQuality passes to fpsdk5_set_parameter.
    /// </summary>
    private const int FPSDK5_TEMPLATE_QUALITY_PARAM_ID = 1;

    // delegate - - - - -
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void torlarelsdk5_image_callback_func(IntPtr ctx, IntPtr ptr, UInt32 length);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void torlarelsdk5_state_callback_func(IntPtr ctx, UInt32 message);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void torlarelsdk5_distance_callback_func(IntPtr ctx, Int32 distance);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate void torlarelsdk5_shift_callback_func(IntPtr ctx, IntPtr data);

    // import - - - - -
    [DllImport("fingerprintsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
    internal static extern BSSDKErrors fpsdk5_init_library(out IntPtr handle);
    [DllImport("fingerprintsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
    internal static extern BSSDKErrors fpsdk5_uninit(out IntPtr handle);
    [DllImport("fingerprintsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int fpsdk5_image_width(IntPtr handle);
    [DllImport("fingerprintsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int fpsdk5_image_height(IntPtr handle);
    [DllImport("fingerprintsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern BSSDKErrors fpsdk5_set_parameter(IntPtr handle, int id, IntPtr value);
    [DllImport("fingerprintsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern Boolean fpsdk5_compare(IntPtr handle, ref TemplateDataPrivate t1, ref TemplateDataPrivate t2);
    [DllImport("fingerprintsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
    internal static extern void fpsdk5_set_image_callback(IntPtr handle,
                                                          IntPtr ctx,
                                                          [MarshalAs(UnmanagedType.FunctionPtr)] torlarelsdk5_image_callback_func callback);
    [DllImport("fingerprintsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
    internal static extern void fpsdk5_set_state_callback(IntPtr handle,
                                                          IntPtr ctx,
                                                          [MarshalAs(UnmanagedType.FunctionPtr)] torlarelsdk5_state_callback_func callback);
    [DllImport("fingerprintsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern BSSDKErrors fpsdk5_enroll(IntPtr handle, IntPtr templ);
    [DllImport("fingerprintsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
    private static extern BSSDKErrors fpsdk5_enroll_quality(IntPtr handle, IntPtr templ, out int quality);
    [DllImport("fingerprintsdk5.dll", CallingConvention = CallingConvention.Cdecl)]
    internal static extern BSSDKErrors fpsdk5_cancel(IntPtr handle);

    // internal enum - - - - -
    internal enum BSSDKErrors
    {
      OK,
      /// <summary>
      /// OK is 0, then numbering jumps to 3 and counts up, so DEVICE_NOT_FOUND is 4 and CANCELED is
      /// 14. Codes 1 and 2 have no name here.
      /// </summary>
      ALREADY_OPENED = 3,
      DEVICE_NOT_FOUND,
      SCANNER_ERROR,
      DEVICE_NOT_OPENED,
      MEM,
      NOT_SUPPORTED,
      NOT_FOUND,
      BUSY,
      ENROLL_FAILED,
      INVALID_ARGUMENT,
      DEVICE_UNPLUGGED,
      CANCELED,
    }

    // internal enum - - - - -
    [Flags]
    internal enum FingerMessage
    {
      /// <summary>
      /// Each value is a single bit, so one message can combine several: 17 is MoveLeft plus
      /// FingerPresent and prints as "MoveLeft, FingerPresent".
      /// </summary>
      Unknown = 0,
      MoveLeft = 1,
      MoveRight = 2,
      MoveTop = 4,
      MoveBottom = 8,
      FingerPresent = 16,
      TakeFingerOff = 32,
      Finished = 64,
      LowQuality = 128,
      StartMatch = 256,
      Error = 512
    }

    // internal struct - - - - -
    internal struct BSSDK_TEMPLATE_DATA
    {
      /// <summary>
      /// Managed template form, whose data is a managed byte array that the native side can't take
      /// directly.
      /// </summary>
      internal uint id;
      internal int size;
      internal int quality;
      internal byte[] data;
    }

    // private struct - - - - -
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct TemplateDataPrivate
    {
      /// <summary>
      /// Native layout with no padding (Pack = 1): three 4-byte fields, then the data pointer. That
      /// totals 20 bytes in a 64-bit process and 16 in a 32-bit one.
      /// </summary>
      internal uint id;
      internal int size;
      internal int quality;
      internal IntPtr data;
    }

    // internal static methods - - - - -
    internal static BSSDKErrors SetQuality(IntPtr handle, int value)
    {
      // The value is written into a 4-byte unmanaged block whose address is passed. The block is
      // freed once the call returns.
      IntPtr ptr = Marshal.AllocHGlobal(sizeof(int));                   // - - - 4
      Marshal.Copy(new Int32[] { value }, 0, ptr, 1);
      BSSDKErrors bsse = fpsdk5_set_parameter(handle, FPSDK5_TEMPLATE_QUALITY_PARAM_ID, ptr);
      Marshal.FreeHGlobal(ptr);
      return bsse;
    }

    internal static Boolean fpsdk5_compare(IntPtr handle, ref BSSDK_TEMPLATE_DATA t1, ref BSSDK_TEMPLATE_DATA t2)
    {
      // Only size and data are copied across, so id and quality of the native copies stay zero.
      TemplateDataPrivate nativeTemplate1 = new TemplateDataPrivate
      {
        size = t1.size,
        data = Marshal.AllocHGlobal(t1.data.Length)
      };
      Marshal.Copy(t1.data, 0, nativeTemplate1.data, t1.data.Length);
      TemplateDataPrivate nativeTemplate2 = new TemplateDataPrivate
      {
        size = t2.size,
        data = Marshal.AllocHGlobal(t2.data.Length)
      };
      Marshal.Copy(t2.data, 0, nativeTemplate2.data, t2.data.Length);
      // Both temporary buffers are freed after the native comparison returns.
      Boolean isMatch = fpsdk5_compare(handle, ref nativeTemplate1, ref nativeTemplate2);
      Marshal.FreeHGlobal(nativeTemplate1.data);
      Marshal.FreeHGlobal(nativeTemplate2.data);
      return isMatch;
    }

    internal static BSSDKErrors fpsdk5_enroll(IntPtr handle, ref BSSDK_TEMPLATE_DATA templ, out int quality)
    {
      IntPtr ptr = Marshal.AllocHGlobal(FINGERPRINT_TEMPLATE_SIZE);
      // On failure templ keeps its previous contents. On success, quality, size and a new 384-byte
      // data array are set, while id is left as it was.
      BSSDKErrors bsse = fpsdk5_enroll_quality(handle, ptr, out quality);
      if (bsse == BSSDKErrors.OK)
      {
        templ.quality = quality;
        templ.size = FINGERPRINT_TEMPLATE_SIZE;
        templ.data = new byte[FINGERPRINT_TEMPLATE_SIZE];
        Marshal.Copy(ptr, templ.data, 0, FINGERPRINT_TEMPLATE_SIZE);
      }
      // The unmanaged buffer is freed on both paths.
      Marshal.FreeHGlobal(ptr);
      return bsse;
    }
  }
}
