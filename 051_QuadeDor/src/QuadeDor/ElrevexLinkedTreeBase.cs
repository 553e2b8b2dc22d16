using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using DRAREREX.Misc;
using Elrevex;
using Newtonsoft.Json.Linq;
using CfgObjects.Misc;

namespace QuadeDor
{
    abstract class ElrevexLinkedTreeBase : LNLTreeBase
    {
        protected abstract string elrevexTypeName { get; }

        protected abstract object getControlPropValueMap();
        protected abstract IEnumerable<string> getStatesByStatus(long? status);

        internal ElrevexLinkedTreeBase(Msg prms) : base(prms) { }

        internal void SetupStates(long? status)
        {
            CompareAndSendNewStates(getStatesByStatus(status).ToList(), "SetupStates");
        }

        #region *** Task abstractions ***

        protected override void onMessage(Msg message)
        {
            if (message.Action == "GET_STATUS")
                RefreshStates();
        }
        #endregion

        internal void RefreshStates() { GetParent<Root>().AddTask((s, t) => refreshStates(s)); }

        private async Task refreshStates(IElrevexSession session)
        {
            try
            {
                var executeResult = await session.ExecuteMethodAsync(elrevexTypeName, "GetHardwareStatus", getControlPropValueMap());
                var status = (executeResult.Out_parameter_value_map as JObject).ToObject<LNLStatus>();
                SetupStates(status.Status);
            }
            catch (ElrevexOnGuard<Error> e)
            {
                System.Diagnostics.Trace.WriteLine("Error (l) during refresh status: " + e.Result.Error1.Message);
            }
        }

        private async Task executeMethodAsync(IElrevexSession session, string elrevexTypeName, string methodName, object inputArgumentsObject = null)
        {
            try
            {
                await session.ExecuteMethodAsync(elrevexTypeName, methodName, getControlPropValueMap(), inputArgumentsObject);
                SendSysMessage(string.Format("Method '{0}' executed", methodName));
            }
            catch (ElrevexOnGuard<Error> e)
            {
                SendSysMessage(e.Result.Error1.Message);
            }
            catch (Exception e)
            {
                SendSysMessage(e.Message);
            }

        }

        protected void executeMethod(string methodName, object inputArgumentsObject = null)
        {
            if (string.IsNullOrWhiteSpace(elrevexTypeName))
                throw new InvalidOperationException("Execute method for object without Elrevex Type Name!");

            GetParent<Root>().AddTask((s, t) => executeMethodAsync(s, elrevexTypeName, methodName, inputArgumentsObject));
        }
    }
}
