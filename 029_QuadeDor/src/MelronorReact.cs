using System;
using System.Collections.Generic;

namespace QuadeDor
{
	/// <summary>
	/// A command queued for a device: the packet to send and the text reported once it is done.
	/// </summary>
	internal class MelronorReact
	{
		internal MelronorPacket React { get; private set; }
		internal string Echo { get; private set; }

		internal event EventHandler Completed;

		internal MelronorReact(byte address, Proto.Commands command, List<byte> data, string echo)
		{
			React = new MelronorPacket(address, command, data);
			Echo = echo;
		}

		internal void Complete()
		{
			var handler = Completed;
			if (handler != null) handler(this, EventArgs.Empty);
		}
	}
}
