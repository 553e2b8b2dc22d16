// The badge as the PropertyGrid of BadgeControl edits it (declared nowhere; written from
// BadgeControl, its one user, and the value classes and editors of CustomItemDataAttributes.cs and
// CustomItems.cs): one value object a server field, each knowing its core parameter.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using Elrevex;
using Newtonsoft.Json.Linq;
using SPRObjects;

namespace ExtensionLib
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    internal class BadgeIntermediateObject
    {
        /// <summary>Raised after a field is edited; sender is the field.</summary>
        internal event EventHandler<OverallStatusEventArgs> ValueChanged;

        /// <summary>Each field with the server's name of it.</summary>
        readonly Dictionary<CustomBaseValue, string> _elrevexNames = new Dictionary<CustomBaseValue, string>();

        [DisplayName("Badge ID"), Category("Badge"), Editor(typeof(NullableUIIntEditor), typeof(UITypeEditor))]
        public IntCustomValue ID { get; private set; }

        [DisplayName("Type"), Category("Badge"), Editor(typeof(BadgeTypeEditor), typeof(UITypeEditor))]
        public CustomIDObjectValue<LNLBadgeType> TYPE { get; private set; }

        [DisplayName("Status"), Category("Badge"), Editor(typeof(BadgeStatusEditor), typeof(UITypeEditor))]
        public CustomIDObjectValue<LNLBadgeStatus> STATUS { get; private set; }

        [DisplayName("Issue code"), Category("Badge"), Editor(typeof(NullableUIIntEditor), typeof(UITypeEditor))]
        public IntCustomValue ISSUECODE { get; private set; }

        [DisplayName("Activate"), Category("Validity"), Editor(typeof(NullableUIDateTimeEditor), typeof(UITypeEditor))]
        public DateTimeCustomValue ACTIVATE { get; private set; }

        [DisplayName("Deactivate"), Category("Validity"), Editor(typeof(NullableUIDateTimeEditor), typeof(UITypeEditor))]
        public DateTimeCustomValue DEACTIVATE { get; private set; }

        [DisplayName("Use limit"), Category("Validity"), Editor(typeof(NullableUIIntEditor), typeof(UITypeEditor))]
        public IntCustomValue USELIMIT { get; private set; }

        [DisplayName("APB exempt"), Category("Validity"), Editor(typeof(NullableUIBoolEditor), typeof(UITypeEditor))]
        public BoolCustomValue APB_EXEMPT { get; private set; }

        [DisplayName("PIN"), Category("Badge"), Editor(typeof(UIPasswordEditor), typeof(UITypeEditor))]
        public PasswordCustomValue PIN { get; private set; }

        /// <summary>
        /// Fills the fields from the badge (null: a new badge, every field in create mode).
        /// True when the fields already differ from the server's (always so for a new badge).
        /// </summary>
        internal bool Setup(LNLBadge badge, IReadOnlyList<LNLBadgeType> types, IReadOnlyList<LNLBadgeStatus> statuses, CardholderOptions chOptions)
        {
            var create = badge == null ? ValueOptions.CreateMode : ValueOptions.Generic;

            ID = add(new IntCustomValue("card", create | ValueOptions.Required | (badge == null ? ValueOptions.Generic : ValueOptions.Readonly), badge == null ? (int?)null : (int)badge.ID), "ID");
            TYPE = add(new CustomIDObjectValue<LNLBadgeType>("badge_type", create | ValueOptions.Required, badge == null ? types.FirstOrDefault() : types.FirstOrDefault(t => t.ID == badge.TYPE), types), "TYPE");
            STATUS = add(new CustomIDObjectValue<LNLBadgeStatus>("badge_status", create | ValueOptions.Required, badge == null ? statuses.FirstOrDefault() : statuses.FirstOrDefault(s => s.ID == badge.STATUS), statuses), "STATUS");
            ISSUECODE = add(new IntCustomValue("issue_code", create, badge == null ? (int?)null : badge.ISSUECODE), "ISSUECODE");
            ACTIVATE = add(new DateTimeCustomValue("activate", create, badge == null ? null : badge.ACTIVATE, true), "ACTIVATE");
            DEACTIVATE = add(new DateTimeCustomValue("deactivate", create, badge == null ? null : badge.DEACTIVATE, true), "DEACTIVATE");
            USELIMIT = add(new IntCustomValue("use_limit", create, badge == null ? null : badge.USELIMIT), "USELIMIT");
            APB_EXEMPT = add(new BoolCustomValue("apb_exempt", create, badge == null ? null : badge.APB_EXEMPT), "APB_EXEMPT");
            PIN = add(new PasswordCustomValue(create, chOptions.Pin_max_length ?? 4), "PIN");

            return hasChanges();
        }

        T add<T>(T value, string elrevexName) where T : CustomBaseValue
        {
            _elrevexNames[value] = elrevexName;
            value.ValueChanged += (s, e) => ValueChanged?.Invoke(s, new OverallStatusEventArgs(errors(), hasChanges()));
            return value;
        }

        IEnumerable<string> errors()
        {
            return _elrevexNames.Where(p => p.Key.Status.HasFlag(ValueStatus.Invalid)).Select(p => p.Value);
        }

        bool hasChanges()
        {
            return _elrevexNames.Keys.Any(v => v.Status.HasFlag(ValueStatus.ElrevexDiff));
        }

        internal bool IsBadgeValid()
        {
            return !errors().Any();
        }

        /// <summary>The changed fields in the server's names, with the badge's key when it has one.</summary>
        internal JObject GetElrevexDiff(int? badgeKey)
        {
            var diff = new JObject();
            if (badgeKey.HasValue)
                diff.Add("BADGEKEY", badgeKey.Value);
            foreach (var p in _elrevexNames.Where(p => p.Key.Status.HasFlag(ValueStatus.ElrevexDiff)))
            {
                var value = p.Key.ToParameterObject();
                if (value != null)
                    diff.Add(p.Value, value);
            }
            return diff;
        }

        /// <summary>The changed fields as the identifier's core parameters (the PIN stays on the server).</summary>
        internal Dictionary<string, string> GetCoreDiff()
        {
            return _elrevexNames.Keys
                .Where(v => v != PIN && v.Status.HasFlag(ValueStatus.ElrevexDiff))
                .ToDictionary(v => v.CoreParamName, v => v.ToParameterString());
        }
    }

    /// <summary>The argument of a badge method that takes one value (the badge key).</summary>
    internal class Param<T>
    {
        public T Value { get; set; }
        internal Param(T value) { Value = value; }
    }

    /// <summary>The argument of a badge method that takes a list (the access level ids).</summary>
    internal class ListParam<T>
    {
        public T Values { get; set; }
        internal ListParam(T values) { Values = values; }
    }
}
