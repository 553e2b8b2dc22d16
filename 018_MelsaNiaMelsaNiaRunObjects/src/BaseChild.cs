/*
 * Base for objects built from a parameter Msg: it keeps that Msg and a MessageSenderWrapper, reads
 * the object's id, type, parent id and number from the Msg's fields and parameters, and sends INFO
 * and object-update events through the wrapper. Subclasses supply the reactions to their own link
 * state and to their parent's, and may override Parameters, Number and IsConnected.
 */
using System.Collections.Generic;
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun;
using MelsaNia.MelsaNiaRun.Channel;
using JaldeRen;
using log4net;
using JaldeRen;
using MelsaNia.MelsaNiaRun.Packets;
using SharpHandlers;

namespace MelsaNia.MelsaNiaRun.Objects
{
    public abstract class BaseChild
    {
        protected readonly MessageSenderWrapper _messageSender;
        protected DRAREREX.Misc.Msg _parameters;

        internal abstract void UpdateState(LinkState newState);
        internal abstract void ParentStateUpdated(LinkState newState);

        internal BaseChild(DRAREREX.Misc.Msg parameters, MessageSenderWrapper messageSender)
        {
            this._messageSender = messageSender;
            // Goes through the virtual setter, so an override of Parameters in a subclass already
            // runs during construction.
            this.Parameters = parameters;
        }

        internal virtual Msg Parameters
        {
            get
            {
                return this._parameters;
            }
            set
            {
                this._parameters = value;
            }
        }

        internal string IntellectId
        {
            get
            {
                return this.Parameters.SourceId;
            }
        }

        internal string IntellectType
        {
            get
            {
                return this.Parameters.SourceType;
            }
        }

        internal string IntellectParentId
        {
            get
            {
                return this.Parameters.GetParam("parent_id");
            }
        }

        internal virtual int? Number
        {
            get
            {
                int number = this.Parameters.GetParamAsInt32("_number");
                // Any value that GetParamAsInt32 returns as 0 comes back as null, so number 0
                // cannot be told apart from no number.
                return number == default(int) ? (int?)null : number;
            }
            set
            {
                this.Parameters.SetParam<int?>("_number", value);
            }
        }

        public override string ToString()
        {
            // Reads the field directly and so bypasses any override of Parameters.
            return _parameters.SourceId;
        }

        internal void SendInfoMessage(string info)
        {
            Msg msg = new Msg(IntellectType, IntellectId, "INFO");
            msg.SetParam("param0", info);
            this._messageSender.SendEvent(msg);
        }

        internal virtual bool? IsConnected()
        {
            // The base gives null, meaning not known; overrides may return true or false.
            return null;
        }

        internal virtual void UpdateParamInCore(string paramName, string paramValue)
        {
            var prevVal = _parameters.GetParam(paramName);
            // Skips the send when the local value already equals the new one; only the update
            // event is sent, and _parameters itself is not changed here.
            if (prevVal == paramValue)
                return;
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add(paramName, paramValue);
            var msgWithNewVal = JaldeRen.CoreMessageHelper.GetUpdateObjectMessage(IntellectType, IntellectId, values);
            _messageSender.SendEvent(msgWithNewVal);
        }
    }
}
