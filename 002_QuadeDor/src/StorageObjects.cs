/*
 * Defines XML-mapped settings objects for PIN rules, time zone access, card field formats and
 * access level access, plus an abstract storage object that carries a folder GUID. Each settings
 * class with a string constructor follows one pattern: Update Base64-decodes the string, reads the
 * bytes as text in the system default encoding, deserializes it with XmlStringSerializer and
 * copies the result into the current instance. When deserialization yields null, Update returns
 * false and the constructor falls back to setDefaults. The time zone and level checks combine set
 * membership with the access mode by exclusive or, so one set works as either an allow list or a
 * deny list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Configuration;

using DRAREREX.Serialization;

using am_reports_lib;


namespace QuadeDor
{
    using static CoreUtils;

    #region Serialization helper

    namespace StorageObjects
    {
        #region Custom xml serializables and their children

        #region pin

        #region validations

        #region Repeat

        /// <summary>
        /// Settings of the RepeatValidation element, each stored as an XML attribute. A new
        /// instance has every flag false and every number zero, and PINCodeSettings.Update falls
        /// back to such an instance when the element is absent.
        /// </summary>
        [Serializable]
        public class PINRepeatValidationData
        {
            [XmlAttribute] public bool Use      { get; set; }
            [XmlAttribute] public int Count     { get; set; }
            [XmlAttribute] public int Length    { get; set; }
            [XmlAttribute] public bool SkipLeadingZeros { get; set; }
            [XmlAttribute] public bool Inside   { get; set; }
        }

        #endregion

        #region Mirror

        [Serializable]
        public class PINMirrorValidationData
        {
            [XmlAttribute] public bool Use      { get; set; }
            [XmlAttribute] public int Length    { get; set; }
            [XmlAttribute] public bool SkipLeadingZeros { get; set; }
            [XmlAttribute] public bool Inside   { get; set; }
        }

        #endregion

        #region Increment

        [Serializable]
        public class PINIncrementValidationData
        {
            [XmlAttribute] public bool Use              { get; set; }
            [XmlAttribute] public int Length            { get; set; }
            [XmlAttribute] public IncrementModes Mode   { get; set; }
            [XmlAttribute] public bool SkipLeadingZeros { get; set; }
            [XmlAttribute] public bool Inside   { get; set; }
        }

        #endregion

        #region Blacklist

        [Serializable]
        public class PINBlacklistValidationData
        {
            [XmlAttribute] public bool Use                  { get; set; }
            /// <summary>
            /// Each entry is written as its own repeated Blacklist element with string content.
            /// Because the target is a HashSet, a value that appears twice in the XML is kept only
            /// once.
            /// </summary>
            [XmlElement(Type = typeof(string))]                 
            public HashSet<string>      Blacklist            { get; set; }

            /// <summary>
            /// Starting with an empty set means an instance with no entries exposes an empty
            /// collection rather than null.
            /// </summary>
            public PINBlacklistValidationData()
            {
                Blacklist = new HashSet<string>();
            }
        }

        #endregion

        #region Pin generator

        [Serializable]
        public class PINGeneratorData
        {
            [XmlAttribute] public bool          Use                 { get; set; }
            [XmlAttribute] public Guid          GeneratorGuid       { get; set; }
            [XmlAttribute] public string        GeneratorType       { get; set; }
            [XmlAttribute] public string        GeneratorId         { get; set; }
            [XmlAttribute] public bool          GeneratorOnly       { get; set; }
            [XmlAttribute] public bool          AllowClean          { get; set; }
            [XmlAttribute] public bool          ForceShow           { get; set; }
        }

        #endregion

        #endregion

        /// <summary>
        /// Root object of the PIN settings XML. Mode and the Range bounds decide the allowed length
        /// through GetMinMaxLength. The five child objects are never left null by setDefaults or by
        /// a successful Update.
        /// </summary>
        [Serializable]
        [XmlRoot("PINCodeSettings")]
        public class PINCodeSettings
        {
            #region serializable properties

            [XmlAttribute]  public PINInputModes        Mode            { get; set; }
            [XmlAttribute]  public PINLeadingZerosModes LeadingZeros    { get; set; }
            [XmlAttribute]  public uint                 RangeMin        { get; set; }
            [XmlAttribute]  public uint                 RangeMax        { get; set; }

            [XmlElement("RepeatValidation",   Type = typeof(PINRepeatValidationData))]
            public PINRepeatValidationData              Repeat          { get; set; }
            [XmlElement("MirrorValidation",   Type = typeof(PINMirrorValidationData))]
            public PINMirrorValidationData              Mirror          { get; set; }
            [XmlElement("IncrementValidation",Type = typeof(PINIncrementValidationData))]
            public PINIncrementValidationData           Increment       { get; set; }
            [XmlElement("BlacklistValidation",Type = typeof(PINBlacklistValidationData))]
            public PINBlacklistValidationData           Blacklist       { get; set; }
            [XmlElement("PinGenerator",       Type = typeof(PINGeneratorData))]
            public PINGeneratorData                     PinGenerator    { get; set; }

            #endregion

            /// <summary>
            /// Defaults are unlimited input, leading zeros ignored, range 1000 to 9999, and fresh
            /// child objects whose flags are all off.
            /// </summary>
            private void setDefaults()
            {
                Mode = PINInputModes.Unlimited;
                LeadingZeros = PINLeadingZerosModes.Ignore;
                RangeMin = 1000;
                RangeMax = 9999;
                Repeat = new PINRepeatValidationData();
                Mirror = new PINMirrorValidationData();
                Increment = new PINIncrementValidationData();
                Blacklist = new PINBlacklistValidationData();
                PinGenerator = new PINGeneratorData()  ;
            }

            public PINCodeSettings() { setDefaults(); }

            /// <summary>
            /// Update assigns every member on success and nothing on failure, so defaults are
            /// applied only in the failure case. Invalid Base64 makes Convert.FromBase64String
            /// throw out of this constructor, and so does a null string.
            /// </summary>
            internal PINCodeSettings(string param)
            {
                if (!Update(param))
                    setDefaults();
            }

            /// <summary>
            /// Returns the minimum and maximum PIN length as a pair, and reports through isDigital
            /// whether only digits are expected. Unlimited gives 0 to 255 and is not digital. Each
            /// fixed mode uses its own underlying enum value for both bounds. Range takes the digit
            /// counts of its two bounds. Any other mode throws InvalidOperationException.
            /// </summary>
            internal Tuple<int,int> GetMinMaxLength(out bool isDigital)
            {
                switch(Mode)
                {
                    case PINInputModes.Unlimited:
                        isDigital = false;
                        return Tuple.Create(0,255);
                    case PINInputModes.Fixed4:
                    case PINInputModes.Fixed5:
                    case PINInputModes.Fixed6:
                    case PINInputModes.Fixed7:
                    case PINInputModes.Fixed8:
                    case PINInputModes.Fixed9:
                    case PINInputModes.Fixed10:
                        isDigital = true;
                        // The cast takes the enum's numeric value directly, so the fixed-mode
                        // members must have values equal to their lengths for this pair to hold
                        // lengths.
                        return Tuple.Create( (int) Mode, (int) Mode);
                    case PINInputModes.Range:
                        isDigital = true;
                        // Lengths come from the decimal text of the bounds. With the defaults 1000
                        // and 9999 the result is (4,4). With RangeMin 5 and RangeMax 12000 it is
                        // (1,5).
                        return Tuple.Create(RangeMin.ToString().Length, RangeMax.ToString().Length);                    
                    default:
                        throw new InvalidOperationException("Bad mode!");
                }
            }

            /// <summary>
            /// Parses the encoded XML into a temporary instance and copies it into this one. The
            /// return value is false only when the deserializer yields null, and in that case this
            /// instance is left unchanged.
            /// </summary>
            internal bool Update(string param)
            {
                var serializer = new XmlStringSerializer<PINCodeSettings>(System.Text.Encoding.Default.GetString(Convert.FromBase64String(param)));
                var pinSettings = serializer.Deserialize();
                if (pinSettings == null)
                    return false;

                Mode = pinSettings.Mode;
                LeadingZeros = pinSettings.LeadingZeros;
                // The bounds are reordered so that RangeMin never exceeds RangeMax. For example,
                // 5000 and 3000 are stored as 3000 and 5000.
                RangeMin = Math.Min(pinSettings.RangeMin, pinSettings.RangeMax);
                RangeMax = Math.Max(pinSettings.RangeMin, pinSettings.RangeMax);
                // Equal bounds are widened by one. For example, 7000 and 7000 become 7000 and
                // 7001, so the range always spans at least two values.
                if (RangeMin == RangeMax)
                    RangeMax = RangeMin + 1;
                // A missing child element is replaced by a fresh default object, so later code can
                // read its flags without checking for null.
                Repeat = pinSettings.Repeat ?? new PINRepeatValidationData();
                Mirror = pinSettings.Mirror ?? new PINMirrorValidationData();
                Increment = pinSettings.Increment ?? new PINIncrementValidationData();
                Blacklist = pinSettings.Blacklist ?? new PINBlacklistValidationData();
                PinGenerator = pinSettings.PinGenerator ?? new PINGeneratorData();
                return true;
            }
        }

        #endregion

        #region Timezons access data

        /// <summary>
        /// Time zone access list. TimeZonesAccessMode decides whether the listed zones, the listed
        /// folders and the three flags mean allowed or forbidden. Under Prohibition a listed item
        /// is denied and an unlisted one is allowed. Permission reverses this.
        /// </summary>
        [Serializable]
        [XmlRoot("AccessToTimezoneGuidDataRoot")]
        public class TimeZonesDataRoot
        {
            #region serializable properties

            [XmlAttribute]  public AccessModes          TimeZonesAccessMode            { get; set; }
            [XmlAttribute]  public bool                 RootTimeZones                  { get; set; }
            /// <summary>
            /// Exclusive or with Prohibition turns the flag into an answer. For example,
            /// RootTimeZones true under Prohibition gives false, and true under Permission gives
            /// true. Any mode other than Prohibition takes the flag as it stands.
            /// </summary>
            internal        bool                        RootTimeZonesAccessible        => RootTimeZones ^ (TimeZonesAccessMode == AccessModes.Prohibition);
            [XmlAttribute]  public bool                 AlwaysTimeZone                 { get; set; }
            internal        bool                        AlwaysTimeZoneAccessible       => AlwaysTimeZone ^ (TimeZonesAccessMode == AccessModes.Prohibition);
            [XmlAttribute]  public bool                 NeverTimeZone                  { get; set; }
            internal        bool                        NeverTimeZoneAccessible        => NeverTimeZone ^ (TimeZonesAccessMode == AccessModes.Prohibition);
            [XmlElement("TimeZone", Type = typeof(Guid))]
            public HashSet<Guid>                        TimeZoneGuids                   { get; set; }
            [XmlElement("TimezoneFolder", Type = typeof(Guid))]
            public HashSet<Guid>                        TimeZoneFolderGuids             { get; set; }

            #endregion

            /// <summary>
            /// Prohibition with every flag false and both sets empty means nothing is forbidden.
            /// Each Accessible property and each lookup then returns true.
            /// </summary>
            void setDefaults()
            {
                AlwaysTimeZone = false;
                NeverTimeZone = false;
                RootTimeZones = false;
                TimeZonesAccessMode = AccessModes.Prohibition;
                TimeZoneGuids = new HashSet<Guid>();
                TimeZoneFolderGuids = new HashSet<Guid>();
            }

            public TimeZonesDataRoot() { setDefaults(); }

            internal TimeZonesDataRoot(string param)
            {
                if (!Update(param))
                    setDefaults();
            }

            /// <summary>
            /// The deserialized sets are copied into new HashSet instances, so this object does not
            /// share collections with the temporary one.
            /// </summary>
            internal bool Update(string param)
            {
                var serializer = new XmlStringSerializer<TimeZonesDataRoot>(System.Text.Encoding.Default.GetString(Convert.FromBase64String(param)));
                TimeZonesDataRoot timeZonesDataRoot = serializer.Deserialize();
                if (timeZonesDataRoot == null)
                    return false;

                AlwaysTimeZone = timeZonesDataRoot.AlwaysTimeZone;
                NeverTimeZone = timeZonesDataRoot.NeverTimeZone;
                RootTimeZones = timeZonesDataRoot.RootTimeZones;
                TimeZonesAccessMode = timeZonesDataRoot.TimeZonesAccessMode;

                TimeZoneGuids = new HashSet<Guid>(timeZonesDataRoot.TimeZoneGuids);
                TimeZoneFolderGuids = new HashSet<Guid>(timeZonesDataRoot.TimeZoneFolderGuids);

                return true;
            }

            /// <summary>
            /// Folder rules take priority over single zones. If the zone's folder is listed, or the
            /// zone sits at root (Guid.Empty folder) and RootTimeZones is set, the answer is just
            /// whether the mode is Permission. For example, under Permission with folder F listed,
            /// an unlisted zone in F is accessible, while under Prohibition it is denied. Otherwise
            /// the zone's own membership is combined with the mode as in the flag properties.
            /// </summary>
            internal bool IsTimeZoneGuidAccessible(Guid timeZoneGuid, Guid folderGuid)
            {
                if ((folderGuid != Guid.Empty && TimeZoneFolderGuids.Contains(folderGuid)) ||
                    (folderGuid == Guid.Empty && RootTimeZones))
                    return TimeZonesAccessMode == AccessModes.Permission;

                return TimeZoneGuids.Contains(timeZoneGuid) ^ (TimeZonesAccessMode == AccessModes.Prohibition);
            }

            /// <summary>
            /// Checks only the folder set. Guid.Empty gets no root handling here and is treated
            /// like any other key.
            /// </summary>
            internal bool IsTimeZoneFolderGuidAccessible(Guid folderGuid) => TimeZoneFolderGuids.Contains(folderGuid) ^ (TimeZonesAccessMode == AccessModes.Prohibition);
        }

        #endregion

        #region Cards Configuration

        /// <summary>
        /// Format of one card field: a mode, numeric Min and Max, and a text Pattern. The meaning
        /// of the bounds depends on the mode, as the per-mode defaults below show.
        /// </summary>
        [Serializable]
        [XmlRoot("CardsSettings")]
        public class CardFieldSettings
        {
            #region serializable properties

            [XmlAttribute]  public CardFieldModes          Mode         { get; set; }
            /// <summary>
            /// Min, Max and Pattern are public fields rather than properties, but they still map to
            /// XML attributes.
            /// </summary>
            [XmlAttribute]  public decimal                 Min;
            [XmlAttribute]  public decimal                 Max;
            [XmlAttribute]  public string                  Pattern;

            #endregion

            /// <summary>
            /// One default entry per mode, used only by SetDefaults. Each mode appears once, so
            /// FirstOrDefault finds at most one match.
            /// </summary>
            static readonly List<CardFieldSettings> _optionDefaults = new List<CardFieldSettings>
            {
                { new CardFieldSettings(CardFieldModes.Decimal,  1, 32, string.Empty) },
                { new CardFieldSettings(CardFieldModes.Hex,      0, 65535, string.Empty) },
                { new CardFieldSettings(CardFieldModes.Bcd,      1, 8, string.Empty) },
                { new CardFieldSettings(CardFieldModes.Touch,  100, uint.MaxValue, string.Empty) },
                { new CardFieldSettings(CardFieldModes.String,   0, 0, "A") },
                { new CardFieldSettings(CardFieldModes.Regex,    0, 255, "^.+$") }
            };

            /// <summary>
            /// Copies the values out of the table rather than taking the shared entry, so later
            /// edits to this object leave the table untouched. For example, SetDefaults(Hex) gives
            /// Min 0, Max 65535 and an empty Pattern. A mode with no entry keeps the requested mode
            /// but takes the values of the parameterless constructor (0, 255, empty).
            /// </summary>
            public void SetDefaults(CardFieldModes mode)
            {
                var defaults = _optionDefaults.FirstOrDefault(f => f.Mode == mode) ?? new CardFieldSettings();
                Mode      = mode;
                Min       = defaults.Min;
                Max       = defaults.Max;
                Pattern   = defaults.Pattern;
            }

            public CardFieldSettings(CardFieldModes mode, decimal min, decimal max, string pattern)
            {
                Mode      = mode;
                Min       = min;
                Max       = max;
                Pattern   = pattern;
            }

            /// <summary>
            /// These values (Decimal, 0 to 255) differ from the Decimal entry in _optionDefaults (1
            /// to 32). They are also what GetPredefindeSettings returns for an unmatched pair.
            /// </summary>
            public CardFieldSettings()
            {
                Mode      = CardFieldModes.Decimal;
                Min       = 0;
                Max       = 255;
                Pattern   = string.Empty;
            }

            /// <summary>
            /// Copies all four values in place. A null source raises NullReferenceException on its
            /// first member access.
            /// </summary>
            internal void Update(CardFieldSettings source)
            {
                Mode        = source.Mode;
                Min         = source.Min;
                Max         = source.Max;
                Pattern     = source.Pattern;
            }
        }

        /// <summary>
        /// Card format settings: the card type, the allowed count range and separate format objects
        /// for the facility and code fields.
        /// </summary>
        [Serializable]
        [XmlRoot("CardsSettings")]
        public class CardsSettings
        {
            [XmlElement]
            public CardFieldSettings      FacilitySettings;
            [XmlElement]
            public CardFieldSettings      CodeSettings;
            [XmlAttribute]
            public CardTypes              CardType { get; set; }
            [XmlAttribute]
            public CardCounts             MinAmount;
            [XmlAttribute]
            public CardCounts             MaxAmount;

            /// <summary>
            /// One row of _formatDefaults, linking a field and a card type to its default format.
            /// </summary>
            private class FieldDefaults
            {
                internal readonly CardFields CardField;
                internal readonly CardTypes CardType;
                internal readonly CardFieldSettings Settings; 

                internal FieldDefaults(CardFields cardField, CardTypes cardType, CardFieldSettings settings)
                {
                    CardField = cardField;
                    CardType = cardType;
                    Settings = settings;
                }
            }

            /// <summary>
            /// Default formats keyed by the pair of field and card type. Every listed type appears
            /// once per field, and CardTypes.Undefined has no row.
            /// </summary>
            static readonly List<FieldDefaults> _formatDefaults = new List<FieldDefaults>
            {
                { new FieldDefaults(CardFields.Facility, CardTypes.Wiegand26,           new CardFieldSettings(CardFieldModes.Hex,     0,   255, string.Empty)) },
                { new FieldDefaults(CardFields.Facility, CardTypes.Wiegand32,           new CardFieldSettings(CardFieldModes.Hex,     0, 65535, string.Empty)) },
                { new FieldDefaults(CardFields.Facility, CardTypes.Wiegand26CardOnly,   new CardFieldSettings(CardFieldModes.Touch,   0, uint.MaxValue, string.Empty)) },
                { new FieldDefaults(CardFields.Facility, CardTypes.Wiegand32CardOnly,   new CardFieldSettings(CardFieldModes.Touch,   0, uint.MaxValue, string.Empty)) },
                { new FieldDefaults(CardFields.Facility, CardTypes.TouchMemory,         new CardFieldSettings(CardFieldModes.Touch,   0, 0, string.Empty)) },
                { new FieldDefaults(CardFields.Facility, CardTypes.Veldedor,           new CardFieldSettings(CardFieldModes.String,  0, 0, "H")) },
                { new FieldDefaults(CardFields.Facility, CardTypes.Custom,              new CardFieldSettings(CardFieldModes.Hex,     0, uint.MaxValue, string.Empty)) },

                { new FieldDefaults(CardFields.Code, CardTypes.Wiegand26,               new CardFieldSettings(CardFieldModes.Hex,     0, 65535, string.Empty)) },
                { new FieldDefaults(CardFields.Code, CardTypes.Wiegand32,               new CardFieldSettings(CardFieldModes.Hex,     0, 65535, string.Empty)) },
                { new FieldDefaults(CardFields.Code, CardTypes.Wiegand26CardOnly,       new CardFieldSettings(CardFieldModes.Hex,     0, 16777215, string.Empty)) },
                { new FieldDefaults(CardFields.Code, CardTypes.Wiegand32CardOnly,       new CardFieldSettings(CardFieldModes.Hex,     0, uint.MaxValue, string.Empty)) },
                { new FieldDefaults(CardFields.Code, CardTypes.TouchMemory,             new CardFieldSettings(CardFieldModes.Bcd,     8, 8, string.Empty)) },
                { new FieldDefaults(CardFields.Code, CardTypes.Veldedor,               new CardFieldSettings(CardFieldModes.Decimal, 1, 32, string.Empty)) },
                { new FieldDefaults(CardFields.Code, CardTypes.Custom,                  new CardFieldSettings(CardFieldModes.Hex,     0, uint.MaxValue, string.Empty)) }
            };

            /// <summary>
            /// When a row matches, this returns the table's own instance, so changing the result
            /// changes the default for every later caller. An unmatched pair gets a new instance
            /// from the parameterless constructor.
            /// </summary>
            public static CardFieldSettings GetPredefindeSettings(CardTypes type, CardFields field)
            {
                var defaults = _formatDefaults.FirstOrDefault(f => f.CardField == field && f.CardType == type);
                if (defaults != null)
                    return defaults.Settings;
                return new CardFieldSettings();
            }

            /// <summary>
            /// Undefined matches no row, so both fields get fresh, separate instances. That matters
            /// because Update later changes these objects in place.
            /// </summary>
            private void setDefaults()
            {
                CardType = CardTypes.Undefined;
                FacilitySettings = GetPredefindeSettings(CardType, CardFields.Facility);
                CodeSettings = GetPredefindeSettings(CardType, CardFields.Code);
                MinAmount = CardCounts.Unlimited;
                MaxAmount = CardCounts.Unlimited;
            }

            public CardsSettings() { setDefaults(); }

            /// <summary>
            /// setDefaults runs first because Update writes into FacilitySettings and CodeSettings
            /// through their own Update methods, which needs both objects to exist. If Update
            /// returns false, it has changed nothing, and the second call resets the same values
            /// again.
            /// </summary>
            internal CardsSettings(string param)
            {
                setDefaults();
                if (!Update(param))
                {
                    setDefaults();
                }
            }            

            /// <summary>
            /// Copies the counts and the card type directly, but copies the two field formats into
            /// the existing objects instead of replacing the references. Returns whether
            /// deserialization produced an object.
            /// </summary>
            internal bool Update(string param)
            {
                var serializer = new XmlStringSerializer<CardsSettings>(System.Text.Encoding.Default.GetString(Convert.FromBase64String(param)));
                var cs = serializer.Deserialize();
                if (cs != null)
                {
                    MinAmount = cs.MinAmount;
                    MaxAmount = cs.MaxAmount;
                    CardType = cs.CardType;
                    FacilitySettings.Update(cs.FacilitySettings);
                    CodeSettings.Update(cs.CodeSettings);
                }
                return (cs != null);
            }
        }
        #endregion
        #endregion
    #endregion

    /// <summary>
    /// Storage object that also records the GUID of the folder containing it. The constructor
    /// passes the type, id, GUID and title to the base and stores the name, flags and folder
    /// itself. Subclasses must provide Clone.
    /// </summary>
    abstract class ObjectWithFolder : StorageObject, ICloneable
    {
        internal Guid FolderGuid { get; set; }
        protected ObjectWithFolder(string coreType, string coreId, string name, string title, Guid guid, Guid folderGuid, int flags = 0) : base(coreType, coreId, guid, title)
        { Name = name; CoreFlags = flags; FolderGuid = folderGuid; }

        /// <summary>
        /// The base update runs first. The folder GUID is then read from the same message under the
        /// am_folder_guid key, replacing any earlier value.
        /// </summary>
        internal override void Update(DRAREREX.Misc.Msg updatedParams, Storage storage)
        {
            base.Update(updatedParams, storage);
            FolderGuid = GetGuidFromMessage(updatedParams, "am_folder_guid");
        }

        public abstract object Clone();
    }

    #region Access Levels Configuration

    #region Serializable
    /// <summary>
    /// Access list for access levels, with the same permission and prohibition rules as
    /// TimeZonesDataRoot plus a fourth flag, CommonLevel.
    /// </summary>
    [Serializable]
    [XmlRoot("AccessToLevelsGuidDataRoot")]
    public class LevelsDataRoot
    {
        #region serializable properties

        [XmlAttribute]  public AccessModes          LevelsAccessMode            { get; set; }
        [XmlAttribute]  public bool                 RootLevels                  { get; set; }
        /// <summary>
        /// Same exclusive-or rule as the time zone flags. For example, RootLevels true under
        /// Prohibition gives false, and false under Prohibition gives true.
        /// </summary>
        internal        bool                        RootLevelsAccessible        => RootLevels ^ (LevelsAccessMode == AccessModes.Prohibition);
        [XmlAttribute]  public bool                 AlwaysLevel                 { get; set; }
        internal        bool                        AlwaysLevelAccessible       => AlwaysLevel ^ (LevelsAccessMode == AccessModes.Prohibition);
        [XmlAttribute]  public bool                 NeverLevel                  { get; set; }
        internal        bool                        NeverLevelAccessible        => NeverLevel ^ (LevelsAccessMode == AccessModes.Prohibition);
        [XmlAttribute]  public bool                 CommonLevel                 { get; set; }
        internal        bool                        CommonLevelAccessible       => CommonLevel ^ (LevelsAccessMode == AccessModes.Prohibition);
        [XmlElement("Level", Type = typeof(Guid))]
        public HashSet<Guid>                        AccessLevelGuids            { get; set; }
        [XmlElement("Folder", Type = typeof(Guid))]
        public HashSet<Guid>                        AccessLevelFolderGuids      { get; set; }

        #endregion

        /// <summary>
        /// Prohibition with every flag false and both sets empty denies nothing, so every level and
        /// folder check returns true.
        /// </summary>
        void setDefaults()
        {

            AlwaysLevel = false;
            NeverLevel = false;
            CommonLevel = false;
            RootLevels = false;
            LevelsAccessMode = AccessModes.Prohibition;
            AccessLevelGuids = new HashSet<Guid>();
            AccessLevelFolderGuids = new HashSet<Guid>();
        }

        public LevelsDataRoot() { setDefaults(); }

        internal LevelsDataRoot(string param)
        {
            if (!Update(param))
                setDefaults();
        }

        /// <summary>
        /// Same decode, deserialize and copy sequence as the other Update methods. The sets are
        /// copied into new HashSet instances, and a null result leaves this instance unchanged and
        /// returns false.
        /// </summary>
        internal bool Update(string param)
        {
            var serializer = new XmlStringSerializer<LevelsDataRoot>(System.Text.Encoding.Default.GetString(Convert.FromBase64String(param)));
            LevelsDataRoot levelsDataRoot = serializer.Deserialize();
            if (levelsDataRoot == null) return false;

            AlwaysLevel = levelsDataRoot.AlwaysLevel;
            NeverLevel = levelsDataRoot.NeverLevel;
            CommonLevel = levelsDataRoot.CommonLevel;
            RootLevels = levelsDataRoot.RootLevels;
            LevelsAccessMode = levelsDataRoot.LevelsAccessMode;
            AccessLevelGuids = new HashSet<Guid>(levelsDataRoot.AccessLevelGuids);
            AccessLevelFolderGuids = new HashSet<Guid>(levelsDataRoot.AccessLevelFolderGuids);
            
            return true;
        }

        /// <summary>
        /// A listed folder, or root (Guid.Empty) when RootLevels is set, decides the answer by mode
        /// alone: true only under Permission. For example, under Prohibition with folder F listed,
        /// every level in F is denied, even one missing from AccessLevelGuids. Otherwise the
        /// level's own membership is combined with the mode by exclusive or.
        /// </summary>
        internal bool IsAccessLevelGuidAccessible(Guid levelGuid, Guid folderGuid)
        {
            if ((folderGuid != Guid.Empty && AccessLevelFolderGuids.Contains(folderGuid)) || 
                (folderGuid == Guid.Empty && RootLevels))
                return LevelsAccessMode == AccessModes.Permission;

            return AccessLevelGuids.Contains(levelGuid) ^ (LevelsAccessMode == AccessModes.Prohibition);

        }

        /// <summary>
        /// Looks only at the folder set. Guid.Empty gets no root special case here.
        /// </summary>
        internal bool IsAccessLevelFolderGuidAccessible(Guid folderGuid) => AccessLevelFolderGuids.Contains(folderGuid) ^ (LevelsAccessMode == AccessModes.Prohibition);
    }
#endregion
    #endregion
    }
}
