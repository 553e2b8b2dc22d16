/*
 * Root is the tree root of the driver. It owns one background task that connects to the panel
 * through IParadoxAPI, polls its state every 500 ms, runs queued API jobs and turns panel events
 * into messages for itself or for a matching child. Any tree object queues work through
 * ScheduleAPIJob, and only the polling loop takes jobs off that shared queue. work() cancels the
 * current loop and chains the new one after the previous task, so two loops never run at once.
 * Time zone, level and user changes come from ParadoxSpr as events, and each one becomes another
 * queued job.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using DRAREREX.Misc;
using QuadeDor.paradox_run;
using JaldeRen;
using JaldeRen.Extensions;

using Properties = QuadeDor.paradox_run.Properties;

namespace QuadeDor
{
	/// <summary>
	/// Дерево-ядро Paradox драйвера
	/// </summary>
	class Root : ParadoxTreeBase
	{
		/// <summary>
		/// Filled from any thread. pollAsync takes at most ten per cycle, and workAsync fails all
		/// of them with the connection error when a pass breaks.
		/// </summary>
		private readonly ConcurrentQueue<APIJob> _jobs;
		private readonly SprParser _spr;
		private readonly ParadoxSpr _pdxSpr;

		private CancellationTokenSource _cts;
		/// <summary>
		/// Tail of the chain of loop runs. It starts as a completed task, so the first ContinueWith
		/// runs at once.
		/// </summary>
		private Task _task;

		private int[] _timeZones;
		private int[] _levels;

		internal Root( string id, CreateChildDelegate creator, SprParser spr )
			: base( id, creator )
		{
			_spr = spr;
			_jobs = new ConcurrentQueue<APIJob>();
			_cts = new CancellationTokenSource();
			_task = Task.FromResult<int>( 0 );

			// Fifteen slots each, indexed by table_number minus one. Rows outside 1..15 are
			// ignored by updateSprData.
			_timeZones = new int[ 15 ];
			_levels = new int[ 15 ];
			_pdxSpr = new ParadoxSpr( this, _spr, id );
			_pdxSpr.TimeZoneChanged += evoSpr_TimeZoneChanged;
			_pdxSpr.LevelChanged += evoSpr_LevelChanged;
			_pdxSpr.UserChanged += evoSpr_UserChanged;
		}

		protected override void onInit( Msg message )
		{
			base.onInit( message );

			/// Для выполнения обновления состояния объектов с драйвером, которые существуют до его запуска
			SendMessage( "CHECK_INIT", "" );

			/// Запрос на список объектов с драйвером
			_spr.ParseSPRConfig( message, "time_zones", "access_levels", "accounts", "departments", "holidays" );
		}

		protected override void onSetParams( Msg oldParams )
		{
			/// Запрос на список объектов с драйвером (нужен, когда изменяются списки зачитывателей)
			if( updateSprData() )
				_pdxSpr.UpdateAccessInfo( _timeZones, _levels );

			// Any differing connection key restarts the loop with the current settings. Other
			// parameter changes leave the link as it is.
			if( ParadoxParams.CONNECTION_RELATED_PARAMS.Any( p => oldParams.GetParam( p ) != DrarerexParams.GetParam( p ) ) )
				work();
		}

		protected override void onMessage( Msg message )
		{
			string action = message.Action;
			switch( action ) {
				// Loads the TZ/AL mappings, initializes ParadoxSpr with them, and only then starts
				// the first polling loop.
				case "CHECK_PASSED":
					updateSprData();
					_pdxSpr.Initialize( _timeZones, _levels );
					work();
					return;
				// Only SEND_SPR falls through to the full write below. Other actions go to dynamic
				// SPR handling and then to the base class.
				case "SEND_SPR":
					break;
				default:
					_spr.OnDynamic( message, MessageSender );
					base.onMessage( message );
					return;
			}

			if( _pdxSpr.UserLimitReached )
				SendSysMessage( Properties.Resources.EvoSprLimitReached );

			// The snapshot is taken here on the message thread, and the queued job writes that
			// snapshot whenever it runs.
			PdxSprData spr = _pdxSpr.GetFullSpr();

			var jobName = Properties.Resources.JobNameSendCfg;
			jobName = string.IsNullOrWhiteSpace( jobName ) ? message.Action : jobName;
			ScheduleAPIJob( ( api, token ) => api.WriteFullSpr( spr, token ), this, jobName );
		}

		protected override void onDelete()
		{
			_cts.Cancel();
		}

		public override void Release()
		{
			_cts.Cancel();
			// Waits for the chained loop task to end before callbacks are unregistered. WhenAny
			// completes even if the task faulted, so Wait does not rethrow its exception.
			Task.WhenAny( _task ).Wait();
			int status = ParadoxAPI.UnregisterAllCallback();
			if( !ParadoxAPI.Succeeded( status ) )
				Trace.TraceError( "ParadoxAPI.UnregisterAllCallback status {0}", status );
		}

		private bool updateSprData()
		{
			// The non-short-circuit | makes both tables update every time, and the result is true
			// if either changed.
			return updateSprData( _timeZones, "TZ", ParadoxParams.INTELLECT_TZ )
				| updateSprData( _levels, "AL", ParadoxParams.INTELLECT_AL );

		}

		/// <summary>
		/// Example: a row with intellect_tz = 7 and table_number = 3 sets exData[2] = 7 and returns
		/// true, unless exData[2] was already 7.
		/// </summary>
		private bool updateSprData( int[] exData, string tableName, string tableParm )
		{
			bool result = false;
			int count = DrarerexParams.GetCount( tableName + "." + tableParm );
			for( int i = 0; i < count; i++ ) {
				int pdLevel = DrarerexParams.GetParamAs( tableName, tableParm, i, Convert.ToInt32 );
				int itLevel = DrarerexParams.GetParamAs( tableName, ParadoxParams.TABLE_NUMBER, i, Convert.ToInt32 ) - 1;
				if( itLevel >= 0 && itLevel < exData.Length && exData[ itLevel ] != pdLevel ) {
					exData[ itLevel ] = pdLevel;
					result = true;
				}
			}
			return result;
		}

		internal void ScheduleAPIJob( APIJobFunc job, ParadoxTreeBase source, string jobName )
		{
			_jobs.Enqueue( new APIJob( job, source, jobName ) );
		}

		protected override void doAPIReact( IParadoxAPI api, Msg react, CancellationToken token )
		{
			switch( react.Action ) {
				case "DISARM": api.FullDisarm( token );
					break;
				case "REGULAR_ARM": api.FullRegularArm( token );
					break;
				case "STAY_ARM": api.FullStayArm( token );
					break;
				case "INSTANT_ARM": api.FullInstantArm( token );
					break;
				case "FORCE_ARM": api.FullForceArm( token );
					break;
				case "SEND_TIME": api.WriteTime( DateTime.Now, token );
					break;
				case "MAKE_BUS_DUMP": processBusDump( api.MakeBusDump( token ) );
					break;
				case "READ_CFG":
				{
					List<ParadoxTreeBase> children = this.FindAllChildren<ParadoxTreeBase>( true );
					// Stores the panel serial as 8 hex digits, then sends update messages for
					// every descendant found.
					ParadoxConfig config = api.ReadConfig( token );
					UpdateObject( new Dictionary<string, object> { { ParadoxParams.SERIAL, config.Serial.ToString( "X8" ) } } );
					config.GetUpdateMsgs( CoreId, children ).ForEach( TreeBase.SendMessage );
				}
					break;
			}
		}

		#region work - метод, выполняющий опрос панели (паралелльно обрабатывает очередь команд)

		/// <summary>
		/// Cancels the running loop and creates a fresh token source. The new loop is bound to the
		/// settings message current at this moment and starts only after the previous task
		/// completes.
		/// </summary>
		private void work()
		{
			_cts.Cancel();
			CancellationTokenSource cts = _cts = new CancellationTokenSource();
			Msg msg = DrarerexParams;
			_task = _task.ContinueWith( _ => workAsync( msg, cts.Token ) );
		}

		/// <summary>
		/// Each pass creates an API object from parms, and cancellation disposes that object even
		/// during a blocking call. The pass then initializes the object, reads buffered events and
		/// polls until an exception occurs. On failure every queued job is failed with that
		/// exception. Link loss is reported only when the message differs from the last one, so the
		/// same error repeating does not flood LINK_LOST.
		/// </summary>
		private void workAsync( Msg parms, CancellationToken token )
		{
			string lastExceptionMessage = null;
			while( !token.IsCancellationRequested ) {
				try {
					using( IParadoxAPI evoAPI = ParadoxAPIFactory.Create( parms ) )
					using( CancellationTokenRegistration ctr = token.Register( evoAPI.Dispose ) ) {
						evoAPI.Notice += ( s, e ) => SendSysMessage( e.Message );

						evoAPI.EventReceived += api_EventReceived;

						if( lastExceptionMessage != null ) //< Notify driver reconnection delayed
							SpinWait.SpinUntil( () => token.IsCancellationRequested, 5 * 1000 );

						evoAPI.Initialize( token );
						onLinkChanged( true );
						// Cleared on success, so a later failure is reported even with the same
						// message as before.
						lastExceptionMessage = null;
						evoAPI.ReadBufferedEvents( token );
						pollAsync( evoAPI, token );
					}
				} catch( Exception ex ) {
					APIJob toReject;
					while( _jobs.TryDequeue( out toReject ) )
						toReject.TrySetException( ex );
					if( lastExceptionMessage != ex.Message ) {
						lastExceptionMessage = ex.Message;
						// When cancelled, the loss is reported with an empty description.
						onLinkChanged( false, token.IsCancellationRequested ? string.Empty : lastExceptionMessage );
					}
				}
			}
		}

		/// <summary>
		/// The loop has no break. It ends only when an exception propagates to workAsync, which
		/// then reconnects or exits when cancelled.
		/// </summary>
		private void pollAsync( IParadoxAPI api, CancellationToken token )
		{
			while( true ) {
				/// Собственно ожидание завершения или просьбы остановиться раньше
				SpinWait.SpinUntil( () => token.IsCancellationRequested, 500 );

				/// Если есть API-запросы в _jobs - выполняем их
				for( int i = 0; i < 10; i++ ) {
					// At most ten jobs per cycle, so the state read still follows every 500 ms
					// wait plus the job time.
					APIJob todo;
					if( !_jobs.TryDequeue( out todo ) )
						break;

					try {
						(todo.Source ?? this).SendSysMessage( Properties.Resources.CMD_EXECUTING_FMT, todo.Name );
						todo.Execute( api, token );
						(todo.Source ?? this).SendSysMessage( Properties.Resources.CMD_SUCCESS_FMT, todo.Name );
					} catch( Exception ex ) {
						(todo.Source ?? this).SendSysMessage( Properties.Resources.CMD_FAIL_FMT, todo.Name );
						// A failed job is only reported while the link stays up and the error is
						// not a ParadoxException with non-zero Severity. Otherwise the exception
						// ends this pass.
						var pdxEx = ex as ParadoxException;
						if( !api.IsConnected || ( pdxEx != null && pdxEx.Severity != 0 ) ) //< Потеря связи фатальна
							throw;
					}
				}

				/// Получаем данные о состоянии панели
				processState( api.ReadState( token ) );
			}
		}

		private void onLinkChanged( bool isOnline, string description = "" )
		{
			/// Информируем объекты
			SendMessage( isOnline ? "LINK_OK" : "LINK_LOST", description );
			/// Информируем сам контроллер он-лайн или нет
			UpdateState( isOnline ? "LINK_OK" : "LINK_LOST" );
		}

		/// <summary>
		/// Обработчик аппаратных событий, получаемых через API паралелльного потока
		/// </summary>
		private void api_EventReceived( object sender, APIEventArgs e )
		{
			Trace.TraceInformation( "evo. {0}", e.Data );
			processEvent( e.Data );
		}

		#endregion API Receivers

		#region Events processing from API

		/// <summary>
		/// Обновление информации о состоянии панели.
		/// </summary>
		private void processState( EvoState fullStatus )
		{
			// Children are matched to the area, zone or door map by CoreType and Number. Other
			// types, and numbers missing from the map, keep their current state.
			if( fullStatus == null ) return;

			UpdateState( fullStatus.System );

			List < ParadoxTreeBase > children = this.FindAllChildren< ParadoxTreeBase >( true );
			foreach( var child in children) {
				Dictionary<int, string[]> stateGiver;
				switch( child.CoreType ) {
					case "PARADOX_AREA": stateGiver = fullStatus.Areas; break;
					case "PARADOX_ZONE": stateGiver = fullStatus.Zones; break;
					case "PARADOX_DEV_DOOR": stateGiver = fullStatus.Doors; break;
					default: continue;
				}
				if( stateGiver != null ) {
					string[] myState;
					if( stateGiver.TryGetValue( child.Number, out myState ) )
						child.UpdateState( myState );
				}
			}
		}

		/// <summary>
		/// Обработка событий от API
		/// </summary>
		private void processEvent( APIEvent ev )
		{
			if( ev == null ) return;

			// Example: TargetType PARADOX_ZONE with TargetNumber 4 goes to the first descendant
			// zone numbered 4. An empty or PARADOX type goes to Root itself. No match gives a
			// system message only.
			ParadoxTreeBase reciever = null;
			if( string.IsNullOrWhiteSpace( ev.TargetType ) || ev.TargetType == "PARADOX" )
				reciever = this;
			else {
				reciever = FindFirstChild<ParadoxTreeBase>( c => c.CoreType == ev.TargetType && c.Number == ev.TargetNumber, true );
			}
			if( reciever == null ) {
				SendSysMessage( string.Format( Properties.Resources.RootUnkEventFmt, ev.TargetType, ev.TargetNumber ) );
				return;
			}

			// Event names without an interpretation are sent as SYSTEM_MESSAGE.
			string interpretation = Interpreter.Interpret( ev.Name, Interpretation.Event ) ?? "SYSTEM_MESSAGE";
			var parms = new Dictionary<string, object>();
			parms[ "paradox_event" ] = ev.Name;
			var parm0 = new List<string>();

			if( ev.IsUserEvent ) {
				// User numbers above 1 are mapped through ParadoxSpr to a user id. Numbers 1 and 0
				// are labelled Master and Installer.
				if( ev.UserNumber > 1 ) {
					uint evoUser = _pdxSpr.GetIntellectUserId( ev.UserNumber );
					User evoName;
					if( SprParser.Get().IntellectUsers.TryGetValue( evoUser.ToString(), out evoName ) ) {
						parm0.Add( evoName.GetFullName() );
						parms.Add( "param1", evoUser );
					} else
						parm0.Add( string.Format( Properties.Resources.RootUserNotFoundFmt, ev.UserNumber ) );
				} else if( ev.UserNumber == 1 || ev.UserNumber == 0 )
					parm0.Add( ev.UserNumber == 1 ? "Master" : "Installer" );
			}

			// Added when either value is non-zero. For example, facility 12 and card 3456 give
			// "(12) 3456".
			if( ( ev.Card | ev.Facility ) != 0 ) {
				parm0.Add( string.Format( "({0}) {1}", ev.Facility, ev.Card ) );
				parms[ "facility_code" ] = ev.Facility;
				parms[ "card" ] = ev.Card;
			}

			if( !string.IsNullOrWhiteSpace( ev.Description ) )
				parm0.Add( ev.Description );
			else if( !string.IsNullOrWhiteSpace( ev.Name ) && ev.Name != interpretation )
				parm0.Add( ev.Name );

			// A default date means the event carried no usable time.
			if( ev.Date != default( DateTime ) ) {
				parms[ "date" ] = ev.Date.ToString( "dd-MM-yy" );
				parms[ "time" ] = ev.Date.ToString( "HH:mm:ss" );
			} else
				parms[ "param2" ] = "Bad event time detected!";

			// All collected parts are joined with single spaces into one text parameter.
			parms[ "param0" ] = string.Join( " ", parm0 );
			reciever.SendMessage( interpretation, parms );
		}
		private void processBusDump( System.Collections.BitArray busExistsBits )
		{
			if( busExistsBits == null )
				return;

			/// Создаем битовый массив знакомых устройств
			var knownDevBits = new System.Collections.BitArray( 256 );
			// Device n sets bit n, as the bus map gives it (CfgReader.readDevices numbers devices
			// by their bit); number 0 is skipped.
			FindAllChildren<Device>( c => c.Number != 0, false )
				.ForEach( d => knownDevBits.Set( d.Number, true ) );

			var resultLog = new List<string> { "EVO bus dump: " };
			int extra = 0, deficit = 0; int coincidence = 0, excessive = 0;
			// Eight rows of 32 cover bits 0..255; example: row 1 is labelled (032-063).
			for( int i = 0; i < 8; i++ ) { //< 8 blocks of 32 bits (256 bits)
				string line = string.Format( "({0:D3}-{1:D3}): ", i * 32, i * 32 + 31 );
				for( int j = 0; j < 32; j++ ) { //< 32 bits in a block
					int n = i * 32 + j;
					if( busExistsBits.Get( n ) && knownDevBits.Get( n ) ) {
						++coincidence;
						line += "C"; //< Coincidence, priority 1
					} else if( busExistsBits.Get( n ) && !knownDevBits.Get( n ) ) {
						++deficit;
						line += "D"; //< Deficit between configuration and real bus, priority 2
					} else if( !busExistsBits.Get( n ) && knownDevBits.Get( n ) ) {
						++excessive;
						line += "E"; //< A device is configured but is not on the bus, priority 3 - it's a real ERROR
					} else {
						++extra;
						line += "F"; //< Free space (may be)
					}
				}
				resultLog.Add( line );
			}
			// Each bit falls into exactly one branch, so the four counts always sum to 256.
			resultLog.Add( string.Format( "Dump summary: Coincidence: {0}, Deficit: {1}, Excessive: {2}, Free: {3}", coincidence, deficit, excessive, extra ) );
			resultLog.ForEach( SendSysMessage );
		}
		#endregion

		#region Dynamic SPR processing

		/// <summary>
		/// Each change handler turns a ParadoxSpr change into a named queued job. For time zones, a
		/// Remove passes null as the item.
		/// </summary>
		private void evoSpr_TimeZoneChanged( object sender, SprChangeEventArgs<PdxTimeZone> e )
		{
			string prop = string.Empty;
			switch( e.ChangeType ) {
				case ChangeType.Create: prop = Properties.Resources.EvoSprTzWritten; break;
				case ChangeType.Remove: prop = Properties.Resources.EvoSprTzRem; break;
				default: prop = Properties.Resources.EvoSprTzMod; break;
			}
			string name = string.Format( prop, e.Number );
			ScheduleAPIJob( ( api, token ) => api.UpdateTimezone( e.Number, e.ChangeType != ChangeType.Remove ? e.Item : null, token ), this, name );
		}

		private void evoSpr_LevelChanged( object sender, SprChangeEventArgs<PdxLevel> e )
		{
			string prop = string.Empty;
			switch( e.ChangeType ) {
				case ChangeType.Create: prop = Properties.Resources.EvoSprAlWritten; break;
				case ChangeType.Remove: prop = Properties.Resources.EvoSprAlRem; break;
				default: prop = Properties.Resources.EvoSprAlMod; break;
			}
			string name = string.Format( prop, e.Number );
			// Level and user jobs pass e.Item for every change type.
			ScheduleAPIJob( ( api, token ) => api.UpdateAccessLevel( e.Number, e.Item, token ), this, name );
		}

		private void evoSpr_UserChanged( object sender, SprChangeEventArgs<PdxUser> e )
		{
			string prop = string.Empty;
			switch( e.ChangeType ) {
				case ChangeType.Create: prop = Properties.Resources.EvoDynAdd; break;
				case ChangeType.Remove: prop = Properties.Resources.EvoDynRem; break;
				default: prop = Properties.Resources.EvoDynMod; break;
			}
			string name = string.Format( prop, e.Number );
			ScheduleAPIJob( ( api, token ) => api.UpdateUser( e.Number, e.Item, token ), this, name );
		}

		#endregion
	}
}
