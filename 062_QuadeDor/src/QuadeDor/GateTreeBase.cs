/*
 * Abstract base for gate tree nodes. It adds the gate's logic address and two helpers that send
 * messages to the core through the inherited SendMessage; Release does nothing here.
 */
using DRAREREX.Misc;
using JaldeRen;

namespace QuadeDor
{
    /// <summary>
    /// Базовый контроллер шлагбаума
    /// </summary>
    abstract class GateTreeBase : TreeBase
    {
        /// <summary>
        /// Логический адрес шлагбаума
        /// </summary>
        internal virtual byte LogicAddress
        {
            // Read from the "address" parameter on every access, not cached.
            get { return DrarerexParams.GetParamAsByte("address"); }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        internal GateTreeBase(string id, CreateChildDelegate creator) : base(id, creator) { }
        /// <summary>
        /// Конструктор
        /// </summary>
        internal GateTreeBase(Msg prms) : base(prms) { }
        internal void SendSysMessage(string message)
        {
            // The text goes inside a single param0<...> parameter string.
            SendMessage(new Msg(CoreType, CoreId, "SYSTEM_MESSAGE", string.Format("param0<{0}>", message)));
        }
        protected void sendMessage(string action, string param0 = "")
        {
            var msg = new Msg(CoreType, CoreId, action);
            // param0 is attached only when it is non-empty.
            if (!string.IsNullOrEmpty(param0))
                msg.SetParam("param0", param0);
            SendMessage(msg);
        }
        public override void Release()
        {
        }
    }
}
