/*
 * Static helpers for the extension's forms, in three groups. One group pushes picture, label text
 * and enabled-state changes onto the thread that owns a control's form. Another turns raw 8-bit
 * fingerprint pixels into a gray indexed bitmap. The last turns verify-mode codes such as
 * "fpAndCard" into readable text built from the localized Resources words. The static constructor
 * builds the shared regex and gray palette once, before any of these methods can run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using ExtensionLib.Properties;

namespace ExtensionLib
{
    /// <summary>
    /// Вспомогательный класс.
    /// </summary>
    internal static class Utils
    {
        # region Конструктор

        /// <summary>
        /// Инициализация статического класса.
        /// </summary>
        static Utils()
        {
            // Типы доступа(VERIFY_MODE).
            VerifyModes = new List<string>
            {
                "cardAndPw", "card", "cardOrPw", "fp", "fpAndPw", "fpOrCard", "fpAndCard", "fpAndCardAndPw",
                "faceOrFpOrCardOrPw", "faceAndFp", "faceAndPw", "faceAndCard", "face", "employeeNoAndPw", "fpOrPw",
                "employeeNoAndFp", "employeeNoAndFpAndPw", "faceAndFpAndCard", "faceAndPwAndFp", "employeeNoAndFace",
                "faceOrfaceAndCard", "fpOrface", "cardOrFace", "cardOrfaceOrPw", "cardOrFpOrPw",
            };

            // Anchored, so the whole code must be one token followed by zero or more
            // separator+token pairs; tokens are lowercase only, so input must be lowercased before
            // matching.
            _modeRegex = new Regex(@"^(?<mode>card|face|employeeno|fp|pw)((?<sep>or|and)(?<mode2>card|face|employeeno|fp|pw))*$");

            // The bitmap exists only to obtain an 8bpp ColorPalette object, since that type cannot
            // be created directly.
            var bmp = new Bitmap(320, 480, PixelFormat.Format8bppIndexed);
            _grayPalette = bmp.Palette;
            // Index c maps to opaque gray (c, c, c), so a byte value 0 draws black and 255 draws
            // white.
            Enumerable.Range(0, 256).ToList().ForEach(c => { _grayPalette.Entries[c] = Color.FromArgb(255, c, c, c); });
        }

        #endregion

        #region Поля

        /// <summary>
        /// Типы доступа(VERIFY_MODE).
        /// </summary>
        internal static readonly IReadOnlyList<string> VerifyModes;

        /// <summary>
        ///     Регулярное выражение для разбора типа доступа.
        /// </summary>
        private static readonly Regex _modeRegex;

        /// <summary>
        ///     Палитра серых оттенков для преобразования байтового массива в растр.
        /// </summary>
        private static ColorPalette _grayPalette;

        #endregion

        /// <summary>
        /// Установить изображение в потоке формы.
        /// </summary>
        internal static void InvokeSetPicture(PictureBox pictureBox, Image picture)
        {
            // Invoke blocks the calling thread until the form's UI thread has assigned the image.
            pictureBox.FindForm().Invoke(new Action<PictureBox, Image>((x, y) => { x.Image = y; }), pictureBox, picture);
        }

        /// <summary>
        /// Установить текст метки в потоке формы.
        /// </summary>
        internal static void InvokeSetLabelText(Label label, string text)
        {
            label.FindForm().Invoke(new Action<Label, string>((x, y) => { x.Text = y; }), label, text);
        }

        /// <summary>
        /// Установить доступность элемента в потоке формы.
        /// </summary>
        internal static void InvokeSetControlEnabled(Control ctrl, bool isEnabled)
        {
            ctrl.FindForm().Invoke(new Action<Control, bool>((x, y) => { x.Enabled = y; }), ctrl, isEnabled);
        }

        /// <summary>
        /// Преобразовать байтовый массив в растр.
        /// </summary>
        internal static Bitmap CreateFingerBitmap(byte[] raw, int width, int height)
        {
            var bmp = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
            // Palette is set before LockBits so the copied index bytes are read as gray levels.
            bmp.Palette = _grayPalette;
            var bitmapData = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, bmp.PixelFormat);
            var ptr = bitmapData.Scan0;
            // Copies raw.Length bytes straight from Scan0 with no per-row stride handling. raw
            // must therefore hold width*height bytes, and rows only line up when the stride equals
            // the width, e.g. width 320 gives stride 320.
            System.Runtime.InteropServices.Marshal.Copy(raw, 0, ptr, raw.Length);
            bmp.UnlockBits(bitmapData);
            return bmp;
        }

        /// <summary>
        /// Получить описание метода доступа.
        /// </summary>
        private static string getVerifyModeDescription(string verifyMode)
        {
            // Receives single lowercase tokens or separators taken from the regex groups; any
            // other value yields "???".
            switch (verifyMode)
            {
                case "card": return Resources.VModeCard;
                case "face": return Resources.VModeFace;
                case "employeeno": return Resources.VModeEmployee;
                case "fp": return Resources.VModeFinger;
                case "pw": return Resources.VModePass;
                case "or": return Resources.VModeSepOr;
                case "and": return Resources.VModeSepAnd;
                default: return "???";
            }
        }

        /// <summary>
        /// Получить описание метода доступа.
        /// </summary>
        internal static string GetVerifyModeDescription(string verifyMode)
        {
            // Проверить на соответствие.
            var match = _modeRegex.Match(verifyMode.ToLower());

            // A code that does not fit the grammar gets "?", which differs from the "???" used for
            // an unknown token. A null verifyMode throws at ToLower.
            if (!match.Success)
            {
                return "?";
            }

            // Получить и построить описание.
            var vmodeBuilder = new StringBuilder(getVerifyModeDescription(match.Groups["mode"].Value));
            // Each repetition captures exactly one sep and one mode2, so index i pairs them. For
            // example, "fpAndCard" gives mode "fp", then sep "and" with mode2 "card", producing
            // VModeFinger + " " + VModeSepAnd + " " + VModeCard.
            for (var i = 0; i < match.Groups["mode2"].Captures.Count; i++)
            {
                vmodeBuilder.AppendFormat(" {0} {1}", getVerifyModeDescription(match.Groups["sep"].Captures[i].Value), getVerifyModeDescription(match.Groups["mode2"].Captures[i].Value));
            }

            return vmodeBuilder.ToString();
        }
    }
}
