/*
 * Describes a plotting pen by index, key, display name, packed ARGB colour, width and dash style.
 * The constructor turns a dash-style name into a DashStyle and falls back to solid. Color rebuilds
 * a Color from the stored integer on every read.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace Rennovio.Cams.Core
{
    /// <summary>
    /// This class encapsulates the properties of a cams pen for plotting
    /// Each pen has an index, a name, a colour, and a line width
    /// </summary>
    public class CamsPen
    {
        public string DisplayName { get; set; }
        public Int32 ColorARGB { get; set; }

        /// <summary>
        /// Built fresh from ColorARGB on each read, so assigning ColorARGB is enough to change the
        /// colour callers see.
        /// </summary>
        public Color Color
        {
            get
            {
                return Color.FromArgb(ColorARGB);
            }
        }

        public UInt16 Width { get; set; }
        /// <summary>
        /// Index can only be set by the constructor.
        /// </summary>
        public Int32 Index { get; private set; }
        public string Key { get; set; }
        public DashStyle PenDashStyle { get; set; }

        /// <summary>
        /// Only constructor
        /// </summary>
        /// <param name="index"></param>
        /// <param name="key"></param>
        /// <param name="name"></param>
        /// <param name="colorARGB"></param>
        /// <param name="width"></param>
        /// <param name="dashStyle"></param>
        public CamsPen(Int32 index, string key, string name, Int32 colorARGB, UInt16 width, string dashStyle)
        {
            Index = index;
            Key = key;
            DisplayName = name;
            ColorARGB = colorARGB;
            Width = width;

            // A null name and any name Enum.Parse rejects both give DashStyle.Solid. Parsing is
            // case-sensitive, so "Dash" yields Dash but "dash" falls back to Solid; Enum.Parse
            // also accepts numeric strings such as "1".
            if (dashStyle == null)
            {
                PenDashStyle = DashStyle.Solid;
            }
            else
            {
                try
                {
                    PenDashStyle = (DashStyle)Enum.Parse(typeof(DashStyle), dashStyle);
                }
                catch 
                {
                    PenDashStyle = DashStyle.Solid;
                }
            }
        }

        /// <summary>
        /// String overrides, used for testing and debugging
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Unpacks the low three bytes and ignores alpha: 0x7F112233 gives red 17, green 34 and
            // blue 51. Masking with 0xff keeps each result in 0 to 255 even when the sign bit of
            // ColorARGB is set.
            Int32 blue = (ColorARGB) & 0xff;
            Int32 green = (ColorARGB >> 8) & 0xff;
            Int32 red = (ColorARGB >> 16) & 0xff;
            return "Index: " + Index + "Width: " + Width + " Name: " + DisplayName +" Red: " + red + " Green: " + green + " Blue: " + blue;
        }

    }
}
