using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DRAREREX.Misc;
using JaldeRen;

namespace QuadeDor
{
	/// <summary>
	/// Root of the line (INTREPID3), the handler the debug form runs. It opens the primary serial port
	/// "COM&lt;_port&gt;" and, when given, the backup "COM&lt;_backup_port&gt;" (PORT_OPENED / PORT_FAILED,
	/// BACKUP_OPENED / BACKUP_FAILED), and polls its device objects in turn on one thread: first the
	/// commands their reacts queued, then Poll(). Each answer, or null for none, goes to the device
	/// and to every sub-object under it. A device that did not answer goes on through the other port.
	/// </summary>
	internal class Intrepid3 : IntrepidTreeBase
	{
		private readonly Dictionary<IntrepidDeviceObj, PollUnit> _units = new Dictionary<IntrepidDeviceObj, PollUnit>();
		private readonly AutoResetEvent _wake = new AutoResetEvent(false);
		private Thread _poller;
		private volatile bool _stop;

		internal Intrepid3(string id, CreateChildDelegate creator) : base(id, creator)
		{ }

		protected override void onInit(Msg message)
		{
			openPorts(null);
			if (_poller != null)
				return;
			_poller = new Thread(pollCycle) { IsBackground = true };
			_poller.Start();
		}

		protected override void onSetParams(Msg oldParams)
		{
			openPorts(oldParams);
		}

		/// <summary>
		/// Called by a device object once it is in the tree: the poller takes it up at once.
		/// </summary>
		internal void PollDevicesListChanged()
		{
			_wake.Set();
		}

		public override void Release()
		{
			_stop = true;
			_wake.Set();
			if (_poller != null)
				_poller.Join(3000);
			PortSingleton.PrimaryInstance.UnInit();
			PortSingleton.BackupInstance.UnInit();
		}

		private void openPorts(Msg oldParams)
		{
			openPort(PortSingleton.PrimaryInstance, IntrepidParams.MASTER_PORT, oldParams, IntrepidEvents.PORT_OPENED, IntrepidEvents.PORT_FAILED);
			openPort(PortSingleton.BackupInstance, IntrepidParams.BACKUP_PORT, oldParams, IntrepidEvents.BACKUP_OPENED, IntrepidEvents.BACKUP_FAILED);
		}

		private void openPort(PortSingleton port, string param, Msg oldParams, string opened, string failed)
		{
			var value = DrarerexParams.GetParam(param);
			if (oldParams != null && oldParams.GetParam(param) == value && port.IsOpen)
				return;
			if (string.IsNullOrEmpty(value))
			{
				port.UnInit();
				return;
			}
			var name = "COM" + value;
			var error = port.Init(new PortWorker(name));
			if (string.IsNullOrEmpty(error))
				sendMessage(opened, name);
			else
				sendMessage(failed, string.Format("{0}: {1}", name, error));
		}

		private void pollCycle()
		{
			while (!_stop)
			{
				var devices = FindAllChildren<IntrepidDeviceObj>(false);
				foreach (var gone in _units.Keys.Except(devices).ToList())
					_units.Remove(gone);
				foreach (var device in devices.Where(d => !_units.ContainsKey(d)))
					_units[device] = new PollUnit(device);

				bool sent = false;
				foreach (var unit in _units.Values.ToList())
				{
					if (_stop)
						return;
					IntrepidPacket request;
					while (unit.Device.TryGetReact(out request))
						sent = exchange(unit, request);
					request = unit.Device.Poll();
					if (request != null)
						sent = exchange(unit, request);
				}
				if (!sent)
					_wake.WaitOne(100);
			}
		}

		private bool exchange(PollUnit unit, IntrepidPacket request)
		{
			var answer = unit.Port.SendPacketSyncToDevice(request);
			if (answer == null && PortSingleton.BackupInstance.IsOpen)
				unit.TogglePort();
			unit.Device.ProcessPacket(answer);
			foreach (var sub in unit.Device.FindAllChildren<IntrepidSubObj>(true))
				sub.ProcessPacket(answer);
			return true;
		}
	}
}
