using System.Collections.Generic;
using DRAREREX.Misc;
using JaldeRen;

namespace QuadeDor
{
	/// <summary>
	/// Base of every object of the driver: the host tree with its extension sessions, and the
	/// object's own events and system messages to the core.
	/// </summary>
	internal abstract class BsTreeBase : TreeBase
	{
		/// <summary>The states last sent to the core (LINK_OK / LINK_LOST / CRACKED).</summary>
		protected List<string> _currentStates = new List<string>();
		private string _lastState;

		protected BsTreeBase(string id, CreateChildDelegate creator)
			: base(id, creator)
		{
		}

		protected BsTreeBase(Msg prms)
			: base(prms)
		{
		}

		/// <summary>An event of this object; param0 only when there is one.</summary>
		protected void sendMessage(string action, string param0 = "")
		{
			var message = new Msg(CoreType, CoreId, action);
			if (!string.IsNullOrEmpty(param0))
				message.SetParam(Msg.PARAM0, param0);
			SendMessage(message);
		}

		/// <summary>Keeps the object's state; true when it differs from the one kept before, so the caller sends it.</summary>
		protected bool compareAndSendNewState(string state)
		{
			lock (this)
			{
				if (_lastState == state)
					return false;
				_lastState = state;
				return true;
			}
		}

		internal void SendSysMessage(string text)
		{
			sendMessage("SYSTEM_MESSAGE", text);
		}
	}
}
