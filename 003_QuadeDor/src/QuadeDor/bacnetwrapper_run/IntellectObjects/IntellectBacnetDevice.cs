/*
 * Represents one BACnet device under the BACnet root, holding a BacnetClient plus the IP address,
 * port and device id taken from its parameters. When those parameters produce a new address, it
 * raises ChandeBacnetAddress and restarts a background loop. That loop pings the IP and sets
 * CONNECTED or DISCONNECTED, which also makes the parent recompute its own state. A READ_CFG
 * message reads the device configuration through TreeBuilder and sends the resulting
 * synchronisation messages. Disable, delete and release cancel the ping loop and dispose the
 * client.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using CSharpRunUtils;
using CSharpRunUtils.IntellectTree.Synchronization;
using DRAREREX.Misc;
using QuadeDor.bacnetwrapper_run.IntellectObjects.Utils;
using QuadeDor.bacnetwrapper_run.Utils.TreeBuild;
using System.IO.BACnet;
using CustomUtils;


namespace QuadeDor.bacnetwrapper_run.IntellectObjects
{
	internal class IntellectBacnetDevice : IntellectBacNetState
	{
		private string _ipAddress;
		private int _ipPort;
		private uint _deviceId;
		private CancellationTokenSource _tokenSource;

		internal event EventHandler<ChangeBacnetAddressEventArgs> ChandeBacnetAddress;

		internal BacnetClient BacnetClient { get; private set; }
		internal BacnetAddress BacnetAddress { get; private set; }

		internal bool IsConnected
		{
			get { return ObjectState == "CONNECTED"; }
		}

		public IntellectBacnetDevice()
			: base(new DeviceState(new string[][] { new[] { "CONNECTED", "DISCONNECTED" } }, null))
		{
			BacnetClient = new BacnetClient(47808, 1000, 3);
			_ipAddress = "0.0.0.0";
			_ipPort = 0;
			_deviceId = 0;

			BacnetAddress = new BacnetAddress(BacnetAddressTypes.IP, string.Format("{0}:{1}", _ipAddress, _ipPort), 0);
		}

		public override void OnInit(Msg msg, bool isCreate)
		{
			base.OnInit(msg, isCreate);
			// The client is started only when the object was just created, not on a repeated INIT.
			if (isCreate)
			{
				BacnetClient.Start();
			}
			setParams(msg);
		}

		public override void OnSetParams(Msg msg)
		{
			base.OnSetParams(msg);
			setParams(msg);
		}

		private void setParams(Msg msg)
		{
			_ipAddress = msg.GetParam("_ip_address");
			_ipPort = msg.GetParamAsInt32("_ip_port");
			_deviceId = msg.GetParamAs<uint>("_device_id", Convert.ToUInt32);
			var temp = BacnetAddress;
			BacnetAddress = new BacnetAddress(BacnetAddressTypes.IP, string.Format("{0}:{1}", _ipAddress, _ipPort), 0);

			// The event and a new ping loop follow only when Equals reports that the address
			// changed.
			if (!temp.Equals(BacnetAddress))
			{
				onChangeBacnetAddress(temp, BacnetAddress);
			}
		}

		public override void OnDisable()
		{
			base.OnDisable();
			release();
		}

		public override void OnDelete()
		{
			base.OnDelete();
			release();
		}

		public override void Release()
		{
			base.Release();
			release();
		}

		private void release()
		{
			// Cancels the ping loop and disposes the client. BacnetClient is null afterwards, so a
			// repeated call skips Dispose.
			if (_tokenSource != null) _tokenSource.Cancel();
			if (BacnetClient != null) BacnetClient.Dispose();
			BacnetClient = null;
		}

		public override SyncObject GetSyncObject()
		{
			var syncObject = base.GetSyncObject();
			syncObject.SyncOptions = SyncOptions.SyncParameters | SyncOptions.SyncState | SyncOptions.SyncOnlyOne;
			syncObject.Address.Add("_ip_address", new SyncParam(_ipAddress));
			syncObject.Address.Add("_ip_port", new SyncParam(_ipPort));
			syncObject.Address.Add("_device_id", new SyncParam(_deviceId));
			return syncObject;
		}

		protected override void ApplyState(System.Collections.Generic.IEnumerable<string> states)
		{
			base.ApplyState(states);
			// Needs an IntellectBacnet ancestor, which then recomputes its own state from all of
			// its devices.
			this.FindParent<IntellectBacnet>().ChildChangedState(states);
		}

		private async Task checkingAccess(CancellationToken token)
		{
			IPAddress ipAddress;
			IPAddress.TryParse(_ipAddress, out ipAddress);
			using (var ping = new Ping())
			{
				while (!token.IsCancellationRequested)
				{
					try
					{
						// Pings with a 500 ms timeout and waits 1000 ms between rounds; any
						// failure other than cancellation counts as DISCONNECTED.
						var reply = await ping.SendPingAsync(ipAddress, 500);
						ApplyState(new[] { reply.Status == IPStatus.Success ? "CONNECTED" : "DISCONNECTED" });
						// Cancellation is checked only after the state has been applied.
						// Task.Delay gets no token, so a cancelled loop can still wait up to a
						// second before it ends.
						token.ThrowIfCancellationRequested();
					}
					catch (OperationCanceledException)
					{
						return;
					}
					catch
					{
						ApplyState(new[] { "DISCONNECTED" });
					}
					await Task.Delay(1000);
				}
			}
		}

		private void onChangeBacnetAddress(BacnetAddress oldBacnetAddress, BacnetAddress newBacnetAddress)
		{
			var handler = ChandeBacnetAddress;
			if (handler != null)
			{
				handler(this, new ChangeBacnetAddressEventArgs(oldBacnetAddress, newBacnetAddress));
			}

			// The previous loop is cancelled and stops at its next cancellation check; the new
			// loop gets a fresh token source.
			if (_tokenSource != null) _tokenSource.Cancel();

			_tokenSource = new CancellationTokenSource();

			Task.Run(() => checkingAccess(_tokenSource.Token));
		}

		private void readConfiguration()
		{
			var treeBuilder = new TreeBuilder();
			// A null result sends nothing.
			var syncObject = treeBuilder.BuildDevice(BacnetClient, BacnetAddress, _deviceId);
			if (syncObject != null)
			{
				foreach (var msg in Synchronizer.Synchronize(GetSyncObject(), syncObject))
				{
					App.Inst.SendMessage(msg);
				}
			}
		}

		public override void OnMessage(Msg msg)
		{
			// Only READ_CFG is handled. The read runs on the thread pool, outside the
			// App.Inst.Invoke queue.
			switch (msg.Action)
			{
				case "READ_CFG":
					Task.Run(() => readConfiguration());
					break;
			}
		}
	}
}
