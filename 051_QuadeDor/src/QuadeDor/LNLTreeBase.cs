// Base of every object of the driver's tree (declared nowhere in the part; written from its
// callers): the root and its panels, readers, inputs, relays, zones and areas.
using System.Collections.Generic;
using System.Linq;
using DRAREREX.Misc;
using JaldeRen;

namespace QuadeDor
{
    abstract class LNLTreeBase : TreeBase
    {
        /// <summary>The states last sent to the core.</summary>
        protected List<string> _currentStates = new List<string>();

        internal LNLTreeBase(string id, CreateChildDelegate creator) : base(id, creator) { }

        internal LNLTreeBase(Msg prms) : base(prms) { }

        /// <summary>
        /// The server's id of the object: the last part of its core id, which syncCfg builds as
        /// "root.panel" for a panel and "root.panel.device" below it.
        /// </summary>
        internal int ElrevexID
        {
            get
            {
                int id;
                var coreId = CoreId ?? string.Empty;
                return int.TryParse(coreId.Substring(coreId.LastIndexOf('.') + 1), out id) ? id : 0;
            }
        }

        internal void SendSysMessage(string text)
        {
            SendMessage(new Msg(CoreType, CoreId, "SYSTEM_MESSAGE", string.Format("param0<{0}>", text)));
        }

        /// <summary>Sends the states when they differ from those last sent; the reason goes to the log.</summary>
        internal void CompareAndSendNewStates(List<string> newStates, string reason)
        {
            if (newStates.Count == _currentStates.Count && !newStates.Except(_currentStates).Any())
                return;
            System.Diagnostics.Trace.WriteLine(string.Format("lenelog: {0} {1} states [{2}] ({3})", CoreType, CoreId, string.Join(",", newStates), reason));
            _currentStates = newStates.Distinct().ToList();
            SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, _currentStates.ToArray()));
        }

        /// <summary>Lets the object change its states on a hardware event of this sub type before it is sent.</summary>
        internal virtual void preProcessEvent(long eventSubType) { }
    }
}
