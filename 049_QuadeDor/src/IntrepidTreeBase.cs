/*
 * Shared message helpers for Intrepid tree objects; each sends from this object's CoreType and
 * CoreId.
 */
using DRAREREX.Misc;

namespace QuadeDor
{
	internal abstract class IntrepidTreeBase : JaldeRen.TreeBase
	{
		internal IntrepidTreeBase(string id, JaldeRen.CreateChildDelegate creator) : base(id, creator, true, false)
		{ }

		internal IntrepidTreeBase(Msg prms) : base(prms)
		{}

		internal void SendSysMessage(string message)
		{
			// The text is wrapped as param0<...> in the parameter string.
			SendMessage(new Msg(CoreType, CoreId, "SYSTEM_MESSAGE",
				 string.Format("param0<{0}>", message)));
		}

		internal void SendCommonMessage(Msg message)
		{
			SendMessage(message);
		}

		protected void sendMessage(string action, string param0 = "")
		{
			Msg newMessage = new Msg(CoreType, CoreId, action);

			//intellect не хочет принимать сообщения без параметров
			if (!string.IsNullOrEmpty(param0))
				newMessage.SetParam("param0", param0);
			SendMessage(newMessage);
		}

		public override void Release()
		{}
	}
}
