/*
 * Wraps one serial port at 57600 baud, 8 data bits, no parity and one stop bit, and runs
 * request-reply exchanges under a lock on the port object. DoPacketSync writes a packet, collects
 * bytes until a full second passes with nothing new, and returns the first parsed packet or null.
 * Open returns empty text on success, error text on failure, and null when the port is already
 * open.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using QuadeDor.intrepid3_run.Properties;

namespace QuadeDor
{
	internal class PortWorker
	{
		private SerialPort _serialPort;

		public bool IsOpened
		{
			get
			{
				return _serialPort != null && _serialPort.IsOpen;
			}
		}

		/// <summary>
		/// Quiet period in milliseconds that ends a read; each received chunk restarts it.
		/// </summary>
		private const int _timeOut = 1000;

		private void initComPort(string name)
		{
			_serialPort = new SerialPort(name)
			{
				ReadTimeout = 100,
				BaudRate = 57600,
				Parity = Parity.None,
				DataBits = 8,
				StopBits = StopBits.One
			};
		}

		internal PortWorker(string portName)
		{
			initComPort(portName);
		}

		internal string Open()
		{
			if (_serialPort == null)
				return Resources.UnknownError;

			lock (_serialPort)
			{
				try
				{
					if (!_serialPort.IsOpen)
					{
						_serialPort.Open();
						return _serialPort.IsOpen ? string.Empty : Resources.UnknownError;
					}
				}
				catch (Exception ex)
				{
					return ex.Message;
				}
			}

			return null;
		}

		internal void Close()
		{
			if (_serialPort == null)
				return;

			lock (_serialPort)
			{
				try
				{
					if (_serialPort.IsOpen)
						_serialPort.Close();
				}
				catch (Exception)
				{
				}
			}
		}

		internal IntrepidPacket DoPacketSync(IntrepidPacket packet)
		{
			if (_serialPort == null)
				return null;

			lock (_serialPort)
			{
				try
				{
					byte[] buffer = packet.GetPackedBytes();

					lock (_serialPort)
					{
						_serialPort.Write(buffer, 0, buffer.Length);
					}

					// Waits 100 ms before the first check of BytesToRead.
					Thread.Sleep(100);

					List<byte> readBytes = new List<byte>();

					int start = Environment.TickCount;

					while (Environment.TickCount - start <= _timeOut)
					{
						int bytesAvail = _serialPort.BytesToRead;

						if (bytesAvail == 0)
							Thread.Sleep(50);
						else
						{
							byte[] s = new byte[bytesAvail];
							int retunedBytesCount = _serialPort.Read(s, 0, bytesAvail);
							for (int i = 0; i < retunedBytesCount; i++)
								readBytes.Add(s[i]);

							// Restarting the timer keeps the loop reading while bytes keep
							// arriving; only silence ends it.
							start = Environment.TickCount;
						}
					}

					if (readBytes.Count != 0)
					{
						byte[] bytesArray = readBytes.ToArray();
						List<IntrepidPacket> packetList = IntrepidUtils.ParsePackets(ref bytesArray);

						// Extra packets in the same reply are dropped, and any exception also ends
						// in null.
						return packetList.Count != 0 ? packetList[0] : null;
					}
				}
				catch (Exception)
				{
				}
			}

			return null;
		}

		internal string ChangePort(String newPortName)
		{
			// The same name returns null without reopening; otherwise the result is that of Open.
			if (_serialPort.PortName == newPortName)
				return null;

			Close();
			_serialPort.PortName = newPortName;
			return Open();
		}
	}
}
