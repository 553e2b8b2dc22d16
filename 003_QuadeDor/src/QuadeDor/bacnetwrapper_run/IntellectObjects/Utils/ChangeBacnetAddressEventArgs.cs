/*
 * Event data carrying a device's previous and new BACnet addresses; the constructor throws
 * ArgumentNullException if either one is null.
 */
using System;
using System.IO.BACnet;

namespace QuadeDor.bacnetwrapper_run.IntellectObjects.Utils
{
	internal class ChangeBacnetAddressEventArgs:EventArgs
	{
		internal BacnetAddress OldAddress { get; private set; }
		internal BacnetAddress NewAddress { get; private set; }

		public ChangeBacnetAddressEventArgs(BacnetAddress oldAddress, BacnetAddress newAddress)
		{
			if(oldAddress==null)
			{
				throw new ArgumentNullException("oldAddress");
			}
			if(newAddress == null)
			{
				throw new ArgumentNullException("newAddress");
			}
			OldAddress = oldAddress;
			NewAddress = newAddress;
		}
	}
}
