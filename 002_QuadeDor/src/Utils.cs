/*
 * Static helpers for a person and access-level editing UI. They build keyed message parameters,
 * turn person fields into display, print and editor values, render a WPF template editor into a
 * JPEG-backed image, fill and size WinForms list views, and search storage for persons whose name,
 * field value or plate numbers clash. Most lookups go through the shared CoreSingleton.Get()
 * instance (Root, Storage, ParamExtentions, PINCodeSettings). RenderEditorAsBitmap feeds the
 * editor the message from GetPersonMesageToPrint along with EditorAdaptSettings, whose person id
 * key matches the "param1" entry that message sets. FillPersonLevelsListView hands a person's
 * levels to FillLevelsListView, which ends with ResizeListColumsProperly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Transactions;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DRAREREX.Misc;
using AM.Extension.Infrastructure;
using QuadeDor.GUI;
using QuadeDor.Objects;
using QuadeDor.account_manager_run.Properties;
using QuadeDor.StorageObjects;

namespace QuadeDor
{
    /// <summary>
    /// Keeps no mutable state of its own. Its static readonly fields are built once at type
    /// initialisation, which includes creating a WinForms TextBox for PASSWORD_CHAR and reading the
    /// current culture's day names for DOWS.
    /// </summary>
    internal static class Utils
    {
        /// <summary>
        /// Stores value under the flat key "table.param.index", e.g. table "persons", param "name"
        /// and index 2 give "persons.name.2". Dictionary.Add throws ArgumentException when the same
        /// table, param and index are set twice.
        /// </summary>
        internal static void SetTableParam(ref Dictionary<string, object> prms, string table, string param, int index, object value) =>
            prms.Add($"{table}.{param}.{index}", value);

        /// <summary>
        /// Reads back a value written with the same key shape as SetTableParam, so table, param and
        /// index must match exactly.
        /// </summary>
        internal static string GetTableParam(Msg message, string table, string param, int index) =>
            message.GetParam($"{table}.{param}.{index}");

        /// <summary>
        /// Writes count under "table.param.count" for each given param. The indexer overwrites an
        /// existing entry, so repeating a call replaces the counts instead of throwing as
        /// SetTableParam would.
        /// </summary>
        internal static void SetTableCounts(ref Dictionary<string, object> prms, string table, int count, params string[] parameters)
        {
            foreach (string param in parameters)
                prms[$"{table}.{param}.count"] = count;
        }

        /// <summary>
        /// Selects the test CheckTwoStrings applies: equality, substring, prefix or suffix.
        /// </summary>
        internal enum CheckModes
        {
            Compare,
            Contains,
            Starts,
            Ends
        }

        /// <summary>
        /// Returns 0 for a null department, and also when Root has no DepartmentType with the same
        /// TypeIndex. Otherwise it returns the type's IconIndex plus one, so IconIndex 0 maps to 1
        /// and 0 stays the not-found result. GetDepTypeIconIndex applies the same rule to a bare
        /// type index.
        /// </summary>
        internal static int GetDepartmentIconIndex(Department department)
        {
            if (department is null)
                return 0;

            var depType = CoreSingleton.Get().Root.FindFirstChild<DepartmentType>(c => c.TypeIndex == department.TypeIndex);

            return depType != null ? depType.IconIndex + 1 : 0;
        }

        /// <summary>
        /// Uppercases only the first character of the current culture's day name and leaves the
        /// rest as it is, e.g. a lower-case "monday" becomes "Monday".
        /// </summary>
        private static string getWeekDayStringCorrected(DayOfWeek dow)
        {
            char[] sdw = CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(dow).ToCharArray();
            sdw[0] = char.ToUpper(sdw[0]);
            return new string(sdw);
        }


        /// <summary>
        /// Enumerable.Range(32291, 10) yields the ten consecutive values 32291 through 32300.
        /// </summary>
        internal readonly static IReadOnlyList<int> DC_PORTS = Enumerable.ToList(Enumerable.Range(32291, 10));

        internal readonly static Version MINIMUM_SUPPORTED_CORE_10_VERSION = new Version(4, 10, 0, 1322);
        internal readonly static Version MINIMUM_SUPPORTED_CORE_9_VERSION = new Version(4, 9, 9, 2421);

        internal readonly static Guid VIEW_DEPARTMENTS_GUID = new Guid("abcdef01-1234-5000-6000-700080009001");
        internal readonly static Guid VIEW_DEP_PERSONS_GUID = new Guid("abcdef01-1234-5000-6000-700080009002");
        internal readonly static Guid VIEW_LOCATION_GUID = new Guid("abcdef01-1234-5000-6000-700080009003");
        internal readonly static Guid VIEW_LOC_PERSONS_GUID = new Guid("abcdef01-1234-5000-6000-700080009004");
        internal readonly static Guid VIEW_TIMEZONES_GUID = new Guid("abcdef01-1234-5000-6000-700080009005");
        internal readonly static Guid VIEW_ACS_LEVELS_GUID = new Guid("abcdef01-1234-5000-6000-700080009006");
        internal readonly static Guid VIEW_IDENTIFIERS_GUID = new Guid("abcdef01-1234-5000-6000-700080009007");
        internal readonly static Guid VIEW_WT_PERIODS_GUID = new Guid("abcdef01-1234-5000-6000-7000800090A0");
        internal readonly static Guid VIEW_WT_SCHEMES_GUID = new Guid("abcdef01-1234-5000-6000-7000800090A1");
        internal readonly static Guid VIEW_WT_SCHEDULES_GUID = new Guid("abcdef01-1234-5000-6000-7000800090A2");
        internal readonly static Guid VIEW_WT_DOCUMENTS_GUID = new Guid("abcdef01-1234-5000-6000-7000800090A3");
        internal readonly static Guid VIEW_WT_HOLIDAYS_GUID = new Guid("abcdef01-1234-5000-6000-7000800090A4");
        internal readonly static Guid DEPARTMENT_MODIFY_GUID = new Guid("abcdef01-1234-5000-6000-700080004001");
        internal readonly static Guid PERSON_MODIFY_GUID = new Guid("abcdef01-1234-5000-6000-700080004002");
        internal readonly static Guid TIMEZONE_MODIFY_GUID = new Guid("abcdef01-1234-5000-6000-700080004003");
        internal readonly static Guid LEVEL_MODIFY_GUID = new Guid("abcdef01-1234-5000-6000-700080004004");
        internal readonly static Guid FOLDER_MODIFY_GUID = new Guid("abcdef01-1234-5000-6000-700080004005");
        internal readonly static Guid REGION_MODIFY_GUID = new Guid("abcdef01-1234-5000-6000-700080004006");
        internal readonly static Guid AREA_MODIFY_GUID = new Guid("abcdef01-1234-5000-6000-700080004007");
        internal readonly static Guid HOLIDAYS_MODIFY_GUID = new Guid("abcdef01-1234-5000-6000-700080004008");
        internal readonly static Guid PERSONS_MODIFY_GUID = new Guid("abcdef01-1234-5000-6000-700080004009");
        internal readonly static Guid TEMP_L_DAYS_MODIFY_GUID = new Guid("abcdef01-1234-5000-6000-70008000400A");
        internal readonly static Guid IDENTIFIER_MODIFY_GUID = new Guid("abcdef01-1234-5000-6000-70008000400B");
        internal readonly static Guid LEVEL_COMMENT_MODIFY_GUID = new Guid("abcdef01-1234-5000-6000-70008000400C");
        internal readonly static Guid WT_PERIOD_MODIFY_GUID = new Guid("abcdef01-1234-5000-6000-7000800040A0");
        internal readonly static Guid WT_SCHEME_MODIFY_GUID = new Guid("abcdef01-1234-5000-6000-7000800040A1");
        internal readonly static Guid WT_SCHEDULE_MODIFY_GUID = new Guid("abcdef01-1234-5000-6000-7000800040A2");
        internal readonly static Guid WT_HOLIDAY_MODIFY_GUID = new Guid("abcdef01-1234-5000-6000-7000800040A3");
        internal readonly static Guid WT_DOCUMENT_MODIFY_GUID = new Guid("abcdef01-1234-5000-6000-7000800040A4");
        internal readonly static Guid LEVEL_SEARCH_GUID = new Guid("abcdef01-1234-5000-6000-700080006001");
        internal readonly static Guid LEVELS_SEARCH_GUID = new Guid("abcdef01-1234-5000-6000-700080006002");
        internal readonly static Guid TIMEZONE_SEARCH_GUID = new Guid("abcdef01-1234-5000-6000-700080006003");
        internal readonly static Guid DEPARTMENT_SEARCH_GUID = new Guid("abcdef01-1234-5000-6000-700080006004");
        internal readonly static Guid ACCESS_POINT_SEARCH_GUID = new Guid("abcdef01-1234-5000-6000-700080006005");
        internal readonly static Guid REGIONS_SEARCH_GUID = new Guid("abcdef01-1234-5000-6000-700080006006");
        internal readonly static Guid WT_PERIOD_SEARCH_GUID = new Guid("abcdef01-1234-5000-6000-7000800060A0");
        internal readonly static Guid WT_SCHEME_SEARCH_GUID = new Guid("abcdef01-1234-5000-6000-7000800060A1");
        internal readonly static Guid WT_SCHEDULE_SEARCH_GUID = new Guid("abcdef01-1234-5000-6000-7000800060A2");
        internal readonly static Guid WT_DOCUMENT_SEARCH_GUID = new Guid("abcdef01-1234-5000-6000-7000800060A3");
        internal readonly static Guid WT_HOLIDAY_SEARCH_GUID = new Guid("abcdef01-1234-5000-6000-7000800060A4");

        /// <summary>
        /// With UseSystemPasswordChar set, PasswordChar returns the system's masking character. The
        /// TextBox is created once, when Utils is first initialised, and the character is used by
        /// GetDecorateFieldValue to hide masked values.
        /// </summary>
        internal readonly static char PASSWORD_CHAR = new TextBox() { UseSystemPasswordChar = true }.PasswordChar;

        /// <summary>
        /// Built once, in Monday-to-Sunday order, from the culture active at type initialisation,
        /// so later culture changes do not update these names.
        /// </summary>
        internal readonly static IReadOnlyDictionary<DayOfWeek, string> DOWS = new List<DayOfWeek>() {
            DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday, DayOfWeek.Saturday, DayOfWeek.Sunday
        }.ToDictionary(k => k, v => getWeekDayStringCorrected(v));

        /// <summary>
        /// Null, empty or whitespace input is returned unchanged. Otherwise surrounding spaces and
        /// leading zeros are removed, e.g. " 00123 " gives "123".
        /// </summary>
        internal static string FormatCardFieldFormat(string source)
        {
            // Необходимо убирать с карт ведущие 0.
            if (string.IsNullOrWhiteSpace(source))
                return source;
            var val = source.Trim().TrimStart('0');
            // A value made only of zeros, e.g. "000", strips to an empty string, so "0" is
            // returned instead.
            if (string.IsNullOrWhiteSpace(val))
                return "0";
            return val;
        }

        /// <summary>
        /// The angle is truncated to int before matching, so 90.9 selects Rotate90. Any other
        /// value, such as 45 or -90, falls back to Rotate0.
        /// </summary>
        private static Rotation getRotation(double angle)
        {
            switch((int)angle)
            {
                case 0:
                    return Rotation.Rotate0;
                case 90:
                    return Rotation.Rotate90;
                case 180:
                    return Rotation.Rotate180;
                case 270:
                    return Rotation.Rotate270;
            }

            return Rotation.Rotate0;
        }
        /// <summary>
        /// Index 0 is always the common reader icon, keyed "default". Each entry of
        /// Storage.ObjParamsInfos then gets the next index, keyed by its dictionary key, so items
        /// can pick images by key; a missing Icon is replaced by the common icon.
        /// </summary>
        internal static void SetupReadersListImageList(ListView list)
        {
            list.SmallImageList = new ImageList()
            {
                ColorDepth = ColorDepth.Depth24Bit,
                ImageSize = new System.Drawing.Size(14, 14)
            };

            list.SmallImageList.Images.Add(Resources.reader_common);
            list.SmallImageList.Images.SetKeyName(0, "default");

            foreach (KeyValuePair<string, StorageParamsObject.Info> info in CoreSingleton.Get().Storage.ObjParamsInfos)
            {
                // Count is read before Add, so it is the index the new image will take and
                // SetKeyName names the right entry.
                int imgIndex = list.SmallImageList.Images.Count;
                list.SmallImageList.Images.Add(info.Value.Icon ?? Resources.reader_common);
                list.SmallImageList.Images.SetKeyName(imgIndex, info.Key);
            }
        }

        /// <summary>
        /// Same layout as SetupReadersListImageList: "default" first, then one keyed image per
        /// ObjParamsInfos entry. The tree gets a new ImageList on each call.
        /// </summary>
        internal static void SetupReadersTreeImageList(TreeView tree)
        {
            tree.ImageList = new ImageList()
            {
                ColorDepth = ColorDepth.Depth24Bit,
                ImageSize = new System.Drawing.Size(14, 14)
            };

            tree.ImageList.Images.Add(Resources.reader_common);
            tree.ImageList.Images.SetKeyName(0, "default");
            foreach (KeyValuePair<string, StorageParamsObject.Info> info in CoreSingleton.Get().Storage.ObjParamsInfos)
            {
                int imgIndex = tree.ImageList.Images.Count;
                tree.ImageList.Images.Add(info.Value.Icon ?? Resources.reader_common);
                tree.ImageList.Images.SetKeyName(imgIndex, info.Key);
            }
        }


       
        /// <summary>
        /// Lays out the editor at expectedSize, fills it from the person's print message and
        /// renders it at print resolution. The result comes back as a JPEG-encoded GDI+ image
        /// rotated by angle. A null person makes GetPersonMesageToPrint return null, which is
        /// passed to RefreshTemplateData as it is.
        /// </summary>
        internal static Image RenderEditorAsBitmap(EditorWpf.ObvetixEditor editorInstance, System.Windows.Size expectedSize,
            Person person, double angle)
        {
            short dpi = Settings.Default.PrintingResolution;
            const int DEFAULT_RES = 600;
            // Resolutions outside 300..600 dpi fall back to 600. WPF units are 1/96 inch, so coef
            // converts them to pixels: at 300 dpi coef is 3.125, and a 96 x 96 unit template
            // renders as 300 x 300 pixels.
            var targetRes = (dpi >= 300) && (dpi <= 600) ? dpi : DEFAULT_RES;
            var coef = (double)targetRes / 96;
            // Measure, Arrange and RenderSize give the editor a layout at the requested size
            // before data is loaded. UpdateLayout after RefreshTemplateData makes the rendered
            // visual show the new values.
            editorInstance.Measure(expectedSize);
            editorInstance.Arrange(new Rect(expectedSize));
            editorInstance.RenderSize = expectedSize;
            editorInstance.RefreshTemplateData(GetPersonMesageToPrint(person), EditorAdaptSettings, false);
            editorInstance.UpdateLayout();
            // The pixel size is the scaled layout size truncated to int. The bitmap's dpi is coef
            // * 96, which equals targetRes, so the image keeps the template's physical size.
            var renderTargetBitmap = new RenderTargetBitmap((int)(coef * expectedSize.Width), (int)(coef * expectedSize.Height), coef * 96,
                coef * 96, PixelFormats.Default);
            renderTargetBitmap.Render(editorInstance);
            var ms = new MemoryStream();
            {
                // Quality 100 keeps JPEG loss to a minimum. The encoder applies the rotation while
                // saving, so the returned image is already turned.
                JpegBitmapEncoder encoder = new JpegBitmapEncoder
                {
                    QualityLevel = 100,
                    Rotation = getRotation(angle),
                    Frames = {BitmapFrame.Create(renderTargetBitmap)}
                };

                // The stream is left open because the returned image reads from it for as long
                // as the image is in use.
                encoder.Save(ms);
                return System.Drawing.Image.FromStream(ms);
            }
        }

        /// <summary>
        /// Settings passed to RefreshTemplateData. PERSON_ID_PARAM "param1" is the same key that
        /// GetPersonMesageToPrint fills with the person's CoreId, so the two must be changed
        /// together.
        /// </summary>
        internal readonly static EditorWpf.AdaptSettings EditorAdaptSettings = new EditorWpf.AdaptSettings
        {
            PERSON_PARAMS_PREFIX = string.Empty,
            PHOTO_FOLDER = @"Bmp\Person",
            PERSON_ID_PARAM = "param1",
            GetCamControlByCamId = null
        };


        /// <summary>
        /// Same rule as GetDepartmentIconIndex: 0 when no DepartmentType has this TypeIndex,
        /// otherwise IconIndex + 1.
        /// </summary>
        internal static int GetDepTypeIconIndex(int typeIndex)
        {
            var depType = CoreSingleton.Get().Root.FindFirstChild<DepartmentType>(c => c.TypeIndex == typeIndex);

            return depType != null ? depType.IconIndex + 1 : 0;
        }

        /// <summary>
        /// Gives name, surname and patronymic the fixed positions 1, 2 and 3, matched by DBName.
        /// Every other field returns null, which leaves its position to the caller.
        /// </summary>
        internal static int? GetPersonFieldOrder(PersonField field)
        {
            switch (field.Descriptor.DBName)
            {
                case "name":
                    return 1;
                case "surname":
                    return 2;
                case "patronymic":
                    return 3;
                default:
                    return null;
            }
        }


        /// <summary>
        /// Builds a PERSON/PRINT message that carries the person's identity, level names and ids,
        /// cards, every field as text, and the print date and time. A null person yields null.
        /// </summary>
        internal static Msg GetPersonMesageToPrint(Person person)
        {
            if (person == null)
                return null;
            var msg = new Msg("PERSON", person.CoreId, "PRINT");
            List<AccessLevel> apLevels = null;
            // apLevels comes back through the out parameter and the returned levels are appended
            // to it, so levelIds joins the names of both sets.
            var fullLevels = person.GetFullAccessLevels(out apLevels);
            apLevels.AddRange(fullLevels);
            var levelIds = string.Join(
                ",",
                apLevels.Select(al => al.Name).ToArray());
            // The second call reassigns apLevels from the out parameter. level_list below
            // therefore holds only those levels, joined with ",\r", while temp_level_id joins the
            // CoreIds of the returned levels.
            fullLevels = person.GetFullAccessLevels(out apLevels);
            var temporaryLevelIds = string.Join(
                ",",
                fullLevels.Select(al => al.CoreId).ToArray());

            msg.SetParam("name", person.Name);
            msg.SetParam("id", person.CoreId);
            // parent_id carries the owner's Name, not an id.
            msg.SetParam("parent_id", person.Owner.Name);
            msg.SetParam("level_id", levelIds);
            msg.SetParam("level_list", string.Join(",\r", apLevels.Select(al => al.Name).ToArray()));
            msg.SetParam("temp_level_id", temporaryLevelIds);
            // Cards are joined with single spaces in the same order for facility_code and card, so
            // the nth facility in one string belongs to the nth code in the other.
            msg.SetParam("facility_code", string.Join(" ", person.Cards.Select(c => c.Facility).ToArray()));
            msg.SetParam("card", string.Join(" ", person.Cards.Select(c => c.CardCode).ToArray()));
            // Current culture short date plus long time, the same text GetDateTimeFormat builds.
            string fullDateTime = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " +
                           CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;

            foreach (PersonField field in person.Fields)
            {
                switch (field.Descriptor.DBType)
                {
                    case FieldDBTypes.DateTime:
                        DateTime dtVal = (DateTime)field.Value;
                        // DateTime.MinValue marks an unset date and is printed as an empty string.
                        if (dtVal == DateTime.MinValue)
                        {
                            msg.SetParam(field.Descriptor.DBName, string.Empty);
                        }
                        else
                        {
                            string datePattern;
                            switch (field.Descriptor.DBName)
                            {
                                case "expired":
                                case "begin":
                                case "card_date":
                                    datePattern = dtVal.TimeOfDay == TimeSpan.MinValue
                                        ? CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern
                                        : fullDateTime;
                                    break;
                                default:
                                    datePattern = fullDateTime;
                                    break;
                            }
                            msg.SetParam(field.Descriptor.DBName, dtVal.ToString(datePattern));
                        }

                        break;
                    case FieldDBTypes.Boolean:
                        msg.SetParam(field.Descriptor.DBName,
                            ((bool)field.Value) ? Resources.GUICustomValueBoolTrue : Resources.GUICustomValueBoolFalse);
                        break;
                    default:
                        // The name field is skipped because "name" was already set from
                        // person.Name above.
                        if (field.Descriptor.DBName != "name")
                            msg.SetParam(field.Descriptor.DBName, field.Value.ToString());
                        break;
                }
            }

            // param1 is the key that EditorAdaptSettings.PERSON_ID_PARAM names. pDate and pTime
            // use the current culture's long date "D" and long time "T" formats at the moment of
            // the call.
            msg.SetParam("param1", person.CoreId);
            msg.SetParam("pDate", DateTime.Now.ToString("D"));
            msg.SetParam("pTime", DateTime.Now.ToString("T"));
            return msg;
        }

        /// <summary>
        /// Appends a tab-indented caption, then up to maxLines items as "Name (ID CoreId)". Each
        /// item ends with a bare \r rather than AppendLine's newline. When more items exist, an
        /// ellipsis line and the total follow: with maxLines 3 and 5 items, three items are listed,
        /// then "..." and the format filled with 5.
        /// </summary>
        internal static void AppendDeleteWarningData<T>(StringBuilder sb, int maxLines,
            IList<T> items, string caption)
            where T : StorageObject
        {
            sb.Append("\t");
            sb.AppendLine(caption);
            items.Take(maxLines).ToList()
                .ForEach(i => sb.AppendFormat("\t\t{0} (ID {1})\r", i.Name, i.CoreId));
            if (items.Count > maxLines)
            {
                sb.AppendLine("\t\t...");
                sb.AppendFormat(Resources.GUIDeleteLinkTotalFmt, items.Count);
            }
        }

        /// <summary>
        /// Makes a PersonField from parameters[paramIndex], converted by the DBType of the
        /// descriptor whose DBName matches. An unknown name, an index past the end of the list, or
        /// a DBType other than the four handled all throw InvalidOperationException.
        /// </summary>
        internal static PersonField CreateFieldFromMsgParameter(IEnumerable<CustomFieldDescriptor> avaliableDescriptors, string dbName,
            List<string> parameters, int paramIndex)
        {
            var descriptor = avaliableDescriptors.FirstOrDefault(d => d.DBName == dbName);
            if (descriptor == null)
                throw new InvalidOperationException($"Unknown std person field {dbName}");
            if (parameters.Count <= paramIndex)
                throw new InvalidOperationException($"Unexpected param index {paramIndex}. In array {parameters.Count}");

            object value;
            switch (descriptor.DBType)
            {
                case FieldDBTypes.Boolean:
                    // Any non-zero integer counts as true: "1" or "2" give true and "0" gives
                    // false.
                    value = CoreUtils.ParseInt(parameters[paramIndex]) != 0;
                    break;
                case FieldDBTypes.String:
                    value = parameters[paramIndex];
                    break;
                case FieldDBTypes.Integer:
                    value = CoreUtils.ParseInt(parameters[paramIndex]);
                    break;
                case FieldDBTypes.DateTime:
                    // begin, expired and card_date are parsed with ParseFixedPersonDate; every
                    // other date goes to ParseDate with false. GetPersonMesageToPrint treats the
                    // same three names separately when choosing a print pattern.
                    switch (descriptor.DBName)
                    {
                        case "begin":
                        case "expired":
                        case "card_date":
                            value = CoreUtils.ParseFixedPersonDate(parameters[paramIndex]);
                            break;
                        default:
                            value = CoreUtils.ParseDate(parameters[paramIndex], false);
                            break;
                    }
                    break;
                default:
                    throw new InvalidOperationException($"Unexpected DBType {descriptor.DBType}");
            }

            return new PersonField(descriptor, value);
        }

        /// <summary>
        /// Produces the display text of a field by checking rules in order. A matching parameter
        /// extension library's short string comes first, then masking, then type-specific texts,
        /// and finally Value.ToString().
        /// </summary>
        internal static string GetDecorateFieldValue(PersonField field)
        {
            // An extension descriptor whose library is missing, or does not list this DBName,
            // falls through to the generic rules below.
            if (field.Descriptor is PersonFieldExtentionDescriptor)
            {
                var uniqueFieldDescriptor = field.Descriptor as PersonFieldExtentionDescriptor;
                IParamExtension paramLib = CoreSingleton.Get().ParamExtentions.FirstOrDefault(
                    pmxt => pmxt.ExtensionName == uniqueFieldDescriptor.ParamLibExtName);
                if (paramLib != null && paramLib.SuitableParamNames.Contains(field.Descriptor.DBName))
                    return paramLib.CreateShortStringValue(field.Descriptor.DBName, field.Value);
            }

            // Relies on the MaskModes ordering: MaskReading and every later mode hide the value as
            // one PASSWORD_CHAR per character. So "1234" shows as four mask characters, and an
            // empty value as an empty string.
            if (field.Descriptor.MaskMode >= MaskModes.MaskReading)
            {
                var fieldValue = field.Value.ToString();
                return string.IsNullOrEmpty(fieldValue) ? string.Empty : new string(PASSWORD_CHAR, fieldValue.Length);
            }

            switch (field.Descriptor.DBType)
            {
                // Only the unset date (MinValue) gets the "not set" text. Any other date breaks
                // out of the switch and uses ToString().
                case FieldDBTypes.DateTime:
                    if ((DateTime)field.Value == DateTime.MinValue)
                        return Resources.GUICustomDateValueNoSet;
                    break;
                case FieldDBTypes.Boolean:
                    return ((bool)field.Value) ? Resources.GUICustomValueBoolTrue : Resources.GUICustomValueBoolFalse;
            }

            return field.Value.ToString();
        }

        /// <summary>
        /// Auto-sizes the columns to their content, or only column 0 when autoOnlyForFirstColumn is
        /// true. It then widens any column narrower than its header text plus 10 pixels, so
        /// captions are not cut off; this second pass never narrows a column.
        /// </summary>
        internal static void ResizeListColumsProperly(ListView listView, bool autoOnlyForFirstColumn = false)
        {
            System.Drawing.Graphics g = listView.CreateGraphics();
            if (autoOnlyForFirstColumn)
            {
                listView.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
            }
            else
            {
                listView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
            }
            foreach (ColumnHeader header in listView.Columns)
            {
                // MeasureString returns a float width, which is truncated and padded by 10, e.g.
                // 57.6 becomes 67.
                int width = (int)g.MeasureString(header.Text, listView.Font).Width + 10;
                if (header.Width < width)
                    header.Width = width;
            }
            g.Dispose();
        }

        /// <summary>
        /// Case-sensitive checks use the ordinary string operator and methods; otherwise the NoCase
        /// extension methods are used. A mode outside the four values returns false.
        /// </summary>
        internal static bool CheckTwoStrings(CheckModes mode, string source, string destination, bool isCaseSensitive)
        {
            switch (mode)
            {
                case CheckModes.Compare:
                    return isCaseSensitive ? source == destination : source.CompareNoCase(destination);
                case CheckModes.Contains:
                    return isCaseSensitive ? source.Contains(destination) : source.ContainsNoCase(destination);
                case CheckModes.Starts:
                    return isCaseSensitive ? source.StartsWith(destination) : source.StartsWithNoCase(destination);
                case CheckModes.Ends:
                    return isCaseSensitive ? source.EndsWith(destination) : source.EndsWithNoCase(destination);
            }

            return false;
        }

        /// <summary>
        /// Lists the selected days as comma-separated shortest day names of the current thread
        /// culture. The holidays text comes last when that flag is set.
        /// </summary>
        internal static string GetSelectedDaysToString(Days days)
        {
            // ShortestDayNames starts with Sunday, so moving the first entry to the end makes the
            // list run Monday to Sunday. Bit i of days then matches weeks[i]: bit 0 is Monday and
            // bit 6 is Sunday. With bits 0 and 6 set under US English, the result is "Mo, Su".
            var weeks = Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortestDayNames.ToList();
            weeks.Add(weeks.First());
            weeks.RemoveAt(0);
            var result = string.Empty;
            for (var i = 0; i < 7; i++)
            {
                // 1 << i builds each single-day flag in turn. A separator is added only once
                // result already holds text, so no leading comma appears.
                if (days.HasFlag((Days)(1 << i)))
                    result += (result.Length > 0 ? ", " : "") + weeks[i];
            }

            // Добавляем, если есть признак праздничный дней.
            if (days.HasFlag(Days.Holidays))
                result += (result.Length > 0 ? ", " : "") + Resources.GUIShortWeekdayHolidays;

            return result;
        }

        /// <summary>
        /// Compares two integer strings by their difference, which is negative when left is
        /// smaller: "3" and "10" give -7. int.Parse throws on non-numeric text.
        /// </summary>
        internal static int SimpleIntComparer(string left, string right)
        {
            return int.Parse(left) - int.Parse(right);
        }
        /// <summary>
        /// Returns true with a usable image only when the file exists, decodes, and has non-zero
        /// width and height. Every other outcome returns false with image set to null, and
        /// exceptions are caught rather than rethrown.
        /// </summary>
        internal static bool LoadImageFormFile(string expectedFileName, out Image image, bool loadMetadata = false)
        {
            image = null;

	        if (!System.IO.File.Exists(expectedFileName)) return false;

	        try
	        {
		        // The file is read fully into memory, so the file itself is not kept open. The
		        // MemoryStream is not disposed because a GDI+ image needs its source stream for as
		        // long as the image lives.
		        var fileStream = new MemoryStream(System.IO.File.ReadAllBytes(expectedFileName));
		        {
			        // With loadMetadata, FromStream is asked to use embedded color management and
			        // to validate the image data.
			        image = loadMetadata
				        ? Image.FromStream(fileStream, true, true)
				        : Image.FromStream(fileStream);

			        if (image == null) return false;
			        if (image.Width == 0 || image.Height == 0)
			        {
				        image.Dispose();
				        image = null;

				        return false;
			        }

			        return true;
		        }
	        }
	        catch
	        {
		        if (image != null)
		        {
			        image.Dispose();
			        image = null;
		        }

		        return false;
	        }
        }
        /// <summary>
        /// Returns the difference in whole seconds, truncated toward zero: two times 90.5 seconds
        /// apart give 90 or -90, depending on their order.
        /// </summary>
        internal static int SimpleDateComparer(string left, string right)
        {
            return (int)(DateTime.Parse(left) - DateTime.Parse(right)).TotalSeconds;
        }



        /// <summary>
        /// True when any reader appears in more than one setting across both lists combined. A
        /// level present in both lists, or one level naming the same reader in two settings, also
        /// counts. Settings whose Reader is null are grouped together here as well.
        /// </summary>
        internal static bool IsLevelsApDuplicated(List<AccessLevel> nestedLevels, List<AccessLevel> ownLevels)
        {
            var levels = new List<AccessLevel>(nestedLevels);
            levels.AddRange(ownLevels);
            return levels.SelectMany(al => al.Settings.Select(s => new {Level = al, Reader = s.Reader}))
                .GroupBy(x => x.Reader).Any(x => x.Count() > 1);
        }

        /// <summary>
        /// Builds a multi-line report of readers used more than once across nested and own levels.
        /// Each reader gets a header with its name and CoreId, then one indented line per level
        /// that holds it, marked inherited when the level is in nestedLevels. Settings without a
        /// reader are excluded, and the result is an empty string when nothing is duplicated.
        /// </summary>
        internal static string CheckLevelsApDuplications(List<AccessLevel> nestedLevels, List<AccessLevel> ownLevels)
        {
            var sb = new StringBuilder();
            var levels = new List<AccessLevel>(nestedLevels);
            levels.AddRange(ownLevels);
            foreach (var grp in levels.SelectMany(al =>
                    al.Settings.Where(r => r.Reader != null).Select(s => new {Level = al, Reader = s.Reader}))
                .GroupBy(x => x.Reader).Where(x => x.Count() > 1))
            {
                sb.AppendLine(string.Format(Resources.GUIPersonModApInAlDuplFmt, grp.Key.Name, grp.Key.CoreId));
                foreach (var item in grp)
                {
                    var inherited = nestedLevels.Contains(item.Level);
                    sb.AppendLine("  '" + item.Level.Name + "' (ID: " + item.Level.CoreId + ")" +
                                  (inherited ? " (" + Resources.GUIPersonALTypeInherited.ToLower() + ")" : string.Empty));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Finds a person other than personIdToSkip whose Name equals fio.Item1 and whose surname
        /// field equals fio.Item2. Under NameSurnamePatronymic, the patronymic field must also
        /// equal Item3. Comparisons are exact and case-sensitive, and any other criterion gives no
        /// match and false.
        /// </summary>
        internal static bool TryGetPersonWithFIO(
            Storage storage,
            DuplicationSettings.FIOCriterions criterion,
            Tuple<string, string, string> fio,
            string personIdToSkip,
            out Person overlappedPerson)
        {
            switch (criterion)
            {
                case DuplicationSettings.FIOCriterions.NameSurname:
                    overlappedPerson = storage.Persons.FirstOrDefault(p =>
                        p.CoreId != personIdToSkip &&
                        p.Name == fio.Item1 &&
                        p.Fields.First(f => f.Descriptor.DBName == "surname").Value.ToString() == fio.Item2);
                    break;
                case DuplicationSettings.FIOCriterions.NameSurnamePatronymic:
                    overlappedPerson = storage.Persons.FirstOrDefault(p =>
                        p.CoreId != personIdToSkip &&
                        p.Name == fio.Item1 &&
                        p.Fields.First(f => f.Descriptor.DBName == "surname").Value.ToString() == fio.Item2 &&
                        p.Fields.First(f => f.Descriptor.DBName == "patronymic").Value.ToString() == fio.Item3);
                    break;
                default:
                    overlappedPerson = null;
                    break;
            }

            return overlappedPerson != null;
        }

        /// <summary>
        /// Looks up the verifiable person's field with this DBName and passes it to the overload
        /// below. When no such field exists, it passes null, and the overload returns false.
        /// </summary>
        internal static bool TryGetPersonWithFieldValue(
            Storage storage,
            Person verifiablePerson,
            IEnumerable<Person> personsToSkip,
            string dbFieldName,
            out Person overlappedPerson)
        {
            var verifiableField = verifiablePerson.Fields.FirstOrDefault(f => f.Descriptor.DBName == dbFieldName);
            return TryGetPersonWithFieldValue(storage, verifiablePerson, personsToSkip, verifiableField, out overlappedPerson);
        }

        /// <summary>
        /// Only a non-blank string value is checked; null fields, non-string values and whitespace
        /// give false. It returns the first stored person whose same-named field text equals the
        /// value exactly, skipping verifiablePerson and anyone in personsToSkip, both matched by
        /// CoreId.
        /// </summary>
        internal static bool TryGetPersonWithFieldValue(
            Storage storage,
            Person verifiablePerson,
            IEnumerable<Person> personsToSkip,
            PersonField verifiableField,
            out Person overlappedPerson)
        {
            overlappedPerson = null;
            if (verifiableField != null && verifiableField.Value != null && verifiableField.Value is String)
            {
                var verifiableFieldValue = verifiableField.Value as string;
                if (!String.IsNullOrWhiteSpace(verifiableFieldValue))
                    overlappedPerson = storage.Persons.FirstOrDefault(p =>
                    p.CoreId != verifiablePerson.CoreId &&
                    personsToSkip.FirstOrDefault(sp => p.CoreId == sp.CoreId) == null &&
                    p.Fields.First(f => f.Descriptor.DBName == verifiableField.Descriptor.DBName)
                        .Value.ToString() == verifiableFieldValue);
            }

            return overlappedPerson != null;
        }

        /// <summary>
        /// Метод ищет персонала, который владеет какими-либо из номеров автомобилей, указанными в auto_number
        /// </summary>
        /// <param name="storage">БД</param>
        /// <param name="verifiablePerson">Проверяемый персонал</param>
        /// <param name="personsToSkip">Персонал не участвующий в проверке</param>
        /// <param name="overlappedPerson">Найденный персонал</param>
        /// <returns>true, в случае успеха, false в противном случае</returns>
        internal static bool TryGetPersonWithSamePlate(
            Storage storage,
            Person verifiablePerson,
            IEnumerable<Person> personsToSkip,
            out Person overlappedPerson)
        {
            overlappedPerson = null;
            var verifiableField = verifiablePerson.Fields.FirstOrDefault(f => f.Descriptor.DBName == "auto_number");
            // A missing auto_number field or a non-string value ends the search with false.
            if (verifiableField == null || !(verifiableField.Value is string))
                return false;
            // Plates are the space-separated tokens of the field, and repeated spaces yield no
            // empty entries. A blank value gives no plates, so the Any test below never matches.
            var verifiablePlates = (verifiableField.Value as string)
                .Split(new[] {" "}, StringSplitOptions.RemoveEmptyEntries);
            foreach (var person in storage.Persons)
            {
                if (verifiablePerson.CoreId == person.CoreId)
                    continue;
                if (personsToSkip.FirstOrDefault(p => p.CoreId == person.CoreId) != null)
                    continue;
                var verifiableFieldValue = person.Fields.First(f => f.Descriptor.DBName == "auto_number").Value
                    .ToString();
                if (String.IsNullOrWhiteSpace(verifiableFieldValue))
                    continue;
                var personPlates = verifiableFieldValue
                    .Split(new[] {" "}, StringSplitOptions.RemoveEmptyEntries);
                // One shared plate is enough, e.g. "A123 B456" against "B456" matches. The loop
                // stops at the first such person in storage order.
                if (!verifiablePlates.Any(p => personPlates.Contains(p)))
                    continue;
                overlappedPerson = person;
                break;
            }

            return overlappedPerson != null;
        }

        /// <summary>Date comparisons in the order of the date filter's opCombo items.</summary>
        internal enum CompareMode { Equal, NotEqual, Higher, Lower, InRange, NotInRange }

        /// <summary>
        /// Current culture short date plus long time, joined by a space.
        /// </summary>
        internal static string GetDateTimeFormat()
        {
            return CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " +
                   CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
        }

        /// <summary>
        /// Picks the lowest "prefix n" name not yet used, with n from 1 to the number of existing
        /// objects. If all of them are taken, count + 1 is free, because count names cannot fill
        /// count + 1 slots. E.g. existing "Level 1" and "Level 3" give "Level 2", while "Level 1"
        /// and "Level 2" give "Level 3". Matching is exact and case-sensitive.
        /// </summary>
        internal static string GetFreeObjectName<T>(IEnumerable<T> existed, string namePrefix) where T : StorageObject
        {
            var available = Enumerable.Range(1, existed.Count()).Select(i => $"{namePrefix} {i}")
                .Except(existed.Select(e => e.Name)).ToList();
            return available.Count > 0 ? available.First() : $"{namePrefix} {existed.Count() + 1}";
        }

        /// <summary>
        /// Rebuilds the list between BeginUpdate and EndUpdate: nested (secondary) levels first,
        /// without times or comments, then own (primary) levels with their optional period and
        /// comment. The begin, expired and comment columns are shown only when some primary level
        /// has times or comments. The list is then resized and sorted, so the final order follows
        /// the list's sorter.
        /// </summary>
        internal static void FillLevelsListView(ListView levelsList, IEnumerable<AccessLevel> primaryLevels,
            IEnumerable<AccessLevel> secondaryLevels, IEnumerable<Tuple<AccessLevel, DateTime, DateTime>> primaryLevelsTimes,
            IEnumerable<Tuple<AccessLevel, string>> primaryLevelsComments, bool isAddRemoveMode, ColumnHeader tempBeginColumn = null,
            ColumnHeader tempExpiredColumn = null, ColumnHeader commentColumn = null)
        {
            levelsList.BeginUpdate();
            levelsList.SuspendLayout();
            levelsList.Items.Clear();

            var primaryLevelType = PersonLevelListViewItem.LevelTypes.Own;
            var secondaryLevelType = PersonLevelListViewItem.LevelTypes.Nested;
            // A level has times or a comment when a tuple with that level as Item1 exists;
            // matching uses AccessLevel's == operator.
            var timesPresent = primaryLevels.Any(l => primaryLevelsTimes.FirstOrDefault(lt => lt.Item1 == l) != null);
            var commentPresent = primaryLevels.Any(l => primaryLevelsComments.FirstOrDefault(lt => lt.Item1 == l) != null);

            levelsList.SetColumnPresence(tempBeginColumn, timesPresent);
            levelsList.SetColumnPresence(tempExpiredColumn, timesPresent);
            levelsList.SetColumnPresence(commentColumn, commentPresent);

            levelsList.Items.AddRange(secondaryLevels.Select(l => new PersonLevelListViewItem(
                l, secondaryLevelType, null, null, timesPresent, commentPresent)).ToArray());
            foreach (var level in primaryLevels)
            {
                var times = primaryLevelsTimes.FirstOrDefault(lt => lt.Item1 == level);
                var comment = primaryLevelsComments.FirstOrDefault(lt => lt.Item1 == level);
                // An empty comment string is passed as null, the same as a missing comment.
                levelsList.Items.Add(new PersonLevelListViewItem(level, primaryLevelType, 
                    times == null ? null : Tuple.Create(times.Item2, times.Item3),
                    comment == null || string.IsNullOrEmpty(comment.Item2) ? null : comment.Item2,
                    timesPresent, commentPresent));
            }
            ResizeListColumsProperly(levelsList);
            levelsList.Sort();
            levelsList.ResumeLayout();
            levelsList.EndUpdate();
        }

        /// <summary>
        /// Maps each active PIN check to its display name. The length check is always present.
        /// Digit, range, blacklist, repeat, mirror and increment checks are added only when the
        /// settings enable them, and null sub-settings count as disabled.
        /// </summary>
        internal static Dictionary<PinValidatorBase, string> CreatePINValidators(PINCodeSettings settings)
        {
            bool isDigitsAllowed;
            var minMaxLength = settings.GetMinMaxLength(out isDigitsAllowed);

            var result = new Dictionary<PinValidatorBase, string>
            {
                {new LengthValidator(minMaxLength.Item1, minMaxLength.Item2), Resources.PINValidatorNameLength}
            };
            if (isDigitsAllowed)
                result.Add(new DigitValidator(), Resources.PINValidatorNameDigital);

            if (settings.Mode == PINInputModes.Range)
                result.Add(new RangeValidator(settings.RangeMin, settings.RangeMax),
                    Resources.PINValidatorNameRange);
            if ((settings.Blacklist != null) && settings.Blacklist.Use)
                result.Add(new BlacklistValidator(settings.Blacklist.Blacklist), Resources.PINValidatorNameBlacklist);
            if ((settings.Repeat != null) && settings.Repeat.Use)
                result.Add(
                    new RepeatValidator(settings.Repeat.Count, settings.Repeat.Length, settings.Repeat.SkipLeadingZeros,
                        settings.Repeat.Inside), Resources.PINValidatorNameRepeat);
            if ((settings.Mirror != null) && settings.Mirror.Use)
                result.Add(
                    new MirrorValidator(settings.Mirror.Length, settings.Mirror.SkipLeadingZeros, settings.Mirror.Inside),
                    Resources.PINValidatorNameMirror);
            if ((settings.Increment != null) && settings.Increment.Use)
                result.Add(
                    new IncrementValidator(settings.Increment.Length, settings.Increment.Mode,
                        settings.Increment.SkipLeadingZeros, settings.Increment.Inside),
                    Resources.PINValidatorNameIncrement);
            return result;
        }

        /// <summary>
        /// Own levels come from GetFullAccessLevels' return value and nested levels from its out
        /// parameter, with add/remove mode off.
        /// </summary>
        internal static void FillPersonLevelsListView(ListView levelsList, Person person,
            ColumnHeader tempBeginColumn = null, ColumnHeader tempExpiredColumn = null,
            ColumnHeader commentColumn = null)
        {
            List<AccessLevel> secondaryLevels;
            FillLevelsListView(levelsList, person.GetFullAccessLevels(out secondaryLevels), secondaryLevels,
                person.LevelsTimes, person.LevelsComments, false, tempBeginColumn, tempExpiredColumn, commentColumn);
        }

        /// <summary>
        /// Builds an editable property for a person field. Hidden, read-only, required and group
        /// come from Root's field options for the given department type indexes. The editor value
        /// is then chosen by testing descriptor types in a fixed order where the first match wins,
        /// so reordering the tests can change which editor a field gets.
        /// </summary>
        internal static CustomEditableProperty GetPersonProperty(IEnumerable<int> depIndexes, PersonField field, out bool isRequired,
            out bool isHidden, out bool isReadonly)
        {
            string groupName;
            // ReadOnly/Hidden/Required.
            isHidden = CoreSingleton.Get().Root.GetFieldOptionsByDepTypeIndexes(depIndexes, 
                field.Descriptor, out isReadonly, out isRequired, out groupName);

            var usePropertyEnter = true;
            CustomUIEditorValue value = null;
            TypeConverter converter = null;
            if (field.Descriptor is PersonFieldExtentionDescriptor)
            {
                var uniqieFieldDescriptor = field.Descriptor as PersonFieldExtentionDescriptor;
                IParamExtension paramLib = CoreSingleton.Get()
                    .ParamExtentions.FirstOrDefault(
                        pmxt => pmxt.ExtensionName == uniqieFieldDescriptor.ParamLibExtName);
                // Without a library that lists this DBName, value stays null, and the fallback at
                // the end makes the field read-only.
                if (paramLib != null && paramLib.SuitableParamNames.Contains(field.Descriptor.DBName))
                {
                    value = new CustomLibraryValue(field, paramLib);
                }
            }
            else
            {
                if (field.Descriptor is PersonFieldComboDescriptor)
                {
                    var comboDescriptor = field.Descriptor as PersonFieldComboDescriptor;
                    // A combo with no possible values also leaves value null and ends in the
                    // read-only fallback.
                    if (comboDescriptor.PossibleValues != null && comboDescriptor.PossibleValues.Count > 0)
                    {
                        value = new ComboPredefinedCustomValue(field);
                    }
                }
                else
                {
                    if (field.Descriptor is PersonFieldComboTextDescriptor)
                    {
                        var comboTextDescriptor = field.Descriptor as PersonFieldComboTextDescriptor;
                        if (comboTextDescriptor.PossibleValues != null && comboTextDescriptor.PossibleValues.Count > 0)
                        {
                            value = new ComboPredefinedCustomValue(field);
                            // Combo-text fields also get a converter that offers the possible
                            // values as strings.
                            converter =
                                new StringsDropDownConverter(comboTextDescriptor.PossibleValues.Cast<string>());
                        }
                    }
                    else
                    {
                        if (field.Descriptor is PersonFieldSpinDescriptor)
                        {
                            var spinDesc = field.Descriptor as PersonFieldSpinDescriptor;
                            value = new IntCustomValue(field, spinDesc.MinValue, spinDesc.MaxValue);
                        }
                        else
                        {
                            if (field.Descriptor is PersonFieldUniqueTextPatternDescriptor)
                            {
                                value = new UniqueTextPatternCustomValue(field);
                            }
                            else
                            {
                                if (field.Descriptor is PersonFieldCashedTextDescriptor)
                                {
                                    value = new CashedTextCustomValue(field);
                                }
                                else
                                {
                                    // The comment field is matched by DBName, and only after the
                                    // descriptor type tests above.
                                    if (field.Descriptor.DBName == "comment")
                                    {
                                        value = new RichTextBoxCustomValue(field);
                                    }
                                    else
                                    {
                                        if (field.Descriptor is PersonFieldUniqueTextDescriptor)
                                        {
                                            value = new DefaultCustomValue(field);
                                            // Unique text fields, like plain string fields in the
                                            // default branch, turn off usePropertyEnter.
                                            usePropertyEnter = false;
                                        }
                                        else
                                        {
                                            if (field.Descriptor is PersonFieldLimitedTextDescriptor)
                                            {
                                                var limitedDescriptor = field.Descriptor as PersonFieldLimitedTextDescriptor;
                                                value = new DefaultCustomValue(field);
                                                converter = new LimitedTextConverter(limitedDescriptor.Length);
                                            }
                                            else
                                            {
                                                if (field.Descriptor is PersonFieldReadonlyDescriptor)
                                                {
                                                    value = new DefaultReadonlyCustomValue(field);
                                                    // A read-only descriptor forces isReadonly,
                                                    // overriding what the department options returned.
                                                    isReadonly = true;
                                                }
                                                else
                                                {
                                                    // PIN fields get the PIN editor only when
                                                    // PINCodeSettings.Mode is not Simple; otherwise they
                                                    // fall through to the DBType switch.
                                                    if (field.Descriptor is PersonFieldPINCodeDescriptor &&
                                                        CoreSingleton.Get().PINCodeSettings.Mode != PINInputModes.Simple)
                                                        value = new PINCodeCustomValue(field);
                                                    else
                                                    {
                                                        switch (field.Descriptor.DBType)
                                                        {
                                                            case FieldDBTypes.Boolean:
                                                                value = new BoolCustomValue(field);
                                                                break;
                                                            case FieldDBTypes.Integer:
                                                                value = new IntCustomValue(field);
                                                                break;
                                                            case FieldDBTypes.DateTime:
                                                                switch (field.Descriptor.DBName)
                                                                {
                                                                    // expired and finished_at pass true to
                                                                    // DateTimeCustomValue; every other date passes
                                                                    // false.
                                                                    case "expired":
                                                                    case "finished_at":
                                                                        value = new DateTimeCustomValue(field, true);
                                                                        break;
                                                                    default:
                                                                        value = new DateTimeCustomValue(field, false);
                                                                        break;
                                                                }
                                                                break;
                                                            default:
                                                                usePropertyEnter = false;
                                                                value = new DefaultCustomValue(field);
                                                                break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Fallback for fields no rule could handle: read-only, no property enter, a default
            // value and a trace message.
            if (value == null)
            {
                isReadonly = true;
                usePropertyEnter = false;
                value = new DefaultCustomValue(field);
                Trace.WriteLine($"am_run: Person field {field.Descriptor.DBName} creation failed. Will be readonly null.");
            }
            // The seventh argument is true for MaskMode ReadOnly and every later mode. This is a
            // different threshold from the MaskReading one that GetDecorateFieldValue uses.
            return new CustomEditableProperty(field, groupName, value,
                isReadonly, usePropertyEnter, isRequired, field.Descriptor.MaskMode >= MaskModes.ReadOnly, converter);
        }
    }
}
