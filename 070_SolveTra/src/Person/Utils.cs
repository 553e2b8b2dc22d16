/*
 * Extension methods convert byte arrays and bitmaps to and from Base64 text. Each method catches
 * any exception and returns an empty result instead of throwing: an empty array, an empty string
 * or null.
 */
namespace SolveTra.Person;

using System;
using System.Drawing;

static class Utils
{
    public static byte[] StringToByteArray(this string value)
    {
        if (String.IsNullOrEmpty(value))
        {
            return new byte[] { };
        }

        try
        {
            // Text that is not valid Base64, such as "abc", throws here and yields an empty array,
            // the same result as null or "" input.
            return Convert.FromBase64String(value);
        }
        catch
        {
            return new byte[] { };
        }
    }

    public static string ByteArrayToString(this byte[] value)
    {
        if (value == null)
        {
            return String.Empty;
        }

        try
        {
            return Convert.ToBase64String(value);
        }
        catch
        {
            return String.Empty;
        }
    }

    public static Bitmap StringToBitmap(this string value)
    {
        if (String.IsNullOrEmpty(value))
        {
            return null;
        }

        try
        {
            using (System.IO.MemoryStream ms =
                new System.IO.MemoryStream(Convert.FromBase64String(value)))
            {
                using (Bitmap tmp = new Bitmap(ms))
                {
                    // Copying into a new Bitmap detaches the result from the MemoryStream, which
                    // the using blocks dispose before the caller gets the image.
                    return new Bitmap(tmp);
                }
            }
        }
        catch
        {
            return null;
        }
    }

    public static string BitmapToString(this Bitmap value)
    {
        if (value == null)
        {
            return String.Empty;
        }

        try
        {
            using (System.IO.MemoryStream ms =
                new System.IO.MemoryStream())
            {
                // The copy is what gets saved, so the caller's bitmap is left untouched. The bytes
                // are saved as uncompressed BMP.
                using (Bitmap bmp = new Bitmap(value))
                {
                    bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                    return Convert.ToBase64String(ms.ToArray());
                }
            }
        }
        catch
        {
            return String.Empty;
        }
    }
}
