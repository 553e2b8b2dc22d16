/*
 * ParadoxTreeBase is the shared base of every driver object. It caches the last state sent, reads
 * its number from settings, and turns an incoming message into a job queued on Root when a
 * resource string named CoreType_Action exists. Subclasses override doAPIReact to map actions to
 * panel calls for their number, and those calls run on Root's polling thread. Area and Zone add
 * such mappings, while the remaining classes keep the base behaviour.
 */
using System;
using System.Linq;
using System.Threading;

using DRAREREX.Misc;
using QuadeDor.paradox_run;
using JaldeRen;

using Properties = QuadeDor.paradox_run.Properties;

namespace QuadeDor
{
	abstract class ParadoxTreeBase : TreeBase
	{
		private string[] _state;

		internal int Number { get { return DrarerexParams.GetParamAsInt32( ParadoxParams.NUMBER ); } }
		/// <summary>
		/// Resolves to the parent Root, or to this object when it is the Root.
		/// </summary>
		protected Root Root { get { return GetParent<Root>() ?? ( this as Root ); } }

		internal ParadoxTreeBase( string id, CreateChildDelegate creator )
			: base( id, creator, true, false )
		{
		}
		internal ParadoxTreeBase( Msg prms )
			: base( prms )
		{
		}

		protected override void onInit( Msg message )
		{
			// Example: initial_state "A+B" seeds the cache with A and B, and empty parts are
			// dropped.
			_state = message.GetParam( ParadoxParams.INITIAL_STATE ).Split(
				new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries );
			if( !( this is Root ) && !( this is AcsTemplate ) ) /// Root and AccessTemplate don't have a number
				if( string.IsNullOrWhiteSpace( DrarerexParams.GetParam( ParadoxParams.NUMBER ) ) || Number == 0 ) {
					SendSysMessage( Properties.Resources.TreeManualRestrict );
					DeleteObject();
				}
		}

		protected override void onMessage( Msg message )
		{
			// Example: a PARADOX_ZONE receiving SET_BYPASS is queued only when a resource named
			// PARADOX_ZONE_SET_BYPASS exists, and that resource's text becomes the job name.
			string jobName = Properties.Resources.ResourceManager.GetString( string.Format( "{0}_{1}", CoreType, message.Action ) );
			if( jobName != null )
				Root.ScheduleAPIJob( ( api, token ) => doAPIReact( api, message, token ), this, jobName );
		}

		protected virtual void doAPIReact( IParadoxAPI api, Msg react, CancellationToken token )
		{
			// The base reaction only checks for cancellation.
			token.ThrowIfCancellationRequested();
		}

		internal void UpdateState( params string[] state )
		{
			// An empty state is compared, stored and sent as LINK_OK.
			state = ( state ?? new string[ 0 ] ).DefaultIfEmpty( "LINK_OK" ).ToArray();
			// Send state updated message only if it has been changed.
			if( _state.Length != state.Length || _state.Except( state ).Any() ) {
				_state = state;
				TreeBase.SendMessage( CoreMessageHelper.GetSetStateMessage( CoreType, CoreId, _state ) );
			}
		}

		internal void SendSysMessage( string param0 )
		{
			if( !string.IsNullOrWhiteSpace( param0 ) ) base.SendMessage( "SYSTEM_MESSAGE", param0 );
		}

		internal void SendSysMessage( string param0, params object[] args )
		{
			// Formats only when args are given, so text containing braces is sent unchanged when
			// there are no args.
			string effectiveStr = args == null || args.Length == 0 ?
				param0 :
				string.Format( param0, args );
			if( !string.IsNullOrWhiteSpace( effectiveStr ) )
				base.SendMessage( "SYSTEM_MESSAGE", effectiveStr );
		}
	}

	class Area : ParadoxTreeBase
	{
		internal Area( Msg msg ) : base( msg ) { }

		protected override void doAPIReact( IParadoxAPI api, Msg react, CancellationToken token )
		{
			switch( react.Action ) {
				case "REGULAR_ARM": api.AreaRegularArm( Number, token );
					break;
				case "STAY_ARM": api.AreaStayArm( Number, token );
					break;
				case "INSTANT_ARM": api.AreaInstantArm( Number, token );
					break;
				case "FORCE_ARM": api.AreaForceArm( Number, token );
					break;
				case "DISARM": api.AreaDisarm( Number, token );
					break;
			}
		}
	}

	class Zone : ParadoxTreeBase
	{
		internal Zone( Msg msg ) : base( msg ) { }

		protected override void doAPIReact( IParadoxAPI api, Msg react, CancellationToken token )
		{
			switch( react.Action ) {
				case "SET_BYPASS": api.ZoneBypass( Number, true, token );
					break;
				case "CLEAR_BYPASS": api.ZoneBypass( Number, false, token );
					break;
				case "CLEAR_ALARM_MEM": api.ZoneClearAlarmMem( Number, token );
					break;
			}
		}
	}

	class Device : ParadoxTreeBase
	{
		internal Device( Msg msg ) : base( msg ) { }
	}

	class DevicePGM : ParadoxTreeBase
	{
		internal DevicePGM( Msg msg ) : base( msg ) { }
	}

	class Input : ParadoxTreeBase
	{

		internal Input( Msg msg ) : base( msg ) { }
	}

	class PGM : ParadoxTreeBase
	{
		internal PGM( Msg msg ) : base( msg ) { }
	}
}
