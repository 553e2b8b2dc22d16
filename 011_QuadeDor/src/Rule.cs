/*
 * Turns a rule's configured field lists into a property object for display: each used field's
 * value is read from the incoming message, optionally rewritten by a per-field decorator, and
 * labelled with a display name from the Root parent's FieldsSync list. It also answers whether an
 * event is too old to handle and whether an action has expired, by comparing an occurrence time
 * with DateTime.Now against thresholds from the rule's parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;

namespace QuadeDor
{
	internal class Rule : ManagerTreeBase
	{
		/// <summary>
		/// Maps a field name to the decorator applied to its value; it starts with is_apb and
		/// is_locked and gains entries from getFields, which are kept across calls.
		/// </summary>
		private Dictionary<string, IValueDecorator> _fieldDecorators;

		internal bool NotifyOnEvent
		{
			get
			{
				// Only the exact string "1" enables notification.
				if (base.DrarerexParams.GetParam("rule_notify") == "1")
					return true;
				return false;
			}
		}

		internal Rule(Msg message) : base(message)
		{
			this._fieldDecorators = new Dictionary<string, IValueDecorator>();
			this._fieldDecorators["is_apb"] = new BoolDecorator();
			this._fieldDecorators["is_locked"] = new BoolDecorator();
		}

		/// <summary>
		/// Reads fields by index from keys built on the table prefix, e.g. for table FIELDS and
		/// index 2: "FIELDS.rule_field.2", "FIELDS.rule_field_use.2",
		/// "FIELDS.rule_field_category.2" and "FIELDS.rule_field_type.2". Each tuple holds the
		/// field name and its category.
		/// </summary>
		private List<Tuple<string, string>> getFields(DRAREREX.Misc.Msg prms, string table, string defaultCategory)
		{
			List<Tuple<string, string>> fields = new List<Tuple<string, string>>();
			// The loop runs once for each configured field index, from 0 up to the configured
			// count.
			int fieldCount = prms.GetParamAsInt32(string.Format("{0}.rule_field.count", (object)table));
			for (int index = 0; index < fieldCount; ++index)
			{
				string category = defaultCategory;
				if (prms.ContainsParam(string.Format("{0}.rule_field_category.{1}", (object)table, (object)index)))
				{
					string param = prms.GetParam(string.Format("{0}.rule_field_category.{1}", (object)table, (object)index));
					if (!string.IsNullOrWhiteSpace(param))
						category = param;
				}
				// A field is kept only when its name key exists and its use flag is exactly "1"; a
				// type of "1" or "-1" also registers a BoolDecorator under its name.
				if (prms.ContainsParam(string.Format("{0}.rule_field.{1}", (object)table, (object)index)) && prms.GetParam(string.Format("{0}.rule_field_use.{1}", (object)table, (object)index)) == "1")
				{
					fields.Add(Tuple.Create<string, string>(prms.GetParam(string.Format("{0}.rule_field.{1}", (object)table, (object)index)), category));
					if (prms.ContainsParam(string.Format("{0}.rule_field_type.{1}", (object)table, (object)index)))
					{
						string fieldType = prms.GetParam(string.Format("{0}.rule_field_type.{1}", (object)table, (object)index));
						if (fieldType == "1" || fieldType == "-1")
							this._fieldDecorators[fields.Last<Tuple<string, string>>().Item1] = (IValueDecorator)new BoolDecorator();
					}
				}
			}
			return fields;
		}

		internal bool IsEventExpired(DateTime occured)
		{
			int skipTimeout = base.DrarerexParams.GetParamAsInt32("rule_skip_timeout");
			// Settings 1 to 6 select a threshold; 0, negatives or values above 6 turn the check
			// off.
			if (skipTimeout <= 0 || skipTimeout > 6)
				return false;
			int[] timeouts = new int[6] { 10, 30, 60, 300, 600, 1800 };
			int timeoutIndex = skipTimeout - 1;
			// Example: a "rule_skip_timeout" of 3 gives index 2 and 60 seconds, so an event that
			// occurred 90 seconds ago counts as expired.
			return (DateTime.Now - occured).TotalSeconds >= (double)timeouts[timeoutIndex];
		}

		internal bool IsActionExpired(DateTime occured)
		{
			if (base.DrarerexParams.GetParam("rule_expire") != "1")
				return false;
			return (DateTime.Now - occured).TotalSeconds >= (double)base.DrarerexParams.GetParamAsInt32("rule_timeout");
		}

		internal CustomType GetParameterizedObject(DRAREREX.Misc.Msg message, out bool hasProps, out string comment)
		{
			comment = (string)null;
			if (!message.ContainsParam("rule_service_pflag"))
			{
				hasProps = false;
				return (CustomType)null;
			}
			// The field lists are rebuilt on every call, and building them registers
			// BoolDecorators, so this must happen before the decorator lookups below.
			List<Tuple<string, string>> commonFields = this.getFields(base.DrarerexParams, "FIELDS", event_manager_run.Properties.Resources.FieldsDefCategory);
			List<Tuple<string, string>> extraFields = this.getFields(base.DrarerexParams, "EX_FIELDS", event_manager_run.Properties.Resources.ExFieldsDefCategory);
			IEnumerable<Tuple<string, string>> fSync = this.GetParent<Root>().FieldsSync;
			List<CustomProperty> val = new List<CustomProperty>();
			foreach (Tuple<string, string> commonField in commonFields)
			{
				string param = message.GetParam(string.Format("{0}_{1}", (object)"rule_service_pfmt", (object)commonField.Item1));
				// The comment field is returned through the out parameter instead of becoming a
				// property.
				if (commonField.Item1 == "comment")
				{
					comment = param;
				}
				else
				{
					Tuple<string, string> tuple = fSync.FirstOrDefault<Tuple<string, string>>((Func<Tuple<string, string>, bool>)(f => f.Item1 == commonField.Item1));
					IValueDecorator valueDecorator;
					this._fieldDecorators.TryGetValue(commonField.Item1, out valueDecorator);
					val.Add(new CustomProperty(valueDecorator == null ? param : valueDecorator.GetDecoratedValue(param), tuple == null ? "Filed name undefined" : tuple.Item2, commonField.Item2));
				}
			}
			foreach (Tuple<string, string> extraField in extraFields)
			{
				IValueDecorator valueDecorator;
				this._fieldDecorators.TryGetValue(extraField.Item1, out valueDecorator);
				string param = message.GetParam(string.Format("{0}_{1}", (object)"rule_service_pfmt", (object)extraField.Item1));
				Tuple<string, string> tuple = fSync.FirstOrDefault<Tuple<string, string>>((Func<Tuple<string, string>, bool>)(f => f.Item1 == extraField.Item1));
				val.Add(new CustomProperty(valueDecorator == null ? param : valueDecorator.GetDecoratedValue(param), tuple == null ? "ExFiled name undefined" : tuple.Item2, extraField.Item2));
			}
			// Even with no properties a non-null CustomType is returned; hasProps tells callers
			// whether it has content.
			hasProps = val.Count > 0;
			return new CustomType(val);
		}
	}
}
