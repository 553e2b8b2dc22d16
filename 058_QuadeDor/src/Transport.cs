/*
 * Sends one packet over a serial port and reads the reply until it parses, raising a notice when
 * the port opens and one event for each device event parsed with a successful reply. Connect must
 * succeed before DoCommand, and one buffer holds both outgoing and incoming bytes, so calls must
 * not overlap.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using QuadeDor.paradox_run.Properties;

namespace QuadeDor
{
	internal class Transport: IDisposable
	{
		private bool			_isDisposed;
		private readonly byte[]	_buffer;
		private readonly SerialPort	_serial;

		internal bool	IsConnected => _serial.IsOpen;

		internal event NoticeEventHandler Notice;
		internal event ParadoxEventHandler ParadoxEvent;


		internal Transport(string portName, int baudRate)
		{
			_buffer = new byte[1024];
			_serial = new SerialPort(portName, baudRate == 0 ? 57600 : baudRate);
			// Each read throws a TimeoutException after one second without data, which DoCommand
			// reports as the device not responding.
			_serial.ReadTimeout = 1000;
		}

		internal void	Connect(CancellationToken token)
		{
			token.ThrowIfCancellationRequested();
			try
			{
				_serial.Open();
				Notice.Raise(this, Resources.RootComOpened);
			}
			catch (Exception reason)
			{
				throw new Exception(Resources.TransportUnable, reason);
			}
		}

		internal Packet DoCommand(Packet packet, CancellationToken token)
		{
			token.ThrowIfCancellationRequested();
			if (!IsConnected)
				throw new Exception(Resources.TransportCritical);
			Packet										Response = null;
			List<ParadoxEvent>							Events = null;
			ParseResult									Result = ParseResult.None;
			int											Readed = 0;

			int		Len = packet.CopyTo(_buffer);
			try
			{
				_serial.Write(_buffer, 0, Len);
				Readed = 0;
				do
				{
					token.ThrowIfCancellationRequested();
					// Waits up to 200 ms before each read, ending the wait early if cancellation
					// is requested.
					SpinWait.SpinUntil(() => token.IsCancellationRequested, 200);
					// New bytes go after those already read, and the whole buffer so far is parsed
					// again on each pass.
					int		Bytes = _serial.Read(_buffer, Readed, _buffer.Length - Readed);
					if (Bytes == 0)
						break;
					Readed += Bytes;
					Result = Packet.Parse(_buffer, Readed, out Response, out Events);
				}
				while (Result == ParseResult.Incomplete);
			}
			catch (TimeoutException reason)
			{
				throw new TimeoutException(Resources.TransportDeviceNotRespoding, reason);
			}
			catch (Exception reason)
			{
				// If cancellation caused the failure, an OperationCanceledException is thrown
				// instead of the wrapped error.
				token.ThrowIfCancellationRequested();
				throw new Exception(Resources.TransportCritical, reason);
			}

			if (Result == ParseResult.OK)
			{
				Events.ForEach(e => ParadoxEvent?.Invoke(this, new ParadoxEventArgs(e)));
				return Response;
			}

			throw new Exception(Resources.TransportDeviceNotRespoding);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!_isDisposed)
			{
				_isDisposed = true;
				if (disposing)
					_serial?.Dispose();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
