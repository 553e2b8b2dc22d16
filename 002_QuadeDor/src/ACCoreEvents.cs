/*
 * Small data types shared by the core messaging code: an abstract tree node base that passes its
 * constructors on to JaldeRen.TreeBase and does nothing on release, event arguments that unpack a
 * PIN generation reply into read-only fields, and a holder that pairs an optional success flag
 * with an error text.
 */
using System;

namespace QuadeDor
{
    abstract class AmTreeBase : JaldeRen.TreeBase
    {
        internal AmTreeBase(string id, JaldeRen.CreateChildDelegate creator) : base(id, creator, false, false) { }
        internal AmTreeBase(DRAREREX.Misc.Msg prms) : base(prms) { }
        public override void Release() { }
    }

    class PinResultArgs : EventArgs
    {
        internal readonly bool IsSuccess;
        internal readonly Guid RequestGuid;
        internal readonly string PersonId;
        internal readonly Guid PersonGuid;
        internal readonly string Pin;
        internal readonly string Error;
        internal readonly string GeneratorType;
        internal readonly string GeneratorId;

        /// <summary>
        /// Success is true only when the "success" parameter reads as the integer 1. The generator
        /// type and id come from the message's source, not from its parameters.
        /// </summary>
        internal PinResultArgs(DRAREREX.Misc.Msg message)
        {
            this.IsSuccess = message.GetParamAsInt32("success") == 1;
            this.RequestGuid = message.GetParamAsGuid("request");
            this.PersonId = message.GetParam("person_id");
            this.PersonGuid = message.GetParamAsGuid("person_guid");
            this.Pin = message.GetParam("generated_pin");
            this.Error = message.GetParam("error");
            this.GeneratorType = message.SourceType;
            this.GeneratorId = message.SourceId;
        }
    }

    class TaskExecutionResult
    {
        internal bool? Success { get; set; }
        internal string ErrorMessage { get; set; }

        internal TaskExecutionResult(bool? success, string errorMessage)
        {
            this.Success = success;
            this.ErrorMessage = errorMessage;
        }
    }
}
