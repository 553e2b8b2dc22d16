/*
 * Base for the listeners that feed device data to an IRLSManager. The constructor rejects a null
 * manager and any port outside 1 to 65534, so 0 and 65535 both throw.
 */
using System;

namespace QuadeDor.run
{
	abstract class Worker
	{
		protected readonly ushort _port;
		protected readonly IRLSManager _manager;

		internal abstract void Start();
		internal abstract void Stop();

		protected Worker( ushort port, IRLSManager manager )
		{
			if ( manager == null )
			{
				throw new ArgumentNullException( "IRLSManager is null" );
			}
			if ( port <= 0 || port >= 65_535 )
			{
				throw new ArgumentException( string.Format( "optex: UDPWorker bad port '{0}'", port ) );
			}
			_port = port;

			_port = port;
			_manager = manager;

		}
	}
}
