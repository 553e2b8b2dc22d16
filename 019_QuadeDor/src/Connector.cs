/*
 * Keeps a TCP session with a panel on a background thread and turns its replies into events. After
 * connecting, the thread pauses 2 seconds per round and then does one of three things: sends one
 * queued command, polls events with M---- while events are pending, or polls status with S----.
 * Each request is prefixed with the device id. Parsed replies go out through OnEvent or OnStatus,
 * and link reports raise OnConnected or OnDisconnected only when the link changes. The command
 * queue is shared with callers under a lock, and Start restarts the thread only when ip, port or
 * id differ.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace QuadeDor
{
	internal class Connector
	{
		/// <summary>
		/// Guards _commands; the poll thread holds it across a whole command exchange, so
		/// AddCommand waits while a command is on the wire.
		/// </summary>
		private object _commandsLocker = new object();
		private Queue<string> _commands = new Queue<string>();

		private string _ip;
		private string _id;
		private int _port;
		/// <summary>
		/// Null until the first link report after a thread start, so that report is always raised;
		/// afterwards only changes are raised.
		/// </summary>
		private bool? _connected;
		private volatile bool _isAlive;
		private Thread _socketThread;

		/// <summary>
		/// Each Do* method parses a fixed packet string and raises it through doEvent as if the
		/// panel had sent it, with no network traffic.
		/// </summary>
		internal void DoLoopFailure()
		{
			doEvent(DTMPacket.Parse("<JD1>M----#10-04-14#12:41:15#02#AA020000#Y#OK#1#00000000#1#0000#"));
		}

		internal void DoLoopRestore()
		{
			doEvent(DTMPacket.Parse("<JD1>M----#10-04-14#12:41:10#04#AA020000#Y#OK#1#00000000#1#0000#"));
		}

		internal void DoAlarm()
		{
			doEvent(DTMPacket.Parse("<JD1>M----#10-04-14#12:11:06#01#03010407#Y#OK#1#00000000#1#0000#"));
		}

		internal void DoReset()
		{
			doEvent(DTMPacket.Parse("<JD1>M----#10-04-14#12:11:18#90#FFFF0000#Y#OK#1#00000000#1#0000#"));
		}

		internal void DoFailure()
		{
			doEvent(DTMPacket.Parse("<JD1>M----#10-04-14#12:48:41#02#03020401#Y#OK#1#00000000#1#0000#"));
		}

		internal void DoRestore()
		{
			doEvent(DTMPacket.Parse("<JD1>M----#10-04-14#12:50:04#04#03020401#Y#OK#1#00000000#1#0000#"));
		}

		internal event EventHandler OnCommandOk;
		internal event EventHandler OnConnected;
		internal event EventHandler OnDisconnected;
		internal event EventHandler<DeviceEventArgs> OnEvent;
		internal event EventHandler<DeviceEventArgs> OnStatus;

		private void doEvent(DTMPacket packet)
		{
			Trace.WriteLine("dtm dbg: " + packet.SourceData);
			if (OnEvent != null)
				OnEvent(this, new DeviceEventArgs(packet));
		}

		private void onLinkChanged(bool link)
		{
			// Example: after true, another true returns early; a later false raises OnDisconnected
			// once.
			if (_connected.HasValue && link == _connected.Value)
				return;

			if (link && OnConnected != null)
				OnConnected(this, new EventArgs());
			else if (!link && OnDisconnected != null)
				OnDisconnected(this, new EventArgs());

			_connected = link;
		}

		private void stopWork()
		{
			lock (_commandsLocker)
				_commands.Clear();
			_isAlive = false;
			if (_socketThread != null && _socketThread.IsAlive)
			{
				_socketThread.Join(1000);
				if (_socketThread.IsAlive)
					_socketThread.Abort();
			}
		}

		private void restart(string strIp, int port, string id)
		{
			stopWork();
			_ip = strIp;
			_port = port;
			_id = id;

			_isAlive = true;
			_socketThread = new Thread(socketProc);
			_socketThread.IsBackground = true;
			_socketThread.Start();
		}

		internal void AddCommand(string command)
		{
			lock (_commandsLocker)
				_commands.Enqueue(command);
		}

		private DTMPacket doPollOrEventSync(Socket socket, string command)
		{
			string responce = doRawSync(socket, command);
			DTMPacket result = DTMPacket.Parse(responce);
			onLinkChanged(result != null);
			return result;
		}

		private bool doCommandSync(Socket socket, string command)
		{
			string responce = doRawSync(socket, command);
			// A command counts as accepted only if the reply starts with the id followed by the
			// same command text.
			bool result = (responce != null) && responce.StartsWith(_id + command);
			onLinkChanged(result);
			return result;
		}

		private void onDataReaded(IAsyncResult ar)
		{

		}

		/// <summary>
		/// Sends the id-prefixed command and waits 2 seconds for a single receive of at most 1024
		/// bytes, returning that chunk as ASCII; it makes up to three tries and returns null if
		/// none is answered.
		/// </summary>
		private string doRawSync(Socket socket, string command)
		{
			byte[] arr = new byte[1024];
			string wtw = _id + command;
			for (int i = 0; i < 3; i++)
			{
				if (socket == null)
				{
					Trace.WriteLine("dtm dbg: connect failed");
					return null;
				}
				var req = Encoding.ASCII.GetBytes(wtw);
				socket.Send(req);
				var readAsncRes = socket.BeginReceive(arr, 0, 1024, SocketFlags.None, onDataReaded, null);
				if (readAsncRes.AsyncWaitHandle.WaitOne(2000))
				{
					var readed = socket.EndReceive(readAsncRes);
					var l = Encoding.ASCII.GetString(arr, 0, readed);
					Trace.WriteLine("dtm data: " + l);
					return l;
				}
				Trace.WriteLine("dtm dbg: try failed: " + i.ToString());
				socket.Close();
			}
			return null;
		}

		private bool doFirstReact(Socket socket)
		{
			lock (_commandsLocker)
			{
				if (_commands.Count == 0)
					return false;
				if (!doCommandSync(socket, _commands.Dequeue()))
				{
					_commands.Clear();
					return true;
				}
				if (OnCommandOk != null)
					OnCommandOk(this, new EventArgs());
				return true;
			}
		}

		private Socket connectOnce()
		{
			var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			try
			{
				socket.Connect(new IPEndPoint(IPAddress.Parse(_ip), _port));
				onLinkChanged(true);
				return socket;
			}
			catch
			{
				socket.Close();
				onLinkChanged(false);
				return null;
			}
		}

		private bool connectAndPoll()
		{
			bool inAlarm = false;
			Socket socket = null;
			while (socket == null && _isAlive)
				socket = connectOnce();

			if (socket == null)
				return false;

			while (_isAlive)
			{
				Thread.Sleep(2000);
				try
				{
					if (doFirstReact(socket))
						continue;

					// While in alarm, M---- is polled each round until a packet has status 0xFF or
					// 0xC0 or no longer flags pending events.
					if (inAlarm)
					{
						var packet = doPollOrEventSync(socket, "M----");
						if (packet == null)
						{
							inAlarm = false;
							onLinkChanged(false);
						}
						else
						{
							doEvent(packet);
							inAlarm = !(packet.Status == 0xFF || packet.Status == 0xC0 || !packet.IsEventsExists);
						}
						continue;
					}

					var statusPacket = doPollOrEventSync(socket, "S----");
					if (statusPacket == null)
					{
						inAlarm = false;
						onLinkChanged(false);
						continue;
					}
					else
					{
						if (OnStatus != null)
							OnStatus(this, new DeviceEventArgs(statusPacket));

						// A status reply that flags pending events switches the following rounds
						// to event polling.
						inAlarm = statusPacket.IsEventsExists;
					}
				}
				catch (Exception ex)
				{
					Trace.WriteLine("dtm exception: " + ex.ToString());
					return false;
				}
			}

			return true;
		}

		private void socketProc()
		{
			_connected = null;

			while (_isAlive)
				connectAndPoll();
		}

		internal void Start(string strIp, int port, string id)
		{
			// The first call always restarts because _ip is null; later calls with identical
			// parameters leave things as they are, including after Stop, which keeps the stored
			// values.
			if (_ip != strIp || _port != port || _id != id)
				restart(strIp, port, id);
		}

		internal void Stop()
		{
			stopWork();
		}
	}
}
