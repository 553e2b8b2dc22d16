/*
 * Holds the three field colour settings: begin, expired and locked. They come from a message's
 * "fields_color" parameter, which is base64 text decoded with the default encoding and then read
 * as JSON into this class. The Msg constructor and Update share applyConfiguration. Any setting
 * that is missing, empty or unreadable ends up as the shared default.
 */
using System;
using System.Drawing;
using System.IO;
using DRAREREX.Misc;
using Newtonsoft.Json;

namespace QuadeDor.StorageObjects
{
    internal sealed class FieldsColorSettings
    {
        /// <summary>
        /// JsonProperty lets the JSON deserializer fill these properties even though their setters
        /// are private.
        /// </summary>
        [JsonProperty]
        internal ColorSetting Begin { get; private set; }
        [JsonProperty]
        internal ColorSetting Expired { get; private set; }
        [JsonProperty]
        internal ColorSetting ISLocked { get; private set; }

        /// <summary>
        /// Priority is not considered, so settings that differ only in priority still count as
        /// default.
        /// </summary>
        internal bool IsDefault { get { return Begin.IsDefault && Expired.IsDefault && ISLocked.IsDefault; } }

        private void applyConfiguration (Msg msg)
        {
            // Bad base64 or bad JSON throws. The exception is traced, and control falls through to
            // the default reset below.
            try
            {
                string color = msg.GetParam("fields_color");
				if (!string.IsNullOrEmpty(color))
                { 
                    color = System.Text.Encoding.Default.GetString(Convert.FromBase64String(color));
                    if (!string.IsNullOrEmpty(color))
                    { 
                        var conf = Newtonsoft.Json.JsonSerializer.Create().Deserialize(new StringReader(color), typeof(FieldsColorSettings)) as FieldsColorSettings;
                        if(conf != null)
                        {
                            // A setting missing from the JSON becomes the shared Default instance,
                            // so none of the three is null after a successful parse.
                            Begin = conf.Begin ?? ColorSetting.Default;
                            Expired = conf.Expired ?? ColorSetting.Default;
                            ISLocked = conf.ISLocked ?? ColorSetting.Default;
                            return;
                        }
                    }
                }
            }
			catch (Exception)
            {
                System.Diagnostics.Trace.WriteLine("am prop: Unable to parse colors settings");
            }
            // Reached when the parameter is empty, the decoded text is empty, deserialization
            // returned null, or an exception was caught.
            Begin = ColorSetting.Default;
            Expired = ColorSetting.Default;
            ISLocked = ColorSetting.Default;
        }

        internal FieldsColorSettings(ColorSetting begin, ColorSetting expired, ColorSetting isLocked)
		{
            Begin = begin;
            Expired = expired;
            ISLocked = isLocked;
        }

        /// <summary>
        /// Parameterless constructor used by the deserializer. It leaves all three settings null
        /// until applyConfiguration replaces them.
        /// </summary>
        private FieldsColorSettings() : this (null, null, null)
		{
        }

        internal FieldsColorSettings(Msg msg)
        {
			applyConfiguration(msg);
        }

        internal void Update(Msg msg)
		{
			applyConfiguration(msg);
        }
        
        /// <summary>
        /// One immutable colour and font style entry. The readonly fields are filled by its
        /// constructors, with JsonProperty marking them for JSON.
        /// </summary>
        internal sealed class ColorSetting
        {
            [JsonProperty]
            internal readonly Color? ForeColor;
            [JsonProperty]
            internal readonly Color? BackColor;
            [JsonProperty]
            internal readonly FontStyle Style;
            [JsonProperty]
            internal readonly int Priority;

            internal bool IsDefault { get { return !ForeColor.HasValue && !BackColor.HasValue && Style == FontStyle.Regular; } }

            private ColorSetting()
            {
                ForeColor = null;
                BackColor = null;
                Style = FontStyle.Regular;
                Priority = 0;
            }

            internal ColorSetting(Color? foreColor, Color? backColor, FontStyle style, int priority)
            {
                ForeColor = foreColor;
                BackColor = backColor;
                Style = style;
                Priority = priority;
            }

            /// <summary>
            /// Shared instance with no colours, regular style and priority 0. It is excluded from
            /// JSON.
            /// </summary>
            [JsonIgnore]
            internal static readonly ColorSetting Default = new ColorSetting();
        }
    }
}
