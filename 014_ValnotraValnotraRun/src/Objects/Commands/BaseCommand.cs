using DRAREREX.Misc;
using Valnotra.ValnotraRun.Objects.ProtocolDataTypes;

namespace Valnotra.ValnotraRun.Objects.Commands
{
    /// <summary>
    /// One step of a U700 task: a call to the controller, built as a UALP request APDU whose mid
    /// U700 sets before sending and which the controller answers (ret) or refuses (throw).
    /// </summary>
    internal abstract class BaseCommand
    {
        protected abstract UalpApduCode Code { get; }

        /// <summary>The request's parameter record.</summary>
        protected abstract UslRecord GetParam();

        internal virtual UalpApdu GetApdu()
        {
            var apdu = new UalpApdu();
            apdu.trt = (uint)UalpApduType.UA_REQUEST;
            apdu.pno = (uint)Code;
            apdu.param = GetParam();
            return apdu;
        }

        public override string ToString()
        {
            return string.Format("{0} ({1})", GetType().Name, Code);
        }
    }

    /// <summary>Sends an event to the core when its turn in the task comes; nothing goes to the controller.</summary>
    internal class SendEventToIntellect : BaseCommand
    {
        internal SendEventToIntellect(Msg e)
        {
            Event = e;
        }

        internal Msg Event { get; private set; }

        protected override UalpApduCode Code
        {
            get { return 0; }
        }

        protected override UslRecord GetParam()
        {
            return new UslRecord();
        }

        public override string ToString()
        {
            return string.Format("SendEventToIntellect {0}", Event);
        }
    }

    /// <summary>The server's answer to RQ_APB_ASK_PERMISSION_FROM_SRV: {1: CanPassResult}; U700 sets the request's mid.</summary>
    internal class AskPermissionFromGAPBAnswer : BaseCommand
    {
        private readonly CanPassResult _result;

        internal AskPermissionFromGAPBAnswer(CanPassResult result)
        {
            _result = result;
        }

        protected override UalpApduCode Code
        {
            get { return UalpApduCode.RQ_APB_ASK_PERMISSION_FROM_SRV; }
        }

        protected override UslRecord GetParam()
        {
            var r = new UslRecord();
            r.AddUint(1, (uint)_result);
            return r;
        }

        internal override UalpApdu GetApdu()
        {
            var apdu = base.GetApdu();
            apdu.trt = (uint)UalpApduType.UA_ANSWER;
            return apdu;
        }
    }
}
