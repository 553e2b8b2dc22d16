/*
 * Defines the state, parameter, object, event and reaction names exchanged with the core, and the
 * base class for every Optex node. Each node keeps its states in _currentStates, seeds them from
 * INITIAL_STATE on init and publishes the whole set through sendStates. One-shot events go through
 * sendMessage.
 */
using DRAREREX.Misc;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadeDor.run
{
	internal static class CommonStates
	{
		/// <summary>
		/// Shared by sensors and areas. NORM is also what sendStates publishes in place of an empty
		/// set.
		/// </summary>
		internal static readonly string NORM = "NORM";
		internal static readonly string LINK_LOST = "LINK_LOST";
	}

	internal abstract class SensorStates
	{
		public const string TAMPERED	    = "TAMPERED";
		public const string AREA_ALARM	    = "AREA_ALARM";
		public const string AREA_OLD_ALARM  = "AREA_OLD_ALARM";
		public const string DEBRIS		    = "DEBRIS";
		public const string DISQUAL		    = "DISQUAL";
		public const string SENS_ERROR	    = "SENS_ERROR";
		/// <summary>
		/// Same text as OptexEvents.DISARM and AreaStates.DISARM, so a set built with one constant
		/// matches checks that use another.
		/// </summary>
		public const string DISARM		    = "DISARM";
		public const string MOTION_OLD_ALARM = "MOTION_OLD_ALARM";
		public const string MOTION_ALARM = "MOTION_ALARM";
	}
	internal abstract class AreaStates
	{
		public const string ALARMED		    = "ALARMED";
		public const string ALARMED_OLD	    = "ALARMED_OLD";
		public const string DISARM		    = "DISARM";
	}
	
	internal abstract class OptexParams
	{
		public const string ERROR		= "error";
		public const string IP			= "ip";
		public const string PORT		= "port";
		public const string TYPE		= "type";
		public const string PROTO_TYPE	= "proto_type";
		public const string DISARMED	= "disarmed";
		public const string LOGIN = "login";
		public const string PASS = "pass";
	}
	internal abstract class OptexObjects
	{
		/// <summary>
		/// ROOT is the one type that onInit exempts from the LINK_LOST default.
		/// </summary>
		public const string ROOT		= "OPTEX";
		public const string SENSOR		= "OPTEX_SENSOR";
		public const string RLS50100V	= "OPTEX_RLS50100V";
		public const string AREA		= "OPTEX_SENSOR_AREA";
	}
	internal abstract class OptexEvents
	{
		public const string CHECK_INITS			= "CHECK_INITS";
		public const string RELEASE				= "RELEASE";
		public const string ALARM				= "ALARM";
		public const string DISARM				= "DISARM";
		public const string LINK_ON				= "LINK_ON";
		public const string LINK_LOST			= "LINK_LOST";
		public const string DISQUAL_ON			= "DISQUAL_ON";
		public const string ANTI_ROTATE_ON		= "ANTI_ROTATE_ON";
		public const string ANTI_MASK_ON		= "ANTI_MASK_ON";
		public const string SENS_ERROR_ON		= "SENS_ERROR_ON";
		public const string DEBRIS_ON			= "DEBRIS_ON";
		public const string TAMPER_ON			= "TAMPER_ON";
		public const string DISQUAL_OFF			= "DISQUAL_OFF";
		public const string ANTI_ROTATE_OFF		= "ANTI_ROTATE_OFF";
		public const string ANTI_MASK_OFF		= "ANTI_MASK_OFF";
		public const string SENS_ERROR_OFF		= "SENS_ERROR_OFF";
		public const string DEBRIS_OFF			= "DEBRIS_OFF";
		public const string TAMPER_OFF			= "TAMPER_OFF";
		public const string SYSTEM_ERROR		= "SYSTEM_ERROR";
		public const string MOTION_ALARM		= "MOTION_ALARM";
		public const string INPUT_ALARM			= "INPUT_ALARM";
		public const string PROCESS_ALARM		= "PROCESS_ALARM";
		public const string INPUT_DISARM		= "INPUT_DISARM";
		public const string AUTO_CANCELLATION	= "AUTO_CANCELLATION";
	}

	internal abstract class OptexReacts
	{
		public const string INITS_RECEIVED		= "INITS_RECEIVED";
		public const string PROCESS_ALARM		= "PROCESS_ALARM";
		public const string DISARM				= "DISARM";
		public const string ARM					= "ARM";
	}

	internal abstract class OptexTreeBase : TreeBase
	{
		/// <summary>
		/// Set by the message constructor and replaced in onInit and by subclasses; the id
		/// constructor leaves it unset.
		/// </summary>
		protected HashSet<string> _currentStates;

		internal OptexTreeBase( string id, CreateChildDelegate creator ) : base( id, creator, true, false ) {}
		
		internal OptexTreeBase( DRAREREX.Misc.Msg prms ) : base( prms )
		{
			_currentStates = new HashSet<string>();
		}

		protected override void onInit( DRAREREX.Misc.Msg message )
		{
			// INITIAL_STATE is split on '+' with empty parts dropped. For example,
			// "LINK_LOST+DISARM" gives {LINK_LOST, DISARM}, and "++" gives an empty set.
			_currentStates = message.ContainsParam( "INITIAL_STATE") ?
				new HashSet<string>( message.GetParam( "INITIAL_STATE" ).Split( new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries ) ) :
				new HashSet<string>();
		    // A non-root node that starts with no states shows LINK_LOST until data proves the
		    // link.
		    if ( ( _currentStates.Count == 0 ) && ( CoreType != OptexObjects.ROOT ) )
		    {
                _currentStates.Add( CommonStates.LINK_LOST );
                sendStates();
            }
		}

		protected void sendStates()
		{
			// An empty set is never published. It becomes NORM first, and this changes
			// _currentStates itself.
			if ( _currentStates.Count == 0 )
			{
				_currentStates.Add( CommonStates.NORM );
			}
			// Sends the full set, not a change, as one SetState message for this node's type and
			// id.
			SendMessage( CoreMessageHelper.GetSetStateMessage( CoreType, CoreId, _currentStates.ToArray() ) );
		}

		protected void sendMessage( string action, string param0 = "" )
		{
			Msg msg = new Msg( CoreType, CoreId, action );
			if ( !string.IsNullOrEmpty( param0 ) )
			{
				msg.SetParam( "param0", param0 );
			}

			SendMessage( msg );
		}

		/// <summary>
		/// Frees nothing by default; BaseSensor overrides it to stop its link loop.
		/// </summary>
		public override void Release() {}
	}
}
