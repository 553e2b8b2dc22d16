/*
 * Turns parsed packets from a UDP or TCP device into sensor states and events. It also passes
 * packets, alarm processing, disarm and link loss on to its OptexArea children. Each packet
 * signals BaseSensor's link loop. Alarm edges are found by comparing each packet with the previous
 * one, kept in _lastOptexPacket.
 */
using DRAREREX.Misc;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadeDor.run
{
	internal sealed class OptexSensor : BaseSensor
	{
		private OptexPacket _lastOptexPacket;

		internal OptexSensor( Msg msg ) 
			:base( msg )
		{
			_lastOptexPacket = null;
		}

		protected override void processAlarm()
		{
			// The non-short-circuit | runs every removal and calls ProcessAlarm on every area,
			// even after one returns true. PROCESS_ALARM goes out if anything at all was cleared.
			if ( _currentStates.Remove( SensorStates.AREA_ALARM )
				| _currentStates.Remove( SensorStates.AREA_OLD_ALARM )
				| _currentStates.Remove( SensorStates.DEBRIS )
				| _currentStates.Remove( SensorStates.DISQUAL )
				| _currentStates.Remove( SensorStates.SENS_ERROR )
				| _currentStates.Remove( SensorStates.TAMPERED )
				| FindAllChildren<OptexArea>( false ).Aggregate( false, ( s, a ) => s = s | a.ProcessAlarm() ) )
			{
				sendStates();
				sendMessage( OptexEvents.PROCESS_ALARM );
			}
		}

		protected override void processDisarm()
		{
			base.processDisarm();
			FindAllChildren<OptexArea>( false ).ForEach( a => a.ProcessDisarm() );
		}

		protected override void onLink( bool isConnectd )
		{
			base.onLink( isConnectd );
			// Areas are marked disconnected only while the sensor is armed, matching the check in
			// the base.
			if ( !isConnectd && !_isDisarmed )
			{
				FindAllChildren<OptexArea>( false ).ForEach( a => a.ProcessDisconnect() );
			}
		}

		/// <summary>
		/// For each alarm: Item1 is the event sent on its rising edge, Item2 the event on its
		/// falling edge, and Item3 the state held while it is present.
		/// </summary>
		private static readonly IReadOnlyDictionary<Alarms, Tuple<string, string, string>> _alarmToEonEofState =
			new Dictionary<Alarms, Tuple<string, string, string>>()
			{
				{ Alarms.AM, new Tuple<string, string, string>( OptexEvents.ANTI_MASK_ON, OptexEvents.ANTI_MASK_OFF, string.Empty ) },
				{ Alarms.AR, new Tuple<string, string, string>( OptexEvents.ANTI_ROTATE_ON, OptexEvents.ANTI_ROTATE_OFF, string.Empty ) },
				{ Alarms.SO, new Tuple<string, string, string>( OptexEvents.DEBRIS_ON, OptexEvents.DEBRIS_OFF, SensorStates.DEBRIS ) },
				{ Alarms.DQ, new Tuple<string, string, string>( OptexEvents.DISQUAL_ON, OptexEvents.DISQUAL_OFF, SensorStates.DISQUAL ) },
				{ Alarms.TR, new Tuple<string, string, string>( OptexEvents.SENS_ERROR_ON, OptexEvents.SENS_ERROR_OFF, SensorStates.SENS_ERROR ) },
				{ Alarms.TA, new Tuple<string, string, string>( OptexEvents.TAMPER_ON, OptexEvents.TAMPER_OFF, SensorStates.TAMPERED ) },
			};

		protected override BaseSensor.ConnectionModes getConnectionParameters( out string login, out string password )
		{
			login = string.Empty;
			password = string.Empty;
			// PROTO_TYPE 1 selects UDP; any other value selects TCP. Credentials are not used.
			return DrarerexParams.GetParamAsInt32( OptexParams.PROTO_TYPE ) == 1 ? ConnectionModes.UDP : ConnectionModes.TCP;
		}

		internal void ProcessOptexPacket( OptexPacket actual )
		{
			if ( _isDisarmed || actual == null )
			{
				return; //----->
			}

			// The semaphore holds at most 1, so it is released only when empty. The link loop then
			// sees a signal instead of a timeout.
			if ( _linkSemaphore.CurrentCount <= 0 )
			{
				_linkSemaphore.Release();
			}

			var children = FindAllChildren<OptexArea>( false );
			children.ForEach( a => a.ProcessPacket( actual ) );
			var eofs = new List<string>();
			var eons = new List<string>();
			foreach ( KeyValuePair<Alarms, Tuple<string, string, string>> al in _alarmToEonEofState )
			{
				// With no previous packet, every alarm counts as already present, so the first
				// packet raises no ON events, only states.
				bool was = _lastOptexPacket == null || _lastOptexPacket.AlarmList.Contains( al.Key );
				if ( actual.AlarmList.Contains( al.Key ) )
				{
					eons.Add( al.Value.Item3 );
					if ( !was )
					{
						eofs.Add( al.Value.Item1 );
					}
				}
				else if ( was && _currentStates.Contains( al.Value.Item3 ) )
				{
					// An OFF event needs the alarm in the last packet and its state still set.
					// Example: the last packet had TA, this one does not, and TAMPERED is set, so
					// TAMPER_OFF is sent.
					eofs.Add( al.Value.Item2 );
				}
			}
			// An area alarm outranks an old area alarm. NORM is added only when nothing else
			// applies.
			if ( children.Any( a => a.IsAlarmed ) )
			{
				eons.Add( SensorStates.AREA_ALARM );
			}
			else if ( children.Any( a => a.IsOldAlarm ) )
			{
				eons.Add( SensorStates.AREA_OLD_ALARM );
			}
			else if ( eons.Count == 0 )
			{
				eons.Add( CommonStates.NORM );
			}
			if ( _currentStates.Contains( CommonStates.LINK_LOST ) )
			{
				// The new state list never holds LINK_LOST, so a packet after a link loss clears
				// it and announces LINK_ON.
				eofs.Add( OptexEvents.LINK_ON );
			}
			if ( !_currentStates.SequenceEqual( eons ) )
			{
				_currentStates = new HashSet<string>( eons );
				sendStates();
				
			}
			// Events go out after the states, in loop order, with LINK_ON last.
			eofs.ForEach( a => sendMessage( a ) );
			_lastOptexPacket = actual;
		}
	}
}
