/*
 * Drives an ONVIF-connected sensor from callbacks. Connection changes set LINK_LOST, an
 * "Initialized" event returns the link to NORM with LINK_ON, and video-source events toggle
 * MOTION_ALARM. BaseSensor starts no link loop for this type, so link state comes only from these
 * calls.
 */
using dralaria.lib.onvif;
using DRAREREX.Misc;
using QuadeDor.run.Properties;

namespace QuadeDor.run
{
	internal sealed class OptexRLS50100V : BaseSensor
	{
		internal OptexRLS50100V( Msg msg )
			:base( msg )
		{}

		protected override ConnectionModes getConnectionParameters( out string login, out string password )
		{
			login = DrarerexParams.GetParam( OptexParams.LOGIN );
			password = DrarerexParams.GetParam( OptexParams.PASS );
			// The mode is always ONVIF, with the credentials taken as stored. The IP and port are
			// checked by the caller, updateConnectionParameters.
			return ConnectionModes.Onvif;
		}

		internal void ProcessConnectionChanged( bool connected )
		{
			if ( !connected )
			{
				if ( _currentStates.Contains( CommonStates.NORM ) )
				{
					_currentStates.Remove( CommonStates.NORM );
				}
				if ( !_currentStates.Contains( CommonStates.LINK_LOST ) )
				{
					sendMessage( OptexEvents.LINK_LOST );
					_currentStates.Add( CommonStates.LINK_LOST );
				}
			}
			// States are sent on every call, even when connected is true and nothing changed.
			sendStates();
		}

		internal void ProcessOnvifEvent( OnvifEventMessage eMsg )
		{
			if( eMsg.Msg.PropertyOperation == "Initialized")
			{
				if ( _currentStates.Contains( CommonStates.LINK_LOST ) )
				{
					_currentStates.Remove( CommonStates.LINK_LOST );
				}
				if ( !_currentStates.Contains( CommonStates.NORM ) )
				{
					
					sendMessage( OptexEvents.LINK_ON );
					_currentStates.Add( CommonStates.NORM );
				}
			}
			
			OnvifEvent ev = new OnvifEvent( eMsg );
			// eon stays empty for sources other than video and input, so no event is sent for
			// them. Input events send an event but change no state.
			var eon = string.Empty;
			switch( ev.Source )
			{
			case SourceType.VideoSource:
				// Example: State true sends MOTION_ALARM and swaps NORM for the MOTION_ALARM
				// state. State false sends AUTO_CANCELLATION and swaps back.
				eon = ev.State ? OptexEvents.MOTION_ALARM : OptexEvents.AUTO_CANCELLATION;
				if ( ev.State && !_currentStates.Contains( SensorStates.MOTION_ALARM ) )
				{
					_currentStates.Remove( CommonStates.NORM );
					_currentStates.Add( SensorStates.MOTION_ALARM );
				}
				if ( !ev.State && _currentStates.Contains( SensorStates.MOTION_ALARM ) )
				{
					_currentStates.Remove( SensorStates.MOTION_ALARM );
					_currentStates.Add( CommonStates.NORM );
				}
				break;
			
			case SourceType.Input:
				eon = ev.State ? OptexEvents.INPUT_ALARM : OptexEvents.INPUT_DISARM;
				break;
			
			default:
				break;
			}

			if ( !string.IsNullOrEmpty( eon ) )
			{
				// The event carries the source name, formatted through Resources.Source, as
				// param0.
				sendMessage( eon, string.Format( Resources.Source, ev.Name ) );
			}
			sendStates();
		}

        protected override void processAlarm()
        {
            // Clears only the motion alarm; nothing is sent if it was not set.
            if ( _currentStates.Remove( SensorStates.MOTION_ALARM ) )
            {
                sendStates();
                sendMessage( OptexEvents.PROCESS_ALARM );
            }
        }
    }
}
