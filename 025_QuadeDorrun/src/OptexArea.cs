/*
 * Keeps one detection area's states in step with the packets its parent sensor forwards and with
 * the sensor's alarm, disarm and disconnect calls. An alarm is ALARMED while packets name the area
 * and becomes ALARMED_OLD once they stop. ALARMED_OLD stays until ProcessAlarm clears it.
 */
using DRAREREX.Misc;
using System.Collections.Generic;
using System.Linq;

namespace QuadeDor.run
{
	internal sealed class OptexArea : OptexTreeBase
	{
		internal Areas? AreaType { get; private set; }

		internal bool IsAlarmed { get { return _currentStates.Contains( AreaStates.ALARMED ); } }
		internal bool IsOldAlarm { get { return _currentStates.Contains( AreaStates.ALARMED_OLD ); } }
		
		internal OptexArea( Msg msg )
			: base( msg ) {}

		private void updateAreaType( Msg message )
		{
			int id = message.GetParamAsInt32( OptexParams.TYPE );
			// A TYPE value that is not a defined Areas member leaves AreaType null, and
			// ProcessPacket then ignores every packet.
			AreaType = ( !System.Enum.IsDefined( typeof( Areas ), id ) )  ? (Areas?)null : (Areas)id;
		}

        protected override void onInit( Msg message )
        {
			updateAreaType( message );
            base.onInit( message );
        }

        protected override void onSetParams( Msg oldParams )
		{
			updateAreaType( DrarerexParams );
		}

        internal bool ProcessAlarm()
        {
            // The non-short-circuit | clears both states. A set left empty is published as NORM by
            // sendStates.
            if ( _currentStates.Remove( AreaStates.ALARMED ) | _currentStates.Remove( AreaStates.ALARMED_OLD ) )
            {
                sendMessage( OptexEvents.RELEASE );
                sendMessage( OptexEvents.PROCESS_ALARM );
                sendStates();
                return true;
            }
            return false;
        }

        internal void ProcessDisarm()
		{
			// SensorStates.DISARM and OptexEvents.DISARM hold the same text, so a second disarm
			// sends nothing.
			if ( !_currentStates.Contains( SensorStates.DISARM ) )
			{
				_currentStates = new HashSet<string>() { OptexEvents.DISARM };
				sendStates();
			}
		}

		internal void ProcessDisconnect()
		{
			if ( _currentStates.Add( CommonStates.LINK_LOST ) | _currentStates.Remove( CommonStates.NORM ) )
			{
				sendStates();
			}
		}

		protected override void onMessage( Msg message )
		{
			if( message.Action == OptexReacts.PROCESS_ALARM )
			{
				ProcessAlarm();
			}
		}

		internal void ProcessPacket( OptexPacket packet )
		{
			if ( AreaType == null || packet == null )
			{
				return;
			}
			// Example: states {ALARMED} and a packet without this area give {ALARMED_OLD} plus a
			// RELEASE event. A later packet naming the area gives {ALARMED_OLD, ALARMED} plus
			// ALARM. LINK_LOST is never carried into the new set, so any accepted packet drops it.
			var eons = new HashSet<string>();
			if ( _currentStates.Contains( AreaStates.ALARMED_OLD ) )
			{
				eons.Add( AreaStates.ALARMED_OLD );
			}
			if ( packet.Areas.Contains( AreaType.Value ) )
			{
				eons.Add( AreaStates.ALARMED );
				if ( !_currentStates.Contains( AreaStates.ALARMED ) )
				{
					sendMessage( OptexEvents.ALARM );
				}
			}
			else if ( _currentStates.Contains( AreaStates.ALARMED ) )
			{
				eons.Add( AreaStates.ALARMED_OLD );
				sendMessage( OptexEvents.RELEASE );
			}
			if ( eons.Count == 0 )
			{
				eons.Add( CommonStates.NORM );
			}
			if ( !_currentStates.SequenceEqual( eons ) )
			{
				_currentStates = eons;
				sendStates();
			}
		}
	}
}
