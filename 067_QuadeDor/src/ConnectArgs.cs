/*
 * Event data carrying a single flag for whether a connection is up.
 */
using System;
using System.Net.Sockets;

namespace QuadeDor
{
	sealed class ConnectArgs : EventArgs
	{
		internal bool IsConnected { get; private set; }

		internal ConnectArgs(bool isConnected)
		{
			IsConnected = isConnected;
		}
	}
}
