/*
 * Helpers that set control properties through the owning form's Invoke, which blocks until the UI
 * thread runs the setter. They also build 8-bit grayscale bitmaps from raw scanner bytes. The
 * shared palette maps raw value c to gray c (0 black, 255 white), not inverted as in Scanner.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ExtensionLib {
    static class Utils {
        static private ColorPalette _grayPalette;
		
        static Utils() {
            // The bitmap exists only to obtain a ColorPalette, which has no public constructor;
            // its size has no effect.
            _grayPalette = new Bitmap(320, 480, PixelFormat.Format8bppIndexed).Palette;
            Enumerable.Range(0, 256).ToList().ForEach((c) => _grayPalette.Entries[c] = Color.FromArgb(255, c, c, c));
        }
		
        internal static void InvokeSetPicture(PictureBox pictureBox, Image picture) {
            pictureBox.FindForm().Invoke(new Action<PictureBox, Image>((x, y) => x.Image = y), pictureBox, picture);
        }

        internal static void InvokeSetLabelText(Label label, String text) {
            label.FindForm().Invoke(new Action<Label, String>((x, y) => x.Text = y), label, text);
        }

        internal static void InvokeSetControlEnabled(Control ctrl, Boolean isEnabled) {
            ctrl.FindForm().Invoke(new Action<Control, Boolean>((x, y) => x.Enabled = y), ctrl, isEnabled);
        }

        internal static Bitmap CreateFingerBitmap(Byte[] raw, Int32 width, Int32 height) {
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format8bppIndexed);

            bitmap.Palette = _grayPalette;

            // Будем менять растровые данные
            BitmapData bmpData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, bitmap.PixelFormat);
            // Получаем указатель на корень данных
            IntPtr ptrFirstPixel = bmpData.Scan0;
            // The copy ignores Stride, so rows line up only when stride equals width, which holds
            // when width is a multiple of 4. For example, width 302 gives stride 304. raw must not
            // exceed Stride * height.
            Marshal.Copy(raw, 0, ptrFirstPixel, raw.Length);
            bitmap.UnlockBits(bmpData);

            return bitmap;
        }
    }
}
