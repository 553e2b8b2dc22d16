/*
 * Base for networked sensor nodes. It reads connection settings from node parameters, tracks the
 * armed or disarmed state and, for every type except RLS50100V, runs a background loop that
 * reports the link as lost when no signal arrives within 5 seconds. Subclasses supply the
 * connection mode and the alarm handling. OptexSensor releases _linkSemaphore on each packet; the
 * loop turns that signal into onLink(true) and a timeout into onLink(false). Parameter changes
 * reach onSetParams, which refreshes the connection data, asks the parent root to recheck its
 * worker and re-applies the armed state.
 */
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace QuadeDor.run
{
	internal abstract class BaseSensor : OptexTreeBase
	{
		/// <summary>
		/// Cancels the link loop. Like _linkSemaphore, it is null when the node is an RLS50100V.
		/// </summary>
		private readonly CancellationTokenSource _linkCts;
		protected readonly SemaphoreSlim _linkSemaphore;
		internal enum ConnectionModes
		{
			Invalid,
			UDP,
			TCP,
			Onvif
		}

		internal ConnectionModes ConnectionMode { get; private set; }
		internal IPAddress DeviceIP { get; private set; }
		internal ushort Port { get; private set; }
		internal string Login { get; private set; }
		internal string Password { get; private set; }

		protected abstract void processAlarm();
		protected abstract ConnectionModes getConnectionParameters( out string login, out string password );
		protected bool _isDisarmed { get { return DrarerexParams.GetParamAsInt32( OptexParams.DISARMED ) == 1; } }

		protected BaseSensor( DRAREREX.Misc.Msg msg )
			:base( msg )
		{
			if ( CoreType != OptexObjects.RLS50100V )
			{
				// Starts at 0 with a maximum of 1, so a wait blocks until a packet signals it, and
				// at most one signal can be pending.
				_linkSemaphore = new SemaphoreSlim( 0, 1 );
				_linkCts = new CancellationTokenSource();
				Task.Run( () => linkTask( _linkCts.Token ) );
			}
		}

		private async Task linkTask( CancellationToken token )
		{
			while ( !token.IsCancellationRequested )
			{
				try
				{
					// WaitAsync returns true when released within 5000 ms and false on timeout, so
					// each pass is one 5-second check. Any exception, including cancellation from
					// onDelete or Release, ends the loop for good.
					onLink( await _linkSemaphore.WaitAsync( 5000, token ) );
				}
				catch ( TaskCanceledException ) { break; }
				catch ( Exception ) { break; }
			}
		}

		protected virtual void onLink( bool isConnected )
		{
			if ( isConnected )
			{
				if ( !_isDisarmed )
				{
					rearm( true );
				}
				return; //----->
			}
			// The operator | binds tighter than && and does not short-circuit, so both the add and
			// the remove run whenever the node is armed. States and the LINK_LOST event go out
			// only if either call changed the set, so a repeated timeout sends nothing.
			if ( ( !_isDisarmed ) && _currentStates.Add( CommonStates.LINK_LOST ) | _currentStates.Remove( CommonStates.NORM ) )
			{
				sendStates();
				sendMessage( OptexEvents.LINK_LOST );
			}
		}

		protected override void onMessage( DRAREREX.Misc.Msg message )
		{
			switch ( message.Action )
			{
			case OptexReacts.PROCESS_ALARM:
				processAlarm();
				break;

			case OptexReacts.DISARM:
			case OptexReacts.ARM:
				// DISARM stores 1 and ARM stores 0 in the DISARMED parameter.
				UpdateObject( new Dictionary<string, object>() { { OptexParams.DISARMED, message.Action == OptexReacts.DISARM ? 1 : 0 } } );
				break;
			}
		}

		private void updateConnectionParameters()
		{
			// The mode stays Invalid unless the IP parses, the port parses as a nonzero ushort and
			// the subclass returns a valid mode. For example, port "70000" fails the ushort parse.
			// On Invalid, the previous DeviceIP, Port, Login and Password are kept.
			var mode = ConnectionModes.Invalid;
			if ( IPAddress.TryParse( DrarerexParams.GetParam( OptexParams.IP ), out var ip ) )
			{
				if ( ushort.TryParse( DrarerexParams.GetParam( OptexParams.PORT ), out ushort port ) )
				{
					if ( port != 0 )
					{
						mode = getConnectionParameters( out var login, out var password );
						if ( mode != ConnectionModes.Invalid )
						{
							DeviceIP = ip;
							Port = port;
							Login = login;
							Password = password;
						}
					}
				}
			}
			
			ConnectionMode = mode;
		}

		protected override void onInit( DRAREREX.Misc.Msg message )
		{
			// The base runs first because it rebuilds _currentStates from INITIAL_STATE, and the
			// disarm below then overwrites that set.
			base.onInit( message );
			updateConnectionParameters();
			if ( _isDisarmed )
			{
				rearm( false );
			}
		}

		/// <summary>
		/// True if any named parameter's string value differs between the old and the current
		/// parameter sets.
		/// </summary>
		private bool areParamChanged( DRAREREX.Misc.Msg old, params string[] prms ) { return prms.Any( p => old.GetParam( p ) != DrarerexParams.GetParam( p ) ); }

		protected override void onSetParams( DRAREREX.Misc.Msg oldParams )
		{
			// A change to any connection field recomputes the settings and makes the parent root
			// recheck its worker. The DISARMED check below is independent, so both branches may
			// run for one update.
			if ( areParamChanged( oldParams, OptexParams.IP, OptexParams.PORT, OptexParams.LOGIN, OptexParams.PASS, OptexParams.PROTO_TYPE ) )
			{
				updateConnectionParameters();
				GetParent<OptexRoot>().CheckWorker();
			}
			if ( areParamChanged( oldParams, OptexParams.DISARMED ) )
			{
				rearm( DrarerexParams.GetParamAsInt32( OptexParams.DISARMED ) != 1 );
			}
		}

		protected override void onDelete()
		{
			GetParent<OptexRoot>().CheckWorker();
			// Stops the link loop after the worker check. _linkCts is null for RLS50100V, hence
			// the null-conditional.
			_linkCts?.Cancel();
		}

		protected virtual void processDisarm()
		{
			sendMessage( OptexEvents.DISARM );
			// Replaces every state, including LINK_LOST and any alarms, with DISARM alone.
			_currentStates = new HashSet<string>() { OptexEvents.DISARM };
            sendStates();
        }
		
		/// <summary>
		/// false disarms the node. true clears DISARM and restores NORM only if DISARM was present,
		/// so arming an already armed node sends nothing.
		/// </summary>
		private void rearm( bool isArmed )
		{
			if ( !isArmed )
			{
				processDisarm();
			}
			// Only DISARM is cleared here: a packet after a link loss replaces the states and sends
			// LINK_ON itself (OptexSensor.ProcessOptexPacket).
			else if ( _currentStates.Remove( OptexEvents.DISARM ) )
			{
				_currentStates.Add( CommonStates.NORM );
				sendStates();
			}
		}

		public override void Release()
		{
			_linkCts?.Cancel();
		}
	}
}
