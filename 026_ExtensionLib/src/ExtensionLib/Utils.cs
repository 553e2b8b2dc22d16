/*
 * Shared helpers: a 256-level gray palette built once, and the quality range used by the form and
 * the capture worker. It also holds wrappers that run control updates on the owning form's thread
 * through Form.Invoke and wait for them, and a conversion of a raw 8-bit frame into a 320 × 480
 * indexed bitmap.
 */
namespace ExtensionLib
{
  using System;
  using System.Drawing;
  using System.Drawing.Imaging;
  using System.Linq;
  using System.Runtime.InteropServices;
  using System.Windows.Forms;

  internal static class Utils
  {
    /// <summary>
    /// Taken from a throwaway 8-bit indexed bitmap so it already has 256 entries, which the static
    /// constructor then fills.
    /// </summary>
    private static ColorPalette _grayPalette = new Bitmap(320, 480, PixelFormat.Format8bppIndexed).Palette;

    internal static readonly int QUALITY_MIN = 25;
    internal static readonly int QUALITY_MAX = 100;

    /// <summary>
    /// Entry c gets gray level c, so entry 128 is (128,128,128), for entries 0 to 255.
    /// </summary>
    static Utils()
    {
      (from c
       in Enumerable.Range(0, 256)
       select c).ToList().ForEach(c => { _grayPalette.Entries[c] = Color.FromArgb(255, c, c, c); });
    }

    internal static void InvokeSetPicture(PictureBox pictureBox, Image picture)
    {
      // The previous image is disposed before the new one is set.
      pictureBox.FindForm().Invoke(new Action<PictureBox, Image>(
                                   (x, y) => { if (x.Image != null) { x.Image.Dispose(); } x.Image = y; }),
                                   pictureBox, picture);
    }

    internal static void InvokeSetLabelText(Label label, string text)
    {
      label.FindForm().Invoke(new Action<Label, string>((x, y) => { x.Text = y; }), label, text);
    }

    internal static void InvokeSetControlVisibility(Control ctrl, Boolean isVisible)
    {
      ctrl.FindForm().Invoke(new Action<Control, Boolean>((x, y) => { x.Visible = y; }), ctrl, isVisible);
    }

    internal static void InvokeSetControlEnabled(Control ctrl, Boolean isEnabled)
    {
      ctrl.FindForm().Invoke(new Action<Control, Boolean>((x, y) => { x.Enabled = y; }), ctrl, isEnabled);
    }

    internal static Bitmap CreateFingerBitmap(byte[] raw)
    {
      Bitmap fingerBitmap = new Bitmap(320, 480, PixelFormat.Format8bppIndexed);
      fingerBitmap.Palette = _grayPalette;
      BitmapData bmpData = fingerBitmap.LockBits(new Rectangle(0, 0, 320, 480), ImageLockMode.WriteOnly, fingerBitmap.PixelFormat);
      IntPtr ptr = bmpData.Scan0;
      // With width 320 the 8-bit stride is already a multiple of 4, so rows are contiguous. A full
      // frame is 320 × 480 = 153600 bytes, copied straight from Scan0.
      Marshal.Copy(raw, 0, ptr, raw.Length);
      fingerBitmap.UnlockBits(bmpData);
      return fingerBitmap;
    }
  }
}
