using System.Linq;
using System.Collections.Generic;
using CfgObjects;
using DRAREREX.Misc;

namespace QuadeDor
{
    class ReaderInput<T> : DeviceChildGeneric<T> where T : LNLReaderIOCfg
    {
        [System.Flags]
        private enum ReaderInputStates : long { SECURE = 0, ACTIVE = 1, GND_FLT = 2, SHRT_FLT = 3, OPEN_FLT = 4, GEN_FLT = 5, MASKED = 256 };

        private static readonly Dictionary<ReaderInputStates, string> _statesDescrs = new Dictionary<ReaderInputStates, string>()
        {
            { ReaderInputStates.SECURE          , "SECURE"      },
            { ReaderInputStates.ACTIVE          , "ACTIVE"      },
            { ReaderInputStates.GND_FLT         , "GND_FLT"     },
            { ReaderInputStates.SHRT_FLT        , "SHRT_FLT"    },
            { ReaderInputStates.OPEN_FLT        , "OPEN_FLT"    },
            { ReaderInputStates.GEN_FLT         , "GEN_FLT"     },
            { ReaderInputStates.MASKED          , "MASKED"      }
        };

        private readonly string _elrevexTypeName;

        internal ReaderInput(Msg prms, string elrevexTypeName) : base(prms) { _elrevexTypeName = elrevexTypeName; }

        internal override void preProcessEvent(long eventSubType)
        {
            var retVal = new HashSet<string>(_currentStates);
            var offline = retVal.Contains("OFFLINE");

            switch (eventSubType)
            {
                case 1: retVal.Remove("ACTIVE"); break;
                case 2: retVal.Add("ACTIVE"); break;
                case 3: return;
                case 4: retVal.Add("GEN_FLT"); break;
                case 22: retVal.Remove("GEN_FLT"); break;
                case 5: retVal.Add("SHRT_FLT"); break;
                case 23: retVal.Remove("SHRT_FLT"); break;
                case 6: retVal.Add("OPEN_FLT"); break;
                case 24: retVal.Remove("OPEN_FLT"); break;
                case 7: retVal.Add("GND_FLT"); break;
                case 25: retVal.Remove("GND_FLT"); break;
                case 208: retVal.Add("MASKED"); break;
                case 209: retVal.Remove("MASKED"); break;
                default: return;
            }

            if (!offline && retVal.Count == 0) retVal.Add("SECURE");
            else if (!offline && retVal.Count > 1) retVal.Remove("SECURE");


            CompareAndSendNewStates(retVal.ToList(), "preProcessEvent");

        }

        protected override int getDeviceID(T cfgObject) { return cfgObject.ReaderID; }
        protected override int getSubDeviceID(T cfgObject) { return cfgObject.Number; }
        protected override string elrevexTypeName { get { return _elrevexTypeName; } }

        protected override IEnumerable<string> getStatesByStatus(long? status)
        {
            var retVal = new List<string>();
            if (!status.HasValue)
                retVal.Add("LINK_LOST");
            else
            {
                string stateDescr;

                retVal.Add(_statesDescrs.TryGetValue((ReaderInputStates)status.Value, out stateDescr) ? stateDescr : "SECURE");
            }
            return retVal;
        }

        protected override void onMessage(Msg message)
        {
            switch (message.Action)
            {
                case "MASK": executeMethod("Mask"); RefreshStates(); break;
                case "UNMASK": executeMethod("Unmask"); RefreshStates(); break;
            }
        }

        protected override object getControlPropValueMap()
        {
            return new { PanelID = GetParent<Panel>().ElrevexID, ReaderInputID = GetParent<Reader>().ElrevexID };
        }
    }
}
