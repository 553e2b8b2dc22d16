/*
 * Helpers for the capture UI: three methods set a picture, label text or enabled state through the
 * owning form's Invoke, so code off the UI thread can update controls, and CreateFingerBitmap
 * turns raw 8-bit scanner bytes into a grayscale bitmap.
 */
using System;
using System.Linq;

namespace ExtentionLib
{
  internal static class Utils
  {
    static System.Drawing.Imaging.ColorPalette _grayPalette;
    /// <summary>
    /// Straight gray ramp over all 256 entries, index c showing gray c, taken from a throwaway
    /// 8-bit bitmap's palette.
    /// </summary>
    static Utils()
    {
      _grayPalette = new System.Drawing.Bitmap(320, 480, System.Drawing.Imaging.PixelFormat.Format8bppIndexed).Palette;
      Enumerable.Range(0, 256).ToList()
        .ForEach(c => { _grayPalette.Entries[c] = System.Drawing.Color.FromArgb(255, c, c, c); });
    }

    /// <summary>
    /// Invoke is synchronous: the caller waits until the UI thread has set the image.
    /// </summary>
    internal static void InvokeSetPicture(System.Windows.Forms.PictureBox pictureBox, System.Drawing.Image picture)
    {
      pictureBox.FindForm().Invoke(new Action<System.Windows.Forms.PictureBox, System.Drawing.Image>(
        (x, y) =>
        {
          x.Image = y;
        }), pictureBox, picture);
    }

    internal static void InvokeSetLabelText(System.Windows.Forms.Label label, string text)
    {
      label.FindForm().Invoke(new Action<System.Windows.Forms.Label, string>(
        (x, y) =>
        {
          x.Text = y;
        }), label, text);
    }

    internal static void InvokeSetControlEnabled(System.Windows.Forms.Control ctrl, bool isEnabled)
    {
      ctrl.FindForm().Invoke(new Action<System.Windows.Forms.Control, bool>(
        (x, y) =>
        {
          x.Enabled = y;
        }), ctrl, isEnabled);
    }

    /// <summary>
    /// raw is copied byte for byte from Scan0, so it must hold width times height pixels with no
    /// row padding; 320 by 480 needs 153600 bytes.
    /// </summary>
    internal static System.Drawing.Bitmap CreateFingerBitmap(byte[] raw, int width, int height)
    {
      var result = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
      result.Palette = _grayPalette;
      var bmpData = result.LockBits(new System.Drawing.Rectangle(0, 0, width, height),
          System.Drawing.Imaging.ImageLockMode.WriteOnly, result.PixelFormat);
      IntPtr pNative = bmpData.Scan0;
      System.Runtime.InteropServices.Marshal.Copy(raw, 0, pNative, raw.Length);
      result.UnlockBits(bmpData);
      return result;
    }
  }
}
