/*
 * Represents one property of a BACnet object. It listens to the parent object's ReciveProperties
 * event and keeps only the entries whose property identifier matches its own. Matching values can
 * be sent to the map as ANALOG_PARAMS. The first element of each value list is checked against the
 * rule node that _rule names, which is looked up under the IntellectBacnet ancestor; matches
 * produce events, states and progress indicators. SET_VALUE messages are parsed according to the
 * configured application tag and written through the parent device's client on a background task.
 * The last matched rule of each kind is kept between updates, so events and states are sent only
 * when the matched rule changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.BACnet;
using System.Linq;
using System.Threading.Tasks;
using CSharpRunUtils;
using CSharpRunUtils.IntellectTree;
using CSharpRunUtils.IntellectTree.Synchronization;
using DRAREREX.Misc;

using Resources = QuadeDor.bacnetwrapper_run.Properties.Resources;
using QuadeDor.bacnetwrapper_run.IntellectObjects.Utils;
using QuadeDor.bacnetwrapper_run.Utils;
using QuadeDor.bacnetwrapper_run.Utils.Indicators;
using QuadeDor.bacnetwrapper_run.Utils.Rules;
using QuadeDor.bacnetwrapper_run.Utils.Rules.Base;
using QuadeDor.bacnetwrapper_run.Utils.Subscribe;

namespace QuadeDor.bacnetwrapper_run.IntellectObjects
{
	class IntellectBacnetProperty : SyncIntellectObject
	{
		/// <summary>
		/// Decides which label _valueName returns. The value is cast from value_name_type, and any
		/// number outside these three gives an empty label.
		/// </summary>
		private enum ValueNameType
		{
			Default = 0,
			IntellectName = 1,
			Name = 2
		}

		/// <summary>
		/// Last matched rule of each kind, where null means none matched last time. checkRule
		/// compares these fields by reference.
		/// </summary>
		private RuleEvent _activeRuleEvent;
		private RuleState _activeRuleState;
		private RuleIndicator _activeRuleIndicator;

		/// <summary>
		/// BACnet property identifier. It is compared with incoming property ids and cast to
		/// BacnetPropertyIds when writing.
		/// </summary>
		private int _propertyType;
		/// <summary>
		/// Application tag that selects how SET_VALUE text is parsed.
		/// </summary>
		private int _valueType;
		private string _value;
		private bool _sendValueToMap;
		/// <summary>
		/// IntellectId of the rule node to use; an empty string turns off rule checks.
		/// </summary>
		private string _rule;
		private string _customValueName;
		private ValueNameType _nameType;

		private string _valueName
		{
			get
			{
				switch (_nameType)
				{
					case ValueNameType.Default:
						return Resources.Value;
					case ValueNameType.IntellectName:
						return IntellectName;
					case ValueNameType.Name:
						return _customValueName;
					default:
						return "";
				}
			}
		}

		public IntellectBacnetProperty() : base()
		{
			_activeRuleEvent = null;
			_activeRuleState = null;
			_activeRuleIndicator = null;
			_propertyType = 0;
			_valueType = 0;
			_value = String.Empty;
			_rule = String.Empty;
		}

		public override void OnInit(Msg msg, bool isCreate)
		{
			base.OnInit(msg, isCreate);
			if (isCreate)
			{
				// Attached only when the node is created.
				FindParent<IntellectBacnetObject>().ReciveProperties += intellectBacnetPropertyReciveProperties;
			}
			setParams(msg);
		}

		public override void OnSetParams(Msg msg)
		{
			base.OnSetParams(msg);
			setParams(msg);
		}

		private void setParams(Msg msg)
		{
			_propertyType = msg.GetParamAsInt32("_property_type");
			_valueType = msg.GetParamAsInt32("_value_type");
			_value = msg.GetParam("_value");
			_sendValueToMap = msg.GetParamAsBool("_send_value_to_map");
			_rule = msg.GetParam("_rule");
			_customValueName = msg.GetParam("value_name");
			_nameType = (ValueNameType)msg.GetParamAsInt32("value_name_type");
		}

		public override void OnDisable()
		{
			base.OnDisable();
			release();
		}

		public override void OnDelete()
		{
			base.OnDelete();
			release();
		}

		public override void Release()
		{
			base.Release();
			release();
		}

		private void release()
		{
			FindParent<IntellectBacnetObject>().ReciveProperties -= intellectBacnetPropertyReciveProperties;
		}

		public override void OnMessage(Msg msg)
		{
			base.OnMessage(msg);
			switch (msg.Action)
			{
				// Other actions are ignored here.
				case "SET_VALUE":
					setValue(msg);
					break;
			}
		}

		public override SyncObject GetSyncObject()
		{
			SyncObject syncObject = base.GetSyncObject();
			syncObject.Address.Add("_property_type", new SyncParam(_propertyType, SyncParam.Types.Simple));
			// Property type goes into Address; value type and value go into Options.
			syncObject.Options.Add("_value_type", new SyncParam(_valueType, SyncParam.Types.Simple));
			syncObject.Options.Add("_value", new SyncParam(_value, SyncParam.Types.Simple));
			return syncObject;
		}

		private void intellectBacnetPropertyReciveProperties(object sender, ReceivePropertiesEventArgs e)
		{
			App.Inst.Invoke(() =>
			{
				// Each entry in the batch whose identifier matches is handled in turn, through
				// App.Inst.Invoke.
				foreach (var bacnetPropertyValue in e.Values.Where(x => (long) x.property.propertyIdentifier == _propertyType))
				{
					if (bacnetPropertyValue.value.Count > 0)
					{
						if (_sendValueToMap)
						{
							var analog_params = new Msg(IntellectType, IntellectId, "ANALOG_PARAMS", String.Empty);

							// One element is labelled with the plain name. With several elements
							// each label gets an index: name "Temp" with three values gives
							// "Temp[0]", "Temp[1]" and "Temp[2]" with ANALOG.count 3.
							if (bacnetPropertyValue.value.Count == 1)
							{
								analog_params.SetParam("ANALOG.name.0", _valueName);
								analog_params.SetParam("ANALOG.value.0", bacnetPropertyValue.value[0].Value.ToString());
							}
							else
							{
								for (var i = 0; i < bacnetPropertyValue.value.Count; i++)
								{
									analog_params.SetParam(String.Format("ANALOG.name.{0}", i), String.Format("{0}[{1}]", _valueName, i));
									analog_params.SetParam(String.Format("ANALOG.value.{0}", i), bacnetPropertyValue.value[i].Value.ToString());
								}
							}

							analog_params.SetParam("ANALOG.count", bacnetPropertyValue.value.Count);
							analog_params.SetParam("delete_previous", 1);
							App.Inst.SendMessage(analog_params);
						}
						// Rules look only at the first element, and they run whether or not map
						// output is on.
						checkRule(bacnetPropertyValue.value[0]);
					}
					else
					{
						// An empty value list shows Unknown under the value name even when map
						// output is off, and no rules are checked.
						var analog_params = new Msg(IntellectType, IntellectId, "ANALOG_PARAMS", String.Empty);
						analog_params.SetParam("ANALOG.name.0", _valueName);
						analog_params.SetParam("ANALOG.value.0", Resources.Unknown);
						analog_params.SetParam("delete_previous", 1);
						analog_params.SetParam("ANALOG.count", 1);
						App.Inst.SendMessage(analog_params);
					}
				}
			});
		}

		private void checkRule(BacnetValue bacnetValue)
		{
			if (String.IsNullOrEmpty(_rule))
			{
				return;
			}
			// The rule node is looked up on every update; if none has that id, nothing happens.
			var rule = FindParent<IntellectBacnet>().FindFirstChild<IntellectBacetRule>(x => x.IntellectId == _rule, false);
			if (rule == null)
			{
				return;
			}
			// An event is sent only when a different rule object matches and that rule has a
			// non-empty Event.
			checkRule(
				bacnetValue,

				rule.RuleEventCollection, ref _activeRuleEvent,
				(x, y) => !ReferenceEquals(x, y),
				x => !String.IsNullOrEmpty(x.Event),
				x => App.Inst.SendMessage(this, x.Event, x.Text)
			);
			checkRule(
				bacnetValue,

				rule.RuleStateCollection, ref _activeRuleState,
				(x, y) => !ReferenceEquals(x, y),
				x => !String.IsNullOrEmpty(x.State),
				x => App.Inst.SendSetState(this, new ObjectState(x.State))
			);
			// checker1 always returns true here, so a progress message goes out on every update
			// while any indicator rule matches. Its value comes from the rule node's min and max.
			checkRule(
				bacnetValue,

				rule.RuleIndicatorCollection, ref _activeRuleIndicator,
				(x, y) => true,
				x => true,
				x =>
				{
					var progress_params = new Msg(IntellectType, IntellectId, "PROGRESS_PARAMS");
					progress_params.SetParamInt("value", Indicator.GetValue(bacnetValue, rule.IndicatorsMin, rule.IndicatorsMax));
					progress_params.SetParam("color", String.Format("{0}:{1}:{2}", x.ColorRed, x.ColorGreen, x.ColorBlue));
					progress_params.SetParam("hide_progress", "0");
					App.Inst.SendMessage(progress_params);
				}
			);
		}

		/// <summary>
		/// Goes through all enabled rules, and the last one that matches wins. For example, with
		/// rules A (&gt;10) and B (&gt;20) and value 25, B becomes active. If B was already active
		/// and checker1 reports no change, nothing is sent. An exception from RuleChecker is logged
		/// and the active rule is left unchanged.
		/// </summary>
		private void checkRule<T>(BacnetValue bacnetValue, ReadOnlyCollection<T> ruleCollection, ref T externalActiveRule, Func<T, T, bool> checker1, Predicate<T> checker2, Action<T> action) where T : Rule
		{
			T activeRule = null;
			foreach (var rule in ruleCollection)
			{
				if (!rule.Enable)
				{
					continue;
				}
				try
				{
					if (RuleChecker.Check(bacnetValue, rule.Sign, rule.Value))
					{
						activeRule = rule;
					}
				}
				catch (Exception e)
				{
					Logging.Error(e);
					return;
				}
			}
			if (!checker1(externalActiveRule, activeRule))
			{
				return;
			}
			// A null result is stored as well, so a rule that matches again after a gap counts as
			// a change.
			externalActiveRule = activeRule;
			if (externalActiveRule == null || !checker2(externalActiveRule))
			{
				return;
			}
			action(externalActiveRule);
		}

		/// <summary>
		/// Parses the text by tag. For BOOLEAN, any text other than "0" is true. REAL is parsed as
		/// double and narrowed to Single. ENUMERATED is parsed as unsigned. Exceptions from Convert
		/// are reported as InvalidValue.
		/// </summary>
		private void setValue(Msg msg)
		{
			var value_str = msg.GetParam("value");
			BacnetValue new_value = default(BacnetValue);
			var type = (BacnetApplicationTags)_valueType;
			try
			{
				switch(type)
				{
					case BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN:
						new_value = new BacnetValue(type, value_str != "0");
						break;
					case BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING:
						new_value = new BacnetValue(type, value_str);
						break;
					case BacnetApplicationTags.BACNET_APPLICATION_TAG_DOUBLE:
						new_value = new BacnetValue(type, Convert.ToDouble(value_str));
						break;
					case BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL:
						new_value = new BacnetValue(type, (Single) Convert.ToDouble(value_str));
						break;
					case BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT:
						new_value = new BacnetValue(type, Convert.ToInt32(value_str));
						break;
					case BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT:
						new_value = new BacnetValue(type, Convert.ToUInt32(value_str));
						break;
					case BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED:
						new_value = new BacnetValue(type, Convert.ToUInt32(value_str));
						break;
					default:
						App.Inst.SendMessage(this, "SET_VALUE_FAIL", Resources.UnsupportedType);
						return;
				}
			}
			catch
			{
				App.Inst.SendMessage(this, "SET_VALUE_FAIL", Resources.InvalidValue);
				return;
			}
			// Client, address and object id are read before the task starts, on the calling
			// thread.
			var bacnetClient = FindParent<IntellectBacnetDevice>().BacnetClient;
			var bacnetAddress = FindParent<IntellectBacnetDevice>().BacnetAddress;
			var bacneObjectId = FindParent<IntellectBacnetObject>().GetBacnetObjectId();
			var bacnetPropertyId = (BacnetPropertyIds) _propertyType;
			// The write runs on a pool task. A false result and a thrown exception both report
			// SET_VALUE_FAIL, and the exception also passes its message.
			Task.Factory.StartNew(() =>
			{
				try
				{
					bool result = bacnetClient.WritePropertyRequest(bacnetAddress, bacneObjectId, bacnetPropertyId, new List<BacnetValue> {new_value});
					if (result)
					{
						App.Inst.SendMessage(this, "SET_VALUE_SUCCESS");
					}
					else
					{
						App.Inst.SendMessage(this, "SET_VALUE_FAIL");
					}
				}
				catch (Exception e)
				{
					App.Inst.SendMessage(this, "SET_VALUE_FAIL", e.Message);
				}
			});
		}
	}
}
