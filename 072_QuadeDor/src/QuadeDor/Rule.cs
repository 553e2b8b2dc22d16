/*
 * Limits monitoring to the AVL properties whose event IO ids appear in a set. That set is read
 * from the `rule_data` parameter, which holds Base64-encoded UTF-8 JSON in the shape of
 * `RuleParamsJObject`. The set is rebuilt on init and again whenever the parameters change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using DRAREREX.Misc;
using Protocol;
using Newtonsoft.Json;

namespace QuadeDor
{
    /// <summary>
    /// JSON shape `{"EventIOIDs": [...]}`. `[JsonProperty]` is needed because Newtonsoft.Json skips
    /// non-public fields unless they are marked.
    /// </summary>
    internal class RuleParamsJObject
    {
        [JsonProperty]
        internal HashSet<EventIOIDs> EventIOIDs;        
        public RuleParamsJObject()
        {
        }
    }

    internal class Rule : JalterexTreeBase
    {
        private HashSet<EventIOIDs> _ruleParams;

        internal Rule(Msg prms) : base(prms)
        {
            _ruleParams = null;
        }

        /// <summary>
        /// Returns nothing before the first setup, and nothing when the parameter is missing,
        /// malformed or lists no ids.
        /// </summary>
        internal IEnumerable<AVLProperty> GetMonitoringProps(IEnumerable<AVLProperty> avaliable)
        {
            if (_ruleParams != null)
            {
                return avaliable.Where(a => _ruleParams.Contains(a.EventIOID));
            }

            return Enumerable.Empty<AVLProperty>();
        }

        private void setupParameters()
        {
            // The set is reset to empty first, so a missing or invalid `rule_data` clears the
            // previous ids instead of keeping them.
            _ruleParams = new HashSet<EventIOIDs>();

            var ruleString = DrarerexParams.GetParam("rule_data");
            if (!string.IsNullOrWhiteSpace(ruleString))
            {
                try
                {
                    // Invalid Base64, invalid JSON, or JSON that deserializes to null each end in
                    // the catch below, which leaves the set empty.
                    var rule = JsonConvert.DeserializeObject<RuleParamsJObject>(Encoding.UTF8.GetString(Convert.FromBase64String(ruleString)));
                    if (rule.EventIOIDs != null)
                    {
                        _ruleParams = rule.EventIOIDs;
                    }
                }
                catch(Exception ex)
                {
                    Trace.WriteLine("jalterex run: Bad Rule parameters: " + ex.Message);
                }
            }
        }

        protected override void onInit(DRAREREX.Misc.Msg message)
        {
            setupParameters();
        }

        protected override void onSetParams(DRAREREX.Misc.Msg oldParams)
        {
            setupParameters();
        }
    }
}
