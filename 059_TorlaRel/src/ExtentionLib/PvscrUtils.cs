/*
 * Static helpers for the palm scanner UI. A static constructor builds a 256-entry grayscale
 * palette and a table of info codes mapped to localized resource strings, so callers need no setup
 * call. Two lookup methods turn wrapper info codes and error values into localized text, with a
 * fallback when a value is not mapped. The Invoke helpers move control updates from worker threads
 * onto the owning form's UI thread. CreatePalmBitmap copies raw 8-bit sensor bytes into an indexed
 * bitmap, colors it with the shared palette and transposes it for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ExtentionLib
{
    static class PvscrUtils
    {
        /// <summary>
        /// Shared by every bitmap from CreatePalmBitmap; entry c is opaque (c, c, c), so a pixel
        /// byte of 200 displays as RGB 200, 200, 200.
        /// </summary>
        static ColorPalette _grayPalette;
        /// <summary>
        /// Keys are PVSWrapper.Info values cast to int; the static constructor fills it once and
        /// later code only reads it.
        /// </summary>
        static Dictionary<int, string> _scannerMessagesSync;
        /// <summary>
        /// This is a mutable static field rather than a const, so other code in the assembly can
        /// read or reassign it at run time.
        /// </summary>
        internal static int   PALM_TEMPLATE_BASE64_SIZE = 8716;

        /// <summary>
        /// The runtime runs this once, before any member of the class is first used, so the palette
        /// and message table are ready for every helper below.
        /// </summary>
        static PvscrUtils()
        {
            // ColorPalette has no public constructor; reading Palette from an 8bpp indexed bitmap
            // is a way to get a 256-entry palette object that can be filled in.
            _grayPalette = new Bitmap(320,480,PixelFormat.Format8bppIndexed).Palette;
            // Bitmap.Palette returns a copy, so these edits change only this object;
            // CreatePalmBitmap assigns it back to each new bitmap for the gray ramp to take
            // effect.
            Enumerable.Range(0, 256).ToList().ForEach(c => _grayPalette.Entries[c] = Color.FromArgb(255, c, c, c));

            // Each key must be distinct, because a repeated key makes the initializer's Add throw,
            // which fails static initialization and makes the whole class unusable.
            _scannerMessagesSync = new Dictionary<int, String>()
            {
	            { (int)PVSWrapper.Info.OK, ExtentionLib.Properties.Resources.INFO0000 },
	            { (int)PVSWrapper.Info.OK_UNKNOWN, ExtentionLib.Properties.Resources.INFO1000 },
	            { (int)PVSWrapper.Info.OK_MOVE_CLOSER, ExtentionLib.Properties.Resources.INFO1001 },
                { (int)PVSWrapper.Info.OK_DONT_MOVE, ExtentionLib.Properties.Resources.INFO1002 },
	            { (int)PVSWrapper.Info.OK_TOO_FAR, ExtentionLib.Properties.Resources.INFO1003 },
	            { (int)PVSWrapper.Info.OK_BAD_LOCATION, ExtentionLib.Properties.Resources.INFO1004 },
	            { (int)PVSWrapper.Info.OK_BAD_QUALITY, ExtentionLib.Properties.Resources.INFO1005 },
	            { (int)PVSWrapper.Info.OK_BAD_INTERDIGITAL, ExtentionLib.Properties.Resources.INFO1006 },
	            { (int)PVSWrapper.Info.OK_BAD_RESOLUTION, ExtentionLib.Properties.Resources.INFO1007 },
	            { (int)PVSWrapper.Info.OK_BAD_LIVING, ExtentionLib.Properties.Resources.INFO1008 },
	            { (int)PVSWrapper.Info.OK_BAD_ORIENTATION, ExtentionLib.Properties.Resources.INFO1009 },
	            { (int)PVSWrapper.Info.OK_BAD_MOVEMENT, ExtentionLib.Properties.Resources.INFO100A },
	            { (int)PVSWrapper.Info.OK_BAD_MOVEMENT_UP, ExtentionLib.Properties.Resources.INFO100B },
	            { (int)PVSWrapper.Info.OK_BAD_MOVEMENT_DOWN, ExtentionLib.Properties.Resources.INFO100C },
	            { (int)PVSWrapper.Info.OK_BAD_MOVEMENT_LEFT, ExtentionLib.Properties.Resources.INFO100D },
	            { (int)PVSWrapper.Info.OK_BAD_MOVEMENT_RIGHT, ExtentionLib.Properties.Resources.INFO100E },
	            { (int)PVSWrapper.Info.OK_BAD_MOVEMENT_PUSH, ExtentionLib.Properties.Resources.INFO100F },
	            { (int)PVSWrapper.Info.OK_CAPTURED_ONLY, ExtentionLib.Properties.Resources.INFO1010 },
	            { (int)PVSWrapper.Info.OK_PENETRATION_UNKNOWN, ExtentionLib.Properties.Resources.INFO1011 },
	            { (int)PVSWrapper.Info.OK_BAD_WSQ_DECODER, ExtentionLib.Properties.Resources.INFO1012 },
	            { (int)PVSWrapper.Info.OK_BAD_POSITIONING, ExtentionLib.Properties.Resources.INFO1013 },
	            { (int)PVSWrapper.Info.OK_BAD_POSITIONING_CDNT, ExtentionLib.Properties.Resources.INFO1014 },
	            { (int)PVSWrapper.Info.OK_BAD_POSITIONING_ERM, ExtentionLib.Properties.Resources.INFO1015 },
	            { (int)PVSWrapper.Info.OK_BAD_POSITIONING_CLIPPED, ExtentionLib.Properties.Resources.INFO1016 },
	            { (int)PVSWrapper.Info.OK_TOO_WIDE, ExtentionLib.Properties.Resources.INFO1017 },
	            { (int)PVSWrapper.Info.OK_TOO_NARROW, ExtentionLib.Properties.Resources.INFO1018 },
	            { (int)PVSWrapper.Info.OK_BAD_PALM_AREA, ExtentionLib.Properties.Resources.INFO1019 },
	            { (int)PVSWrapper.Info.OK_TOO_NORTH, ExtentionLib.Properties.Resources.INFO101A },
	            { (int)PVSWrapper.Info.OK_TOO_NORTH_WEST, ExtentionLib.Properties.Resources.INFO101B },
	            { (int)PVSWrapper.Info.OK_TOO_WEST, ExtentionLib.Properties.Resources.INFO101C },
	            { (int)PVSWrapper.Info.OK_TOO_SOUTH_WEST, ExtentionLib.Properties.Resources.INFO101D },
	            { (int)PVSWrapper.Info.OK_TOO_SOUTH, ExtentionLib.Properties.Resources.INFO101E },
	            { (int)PVSWrapper.Info.OK_TOO_SOUTH_EAST, ExtentionLib.Properties.Resources.INFO101F },
	            { (int)PVSWrapper.Info.OK_TOO_EAST, ExtentionLib.Properties.Resources.INFO1020 },
	            { (int)PVSWrapper.Info.OK_TOO_NORTH_EAST, ExtentionLib.Properties.Resources.INFO1021 },
	            { (int)PVSWrapper.Info.OK_FAST, ExtentionLib.Properties.Resources.INFO1022 },
	            { (int)PVSWrapper.Info.OK_BAD_MOVEMENT_DIRECTION, ExtentionLib.Properties.Resources.INFO1023 },
	            { (int)PVSWrapper.Info.OK_BAD_MOVEMENT_ORIENTATION, ExtentionLib.Properties.Resources.INFO1024 },
	            { (int)PVSWrapper.Info.OK_TOO_LOW, ExtentionLib.Properties.Resources.INFO1025 },
	            { (int)PVSWrapper.Info.OK_TOO_HIGH, ExtentionLib.Properties.Resources.INFO1026 },
	            { (int)PVSWrapper.Info.OK_BAD_PLACEMENT, ExtentionLib.Properties.Resources.INFO1027 },
	            { (int)PVSWrapper.Info.OK_BAD_MISSING_LEFT, ExtentionLib.Properties.Resources.INFO1028 }
            };
        }

        /// <summary>
        /// TryGetValue avoids an exception for codes missing from the table; any unmapped code
        /// returns the same INFO0000 text as OK.
        /// </summary>
        internal static string GetMessageInfo(int messageValue) 
        {
            // -- Get the Localized message Info from the Retrieved Message Value sent by the Wrapper. --
			        String msg;
			        return _scannerMessagesSync.TryGetValue(messageValue, out msg) ? msg : ExtentionLib.Properties.Resources.INFO0000;
        }

        /// <summary>
        /// Extension method on the error enum; any value not named in a case, including an integer
        /// cast to the enum, falls through to ERROR_UNKNOWN.
        /// </summary>
        internal static string GetErrorMessage(this PVSWrapper.Errors err)
        {
            // -- Get the Localized Exception Message from the Error Code Value sent by the API --
            switch (err)
            {
                case PVSWrapper.Errors.OK:
                    return ExtentionLib.Properties.Resources.ERROR_OK;
                case PVSWrapper.Errors.ALREADY_OPENED:
                    return ExtentionLib.Properties.Resources.ERROR_ALREADY_OPENED;
                case PVSWrapper.Errors.DEVICE_NOT_FOUND:
                    return ExtentionLib.Properties.Resources.ERROR_DEVICE_NOT_FOUND;
                case PVSWrapper.Errors.SCANNER_ERROR:
                    return ExtentionLib.Properties.Resources.ERROR_SCANNER_ERROR;
                case PVSWrapper.Errors.DEVICE_NOT_OPENED:
                    return ExtentionLib.Properties.Resources.ERROR_DEVICE_NOT_OPENED;
                case PVSWrapper.Errors.MEM:
                    return ExtentionLib.Properties.Resources.ERROR_MEM;
                case PVSWrapper.Errors.NOT_SUPPORTED:
                    return ExtentionLib.Properties.Resources.ERROR_NOT_SUPPORTED;
                case PVSWrapper.Errors.BUSY:
                    return ExtentionLib.Properties.Resources.ERROR_BUSY;
                case PVSWrapper.Errors.ENROLL_FAILED:
                    return ExtentionLib.Properties.Resources.ERROR_ENROLL_FAILED;
                case PVSWrapper.Errors.INVALID_ARGUMENT:
                    return ExtentionLib.Properties.Resources.ERROR_INVALID_ARGUMENT;
                case PVSWrapper.Errors.DEVICE_UNPLUGGED:
                    return ExtentionLib.Properties.Resources.ERROR_DEVICE_UNPLUGGED;
                case PVSWrapper.Errors.CANCELED:
                     return ExtentionLib.Properties.Resources.ERROR_CANCELED;
	            case PVSWrapper.Errors.INIT_LIBRARY_ERROR:
                     return ExtentionLib.Properties.Resources.ERROR_INIT_LIBRARY;
                default:
                    return ExtentionLib.Properties.Resources.ERROR_UNKNOWN;
            }
        }


        /// <summary>
        /// Runs synchronously, so the caller waits until the swap is done. The box takes ownership
        /// of the passed image: the previously shown image is disposed on the UI thread first, so
        /// the caller should pass a new instance, not the one already displayed.
        /// </summary>
        internal static void InvokeSetPicture(PictureBox pictureBox, Image picture)
        {
            // Unlike the BeginInvoke helpers below, there is no null check here, so the picture
            // box must already be hosted on a form.
            pictureBox.FindForm().Invoke(new Action<PictureBox, Image>((x, y) =>
                                        {
                                            if (x.Image != null) { x.Image.Dispose(); }
                                            x.Image = y;
                                        }), pictureBox, picture);
        }

        internal static void InvokeSetLabelText(Label label, string text)
        {
            // BeginInvoke queues the update and returns at once; if the label is not on a form,
            // the ?. turns the call into a no-op instead of throwing.
            label.FindForm()?.BeginInvoke(new Action<Label, string>((x, y) => x.Text = y), label, text);
        }

        internal static void InvokeSetControlVisibility(Control ctrl, bool isVisible)
        {
            // Same queued, fire-and-forget pattern as the label helper, and it is skipped silently
            // when the control has no form.
            ctrl.FindForm()?.BeginInvoke(new Action<Control, bool>((x, y) => x.Visible = y), ctrl, isVisible);
        }

        internal static void InvokeSetControlEnabled(Control ctrl, bool isEnabled)
        {
            // Updates queued through BeginInvoke run on the UI thread in the order they were
            // posted, so a later call wins over an earlier one.
            ctrl.FindForm()?.BeginInvoke(new Action<Control, bool>((x, y) => x.Enabled = y), ctrl, isEnabled);
        }

        internal static void InvokeSetLabelForeColor(Control ctrl, Color color)
        {
            // Takes any Control, despite the name, and sets ForeColor through the same queued
            // pattern.
            ctrl.FindForm()?.BeginInvoke(new Action<Control, Color>((x, y) => x.ForeColor = y), ctrl, color);
        }

        internal static void InvokeAddDataGridRow(DataGridView dataGridView, int number, string size, string quality)
        {
            // Example: number 3, size "8716" and quality "92" give the cells "3", "8716 bytes" and
            // "92 %".
            var objects = new string[] { number.ToString(), $"{size} bytes", $"{quality} %" };
            // Invoke blocks until the row is added; as with InvokeSetPicture, the grid must be on
            // a form.
            dataGridView.FindForm().Invoke(new Action<DataGridView, string[]>((x, y) => x.Rows.Add(y)), dataGridView, objects);
        }

        /// <summary>
        /// raw holds one gray byte per pixel, row after row. Marshal.Copy writes it as one
        /// contiguous block and ignores Stride, and GDI+ pads 8bpp rows to a multiple of 4 bytes.
        /// So rows only line up when width is a multiple of 4 and raw.Length equals width times
        /// height.
        /// </summary>
        internal static Bitmap CreatePalmBitmap(byte[] raw, int width, int height)
        {
            var bitmap = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
            // Assigning the palette back is required, because the bitmap's own palette is a copy
            // and would not show the gray ramp.
            bitmap.Palette = _grayPalette;

            var bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, bitmap.PixelFormat);
            var pointer    = bitmapData.Scan0;
            Marshal.Copy(raw, 0, pointer, raw.Length);
            bitmap.UnlockBits(bitmapData);

            // Rotating 90 degrees clockwise and then flipping horizontally amounts to a transpose:
            // pixel (x, y) moves to (y, x), so a 320 by 480 input comes out as 480 by 320.
            bitmap.RotateFlip(RotateFlipType.Rotate90FlipX);
            return bitmap;
        }
    }
}
