using System;

// Enumerations and constants of the AccountManager that the code reads but no file declared.
// Numeric values come from how the code uses them (casts of core parameters, bit tests, int limits).
namespace QuadeDor
{
    /// <summary>Data types of person fields (CustomFieldDescriptor, DB columns).</summary>
    internal enum FieldDBTypes { String, Integer, DateTime, Boolean }
}

namespace QuadeDor.StorageObjects
{
    /// <summary>Field visibility/edit mode from the core's FIELDS./EXTRA_FIELDS. mode lists.</summary>
    internal enum FieldModes { Full, Editable, Readonly, Disabled, Required, Hidden, NotVisible }

    public enum CardFields { Facility, Code }

    /// <summary>Card format; predefined field settings per type (StorageObjects.cs).</summary>
    public enum CardTypes { Undefined, Wiegand26, Wiegand26CardOnly, Wiegand32, Wiegand32CardOnly, TouchMemory, Veldedor, Custom }

    /// <summary>How a card field is validated (CardFieldSettingsExtension).</summary>
    public enum CardFieldModes { Decimal, Hex, Bcd, Touch, String, Regex, FixedChar, FixedDigital,
        Digital = Decimal, HEX = Hex, RegexPattern = Regex }

    /// <summary>Card count limits; other values are used as a number through an int cast.</summary>
    public enum CardCounts { Deprecated = -1, Unlimited = 0, Indefinitely = Unlimited }

    /// <summary>PIN masking: Objects.cs falls back to NoMask for undefined values.</summary>
    internal enum MaskModes { NoMask, MaskReading, MaskAlways, ReadOnly }

    /// <summary>FixedN values are the PIN length (PINCodeSettings.GetMinMaxLength).</summary>
    public enum PINInputModes { Unlimited = 0, Simple = 1, Range = 2, Fixed4 = 4, Fixed5 = 5, Fixed6 = 6, Fixed7 = 7, Fixed8 = 8, Fixed9 = 9, Fixed10 = 10 }

    public enum PINLeadingZerosModes { Ignore, Auto }

    public enum IncrementModes { Undefined, Increment, Decrement, Both }

    public enum AccessModes { Permission, Prohibition }

    /// <summary>Time zone interval days: bit i is the i-th weekday from Monday (Utils), then
    /// holidays; SelectedDay (512) marks shift work intervals ("512,01.03.2024,4").</summary>
    [Flags]
    internal enum Days
    {
        Undefined = 0, Monday = 1, Tuesday = 2, Wednesday = 4, Thursday = 8, Friday = 16, Saturday = 32, Sunday = 64,
        Holidays = 128, Always = 255, SelectedDay = 512
    }

    internal enum WTDocumentTypes { Exculpatory = 1, Overtime = 2 }

    internal enum SchemeTypes { Weekly, Monthly, Shiftwork }

    internal enum HolidayTypes { Holiday, PreHoliday }

    internal enum PeriodNextDay { No, Yes, Cross }

    /// <summary>Standard person field names (DB names of CoreUtils' standard descriptors).</summary>
    internal static class Enums
    {
        internal const string AM_STD_FIELD_NAME = "name";
        internal const string AM_STD_FIELD_SURNAME = "surname";
        internal const string AM_STD_FIELD_PATRONYMIC = "patronymic";
        internal const string AM_STD_FIELD_CARD_DATE = "card_date";
        internal const string AM_STD_FIELD_PIN = "pin";
        internal const string AM_STD_FIELD_IS_LOCKED = "is_locked";
        internal const string AM_STD_FIELD_IS_APB = "is_apb";
        internal const string AM_STD_FIELD_EXPIRED = "expired";
        internal const string AM_STD_FIELD_TABNUM = "tabnum";
        internal const string AM_STD_FIELD_EXTERNAL_ID = "external_id";
        internal const string AM_STD_FIELD_WHO_CARD = "who_card";
        internal const string AM_STD_FIELD_WHO_LEVEL = "who_level";
        internal const string AM_STD_FIELD_CARD_LOSS = "card_loss";
        internal const string AM_STD_FIELD_PASSPORT = "passport";
        internal const string AM_STD_FIELD_PHONE = "phone";
        internal const string AM_STD_FIELD_POST = "post";
        internal const string AM_STD_FIELD_TELEPH_WORK = "teleph_work";
        internal const string AM_STD_FIELD_EMAIL = "email";
        internal const string AM_STD_FIELD_COMMENT = "comment";
        internal const string AM_STD_FIELD_BEGIN = "begin";
        internal const string AM_STD_FIELD_FINISHED_AT = "finished_at";
        internal const string AM_STD_FIELD_STARTED_AT = "started_at";
        internal const string AM_STD_FIELD_AUTO_BRAND = "auto_brand";
        internal const string AM_STD_FIELD_AUTO_NUMBER = "auto_number";
        internal const string AM_STD_FIELD_DRIVERS_LICENCE = "drivers_licence";
        internal const string AM_STD_FIELD_PERSON = "person";
        internal const string AM_STD_FIELD_VISIT_PURPOSE = "visit_purpose";
        internal const string AM_STD_FIELD_VISIT_DOCUMENT = "visit_document";
        internal const string AM_STD_FIELD_VISIT_BIRTHPLACE = "visit_birthplace";
        internal const string AM_STD_FIELD_VISIT_REG = "visit_reg";
        internal const string AM_STD_FIELD_DEPARTMENT = "department";
        internal const string AM_STD_FIELD_WHENCE = "whence";
        internal const string AM_STD_FIELD_CARDS = "cards";
        internal const string AM_STD_FIELD_LEVEL_ID = "level_id";

        /// <summary>Core types of a person and of its work-time documents link.</summary>
        internal const string DB_TYPE_PERSON = "PERSON";
        internal const string DB_TYPE_PERSON_DOCS = "PERSON_DOCS";
    }
}

namespace QuadeDor.GUI
{
    /// <summary>Where a view asks the main form to navigate (StorageViewBase.RaiseNavigateRequest).</summary>
    internal enum NavigationPoint { ToPersonDepartment, ToAccessLevel, ToTimezone, ToLocation, ToPersonLocation, ToWorktime }

    /// <summary>What happened to an item being edited while the core changed it.</summary>
    internal enum ExternalModifyFlags { None, Modifyed, Removed }

    /// <summary>What to do with printer-specific settings of a template.</summary>
    internal enum SaveSpecModes { DoNotChange, Save, Clear }

    internal enum PersonSearchCommonFilters { Common, Surname, Id, Cards, CardByReader, AccessLevel }

    /// <summary>Recognition confidence of a passport field.</summary>
    internal enum RecogStatus { Trusted, Warning, Error }
}

namespace QuadeDor.GUI
{
    /// <summary>Image indexes of the object/folder trees: objects first, then the folder icon.</summary>
    internal enum StorageObjectTypes { Object, LogicFolder }
}
