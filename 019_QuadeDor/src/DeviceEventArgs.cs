/*
 * Event arguments that carry one parsed DTMPacket to Connector subscribers.
 */
using System;

namespace QuadeDor
{
	internal class DeviceEventArgs : EventArgs
	{
		internal DTMPacket Packet { get; private set; }

		internal DeviceEventArgs(DTMPacket packet)
		{
			Packet = packet;
		}
	}
}
