/*
 * Two workers feed an IRLSManager. OnvifWorker forwards an ONVIF device's events and connection
 * changes, keyed by the device endpoint. UDPWorker listens on a local port, parses each datagram
 * as an OptexPacket and forwards it, keyed by the sender address and the listening port. Start
 * always runs Stop first, so a restart neither double-subscribes nor leaves a second receive loop
 * running.
 */
using dralaria.lib.onvif;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace QuadeDor.run
{
	internal sealed class OnvifWorker : Worker
	{
		private readonly OnvifDevice _device;
		internal readonly string Login;
		internal readonly string Password;

		internal OnvifWorker( IPAddress deviceIp, ushort devicePort, string login, string password, IRLSManager manager)
			:base ( devicePort, manager )
		{
			DeviceConnectInfo dci = new DeviceConnectInfo()
			{
				Port = devicePort,
				DeviceIp = deviceIp,
				Login = login,
				Password = password
			};
			Login = login;
			Password = password;

			_device = new OnvifDevice( dci );
		}

		private void onOnvifEvent( object sender, OnvifEventMessage eMsg )
		{
			_manager.ProcessOnvifPacket( new IPEndPoint( _device.Ip, _device.Port ), eMsg );
		}

		private void onConnectedChanged( bool connected )
		{
			_manager.ProcessOnvifConnectionChanged( new IPEndPoint( _device.Ip, _device.Port ), connected );
		}

		internal override void Start()
		{
			// Unsubscribing first keeps each handler attached only once across repeated Start
			// calls.
			Stop();
			_device.OnSubscriptionEvent += onOnvifEvent;
			_device.OnIsConnectedChanged += onConnectedChanged;
			_device.StartEvents( false );
		}

		internal override void Stop()
		{
			_device.OnSubscriptionEvent -= onOnvifEvent;
			_device.OnIsConnectedChanged -= onConnectedChanged;
			_device.StopEvents();
		}
	}

	internal sealed class UDPWorker : Worker
	{
		private CancellationTokenSource _cts;
		private Task _udpTask;

		internal UDPWorker( ushort port, IRLSManager manager )
			:base( port, manager )
		{
			_cts = null;
			_udpTask = null;
		}

		internal override void Start()
		{
			Stop();
			_cts = new CancellationTokenSource();
			_udpTask = udpTask( _cts.Token );
		}

		internal override void Stop()
		{
			_cts?.Cancel();
			// Waits for the receive loop to end; cancellation closes the socket, which ends a
			// pending receive.
			_udpTask?.Wait();
			_cts = null;
			_udpTask = null;
		}

		private async Task udpTask( CancellationToken token )
		{
			bool firstTry = true;
			while ( !token.IsCancellationRequested )
			{
				UdpClient client = null;
				try
				{
					client = new UdpClient( new IPEndPoint( IPAddress.Any, _port ) );
				}
				catch ( SocketException e )
				{
					// Only the first bind failure is reported, counting from start or from the
					// last successful bind. Later retries, one each second, stay silent.
					if ( firstTry )
					{
						firstTry = false;
						_manager.ProcessFailure( new IPEndPoint( IPAddress.Any, _port ), e );
					}
					client = null;
				}

				if ( client == null )
				{
					try
					{
						await Task.Delay( 1000, token );
					}
					catch ( TaskCanceledException )
					{
						return;
					}
				}
				else
				{
					// Reset so that the next bind failure after this socket closes is reported
					// again.
					firstTry = true;
					// Closing the client on cancellation makes a pending ReceiveAsync fail with
					// ObjectDisposedException, and the loop then returns.
					using ( client )
					using ( token.Register( () => { client.Close(); } ) )
					{
						while ( !token.IsCancellationRequested )
						{
							try
							{
								var result = await client.ReceiveAsync();
								if ( OptexPacket.TryParse( result.Buffer, result.Buffer.Length, out OptexPacket packet ) )
								{
									// The sender's port is replaced with the listening port, so
									// all packets from one device address map to a single
									// endpoint.
									_manager.ProcessPacket( new IPEndPoint( result.RemoteEndPoint.Address, _port ), packet );
								}
							}
							catch ( IOException )
							{
							}
							catch ( ObjectDisposedException )
							{
								return;
							}
							catch ( Exception e )
							{
								// Any other error is reported and ends the task; the outer loop
								// does not bind again.
								_manager.ProcessFailure( client.Client.LocalEndPoint as IPEndPoint, e );
								return;
							}
						}
					}
				}
			}
		}
	}
}
