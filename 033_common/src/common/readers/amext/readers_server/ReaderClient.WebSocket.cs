using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using common.readers.amext.properties;
using WebSocket4Net;

namespace common.readers.amext.readers_server
{
	partial class Client
	{
		/// <summary>
		/// Opens the service's WebSocket (WSUri) and hooks its message and error handlers; completes
		/// once it is open, fails on an error before that or on cancellation. onClose is raised when
		/// the socket closes.
		/// </summary>
		private async Task<WebSocket> startWebSocketClient(EventHandler onClose, CancellationToken token)
		{
			// The service takes a socket with a session token only; one it didn't start itself
			// (an external server) must keep running when this socket closes.
			var ws = new WebSocket(_serverInfo.WSUri.ToString(), customHeaderItems: new List<KeyValuePair<string, string>>
			{
				new KeyValuePair<string, string>("session_token", Guid.NewGuid().ToString("N")),
				new KeyValuePair<string, string>("external_process", _serverInfo.IsExternal ? "true" : "false"),
			});
			var opened = new TaskCompletionSource<bool>();
			EventHandler onOpened = (s, e) => opened.TrySetResult(true);
			EventHandler<SuperSocket.ClientEngine.ErrorEventArgs> onError =
				(s, e) => opened.TrySetException(new Exception(Resources.ErrorWebSocketNotOpening, e.Exception));
			ws.Opened += onOpened;
			ws.Error += onError;
			ws.MessageReceived += ws_MessageReceived;
			try
			{
				using (token.Register(() => opened.TrySetCanceled()))
				{
					ws.Open();
					await opened.Task.ConfigureAwait(false);
				}
			}
			catch
			{
				ws.Dispose();
				throw;
			}
			finally
			{
				ws.Opened -= onOpened;
				ws.Error -= onError;
			}
			ws.Error += ws_ErrorReceived;
			ws.Closed += onClose;
			return ws;
		}
	}
}
