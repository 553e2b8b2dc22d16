/*
 * Root node of the object tree. ChildFactory builds a ProSys, zone or partition child from each
 * message's SourceType and throws for any other type. onInit sends CONFIRM_INIT, and when that
 * action comes back through onMessage, the Initialized task completes. Callers can await it to
 * learn that initialization was acknowledged.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using DRAREREX.Misc;
using JaldeRen;

namespace Ralnotix
{
    class Root :TreeBase
    {
        internal Task Initialized => _initConfirmed.Task;

        internal Root(string intellectObjectId) : base(intellectObjectId, ChildFactory, true, false)
        {
            _initConfirmed = new TaskCompletionSource<bool>();
        }

        private static TreeBase ChildFactory(Msg msg)
        {
            switch (msg.SourceType)
            {
                case "RALNOTIX_PROSYSPLUS":
                    return new ProSys(msg);
                case "RALNOTIX_PROSYSPLUS_ZONE":
                    return new ProSysZone(msg);
                case "RALNOTIX_PROSYSPLUS_PARTITION":
                    return new ProSysPartition(msg);
                default:
                    throw new InvalidOperationException("Неизвестный тип объекта");
            }
        }

        
       
        protected override void onInit(Msg message)
        {
            SendMessage("CONFIRM_INIT", "");
            Trace.TraceInformation("Root {0}:{1} - инициализация", CoreType, CoreId);
        }

        protected override void onSetParams(Msg oldParams)
        {
            Trace.TraceInformation("Root {0}:{1} - настройки объекта изменились", CoreType, CoreId);
        }

        protected override void onMessage(Msg message)
        {
            switch (message.Action)
            {
                case "CONFIRM_INIT":
                    // TrySetResult keeps a repeated confirmation from throwing; the task stays
                    // completed with true.
                    _initConfirmed.TrySetResult(true);
                    break;
            }
            Trace.TraceInformation("Root {0}:{1} - пришла реакция {2}", CoreType, CoreId, message.Action);
        }

        protected override void onDelete()
        {
            Trace.TraceInformation("Root {0}:{1} объекта отключен или удалён", CoreType, CoreId);
        }

        public override void Release()
        {
            // Only direct children are asked to release (recursive: false). Deeper nodes are
            // reached only if each child's own Release handles them.
            FindAllChildren<TreeBase>(recursive: false).ForEach(r => r.Release());
        }

        private TaskCompletionSource<bool> _initConfirmed;
    }

}
