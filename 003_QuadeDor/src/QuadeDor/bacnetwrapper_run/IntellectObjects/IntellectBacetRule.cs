/*
 * Holds the rule tables that property nodes check values against. setParams reads three tables,
 * EVENTS, STATES and INDICATORS, from message parameters into read-only collections, together with
 * the indicator min and max strings. Each table row arrives as a list of strings in the column
 * order of its static parameter list. The converters read those columns by position and return
 * null for rows that are not enabled. If extraction throws, RULE_DATA_ERROR is sent and the min
 * and max are still read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CSharpRunUtils;
using CSharpRunUtils.IntellectTree;
using DRAREREX.Misc;

using QuadeDor.bacnetwrapper_run.IntellectObjects.Utils;
using QuadeDor.bacnetwrapper_run.Utils.Rules;
using QuadeDor.bacnetwrapper_run.Utils.Rules.Base;

namespace QuadeDor.bacnetwrapper_run.IntellectObjects
{
	class IntellectBacetRule : IntellectObject
	{
		/// <summary>
		/// Column order for each table. The converters read data by these positions, so for events
		/// index 4 is _event and index 5 is _event_text.
		/// </summary>
		private static readonly string[] _ruleEventParamList = new string[] { "_number", "_enable", "_sign", "_value", "_event", "_event_text" };
		private static readonly string[] _ruleStateParamList = new string[] { "_number", "_enable", "_sign", "_value", "_state" };
		private static readonly string[] _ruleIndicatorParamList = new string[] { "_number", "_enable", "_sign", "_value", "_color_r", "_color_g", "_color_b" };

		/// <summary>
		/// Kept as strings and passed unparsed to Indicator.GetValue.
		/// </summary>
		internal string IndicatorsMin { get; private set; }
		internal string IndicatorsMax { get; private set; }
		/// <summary>
		/// Replaced as whole collections on each setParams, so a caller that already holds a
		/// collection keeps the old rows.
		/// </summary>
		internal ReadOnlyCollection<RuleEvent> RuleEventCollection;
		internal ReadOnlyCollection<RuleState> RuleStateCollection;
		internal ReadOnlyCollection<RuleIndicator> RuleIndicatorCollection;

		public IntellectBacetRule()
		{
			// Start empty, so property updates before the first parameters find no rules.
			RuleEventCollection = new ReadOnlyCollection<RuleEvent>(new List<RuleEvent>());
			RuleStateCollection = new ReadOnlyCollection<RuleState>(new List<RuleState>());
			RuleIndicatorCollection = new ReadOnlyCollection<RuleIndicator>(new List<RuleIndicator>());
		}

		public override void OnInit(Msg msg, bool isCreate)
		{
			base.OnInit(msg, isCreate);
			setParams(msg);
		}

		public override void OnSetParams(Msg msg)
		{
			base.OnSetParams(msg);
			setParams(msg);
		}

		private void setParams(Msg msg)
		{
			try
			{
				// Assigned in order, so if STATES throws, EVENTS is already replaced while STATES
				// and INDICATORS keep their previous collections.
				RuleEventCollection = IntellectTableExtractor.Extract<RuleEvent>(msg, "EVENTS", _ruleEventParamList, convertRuleEvent);
				RuleStateCollection = IntellectTableExtractor.Extract<RuleState>(msg, "STATES", _ruleStateParamList, convertRuleState);
				RuleIndicatorCollection = IntellectTableExtractor.Extract<RuleIndicator>(msg, "INDICATORS", _ruleIndicatorParamList, convertRuleIndicator);
			}
			catch
			{
				App.Inst.SendMessage(this, "RULE_DATA_ERROR");
			}
			IndicatorsMin = msg.GetParam("_indicators_min");
			IndicatorsMax = msg.GetParam("_indicators_max");
		}

		private RuleEvent convertRuleEvent(List<string> data)
		{
			// Only the text "1" enables a row. For a disabled row no other column is parsed, so a
			// bad number in it causes no exception.
			bool enable = data[1] == "1";
			if (!enable)
			{
				return null;
			}
			return new RuleEvent(
				Convert.ToInt32(data[0]),
				enable,
				(Rule.Signs)Convert.ToInt32(data[2]),
				data[3],
				data[4],
				data[5]
			);
		}

		private RuleState convertRuleState(List<string> data)
		{
			bool enable = data[1] == "1";
			if (!enable)
			{
				return null;
			}
			return new RuleState(
				Convert.ToInt32(data[0]),
				enable,
				(Rule.Signs)Convert.ToInt32(data[2]),
				data[3],
				data[4]
			);
		}

		private RuleIndicator convertRuleIndicator(List<string> data)
		{
			bool enable = data[1] == "1";
			if (!enable)
			{
				return null;
			}
			// Columns 4 to 6 are the red, green and blue parts, later sent as "r:g:b" in
			// PROGRESS_PARAMS.
			return new RuleIndicator(
				Convert.ToInt32(data[0]),
				enable,
				(Rule.Signs)Convert.ToInt32(data[2]),
				data[3],
				Convert.ToInt32(data[4]),
				Convert.ToInt32(data[5]),
				Convert.ToInt32(data[6])
			);
		}
	}
}
