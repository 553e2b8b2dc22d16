/*
 * Holds the digit, string and indicator options of one rule and reports which of them match a
 * variable. The options are rebuilt from a Base64-encoded parameter block on init and on every
 * parameter change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DRAREREX.Misc;
using JaldeRen;

namespace QuadeDor
{
    internal class SNMPRule: SNMPTreeBase
    {
        private List<RuleDigitOption> _ruleDigitOptions;
        private List<RuleStringOption> _ruleStringOptions;
        private List<RuleIndicatorOption> _ruleIndicatorOptions;

        internal SNMPRule(Msg msg) : base(msg) {
            _ruleDigitOptions = new List<RuleDigitOption>();
            _ruleStringOptions = new List<RuleStringOption>();
            _ruleIndicatorOptions = new List<RuleIndicatorOption>();
        }

        protected override void onInit(Msg message)
        {
            base.onInit(message);
            updateRuleTables();
        }

        protected override void onSetParams(Msg oldParams)
        {
            base.onSetParams(oldParams);
            updateRuleTables();
        }

        private void updateRuleTables()
        {
            // Clearing first means a block that fails to decode leaves the rule with no options,
            // because FromBase64String throws before any option is added.
            _ruleDigitOptions.Clear();
            _ruleStringOptions.Clear();
            _ruleIndicatorOptions.Clear();
            Msg encodedParams = new Msg(Encoding.Default.GetString(Convert.FromBase64String(DrarerexParams.GetParam("encoded"))));
            // Indexes 0 to 9 are probed for each kind, keeping at most ten options of each in
            // index order; a missing index is skipped without ending the loop.
            for(int i = 0; i < 10; i++)
            {
                RuleDigitOption digitOption;
                if(RuleDigitOption.TryCreateOption(encodedParams, i, out digitOption))
                {
                    _ruleDigitOptions.Add(digitOption);
                }
                RuleStringOption stringOption;
                if(RuleStringOption.TryCreateOption(encodedParams, i, out stringOption))
                {
                    _ruleStringOptions.Add(stringOption);
                }
                RuleIndicatorOption indicatorOption;
                if(RuleIndicatorOption.TryCreateOption(encodedParams, i, out indicatorOption))
                {
                    _ruleIndicatorOptions.Add(indicatorOption);
                }
            }
        }

        /// <summary>
        /// Every matching digit and string option is returned, but only the first matching
        /// indicator in index order. A null variable gives empty lists, no indicator and false;
        /// otherwise the result is true when anything matched.
        /// </summary>
        internal bool TryGetSuitableOptions(SNMPVariable vr, out List<RuleDigitOption> digitOptions, out List<RuleStringOption> stringOptions, out RuleIndicatorOption indicatorOption)
        {
            digitOptions = new List<RuleDigitOption>();
            stringOptions = new List<RuleStringOption>();
            indicatorOption = null;
            if (vr == null) return false;
            digitOptions = _ruleDigitOptions.FindAll(digitOption => digitOption.Check(vr));
            stringOptions = _ruleStringOptions.FindAll(stringOption => stringOption.Check(vr));
            indicatorOption = _ruleIndicatorOptions.FirstOrDefault(indOption => indOption.Check(vr));
            return digitOptions.Count > 0 || stringOptions.Count > 0 || indicatorOption != null;
        }
    }
}
