/*
 * Scans a range of bus addresses on a background thread, sending a node-information query to each
 * address through the shared port and keeping every non-null reply. Begin stores the bounds,
 * raises ReadingBegin on the caller's thread and starts the worker. readingCycle then raises
 * ReadingProgress after each address and ReadingEnd once, both on the worker thread, so handlers
 * must marshal to the UI themselves. Stop sets a flag that the loop checks between addresses, so a
 * query already in flight finishes first. The argument classes carry the status text, the
 * interruption flag, the progress percent and the collected replies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading;

namespace QuadeDor {
	class StatusArgs : EventArgs {
		internal string Description { get; private set; }
		internal bool Interrupted { get; private set; }

		internal StatusArgs(string description, bool interrupted) {
			Description = description;
			Interrupted = interrupted;
		}
	}

	class EndReadingArgs : StatusArgs {
		internal ReadOnlyCollection<IntrepidPacket> DevicesData { get; set; }

		internal EndReadingArgs(string description, bool interrupted, IList<IntrepidPacket> packets)
			: base(description, interrupted) {
			DevicesData = new ReadOnlyCollection<IntrepidPacket>(packets);
		}

	}

	class ProgressArgs : EventArgs {
		internal byte Progress { get; private set; }

		internal ProgressArgs(byte progress) {
			Progress = progress;
		}
	}

	class DeviceFinder {
		/// <summary>
		/// Checked only between addresses, and reset by Begin before each new scan.
		/// </summary>
		private bool _readInterrupt;
		private Thread _readingThread;
		private KeyValuePair<byte, byte> _searchBounds;

		internal event EventHandler<StatusArgs> ReadingBegin;
		internal event EventHandler<EndReadingArgs> ReadingEnd;
		internal event EventHandler<ProgressArgs> ReadingProgress;

		protected void beginReading(string description) {
			if (ReadingBegin != null)
				ReadingBegin(this, new StatusArgs(description, false));
		}

		/// <summary>
		/// An interrupted scan reports the given reason, while a completed one reports the reply
		/// count formatted into the DevicesFounded resource.
		/// </summary>
		protected void endReading(bool interrupted, string interruptReason, IList<IntrepidPacket> packets) {
			if (ReadingEnd != null) {
				string description = interrupted ? interruptReason :
					string.Format(intrepid3_run.Properties.Resources.DevicesFounded, packets.Count);
				ReadingEnd(this, new EndReadingArgs(description, interrupted, packets));
			}
		}

		protected void setProgress(byte progress) {
			if (ReadingProgress != null)
				ReadingProgress(this, new ProgressArgs(progress));
		}

		private void readingCycle() {
			// Reversed bounds end the scan at once through ReadingEnd, marked interrupted and with
			// an empty list.
			if (_searchBounds.Key > _searchBounds.Value) {
				endReading(true, intrepid3_run.Properties.Resources.IncorrectBounds, new List<IntrepidPacket>());
				return;
			}
			var packets = new List<IntrepidPacket>();
			// The counter is an int so that an upper bound of 255 can end the loop, because a byte
			// counter would wrap to 0.
			for (int i = _searchBounds.Key; i <= _searchBounds.Value && !_readInterrupt; i++) {
				var readingPacket = PortSingleton.PrimaryInstance.SendPacketSyncToDevice(IntrepidPacket.CreateOutPacket(ProtocolConsts.GetSlaveNodeInfCmd, (byte)i));
				if (readingPacket != null)
					packets.Add(readingPacket);
				// Reports the share of the range already queried: with bounds 10..20 and i = 15, 5
				// * 100 / 10 gives 50. Equal bounds skip the division by zero and report 100.
				setProgress(_searchBounds.Value == _searchBounds.Key ?
					(byte)100 : (byte)((i - _searchBounds.Key) * 100 / (_searchBounds.Value - _searchBounds.Key)));
			}
			endReading(_readInterrupt, intrepid3_run.Properties.Resources.Interrupted, packets);
			_readingThread = null;
		}

		internal void Begin(KeyValuePair<byte, byte> bounds) {
			// A second Begin while a scan is running only reports SearchInProgress and keeps the
			// old bounds.
			if (_readingThread != null && _readingThread.IsAlive) {
				beginReading(intrepid3_run.Properties.Resources.SearchInProgress);
				return;
			}
			_readInterrupt = false;
			_searchBounds = bounds;
			_readingThread = new Thread(readingCycle);
			beginReading(string.Empty);
			_readingThread.Start();
		}

		internal void Stop() {
			if (_readingThread == null)
				return;
			// Waits up to 2000 ms for the loop to notice the flag, then interrupts the thread if
			// it is still running.
			if (_readingThread.IsAlive || _readingThread.ThreadState == System.Threading.ThreadState.Running) {
				_readInterrupt = true;
				if (!_readingThread.Join(2000))
					_readingThread.Interrupt();
				_readingThread = null;
			}
		}
	}
}
