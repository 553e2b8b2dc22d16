/*
 * Runs a TCP server that terminals connect to with identification requests, finds the person by
 * PIN, card or fingerprint, and writes back an access verdict. Work restarts the listener loop,
 * which rebinds every three seconds after a failure until Stop cancels its token. Each accepted
 * connection replaces any older one from the same IP address and gets its own RemoteWorker. The
 * worker gathers bytes until a whole DeviceAnswer parses, then answers with a DeviceRequest built
 * from the user's access state. Registered controllers decide which reader serials are served, and
 * unknown readers get a fixed denial.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using QuadeDor.bsveins_run.Properties;
using JaldeRen;

namespace QuadeDor
{
	internal class IdentificationServer
	{
		internal event EventHandler<MessageArgs> OnServerMessage;

		internal IdentificationServer()
		{
			_tcpClients = new ConcurrentDictionary<TcpClient, RemoteWorker>();
			_controllers = new ConcurrentDictionary<Controller, bool>();
			_listenerTask = Task.FromResult(0);
		}

		internal void AddController(Controller controller)
		{
			// The dictionary is used as a set and its bool value is never read; adding a
			// controller twice leaves one entry.
			if (_controllers.FirstOrDefault(c => c.Key == controller).Key == null)
				_controllers.TryAdd(controller, false);
		}

		internal void RemoveController(Controller controller)
		{
			var founded = _controllers.FirstOrDefault(c => c.Key == controller);
			if (founded.Key != null)
				_controllers.TryRemove(founded.Key, out var _);
		}

		internal void Stop()
		{
			_cts?.Cancel();
			_cts = null;
		}

		internal void Work(IPAddress ip, ushort port)
		{
			_cts?.Cancel();
			var cts = _cts = new CancellationTokenSource();
			// The new loop is chained after the previous one, which ends once its token is
			// cancelled, so two listeners never hold the port at once.
			_listenerTask = _listenerTask.ContinueWith(_ => listenerWorkAsync(ip, port, cts.Token), _cts.Token).Unwrap();
		}

		private async Task listenerWorkAsync(IPAddress ip, ushort port, CancellationToken token)
		{
			string lastError = null;
			while (true)
			{
				var listener = new TcpListener(ip, port);

				// AcceptTcpClientAsync takes no token, so stopping the listener is what ends a
				// pending accept on cancellation.
				var regToken = token.Register(() =>
				{
					listener.Stop();
				});

				try
				{
					try
					{
						listener.Start();
						// Clearing the last error after a good start lets the same error be
						// reported again if it comes back later.
						lastError = null;
						OnServerMessage?.Invoke(this, new MessageArgs(Resources.ServerIsRunning));
						await listen(listener, token);
					}
					catch (Exception ex)
					{
						// Repeated failures with the same message are reported once, not every
						// three seconds.
						if (lastError != ex.Message)
							OnServerMessage?.Invoke(this, new MessageArgs(string.Format(Resources.ServerErrorFmt, lastError = ex.Message)));
					}
					listener.Stop();
					// When the token is cancelled this delay throws, and that is the only way out
					// of the loop.
					await Task.Delay(TimeSpan.FromSeconds(3), token);
				}
				finally
				{
					regToken.Dispose();
				}
			}
		}

		private async Task listen(TcpListener listener, CancellationToken token)
		{
			try
			{
				while (!token.IsCancellationRequested)
				{
					var client = await listener.AcceptTcpClientAsync();
					// Connections are matched by address only, so a terminal that reconnects from
					// a new port has its old connection closed, and the old worker's read then
					// fails and ends.
					var existedClient = _tcpClients.FirstOrDefault(c => ((IPEndPoint)c.Key.Client.RemoteEndPoint).Address.Equals(((IPEndPoint)client.Client.RemoteEndPoint).Address));
					if (existedClient.Key != null)
						if (_tcpClients.TryRemove(existedClient.Key, out var _))
						{
							existedClient.Key.GetStream().Close();
							existedClient.Key.Close();
						}
					// A reader serial goes to the first controller whose FindReader returns
					// nonzero for it, or to null if none does.
					var remoteWorker = new RemoteWorker(serial => _controllers.FirstOrDefault(c => c.Key.FindReader(serial) != 0).Key);
					_tcpClients.TryAdd(client, remoteWorker);
					// Work is async void and is not awaited, so the accept loop goes straight back
					// to waiting for the next client.
					remoteWorker.Work(client.GetStream(), token);
				}
			}
			catch (ObjectDisposedException)
			{
				Trace.WriteLine("IDENT: listener disposed exception");
			}
			catch (OperationCanceledException)
			{
				Trace.WriteLine("IDENT: listener operation canceled exception");
			}
			catch (SocketException e)
			{
				Trace.WriteLine("IDENT: listener socket exception");
				OnServerMessage?.Invoke(this, new MessageArgs(string.Format(Resources.ServerErrorFmt, e.Message)));
			}
		}

		private class RemoteWorker
		{
			internal RemoteWorker(Func<uint, Controller> findDeviceFunc)
			{
				_findDeviceFunc = findDeviceFunc;
			}

			internal async void Work(NetworkStream stream, CancellationToken ct)
			{
				try
				{
					var packetBuffer = new List<byte>();
					var buffer = new byte[1460];
					while (!ct.IsCancellationRequested)
					{
						var length = await stream.ReadAsync(buffer, 0, buffer.Length, ct);
						// Nothing read: the terminal has closed the connection.
						if (length == 0)
							break;
						packetBuffer.AddRange(buffer.Take(length));
						// Bytes build up across reads until DeviceAnswer.TryParse accepts the
						// buffer as one packet.
						if (DeviceAnswer.TryParse(packetBuffer, out var request))
						{
							// onControllerRequest is async void, so reading goes on without
							// waiting for the reply to be written.
							onControllerRequest(request, stream, ct);
							packetBuffer.Clear();
						}
					}
				}
				catch (SocketException)
				{
					Trace.WriteLine("IDENT: worker socket exception");
				}
				catch (ObjectDisposedException)
				{
					Trace.WriteLine("IDENT: worker disposed exception");
				}
				catch (OperationCanceledException)
				{
					Trace.WriteLine("IDENT: worker operation canceled exception");
				}
				catch (Exception e)
				{
					Trace.WriteLine("IDENT exception: " + e.Message);
				}
			}

			/// <summary>
			/// Builds the reply for readers that no controller owns: status, four zero id bytes,
			/// card, four zero bytes, mode, fifty zero bytes and a zero name length, 65 bytes in
			/// all.
			/// </summary>
			private DeviceRequest getDefaultDenyAnswer(uint address, IdentificationData identificationData, DeviceCommands command)
			{
				var answer = new List<byte> { (byte)AccessStatus.Denied };
				answer.AddRange(Enumerable.Repeat((byte)0, 4));
				// Facility goes in the high 16 bits and Code in the low, so "5" and "4660" give
				// 0x00051234.
				var card = (uint.Parse(identificationData.Card.Facility) << 16) | uint.Parse(identificationData.Card.Code);
				answer.AddRange(BitConverter.GetBytes(card));
				answer.AddRange(Enumerable.Repeat((byte)0, 4));
				answer.Add((byte)AccessMode.BlockStudio);
				answer.AddRange(Enumerable.Repeat((byte)0, 50));
				answer.Add(0);
				return new DeviceRequest(address, command, answer);
			}

			private async void onControllerRequest(DeviceAnswer request, NetworkStream stream, CancellationToken ct)
			{
				IdentificationData identificationData = null;
				switch (request.Command)
				{
					case DeviceCommands.SERVER_IDENT:
						if(!IdentificationData.TryParse(request.Data.ToList(), out identificationData))
							return;
						break;
					case DeviceCommands.BS4_IDENT_CARD:
						if (!IdentificationData.TryParseBS4(request.Data.ToList(), out identificationData))
							return;
						break;
					// No data is parsed here, so identificationData stays null and the check below
					// returns with no reply.
					case DeviceCommands.BS4_IDENT_FINGER:
						break;
					default:
						return;
				}
				if (identificationData == null)
					return;
				var controller = _findDeviceFunc(request.Address);
				if (controller == null)
				{
					try
					{
						var otherAnswer = getDefaultDenyAnswer(request.Address, identificationData, request.Command).GetRawData().ToArray();
						await stream.WriteAsync(otherAnswer, 0, otherAnswer.Length, ct);
					}
					catch { }
					return;
				}
				User user = null;
				// A nonzero PIN is tried first; card 0/0 means the template alone finds the user;
				// otherwise the card finds the user, and a template, if sent, must then match that
				// user.
				if (identificationData.PIN != 0)
					user = User.GetUserByPinCode(identificationData.PIN.ToString());
				else if (identificationData.Card.Facility == "0" && identificationData.Card.Code == "0")
				{
					if (identificationData.TemplateData.Length != 0)
						TemplatesCacheHelper.Get().TryIdentify(identificationData.TemplateData, out user);
				}
				else
				{
					user = User.GetUserByCard(identificationData.Card);
					if (user != null)
					{
						if (identificationData.TemplateData.Length != 0)
						{
							if (!TemplatesCacheHelper.Get().TryIdentify(identificationData.TemplateData, user))
								user = null;
						}
					}
				}
				var mode = AccessMode.BlockStudio;
				var status = AccessStatus.Denied;
				var answer = new List<byte>();
				if (user != null)
				{
					var state = user.CheckAccessState(controller.CoreId, controller.CoreType, true, true, controller.DrarerexParams.GetParam("region_in"));
					// Each access state maps to a status and mode pair, and any state not listed
					// falls to BlockHoliday.
					switch (state)
					{
						case AccessState.AccessAllowed:
							status = AccessStatus.Granted;
							mode = AccessMode.Granted;
							break;
						case AccessState.Antipassback:
							status = AccessStatus.APB;
							mode = AccessMode.BlockAntiPassBack;
							break;
						case AccessState.WrongTimezone:
						case AccessState.NeverLevel:
						case AccessState.WrongLevel:
						case AccessState.NotActive:
							status = AccessStatus.Denied;
							mode = AccessMode.BlockSchedule;
							break;
						case AccessState.WrongAccessPoint:
						case AccessState.UserBlocked:
						case AccessState.DateHasNotCome:
						case AccessState.CardExpired:
							status = AccessStatus.Denied;
							mode = AccessMode.BlockStudio;
							break;
						default:
							status = AccessStatus.Denied;
							mode = AccessMode.BlockHoliday;
							break;
					}
					answer.Add((byte)status);
					// A user id that is not a number is sent as four zero bytes.
					if (uint.TryParse(user.Id, out var id))
						answer.AddRange(BitConverter.GetBytes(id));
					else
						answer.AddRange(Enumerable.Repeat((byte)0, 4));
				}
				else
				{
					answer.Add((byte)status);
					answer.AddRange(Enumerable.Repeat((byte)0, 4));
				}
				try
				{
					// If Facility or Code is not a number, Parse throws and the catch below logs
					// it, so nothing is sent.
					var card = (uint.Parse(identificationData.Card.Facility) << 16) | uint.Parse(identificationData.Card.Code);
					answer.AddRange(BitConverter.GetBytes(card));
					answer.AddRange(Enumerable.Repeat((byte)0, 4));
					answer.Add((byte)mode);
					answer.AddRange(Enumerable.Repeat((byte)0, 50));
					if (user != null)
					{
						// The length byte comes before the name bytes; with no user, a single zero
						// byte ends the packet.
						answer.Add((byte)user.Name.Length);
						answer.AddRange(ProtocolUtils.GetTorlarelStringBytes(user.Name));
					}
					else
						answer.Add(0);
					var packet = new DeviceRequest(request.Address, request.Command, answer).GetRawData().ToArray();
					await stream.WriteAsync(packet, 0, packet.Length, ct);
				}
				catch (Exception e)
				{
					Trace.WriteLine("IDENT exception: " + e.Message);
				}
				finally
				{
					GC.Collect();
				}
			}

			private readonly Func<uint, Controller> _findDeviceFunc;
		}

		private Task _listenerTask;
		private CancellationTokenSource _cts;
		/// <summary>
		/// Only the keys are read, to find older connections from the same address.
		/// </summary>
		private ConcurrentDictionary<TcpClient, RemoteWorker> _tcpClients;
		private ConcurrentDictionary<Controller, bool> _controllers;
	}
}
