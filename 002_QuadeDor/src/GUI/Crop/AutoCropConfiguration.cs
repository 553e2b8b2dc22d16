using System;
using System.Drawing;
using System.Text.RegularExpressions;

using System.Diagnostics;

namespace QuadeDor.GUI.Crop
{
    /// <summary>
    /// Immutable setting that says where to crop images of one known size. Empty is returned for
    /// any setting that cannot be parsed, and it is never valid for any image.
    /// </summary>
    internal struct AutoCropConfiguration
    {
        private const string PARAMETER_WIDTH = "width";
        private const string PARAMETER_HEIGHT = "height";
        private const string PARAMETER_EXPECTED_IMAGE_SIZE  = "expected_image_size";
        private const string PARAMETER_FRAME_LOCATION = "frame_location";
        private const string PARAMETER_FRAME_SIZE = "frame_size";
        /// <summary>
        /// Same patterns as SIZE_PATTERN and CONFIG_PATTERN before the group names are filled in,
        /// kept for reference.
        /// </summary>
        private const string SIZE_FORMAT = @"(?<{0}>\d+)\*(?<{1}>\d+)";
        private const string CONFIG_FORMAT = @"(?<{0}>[^\|]+)\|(?<{1}>[^\|]+)\|(?<{2}>[^\|]+)";

        /// <summary>
        /// Dimensions in the format '<width>*<height>'. For example '4032*3024' or '100*100'.
        /// </summary>
        private static readonly string SIZE_PATTERN = string.Format(@"(?<{0}>\d+)\*(?<{1}>\d+)", PARAMETER_WIDTH, PARAMETER_HEIGHT);
        /* Configuration in the format <expected_image_size>|<frame_location>|<frame_size>.
        *  Symbol '|' is not a part of the result and exists only between configuration tokens.
        *  For example '4032*3024|120*120|450*450'.
        *  (Must be a format 'N*N|N*N|N*N', where N is a non-negative integer.) */
        private static readonly string CONFIG_PATTERN = string.Format(@"(?<{0}>[^\|]+)\|(?<{1}>[^\|]+)\|(?<{2}>[^\|]+)",
                                            PARAMETER_EXPECTED_IMAGE_SIZE, PARAMETER_FRAME_LOCATION, PARAMETER_FRAME_SIZE);

        /// <summary>
        /// Every part is zero, so IsValidFor always rejects this value.
        /// </summary>
        internal static readonly AutoCropConfiguration Empty = new AutoCropConfiguration(Size.Empty, Point.Empty, Size.Empty);

        /// <summary>
        /// Size of the image in the format <width>*<height>.
        /// For example '4032*3024' (Canon IXUS 850). Value can not be empty.
        /// </summary>
        private readonly Size _expectedImageSize;

        internal Rectangle Frame { get; private set; }

        private AutoCropConfiguration(Size expectedImageSize, Point frameLocation, Size frameSize) : this()
        {
            _expectedImageSize = expectedImageSize;

            Frame = new Rectangle(frameLocation, frameSize);
        }

        /// <summary>
        /// Parse the configuration from the string.
        /// </summary>
        /// <param name="value">The configuration in the format '<expected_image_size>|<frame_location>|<frame_size>'.
        /// Example config: 4032*3024|120*120|450*450</param>
        /// <returns></returns>
        internal static AutoCropConfiguration Parse(string value)
        {
            // The match is not anchored. Text before the first token or after the last one is
            // ignored, and a token that contains extra text fails later in tryParseSize.
            var config = Regex.Match(value ?? string.Empty, CONFIG_PATTERN);  // 1920*1080|460*251|1000*800   (W*H | X*Y | W*H)
            
            if (!config.Success)
            {
                // A null or blank setting means auto crop is turned off, so it is rejected without
                // a trace message.
                Trace.WriteLineIf(!string.IsNullOrWhiteSpace(value),
                    string.Format("am_run: AutoCropConfiguration has an invalid format. Required format is '<{0}>|<{1}>|<{2}>'.",
                    PARAMETER_EXPECTED_IMAGE_SIZE, PARAMETER_FRAME_LOCATION, PARAMETER_FRAME_SIZE));

                return Empty;
            }

            Size expectedImageSize, frameLocation, frameSize;
            // The parse stops at the first bad token. That token's message is the only one traced,
            // and the whole setting becomes Empty.
            if (tryParseSize(config, PARAMETER_EXPECTED_IMAGE_SIZE, out expectedImageSize) &&
                tryParseSize(config, PARAMETER_FRAME_LOCATION, out frameLocation) &&
                tryParseSize(config, PARAMETER_FRAME_SIZE, out frameSize))
            {
                return new AutoCropConfiguration(expectedImageSize: expectedImageSize,
                                                    frameLocation: new Point(frameLocation),   // Location is parsed as Size because Size and Point have the same format
                                                        frameSize: frameSize);
            }
            
            return Empty;
        }

        internal bool IsValidFor(Size actualImageSize)
        {
            // An exact size match is required. For example, the setting 4032*3024|120*120|450*450
            // is valid for a 4032*3024 image because 120+450=570 fits within both sides, but it is
            // rejected for a 3024*4032 image.
            return !_expectedImageSize.IsEmpty &&                           // Configuration has expected size
                    !Frame.Size.IsEmpty &&                                  // Configuration has a size of crop rectangle
                    _expectedImageSize == actualImageSize &&                // And image has an expected size
                    new Rectangle(Point.Empty, actualImageSize).Contains(Frame);   // Cropping frame will be placed in the boundaries of the image
        }

        /// <summary>
        /// Parses one '&lt;width&gt;*&lt;height&gt;' token. On failure it traces the reason, sets
        /// result to Size.Empty and returns false.
        /// </summary>
        private static bool tryParseSize(Match config, string name, out Size result)
        {
            // Unanchored here as well, so '12*34px' is read as 12*34. Only digits are matched,
            // which means negative values are never accepted.
            var size = Regex.Match(config.Groups[name].Value, SIZE_PATTERN);   // For example '4032*3024' or '100*200'

            int width, height;
            // TryParse fails on digit runs that are too large for Int32, for example 99999999999,
            // so the token is rejected instead of overflowing.
            if (!size.Success ||
                !int.TryParse(size.Groups[PARAMETER_WIDTH].Value, out width) ||
                !int.TryParse(size.Groups[PARAMETER_HEIGHT].Value, out height))
            {
                Trace.WriteLine(string.Format("am_run: AutoCropConfiguration has an invalid value '{0}' in parameter '{1}'." +
                                              "The required value is an integer in the format '<{2}>*<{3}>'.", 
                                              config.Groups[name].Value, name, PARAMETER_WIDTH, PARAMETER_HEIGHT));
                result = Size.Empty;
                return false;
            }

            result = new Size(width, height);
            return true;
        }
    }
}
