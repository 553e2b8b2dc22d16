/*
 * Models editable field values shown in a property grid; each holds a nullable value, its options,
 * a computed status and a help string. CustomBaseValue holds the shared state and the edit flow:
 * EditValue asks the subclass to open a drop-down editor, then recomputes Status and Help and
 * raises ValueChanged. CustomValue<T> covers struct values and CustomInstanceValue<T> covers
 * reference values. Both compare the current value with the one given at construction to flag a
 * change, and both flag a required empty value as invalid. Concrete classes supply the drop-down
 * control, the display text, the parameter string and the parsing from a message.
 */
using DRAREREX.LocalizationForm;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ExtensionLib
{
    /// <summary>What a field allows (the older half's enum, CustomBaseValue.cs there).</summary>
    [Flags]
    internal enum ValueOptions
    {
        /// <summary>
        /// Flags combine; Generic is the empty set, so a plain field has none of the checks below.
        /// </summary>
        Generic = 0,
        /// <summary>
        /// Readonly turns off the Invalid check in getUpdatedStatus, so a required but read-only
        /// empty value is not reported as missing.
        /// </summary>
        Readonly = 1 << 0,
        Required = 1 << 1,
        /// <summary>
        /// CreateMode marks every value as differing from its initial one and hides the "Initial
        /// value" hint in the help string.
        /// </summary>
        CreateMode = 1 << 2,
    }

    /// <summary>The state of a field or level row (the older half's enum, with Changed: differs from its first value).</summary>
    [Flags]
    internal enum ValueStatus
    {
        /// <summary>
        /// Flags computed by getUpdatedStatus; Generic means the value equals its initial value and
        /// nothing is missing.
        /// </summary>
        Generic = 0,
        /// <summary>
        /// Set only for a required, writable value that is null.
        /// </summary>
        Invalid = 1 << 0,
        /// <summary>
        /// Set in create mode, or when the value no longer equals the initial one.
        /// </summary>
        ElrevexDiff = 1 << 1,
        Changed = 1 << 2,
    }
    /// <summary>
    /// Shared state for one editable parameter. CoreParamName names it, and Options stay fixed
    /// except for the Readonly bit. Status and Help are recomputed after each edit or read-only
    /// change.
    /// </summary>
    internal abstract class CustomBaseValue
    {
        /// <summary>
        /// Raised only by EditValue, after Status and Help are current; derived classes cannot
        /// raise it.
        /// </summary>
        internal event EventHandler ValueChanged;

        protected CustomBaseValue(string coreParamName, ValueOptions options)
        {
            CoreParamName = coreParamName;
            Options = options;
        }

        /// <summary>
        /// Toggles the Readonly bit and refreshes Status and Help, because the Invalid flag depends
        /// on that bit. A required null value loses Invalid when made read-only and regains it when
        /// made writable again. No ValueChanged is raised here.
        /// </summary>
        internal void SetReadonly(bool isReadonly)
        {
            // OR adds the bit and AND with its complement clears it; the other option bits are
            // kept.
            if (isReadonly) { Options = Options | ValueOptions.Readonly; } else { Options = Options & ~ValueOptions.Readonly; }

            Status = getUpdatedStatus(false);
            Help = getUpdatedHelpString();
        }

        /// <summary>
        /// Runs the subclass's drop-down editor, which returns once the drop-down closes. Status is
        /// refreshed before Help because the help text reads Status.
        /// </summary>
        internal void EditValue(IWindowsFormsEditorService service)
        {
            editValue(service);

            Status = getUpdatedStatus(false);
            Help = getUpdatedHelpString();

            // Raised after every edit, with no check that the value actually changed.
            ValueChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// Passed by the subclasses to the Utils message parsers when the value is reloaded.
        /// </summary>
        internal readonly string CoreParamName;

        /// <summary>
        /// The private setter means only SetReadonly changes options after construction.
        /// </summary>
        protected internal ValueOptions Options { get; private set; }

        protected internal ValueStatus Status { get; protected set; }

        /// <summary>
        /// Empty when nothing needs saying; otherwise it holds the missing-value warning or the
        /// initial value.
        /// </summary>
        protected internal string Help { get; protected set; }


        internal abstract void Update(DRAREREX.Misc.Msg message);
        internal abstract string ToParameterString();
        internal abstract Newtonsoft.Json.Linq.JToken ToParameterObject();
        /// <summary>
        /// firstTime is true only when called from the constructors.
        /// </summary>
        protected abstract void editValue(IWindowsFormsEditorService service);
        protected abstract ValueStatus getUpdatedStatus(bool firstTime);
        protected abstract string getUpdatedHelpString();
    }

    /// <summary>
    /// Base for value-type fields. It stores T? so that "not set" is null, and it keeps the initial
    /// value to detect edits and to show in the help text.
    /// </summary>
    internal abstract class CustomValue<T> : CustomBaseValue where T : struct
    {
        protected CustomValue(string coreParamName, ValueOptions options, T? value) : base(coreParamName, options)
        {
            _initialValue = value;
            Value = value;
            // Status is computed here, while Help is left to each subclass constructor.
            Status = getUpdatedStatus(true);
        }

        internal T? Value { get; private set; }

        /// <summary>
        /// Returns an empty string when unset; otherwise the subclass formats the unwrapped value,
        /// so toParameterString never sees null.
        /// </summary>
        internal override string ToParameterString()
        {
            if (Value.HasValue)
            {
                return toParameterString(Value.Value);
            }

            return string.Empty;
        }

        /// <summary>
        /// Wraps the raw value in a JValue, or returns null when unset.
        /// </summary>
        internal override Newtonsoft.Json.Linq.JToken ToParameterObject()
        {
            if (Value.HasValue)
            {
                return new Newtonsoft.Json.Linq.JValue(Value.Value);
            }

            return null;
        }

        /// <summary>
        /// Sealed, so all struct values share one rule: the missing-value warning wins over the
        /// initial-value hint, and create mode never shows the hint. Example: a required field with
        /// initial 5, cleared to null, has Invalid and ElrevexDiff and shows the warning.
        /// </summary>
        protected sealed override string getUpdatedHelpString()
        {
            if(Status.HasFlag(ValueStatus.Invalid))
            {
                return "This value is required but not set!";
            }

            if(!Options.HasFlag(ValueOptions.CreateMode) && Status.HasFlag(ValueStatus.ElrevexDiff))
            {
                return string.Format("Initial value: {0}", getReadableValue(_initialValue));
            }

            return string.Empty;
        }

        /// <summary>
        /// Starts empty, sets ElrevexDiff on a difference, then ORs in Invalid. Nullable Equals
        /// treats two nulls as equal, so an unset field left unset is not flagged. Example: initial
        /// 3 and value 4 on a field that is not required gives ElrevexDiff only.
        /// </summary>
        protected override ValueStatus getUpdatedStatus(bool firstTime)
        {
            ValueStatus tmpStatus = ValueStatus.Generic;

            if (Options.HasFlag(ValueOptions.CreateMode) || !_initialValue.Equals(Value))
            {
                tmpStatus = ValueStatus.ElrevexDiff;
            }

            if(Options.HasFlag(ValueOptions.Required) && !Options.HasFlag(ValueOptions.Readonly))
            {
                if(!Value.HasValue)
                {
                    tmpStatus |= ValueStatus.Invalid;
                }
            }

            return tmpStatus;
        }

        /// <summary>
        /// Replaces the value from a message and refreshes Status; unlike EditValue, it neither
        /// recomputes Help nor raises ValueChanged.
        /// </summary>
        internal override void Update(DRAREREX.Misc.Msg message)
        {
            Value = update(message);
            Status = getUpdatedStatus(false);
        }

        protected override void editValue(IWindowsFormsEditorService service)
        {
            Value = editNullableValue(service);
        }


        public override string ToString()
        {
            return getReadableValue(Value);
        }


        protected abstract string toParameterString(T value);
        protected abstract string getReadableValue(T? value);
        protected abstract T? update(DRAREREX.Misc.Msg message);
        protected abstract T? editNullableValue(IWindowsFormsEditorService service);


        /// <summary>
        /// Fixed at construction; it is the reference point for ElrevexDiff and for the "Initial
        /// value" hint.
        /// </summary>
        private readonly T? _initialValue;
    }

    /// <summary>
    /// Date field edited in a drop-down calendar; _showTime adds the time to the display and is
    /// passed to the calendar control.
    /// </summary>
    internal class DateTimeCustomValue : CustomValue<DateTime>
    {
        internal DateTimeCustomValue(string coreParamName, ValueOptions options, DateTime? value, bool showTime) : base(coreParamName, options, value)
        {
            Help = getUpdatedHelpString();
            _showTime = showTime;
        }

        /// <summary>
        /// Uses the current culture's short date pattern, plus the short time pattern after a space
        /// when _showTime is set.
        /// </summary>
        protected override string getReadableValue(DateTime? value)
        {
            string dateFormat;

            if (_showTime)
            {
                dateFormat = string.Format("{0} {1}", CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
            }
            else
            {
                dateFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            }

            if (value.HasValue)
            {
                return value.Value.ToString(dateFormat);
            }

            return "Not set";
        }

        protected override DateTime? editNullableValue(IWindowsFormsEditorService service)
        {
            DroppedDateTimeControl monthCalendar = new DroppedDateTimeControl(Value, _showTime);

            service.DropDownControl(monthCalendar);

            return monthCalendar.Result;
        }

        /// <summary>
        /// Writes the round-trip "o" format, which keeps time and kind, while update reads back
        /// through ParseDateFromMsg, which keeps only the date part.
        /// </summary>
        protected override string toParameterString(DateTime value)
        {
            return value.ToString("o");
        }

        protected override DateTime? update(DRAREREX.Misc.Msg message)
        {
            return Utils.ParseDateFromMsg(message, CoreParamName);
        }

        private readonly bool _showTime;
    }

    internal class BoolCustomValue : CustomValue<bool>
    {
        internal BoolCustomValue(string coreParamName, ValueOptions options, bool? value) : base(coreParamName, options, value)
        {
            Help = getUpdatedHelpString();
        }

        protected override string getReadableValue(bool? value)
        {
            if (value.HasValue)
            {
                if (!value.Value)
                {
                    return "No";
                }

                return "Yes";
            }

            return "Not set";
        }

        /// <summary>
        /// Picks from the shared No/Yes map; the control receives CloseDropDown so it can close the
        /// drop-down itself.
        /// </summary>
        protected override bool? editNullableValue(IWindowsFormsEditorService service)
        {
            DroppedValuesControl<bool> valuePicker = new DroppedValuesControl<bool>(Value, service.CloseDropDown, _possibleValues);

            service.DropDownControl(valuePicker);

            return valuePicker.Result;
        }

        /// <summary>
        /// "0" and "1" match what ParseBoolFromMsg reads back, where only "1" is true.
        /// </summary>
        protected override string toParameterString(bool value)
        {
            if (!value) { return "0"; }
            return "1";
        }

        protected override bool? update(DRAREREX.Misc.Msg message)
        {
            return Utils.ParseBoolFromMsg(message, CoreParamName);
        }


        /// <summary>
        /// Static, so one map is shared by every bool field.
        /// </summary>
        private static IReadOnlyDictionary<bool, string> _possibleValues = new Dictionary<bool, string>() { { false, "No" }, { true, "Yes" } };
    }

    internal class IntCustomValue : CustomValue<int>
    {
        internal IntCustomValue(string coreParamName, ValueOptions options, int? value) : base(coreParamName, options, value)
        {
            Help = getUpdatedHelpString();
        }

        protected override string getReadableValue(int? value)
        {
            if (value.HasValue)
            {
                return value.Value.ToString();
            }

            return "Not set";
        }

        /// <summary>
        /// The spin control is told whether the field is read-only.
        /// </summary>
        protected override int? editNullableValue(IWindowsFormsEditorService service)
        {
            DroppedSpinControl spinValue = new DroppedSpinControl(Value, service.CloseDropDown, Options.HasFlag(ValueOptions.Readonly));

            service.DropDownControl(spinValue);

            return spinValue.Result;
        }

        protected override string toParameterString(int value)
        {
            return value.ToString();
        }

        protected override int? update(DRAREREX.Misc.Msg message)
        {
            return Utils.ParseIntFromMsg(message, CoreParamName);
        }
    }

    /// <summary>
    /// Integer chosen from a map of values to names; the grid shows the number, but the parameter
    /// string is the mapped name.
    /// </summary>
    internal class IntNameCustomValue : CustomValue<int>
    {
        internal IntNameCustomValue(string coreParamName, ValueOptions options, int? value, IReadOnlyDictionary<int, string> possibleValues) : base(coreParamName, options, value)
        {
            _possibleValues = possibleValues;
            Help = getUpdatedHelpString();
        }

        protected override string getReadableValue(int? value)
        {
            if (value.HasValue)
            {
                return value.Value.ToString();
            }

            return "Not set";
        }

        protected override int? editNullableValue(IWindowsFormsEditorService service)
        {
            DroppedValuesControl<int> valuePicker = new DroppedValuesControl<int>(Value, service.CloseDropDown, _possibleValues);

            service.DropDownControl(valuePicker);

            return valuePicker.Result;
        }

        /// <summary>
        /// The value must be a key of the map, since the dictionary indexer throws
        /// KeyNotFoundException otherwise.
        /// </summary>
        protected override string toParameterString(int value)
        {
            return _possibleValues[value];
        }

        protected override int? update(DRAREREX.Misc.Msg message)
        {
            return Utils.ParseIntFromMsg(message, CoreParamName);
        }


        private IReadOnlyDictionary<int, string> _possibleValues;
    }

    /// <summary>
    /// Reference field picked from a fixed list of objects; the grid shows Name, while both
    /// parameter forms use ID.
    /// </summary>
    internal class CustomIDObjectValue<T> : CustomInstanceValue<T> where T : CfgObjects.ILNLIDObjectBase
    {
        internal CustomIDObjectValue(string coreParamName, ValueOptions options, T value, IReadOnlyList<T> allValues) : base(coreParamName, options, value)
        {
            _allValues = allValues;
            Help = getUpdatedHelpString();
        }

        protected override string getReadableValue(T value)
        {
            if (value == null)
            {
                return "Not set";
            }

            return value.Name;
        }

        /// <summary>
        /// The JSON form is the ID, not the object itself.
        /// </summary>
        internal override Newtonsoft.Json.Linq.JToken ToParameterObject()
        {
            if (Value != null)
            {
                return new Newtonsoft.Json.Linq.JValue(Value.ID);
            }

            return null;
        }

        protected override T editNullableValue(IWindowsFormsEditorService service)
        {
            DroppedInstancesControl<T> instanceValue = new DroppedInstancesControl<T>(Value, service.CloseDropDown, _allValues);

            service.DropDownControl(instanceValue);

            return instanceValue.Result;
        }

        protected override string toParameterString(T value)
        {
            return value.ID.ToString();
        }

        /// <summary>
        /// Loading from a message is not supported here: calling Update on this type always throws
        /// InvalidOperationException.
        /// </summary>
        protected override T update(DRAREREX.Misc.Msg message)
        {
            throw new InvalidOperationException();
        }

        private IReadOnlyList<T> _allValues;
    }

    /// <summary>
    /// Write-only field stored under the parameter name "pin", which starts with no value.
    /// </summary>
    internal class PasswordCustomValue : CustomInstanceValue<string>
    {
        internal PasswordCustomValue(ValueOptions option, int maxLength) : base("pin", option, null)
        {
            _maxLength = maxLength;
            // Overrides the status the base constructor computed, so a fresh field shows neither
            // Invalid nor ElrevexDiff, and UIPasswordEditor draws its "unknown" icon. After an
            // edit, Status is recomputed normally: a non-null entry differs from the null initial
            // value and becomes ElrevexDiff.
            Status = ValueStatus.Generic;
            // Help comes after _maxLength is set, because the initial-value hint calls
            // getReadableValue, which reads it.
            Help = getUpdatedHelpString();
        }

        protected override string editNullableValue(IWindowsFormsEditorService service)
        {
            DroppedPasswordControl passwordValue = new DroppedPasswordControl(service.CloseDropDown, _maxLength);

            service.DropDownControl(passwordValue);

            return passwordValue.Result;
        }

        /// <summary>
        /// Ignores the value and always shows _maxLength asterisks, so neither the content nor its
        /// length is shown.
        /// </summary>
        protected override string getReadableValue(string value)
        {
            return new string('*', _maxLength);
        }

        protected override string toParameterString(string value)
        {
            return value;
        }

        protected override string update(DRAREREX.Misc.Msg message)
        {
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Blank or whitespace-only input is sent as null, the same as unset.
        /// </summary>
        internal override Newtonsoft.Json.Linq.JToken ToParameterObject()
        {
            if (!string.IsNullOrWhiteSpace(Value))
            {
                return new Newtonsoft.Json.Linq.JValue(Value);
            }

            return null;
        }

        private readonly int _maxLength;
    }

    /// <summary>
    /// Reference-type counterpart of CustomValue&lt;T&gt;, where null means "not set".
    /// </summary>
    internal abstract class CustomInstanceValue<T> : CustomBaseValue
    {
        protected CustomInstanceValue(string coreParamName, ValueOptions options, T value) : base(coreParamName, options)
        {
            _initialValue = value;
            Value = value;
            Status = getUpdatedStatus(true);
        }

        internal T Value { get; private set; }

        /// <summary>
        /// toParameterString is only called with a non-null value.
        /// </summary>
        internal override string ToParameterString()
        {
            if(Value!=null)
            {
                return toParameterString(Value);
            }

            return string.Empty;
        }

        protected sealed override string getUpdatedHelpString()
        {
            if (Status.HasFlag(ValueStatus.Invalid))
            {
                return "This value is required but not set!";
            }

            if (!Options.HasFlag(ValueOptions.CreateMode) && Status.HasFlag(ValueStatus.ElrevexDiff))
            {
                return string.Format("Initial value: {0}", getReadableValue(_initialValue));
            }

            return string.Empty;
        }

        protected override ValueStatus getUpdatedStatus(bool firstTime)
        {
            ValueStatus tmpStatus = ValueStatus.Generic;

            // The values count as equal when both are null or the initial value Equals the current
            // one. Equals is called on the initial value, so a null initial value needs the
            // separate both-null test. Example: initial null with a value chosen gives
            // ElrevexDiff.
            if (Options.HasFlag(ValueOptions.CreateMode) || !((_initialValue != null && _initialValue.Equals(Value)) || (_initialValue==null && Value==null)))
            {
                tmpStatus = ValueStatus.ElrevexDiff;
            }

            if (Options.HasFlag(ValueOptions.Required) && !Options.HasFlag(ValueOptions.Readonly))
            {
                if(Value == null)
                {
                    tmpStatus |= ValueStatus.Invalid;
                }
            }

            return tmpStatus;
        }

        internal override void Update(DRAREREX.Misc.Msg message)
        {
            Value = update(message);
            Status = getUpdatedStatus(false);
        }

        protected override void editValue(IWindowsFormsEditorService service)
        {
            Value = editNullableValue(service);
        }


        public override string ToString()
        {
            return getReadableValue(Value);
        }


        protected abstract string toParameterString(T value);
        protected abstract string getReadableValue(T value);
        protected abstract T update(DRAREREX.Misc.Msg message);
        protected abstract T editNullableValue(IWindowsFormsEditorService service);


        private readonly T _initialValue;
    }
}
