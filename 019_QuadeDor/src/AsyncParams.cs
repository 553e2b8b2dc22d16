/*
 * Holds a socket and an integer counter, Readed, that starts at zero.
 */
using System.Net.Sockets;

namespace QuadeDor
{
	internal class AsyncParams
	{
		internal int Readed { get; set; }
		internal Socket ReadSocket { get; private set; }

		internal AsyncParams(Socket socket)
		{
			Readed = 0;
			ReadSocket = socket;
		}
	}
}
