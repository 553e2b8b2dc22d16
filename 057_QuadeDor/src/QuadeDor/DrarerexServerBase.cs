// Base of the OPC server objects (ServerDa, ServerAe), which the part uses but did not hold: the
// server's address (server_url), credentials (opc_login, opc_pass, opc_domain) and connect flag
// (opc_connect), a start once the core has passed its inits, and the handling of a lost server.
using System.Net;
using AxxOpcRcw.Misc;
using DRAREREX.Misc;

namespace QuadeDor
{
	abstract class DrarerexServerBase : OpcTreeBase
	{
		protected bool connectFlag;
		protected ServerInfo _info;
		protected NetworkCredential _credentials;

		internal DrarerexServerBase(Msg prms) : base(prms)
		{
		}

		internal abstract void Start();
		internal abstract void Stop();

		protected override void onInit(Msg message)
		{
			base.onInit(message);
			_info = ServerInfo.Parse(message.GetParam("server_url"));
			_credentials = new NetworkCredential(message.GetParam("opc_login"), message.GetParam("opc_pass"), message.GetParam("opc_domain"));
			connectFlag = _info != null && message.GetParam("opc_connect") == "1";
			// A server made after INITS_PASSED (e.g. by the service dialog) starts at once.
			var root = GetParent<Root>();
			if(root != null && root.InitsReceived)
				Start();
		}

		protected virtual void onServerShutdown(object sender, string e)
		{
			SendMessage("DISCONNECTED", e);
			ProcessDisconnectRecource();
		}

		public override void Release()
		{
			Stop();
		}
	}
}
