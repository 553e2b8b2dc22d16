/*
 * Describes person fields and holds their values. CustomFieldDescriptor carries the database name,
 * type, title and optional maximum length, plus uniqueness and masking that subclasses override.
 * The subclasses add choice lists, numeric ranges, a pattern, a default value or an extension
 * name. PersonField pairs a descriptor with a value, tracks whether the value was assigned since
 * construction or Reset, supplies per-type defaults and decides whether the current value counts
 * as filled in and valid.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using QuadeDor.StorageObjects;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor
{
    class CustomFieldDescriptor
    {
        internal readonly string DBName;
        internal readonly FieldDBTypes DBType;
        internal readonly string Title;
        internal int? MaxLength { get; set; }
        /// <summary>
        /// The base descriptor is never unique and never masked; the PIN, unique-text and pattern
        /// descriptors override this.
        /// </summary>
        internal virtual bool IsUnique { get { return false; } }
        internal virtual MaskModes MaskMode { get { return MaskModes.NoMask; } }

        internal CustomFieldDescriptor(string name, string title, FieldDBTypes dbType, int? maxLength = null)
        {
            DBName = name;
            Title = title;
            DBType = dbType;
            MaxLength = maxLength;
        }

        public override string ToString()
        {
            return DBName;
        }
    }

    class PersonFieldComboDescriptor : CustomFieldDescriptor
    {
        internal readonly IReadOnlyList<object> PossibleValues;
        
        internal PersonFieldComboDescriptor(string name, string title, FieldDBTypes dbType, object[] possibleValues) : base(name, title, dbType)
        {
            PossibleValues = possibleValues;
        }
    }

    class PersonFieldPINCodeDescriptor : CustomFieldDescriptor
    {
        /// <summary>
        /// Read from the global settings on every access, so updates applied to DuplicationSettings
        /// or PINMaskSettings take effect without rebuilding the descriptor.
        /// </summary>
        internal override bool IsUnique { get { return CoreSingleton.Get().DuplicationSettings.PINIsUnique; } }
        internal override MaskModes MaskMode { get { return CoreSingleton.Get().PINMaskSettings.MaskMode; } }

        internal PersonFieldPINCodeDescriptor() : base("pin", Resources.PersonPinCode, FieldDBTypes.String, 255)
        {
        }
    }

    class PersonFieldComboTextDescriptor : PersonFieldComboDescriptor
    {
        internal PersonFieldComboTextDescriptor(string name, string title, FieldDBTypes dbType, object[] possibleValues) : base(name, title, dbType, possibleValues)
        {
        }
    }

    class PersonFieldSpinDescriptor : CustomFieldDescriptor
    {
        internal readonly int MinValue;
        internal readonly int MaxValue;
        
        internal PersonFieldSpinDescriptor(string name, string title, FieldDBTypes dbType, int minValue, int maxValue) : base(name, title, dbType)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }
    }

    class PersonFieldExtentionDescriptor : CustomFieldDescriptor
    {
        internal readonly string ParamLibExtName;

        internal PersonFieldExtentionDescriptor(string name, string title, FieldDBTypes dbType, string paramLibExtName) : base(name, title, dbType)
        {
            ParamLibExtName = paramLibExtName;
        }
    }

    class PersonFieldUniqueTextPatternDescriptor : CustomFieldDescriptor
    {
        private readonly MaskModes _maskMode;
        /// <summary>
        /// Always unique; the mask mode is the one given at construction.
        /// </summary>
        internal override bool IsUnique { get { return true; } }
        internal override MaskModes MaskMode { get { return _maskMode; } }
        internal readonly Regex ValueRegex;
        
        internal PersonFieldUniqueTextPatternDescriptor(string name, string title, FieldDBTypes dbType, string patternBase64, MaskModes maskMode) : base(name, title, dbType)
        {
            _maskMode = maskMode;
            
            // The pattern arrives as Base64 of UTF-8 text. A bad Base64 string or an invalid regex
            // leaves ValueRegex null instead of throwing, so code reading it must handle null.
            try
            {
                ValueRegex = new Regex(Encoding.UTF8.GetString(Convert.FromBase64String(patternBase64)));
            }
            catch
            {
                ValueRegex = null;
            }
        }
    }

    class PersonFieldCashedTextDescriptor : CustomFieldDescriptor
    {
        internal readonly IReadOnlyList<object> PredefinedPossibleValues;

        internal PersonFieldCashedTextDescriptor(string name, string title, FieldDBTypes dbType, object[] predefinedPossibleValues) : base(name, title, dbType)
        {
            PredefinedPossibleValues = predefinedPossibleValues;
        }
    }

    class PersonFieldUniqueTextDescriptor : CustomFieldDescriptor
    {
        /// <summary>
        /// Always unique, and always a string field because the constructor fixes the type.
        /// </summary>
        internal override bool IsUnique { get { return true; } }

        internal PersonFieldUniqueTextDescriptor(string name, string title) : base(name, title, FieldDBTypes.String)
        {
        }
    }

    class PersonFieldLimitedTextDescriptor : CustomFieldDescriptor
    {
        public PersonFieldLimitedTextDescriptor(string name, string title, FieldDBTypes dbType,byte length) : base(name, title, dbType)
        {
            Length = length;
        }

        /// <summary>
        /// A byte, so the limit is at most 255.
        /// </summary>
        public byte Length { get; private set; }
    }

    class PersonFieldReadonlyDescriptor : CustomFieldDescriptor
    {
        internal readonly string DefaultValue;

        public PersonFieldReadonlyDescriptor(string name, string title, FieldDBTypes dbType, string defaultValue) : base(name, title, dbType)
        {
            DefaultValue = defaultValue;
        }
    }
    
    class PersonField : ICloneable
    {
        private object _value;
        /// <summary>
        /// Set by any assignment through Value, even of an equal value. Only the constructor and
        /// Reset clear it.
        /// </summary>
        internal bool Changed { get; private set; }
        internal CustomFieldDescriptor Descriptor { get; private set; }

        /// <summary>
        /// Boolean gives false, String gives an empty string, DateTime gives MinValue and Integer
        /// gives a boxed int 0. Any other DB type throws ArgumentException naming the field.
        /// </summary>
        internal static object GetDefaultValue(CustomFieldDescriptor fieldDescriptor)
        {
            switch (fieldDescriptor.DBType)
            {
                case FieldDBTypes.Boolean:
                    return false;
                case FieldDBTypes.String:
                    return String.Empty;
                case FieldDBTypes.DateTime:
                    return DateTime.MinValue;
                case FieldDBTypes.Integer:
                    return 0;
                default:
                    throw new ArgumentException($"Incorrect person field! {fieldDescriptor.DBType},{fieldDescriptor.Title},{fieldDescriptor.DBName}");
            }
        }

        /// <summary>
        /// Writes _value directly, bypassing the setter, so Changed goes back to false.
        /// </summary>
        internal void Reset()
        {
            _value = GetDefaultValue(Descriptor);
            Changed = false;
        }

        internal object Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
                Changed = true;
            }
        }

        internal PersonField(CustomFieldDescriptor descriptor, object value)
        {
            Descriptor = descriptor;
            _value = value;
            Changed = false;
        }

        /// <summary>
        /// A null descriptor or value is invalid. A PIN field in any mode except Unlimited must
        /// pass every validator built from the PIN settings. The value is passed with "as string",
        /// so a non-string reaches the validators as null. In Unlimited mode a PIN falls through to
        /// the type check below.
        /// </summary>
        internal bool Valid
        {
            get
            {
                if (Descriptor == null || Value == null)
                {
                    return false;
                }

                if (Descriptor is PersonFieldPINCodeDescriptor)
                {
                    var pinCodeSettings = CoreSingleton.Get().PINCodeSettings;

                    if (pinCodeSettings.Mode != PINInputModes.Unlimited)
                    {
                        foreach (var validator in Utils.CreatePINValidators(pinCodeSettings))
                        {
                            List<Tuple<char, System.Drawing.Color>> _;
                            
                            if (!validator.Key.Vaidate(Value as string, out _))
                            {
                                return false;
                            }
                        }

                        return true;
                    }
                }

                // String values must be non-blank and DateTime values must differ from MinValue.
                // So the GetDefaultValue defaults for these two types count as invalid, while
                // Boolean and Integer values always pass.
                switch (Descriptor.DBType)
                {
                    case FieldDBTypes.Boolean:
                    case FieldDBTypes.Integer:
                        return true;
                    case FieldDBTypes.String:
                        return !String.IsNullOrWhiteSpace(Value as string);
                    case FieldDBTypes.DateTime:
                        return (DateTime)Value != DateTime.MinValue;
                    default:
                        return true;
                }
            }
        }

        internal bool HasRestrictedCharacters
        {
            get
            {
                // Only string-typed fields with a value are checked; any other field reports
                // false.
                return Descriptor != null && Value != null && Descriptor.DBType == FieldDBTypes.String && (Value as string).HasRestrictedCharacrters();
            }
        }

        /// <summary>
        /// The clone shares the descriptor and the value reference, and starts with Changed false
        /// whatever the source's flag is.
        /// </summary>
        public object Clone()
        {
            return new PersonField(this.Descriptor, this.Value);
        }

        public override string ToString()
        {
            return $"[{Descriptor.DBName}][{Value}]";
        }
    }
}
