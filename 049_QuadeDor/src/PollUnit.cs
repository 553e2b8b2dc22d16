/*
 * Pairs a device with the port it is polled through; it starts on the primary port and TogglePort
 * switches between primary and backup.
 */
namespace QuadeDor
{
	internal class PollUnit
	{
		internal PortSingleton Port { get; private set; }
		internal IntrepidDeviceObj Device { get; private set; }

		internal PollUnit(IntrepidDeviceObj obj)
		{
			Device = obj;
			Port = PortSingleton.PrimaryInstance;
		}

		internal void TogglePort()
		{
			Port = Port == PortSingleton.PrimaryInstance 
				   ? PortSingleton.BackupInstance : PortSingleton.PrimaryInstance;
		}
	}
}
