/*
 * Specialises the Controller base for one device model. It exposes the device's system parameters
 * under named keys and writes four configured values back only when they differ. It answers a
 * HANDLE_ALARM message by clearing the CRACKED state and maps the first two sub-terminal serials
 * to external readers. Other messages and serials go to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using nsIntellect = TorlaRel;
using JaldeRen;
using TorlaRel.DeviceSDK;
using DRAREREX.Misc;

namespace QuadeDor
{
	internal class UniPass : Controller
	{
		public UniPass( Msg prms ) : base( prms ) { }

		/// <summary>
		/// Each key takes the value of the first entry in sysParams whose id equals the enum key
		/// cast to uint. The override GetUpdateParamsDictionaryNative reaches this static form.
		/// </summary>
		internal static Dictionary<string, object> GetUpdateParamsDictionary( List<DSDK_SYS_PARAMETER> sysParams )
		{
			var paramDict = new Dictionary<string, object>
			{
				{ "users_max", GetSysParameterByID( sysParams, TorlaRel.UniPass2Params.SystemParametersKeys.SYS_KEY_USER_MAX ).value },
				{ "palms_max", GetSysParameterByID( sysParams, TorlaRel.UniPass2Params.SystemParametersKeys.SYS_KEY_TEMPLATE_MAX ).value },
				{ "u_palms_count", GetSysParameterByID( sysParams, TorlaRel.UniPass2Params.SystemParametersKeys.SYS_KEY_TEMPLATES_PER_USER_MAX ).value },
				{ "no_req_time", GetSysParameterByID( sysParams, TorlaRel.UniPass2Params.SystemParametersKeys.SYS_KEY_PING_LIVE_MAX ).value },
				{ "acs_mode", GetSysParameterByID( sysParams, TorlaRel.UniPass2Params.SystemParametersKeys.SYS_KEY_WORK_MODEL ).value },
				{ "system_mode", GetSysParameterByID( sysParams, TorlaRel.UniPass2Params.SystemParametersKeys.SYS_KEY_IDENT_MODE ).value }
			};
			return paramDict;
		}

		internal override Dictionary<string, object> GetUpdateParamsDictionaryNative( List<DSDK_SYS_PARAMETER> sysParams )
		{
			return GetUpdateParamsDictionary( sysParams );
		}

		private static DSDK_SYS_PARAMETER GetSysParameterByID( List<DSDK_SYS_PARAMETER> sysParams, TorlaRel.UniPass2Params.SystemParametersKeys id )
		{
			return sysParams.Find( x => x.id == (uint)id );
		}

		/// <summary>
		/// Does nothing unless CRACKED was among the current states. If removing it empties the
		/// set, a link state is added so the state message is never empty: LINK_OK only when _link
		/// is known and true, LINK_LOST otherwise.
		/// </summary>
		private void handleAlarm()
		{
			if ( _currentStates.Remove( "CRACKED" ) )
			{
				if ( _currentStates.Count == 0 )
					_currentStates.Add( ( _link.HasValue && _link.Value ) ? "LINK_OK" : "LINK_LOST" );

				TreeBase.SendMessage( CoreMessageHelper.GetSetStateMessage( CoreType, CoreId, _currentStates.ToArray() ) );
				SendSysMessage( bsveins_run.Properties.Resources.UnipassAlarmHandled );
			}
		}

		protected override void onMessage( Msg message )
		{
			if ( message.Action == "HANDLE_ALARM" )
			{
				handleAlarm();
				return;
			}
			base.onMessage( message );
		}

		/// <summary>
		/// Compares four values from the settings with what the device reports, matching by id, and
		/// replaces differing entries in the caller's own list. For example, if the device reports
		/// id 5 = 30 and no_req_time is 60, entry 5 becomes 60 and the list is returned. If nothing
		/// differs, a refusal message is sent and null is returned.
		/// </summary>
		protected override List<DSDK_SYS_PARAMETER> getCfgNative( List<DSDK_SYS_PARAMETER> currentParams )
		{
			bool r = false;
			foreach ( var parameter in new List<DSDK_SYS_PARAMETER>
			{
				new DSDK_SYS_PARAMETER{ id = 4, value = (uint)DrarerexParams.GetParamAsInt32( "u_palms_count" ) },
				new DSDK_SYS_PARAMETER{ id = 5, value = (uint)DrarerexParams.GetParamAsInt32( "no_req_time" ) },
				new DSDK_SYS_PARAMETER{ id = 11, value = (uint)DrarerexParams.GetParamAsInt32( "acs_mode" ) },
				new DSDK_SYS_PARAMETER{ id = 14, value = (uint)DrarerexParams.GetParamAsInt32( "system_mode" ) }
			} )
			{
				// An id the device does not report gives index -1 and is skipped.
				int index = currentParams.FindIndex( p => p.id == parameter.id );
				if ( index >= 0 && currentParams[index].value != parameter.value )
				{
					currentParams[index] = parameter;
					r = true;
				}
			}
			if ( !r )
			{
				SendSysMessage( bsveins_run.Properties.Resources.UniPassConfigWriteRejectedFullMatchWithCurrentConfig );
				return null;
			}

			return currentParams;
		}

		internal override FindReaderResults FindReader( UInt32 serial )
		{
			// IndexOf gives -1 for an unknown serial, which falls to the default branch like any
			// position past 1.
			var searchIndex = _subTerminalSerials.ToList().IndexOf( serial );
			switch ( searchIndex )
			{
				case 0:	return FindReaderResults.ExternalFirst;
				case 1:	return FindReaderResults.ExternalSecond;
				default: return base.FindReader( serial );
			}
		}

		/// <summary>
		/// Returns a new empty list, so this model reports no IO events.
		/// </summary>
		protected override List<DSDK_IO_EVENT> getIoEventNative()
		{
			return new List<DSDK_IO_EVENT>();
		}

		protected override void setIoEvents( List<DSDK_IO_EVENT> ioEventList, ref Dictionary<string, object> paramList )
		{
		}
	}
}
