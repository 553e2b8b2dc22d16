/*
 * Turns scanner output into things the UI can show: numeric message codes and wrapper error values
 * become resource strings, raw 8-bit palm images become grayscale bitmaps, and control updates are
 * marshalled onto the thread that owns each control's form. The static constructor builds the gray
 * palette and the message table once, before any member is used, and every caller then shares
 * them. The picture and grid-row helpers use Invoke and wait for the UI thread, while the label,
 * visibility, enabled and colour helpers use BeginInvoke and return at once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ExtensionLib.Properties;

namespace ExtensionLib
{
    internal static class PvscrUtils
    {
        /// <summary>
        /// One palette shared by every bitmap from CreatePalmBitmap, so each pixel byte is read
        /// directly as a gray level.
        /// </summary>
        private static ColorPalette _grayPalette;
        private static Dictionary<int, string> _scannerMessagesSync;

        internal static int PALM_TEMPLATE_BASE64_SIZE = 8716;

        static PvscrUtils()
        {
            // ColorPalette has no public constructor, so the palette is taken from a temporary
            // indexed bitmap. The getter hands back a copy, which is why the edited copy is kept
            // and assigned to each new bitmap.
            _grayPalette = new Bitmap(320, 480, PixelFormat.Format8bppIndexed).Palette;
            // Fills all 256 entries with opaque gray, so index c maps to (255, c, c, c); for
            // example, pixel byte 128 shows as mid-gray.
            Enumerable.Range(0, 256).ToList().ForEach(c => _grayPalette.Entries[c] = Color.FromArgb(255, c, c, c));

            _scannerMessagesSync = new Dictionary<int, string>
            {
                { 0x0000000, Resources.INFO0000},
                { 0x0001000, Resources.INFO1000},
                { 0x0001001, Resources.INFO1001},
                { 0x0001002, Resources.INFO1002},
                { 0x0001003, Resources.INFO1003},
                { 0x0001004, Resources.INFO1004},
                { 0x0001005, Resources.INFO1005},
                { 0x0001006, Resources.INFO1006},
                { 0x0001007, Resources.INFO1007},
                { 0x0001008, Resources.INFO1008},
                { 0x0001009, Resources.INFO1009},
                { 0x000100a, Resources.INFO100A},
                { 0x000100b, Resources.INFO100B},
                { 0x000100c, Resources.INFO100C},
                { 0x000100d, Resources.INFO100D},
                { 0x000100e, Resources.INFO100E},
                { 0x000100f, Resources.INFO100F},
                { 0x0001010, Resources.INFO1010},
                { 0x0001011, Resources.INFO1011},
                { 0x0001012, Resources.INFO1012},
                { 0x0001013, Resources.INFO1013},
                { 0x0001014, Resources.INFO1014},
                { 0x0001015, Resources.INFO1015},
                { 0x0001016, Resources.INFO1016},
                { 0x0001017, Resources.INFO1017},
                { 0x0001018, Resources.INFO1018},
                { 0x0001019, Resources.INFO1019},
                { 0x000101a, Resources.INFO101A},
                { 0x000101b, Resources.INFO101B},
                { 0x000101c, Resources.INFO101C},
                { 0x000101d, Resources.INFO101D},
                { 0x000101e, Resources.INFO101E},
                { 0x000101f, Resources.INFO101F},
                { 0x0001020, Resources.INFO1020},
                { 0x0001021, Resources.INFO1021},
                { 0x0001022, Resources.INFO1022},
                { 0x0001023, Resources.INFO1023},
                { 0x0001024, Resources.INFO1024},
                { 0x0001025, Resources.INFO1025},
                { 0x0001026, Resources.INFO1026},
                { 0x0001027, Resources.INFO1027},
                { 0x0001028, Resources.INFO1028}
            };
        }

        internal static string GetMessageInfo(int messageValue)
        {
            string result;
            // Any code missing from the table gets the same text as code 0, so callers always
            // receive a string and never an exception.
            if (!_scannerMessagesSync.TryGetValue(messageValue, out result))
            {
                result = Resources.INFO0000;
            }

            return result;
        }

        /// <summary>
        /// Extension method on the wrapper's error enum; any value not listed, including undefined
        /// numbers cast to the enum, falls through to ERROR_UNKNOWN.
        /// </summary>
        internal static string GetErrorMessage(this PVSWrapper.Errors err)
        {
            switch (err)
            {
                case PVSWrapper.Errors.OK:
                    return Resources.ERROR_OK;
                case PVSWrapper.Errors.ALREADY_OPENED:
                    return Resources.ERROR_ALREADY_OPENED;
                case PVSWrapper.Errors.DEVICE_NOT_FOUND:
                    return Resources.ERROR_DEVICE_NOT_FOUND;
                case PVSWrapper.Errors.SCANNER_ERROR:
                    return Resources.ERROR_SCANNER_ERROR;
                case PVSWrapper.Errors.DEVICE_NOT_OPENED:
                    return Resources.ERROR_DEVICE_NOT_OPENED;
                case PVSWrapper.Errors.MEM:
                    return Resources.ERROR_MEM;
                case PVSWrapper.Errors.NOT_SUPPORTED:
                    return Resources.ERROR_NOT_SUPPORTED;
                case PVSWrapper.Errors.BUSY:
                    return Resources.ERROR_BUSY;
                case PVSWrapper.Errors.ENROLL_FAILED:
                    return Resources.ERROR_ENROLL_FAILED;
                case PVSWrapper.Errors.INVALID_ARGUMENT:
                    return Resources.ERROR_INVALID_ARGUMENT;
                case PVSWrapper.Errors.DEVICE_UNPLUGGED:
                    return Resources.ERROR_DEVICE_UNPLUGGED;
                case PVSWrapper.Errors.CANCELED:
                    return Resources.ERROR_CANCELED;
                case PVSWrapper.Errors.INIT_LIBRARY_ERROR:
                    return Resources.ERROR_INIT_LIBRARY;
                default:
                    return Resources.ERROR_UNKNOWN;
            }
        }

        internal static void InvokeSetPicture(PictureBox pictureBox, Image picture)
        {
            // Invoke blocks until the UI thread runs the delegate. The box's previous image is
            // disposed there, so the box takes ownership of the image passed in and the caller
            // must not dispose or reuse it. The picture box must already be on a form.
            pictureBox.FindForm().Invoke(new Action<PictureBox, Image>((x, y) =>
            {
                if (x.Image != null)
                {
                    x.Image.Dispose();
                }
                x.Image = y;
            }), pictureBox, picture);
        }

        internal static void InvokeSetLabelText(Label label, string text)
        {
            // BeginInvoke queues the update and returns without waiting; if the label has no form
            // yet, the null check means the update is silently dropped.
            label.FindForm()?.BeginInvoke(new Action<Label, string>((x, y) => { x.Text = y; }), label, text);
        }

        internal static void InvokeSetControlVisibility(Control ctrl, bool isVisible)
        {
            ctrl.FindForm()?.BeginInvoke(new Action<Control, bool>((x, y) => { x.Visible = y; }), ctrl, isVisible);
        }

        internal static void InvokeSetControlEnabled(Control ctrl, bool isEnabled)
        {
            ctrl.FindForm()?.BeginInvoke(new Action<Control, bool>((x, y) => { x.Enabled = y; }), ctrl, isEnabled);
        }

        internal static void InvokeSetLabelForeColor(Control ctrl, Color color)
        {
            ctrl.FindForm()?.BeginInvoke(new Action<Control, Color>((x, y) => { x.ForeColor = y; }), ctrl, color);
        }

        internal static void InvokeAddDataGridRow(DataGridView dataGridView, int number, string size, string quality)
        {
            // Cell order must match the grid's columns; for example, number 3, size "8716" and
            // quality "90" become {"3", "8716 bytes", "90 %"}.
            var row = new string[]
            { number.ToString(), size + " bytes", quality + " %" };
            // Unlike the label helpers, this waits for the row to be added and requires the grid
            // to be on a form.
            dataGridView.FindForm().Invoke(new Action<DataGridView, string[]>((x, y) => { x.Rows.Add(y); }), dataGridView, row);
        }

        internal static Bitmap CreatePalmBitmap(byte[] raw, int width, int height)
        {
            var bmp = new Bitmap(width, height, PixelFormat.Format8bppIndexed) {Palette = _grayPalette};
            var bmpData = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, bmp.PixelFormat);
            var ptr = bmpData.Scan0;
            // Raw bytes are copied as one block from the first scan line, so they must already be
            // laid out with the bitmap's stride and be no longer than stride times height. A
            // 320-pixel-wide image meets this with plain 320-byte rows.
            Marshal.Copy(raw, 0, ptr, raw.Length);
            bmp.UnlockBits(bmpData);
            // Rotating by 90 degrees swaps the dimensions, so a width by height input comes back
            // height pixels wide and width pixels tall.
            bmp.RotateFlip(RotateFlipType.Rotate90FlipX);
            return bmp;
        }
    }
}
