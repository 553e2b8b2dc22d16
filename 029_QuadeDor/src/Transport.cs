using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;

namespace QuadeDor
{
	/// <summary>
	/// The serial line: opens COM&lt;port&gt;, sends a request frame and reads the answer frame, one
	/// exchange at a time.
	/// </summary>
	internal class Transport
	{
		private const int AnswerTimeout = 300;
		private readonly object _sync = new object();
		private SerialPort _port;

		internal event EventHandler OnPortOpened;
		internal event EventHandler OnPortFailed;

		internal bool IsReady
		{
			get
			{
				var port = _port;
				return port != null && port.IsOpen;
			}
		}

		/// <summary>Opens COM&lt;port&gt; (closing the port opened before) and reports the result.</summary>
		internal void Run(byte port)
		{
			bool opened;
			lock (_sync)
			{
				closePort();
				try
				{
					_port = new SerialPort("COM" + port, 9600, Parity.None, 8, StopBits.One);
					_port.ReadTimeout = AnswerTimeout;
					_port.Open();
					opened = true;
				}
				catch (Exception e)
				{
					Trace.TraceError("melronor: COM{0}: {1}", port, e.Message);
					_port = null;
					opened = false;
				}
			}
			var handler = opened ? OnPortOpened : OnPortFailed;
			if (handler != null) handler(this, EventArgs.Empty);
		}

		internal void Stop()
		{
			lock (_sync) closePort();
		}

		private void closePort()
		{
			if (_port == null) return;
			try { _port.Close(); }
			catch (Exception e) { Trace.TraceError("melronor: close: {0}", e.Message); }
			_port = null;
		}

		/// <summary>
		/// Sends the request up to attempts times; returns the first answer from the same address
		/// that parses and may answer this command, or null.
		/// </summary>
		internal MelronorPacket DoCommandSync(MelronorPacket request, int attempts)
		{
			lock (_sync)
			{
				for (int i = 0; i < attempts && IsReady; i++)
				{
					try
					{
						_port.DiscardInBuffer();
						var frame = request.ToBytes();
						_port.Write(frame, 0, frame.Length);
						MelronorPacket answer;
						var result = MelronorPacket.TryParse(readAnswer(), out answer);
						if (result != ParseResult.Ok)
						{
							Trace.TraceWarning("melronor: address {0}: {1}", request.Address, result);
							continue;
						}
						if (answer.Address == request.Address &&
							Proto.IsCommandsValidAnswer(request.Command, (Proto.Answers)answer.Command))
							return answer;
					}
					catch (TimeoutException) { }
					catch (Exception e)
					{
						Trace.TraceError("melronor: address {0}: {1}", request.Address, e.Message);
					}
				}
				return null;
			}
		}

		/// <summary>The address and answer code, then the rest of the length the code gives.</summary>
		private List<byte> readAnswer()
		{
			var frame = new List<byte>();
			read(frame, 2);
			var length = Proto.GetAnswerLength((Proto.Answers)frame[1]);
			if (length != 0xFF) read(frame, length);
			return frame;
		}

		private void read(List<byte> frame, int count)
		{
			var buffer = new byte[count];
			while (frame.Count < count)
			{
				var n = _port.Read(buffer, 0, count - frame.Count);
				for (int i = 0; i < n; i++) frame.Add(buffer[i]);
			}
		}
	}
}
