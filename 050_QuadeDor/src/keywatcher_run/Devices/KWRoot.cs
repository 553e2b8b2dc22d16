/*
 * Drives a controller that holds numbered keys, reached over a serial port, on behalf of the host
 * application. OnMessage turns each incoming action into a task on one TaskManager, and the tasks
 * talk to the controller through SimpleConnection. TREE_BUILD starts a chain: connectTask opens
 * the port, then connectToDeviceTask identifies the device, sets its clock, replays stored
 * transactions and reads the inventory, and then starts two self-requeuing polling tasks.
 * m_inventory holds the numbers of keys currently in the device; tasks change it under lock, and
 * IsInventory reads it the same way. Issuing and returning keys runs through m_transaction: a
 * dialog shown by cardAssignTask or actionTask is answered by REMOVE_KEYS, RETURN_KEYS or CANCEL
 * carrying that transaction's id.
 */
using System;
using System.Collections.Generic;
using DRAREREX.Misc;
using JaldeRen;
using DebugForm;
using QuadeDor.Base;
using QuadeDor.Base.Storage;
using QuadeDor.Base.Tasks;
using QuadeDor.keywatcher_run.Utils;
using QuadeDor.keywatcher_run.Protocol;
using QuadeDor.keywatcher_run.Protocol.Data;
using QuadeDor.keywatcher_run.Compability;
using System.Windows.Forms;
using System.Linq;

namespace QuadeDor.keywatcher_run.Devices
{
    /// <summary>
    /// Every override calls the BaseDevice hook first and then adds device-specific handling.
    /// </summary>
    class KWRoot : BaseDevice
    {
		/// <summary>
		/// Only sets defaults; the port is not touched and no task runs until TREE_BUILD arrives.
		/// The Cancel handler is wired here so a transaction timeout can hide the dialog.
		/// </summary>
		public KWRoot()
		{
			m_connection = new SimpleConnection();
			m_taskManager = new TaskManager();
			m_comPort = 1;
			m_transaction = new TransactionController();
			m_transaction.Cancel += _cancel;
			m_treebuild = false;
			m_inventory = new SortedSet<ushort>();
			m_link = false;
			m_alarm = false;
		}

		/// <summary>
		/// With m_link still false, the first published state is the no-link state.
		/// </summary>
		public override void OnInit( DRAREREX.Misc.Msg msg )
		{
			base.OnInit( msg );
			updateParams( msg );
			updateState();
		}

		/// <summary>
		/// Before the tree is built, new parameters are only stored. After it is built, the manager
		/// is stopped (with 10000 passed as the timeout) and restarted with a fresh connectTask, so
		/// the connect chain and the polling begin again with the new port and credentials.
		/// </summary>
		public override void OnSetParams( DRAREREX.Misc.Msg msg )
		{
			base.OnSetParams( msg );
			updateParams( msg );
			if ( m_treebuild )
			{
				m_taskManager.Stop( 10000 );
				m_taskManager.AddTask( new Task( this, connectTask, 0, 0 ) );
				m_taskManager.Start();
			}
		}

		public override void OnDelete()
		{
			base.OnDelete();
			Release();
		}

		/// <summary>
		/// The timeout arrives in seconds, becomes milliseconds and has a floor of 5000: _timeout 3
		/// gives max(3000, 5000) = 5000, and _timeout 20 gives 20000.
		/// </summary>
		private void updateParams( DRAREREX.Misc.Msg msg )
		{
			m_comPort = msg.GetParamAsInt32( "_com_port" );
			m_user = (ushort)msg.GetParamAsInt32( "_user" );
			m_pin = (ushort)msg.GetParamAsInt32( "_pin" );
			m_transaction.TimeoutCancel = Math.Max( msg.GetParamAsInt32( "_timeout" ) * 1000, 5000 );
		}

		/// <summary>
		/// No device I/O happens here. Each action is queued as a task, with the Msg passed as the
		/// task argument where the task reads it. Actions not listed are ignored.
		/// </summary>
		public override void OnMessage( DRAREREX.Misc.Msg msg )
		{
			base.OnMessage( msg );
			switch ( msg.Action )
			{
			case "TREE_BUILD" :
				// Only the first TREE_BUILD starts the manager; m_treebuild stays true, so later
				// ones do nothing.
				if ( !m_treebuild )
				{
					m_treebuild = true;
					m_taskManager.AddTask( new Task( this, connectTask, 0, 0 ) );
					m_taskManager.Start();
				}
				break;
			case "SYNCH_KEYS":
				m_taskManager.AddTask( new Task( this, synchKeysTask, 0, 0 ) );
				break;
			case "SYNCH_TIME":
				m_taskManager.AddTask( new Task( this, synchTimeTask, 0, 0 ) );
				break;
			case "CARD_ASSIGN" :
				m_taskManager.AddTask( new Task( this, cardAssignTask, 0, 0, msg ) );
				break;
			case "ACTION" :
				m_taskManager.AddTask( new Task( this, actionTask, 0, 0, msg ) );
				break;
			case "GET_ALARMS" :
				m_taskManager.AddTask( new Task( this, getAlarmsTask, 0, 0 ) );
				break;
			case "RESET_ALARMS" :
				m_taskManager.AddTask( new Task( this, resetAlarmsTask, 0, 0 ) );
				break;
			case "REMOVE_KEYS" :
				// A dialog reply counts only when it carries the id of the running transaction. A
				// reply with any other id is dropped and the dialog stays open.
				if ( m_transaction.IsValid( msg.GetParam( "transaction_id" ) ) )
				{
					SendMessage( Strings.HIDE_DIALOG, null );
					m_taskManager.AddTask( new Task( this, removeKeysTask, 0, 0, msg ) );
				}
				break;
			case "RETURN_KEYS" :
				if ( m_transaction.IsValid( msg.GetParam( "transaction_id" ) ) )
				{
					SendMessage( Strings.HIDE_DIALOG, null );
					m_taskManager.AddTask( new Task( this, returnKeysTask, 0, 0, msg ) );
				}
				break;
			case "CANCEL" :
				if ( m_transaction.IsValid( msg.GetParam( "transaction_id" ) ) )
				{
					SendMessage( Strings.HIDE_DIALOG, null );
					m_transaction.Stop();
				}
				break;
			}
		}

		/// <summary>
		/// Returns without waiting; 30000 is handed to the task manager as its stop limit.
		/// </summary>
		public void Release()
		{
			m_taskManager.AsynchStop( 30000 );
		}

		/// <summary>
		/// Uses the same lock that readStateKeys holds while it clears and refills the set, so a
		/// caller never sees the set half rebuilt.
		/// </summary>
		public bool IsInventory( ushort number )
		{
			lock ( m_inventory )
				return m_inventory.Contains( number );
		}

		/// <summary>
		/// A failed open is only reported and queues no retry, so the chain stays stopped until
		/// OnSetParams restarts it. On success the device handshake runs as a separate task.
		/// </summary>
		private void connectTask( Object[] args )
		{
			ConnectionError err = m_connection.Connect( m_comPort );
			if ( err.Level != ConnectionError.LevelError.NoError )
			{
				linkLost();
				SendMessage( Strings.OPEN_PORT_FAILED, err.Message );
			}
			else
			{
				linkFind();
				SendMessage( Strings.PORT_OPENED, null );
				m_taskManager.AddTask( new Task( this, connectToDeviceTask, 0, 0 ) );
			}
		}

		/// <summary>
		/// Runs a fixed handshake order: identify, set the clock, drain stored transactions, read
		/// the inventory. Any failing step re-queues this whole task with 1000 as its last argument
		/// and returns, so a retry starts again from Identify. Only a full success starts the
		/// polling tasks.
		/// </summary>
		private void connectToDeviceTask( Object[] args )
		{
			IdentifyData identifyData;
			if ( !connectToDeviceTaskErrorHandler( m_connection.Identify( out identifyData ) ) )
				return;

			// GetTransactions needs the serial. If the text does not parse, TryParse sets m_serial
			// to 0. For the revision, CPRevMaj "2" and CPRevMin "15" give the text "2.15".
			UInt32.TryParse( identifyData.SerialNumber, out m_serial );
			Single rev;
			if ( Single.TryParse( identifyData.CPRevMaj + "." + identifyData.CPRevMin, out rev ) )
				m_connection.Revision = rev;

			if ( !connectToDeviceTaskErrorHandler( m_connection.SetDateTime( m_user, m_pin, DateTime.Now ) ) )
				return;

			List<TransactionData> transactions;
			if ( !connectToDeviceTaskErrorHandler( m_connection.GetTransactions( m_serial, out transactions ) ) )
				return;
			// Replayed with first = true, so removal and return events do not change the inventory
			// here; readStateKeys then loads the real contents.
			foreach ( TransactionData transaction in transactions )
				eventHandler( transaction, true );

			if ( !connectToDeviceTaskErrorHandler( readStateKeys() ) )
				return;

			m_taskManager.AddTask( new Task( this, readEventsTask, 0, 0 ) );
			m_taskManager.AddTask( new Task( this, readStateTask, 0, 0 ) );
		}

		/// <summary>
		/// Every result goes to errorHandler, so a success also marks the link as found. Passing
		/// false suppresses protocol errors that IsRepeat marks.
		/// </summary>
		private bool connectToDeviceTaskErrorHandler( ConnectionError error )
		{
			errorHandler( error, false );
			if ( error.Level != ConnectionError.LevelError.NoError )
			{
				m_taskManager.AddTask( new Task( this, connectToDeviceTask, 0, 1000 ) );
				return false;
			}
			return true;
		}

		/// <summary>
		/// Re-queues itself whatever the outcome, so polling survives errors. Events are handled
		/// with first = false, so they update the inventory.
		/// </summary>
		private void readEventsTask( Object[] args )
		{
			List<TransactionData> transactions;
			ConnectionError err = m_connection.GetTransactions( m_serial, out transactions );
			errorHandler( err, false );
			if ( err.Level == ConnectionError.LevelError.NoError )
				foreach ( TransactionData transaction in transactions )
					eventHandler( transaction, false );

			m_taskManager.AddTask( new Task( this, readEventsTask, 0, KWOptions.TIME_READ_EVENTS_STATES ) );
		}

		/// <summary>
		/// GetHasAlarm writes m_alarm directly, but the state is republished only when the read
		/// succeeded.
		/// </summary>
		private void readStateTask( Object[] args )
		{
			ConnectionError err = m_connection.GetHasAlarm( m_user, m_pin, out m_alarm );
			errorHandler( err, false );
			if ( err.Level == ConnectionError.LevelError.NoError )
				updateState();

			m_taskManager.AddTask( new Task( this, readStateTask, 0, KWOptions.TIME_READ_EVENTS_STATES ) );
		}

		/// <summary>
		/// Reconciles storage and device in both directions by key number. For example, storage
		/// {1,2} and device {2,3} delete 1, create 3 and keep 2. Both checks use the lists read
		/// before any message is sent.
		/// </summary>
		private void synchKeysTask( Object[] args )
		{
			List<DBKeyRecord> keysDevice;
			ConnectionError err = m_connection.GetListKeys( m_user, m_pin, m_serial, out keysDevice );
			errorHandler( err, true );
			if ( err.Level != ConnectionError.LevelError.NoError )
			{
				SendMessage( Strings.SYNCH_KEYS_FAIL, null );
				return;
			}

			List<KWKey> keysBase = App.Inst.Storage.FindAll<KWKey>();
			foreach ( KWKey key in keysBase )
				if ( !keysDevice.Exists( x => x.KeyNumber == key.Number ) )
				{
					Msg msg = CoreMessageHelper.GetDeleteObjectMessage( key.IntellectType, key.IntellectId );
					App.Inst.SendMessage( ref msg );
				}
			foreach ( DBKeyRecord key in keysDevice )
				if ( !keysBase.Exists( x => x.Number == key.KeyNumber ) )
				{
					Msg msg = CoreMessageHelper.GetCreateObjectMessage( Strings.KEYWATCHER_KEY, IntellectId, new Dictionary<string, object>
					{
						{ Strings.NUMBER, key.KeyNumber }
					} );
					App.Inst.SendMessage( ref msg );
				}
			SendMessage( Strings.SYNCH_KEYS_SUCCESS, null );
		}

		private void synchTimeTask( Object[] args )
		{
			ConnectionError err = m_connection.SetDateTime( m_user, m_pin, DateTime.Now );
			errorHandler( err, true );
		}

		/// <summary>
		/// Skipped while another transaction runs or when the message has no user id. The inventory
		/// is read again first, so the dialog's in-stock flags match the device.
		/// </summary>
		private void cardAssignTask( Object[] args )
		{
			if ( m_transaction.IsRun )
				return;

			DRAREREX.Misc.Msg item = (DRAREREX.Misc.Msg)args[0];
			if ( !item.ContainsParam( Strings.USER_ID ) )
				return;

			ConnectionError err = readStateKeys();
			errorHandler( err, true );
			if ( err.Level != ConnectionError.LevelError.NoError )
				return;

			// The user's allowed keys arrive as parameters indexed 0 to COUNT_KEYS-1. Later, a
			// stored key is marked allowed when its IntellectId appears in this list.
			int countKeysUser = item.GetParamAsInt32( Strings.COUNT_KEYS );
			List<string> idKeysUser = new List<string>( countKeysUser );
			for ( int i = 0; i < countKeysUser; i++ )
				idKeysUser.Add( item.GetParam( String.Format( Strings.ID_KEY_FORMAT, i ) ) );

			// Builds the label "surname name patronymic (id)". It becomes the transaction user,
			// which removeKeysTask later passes to localRemoveKey.
			string user = String.Format( "{0} {1} {2} ({3})",
				item.GetParam( Strings.USER_SURNAME ),
				item.GetParam( Strings.USER_NAME ),
				item.GetParam( Strings.USER_PATRONYMIC ),
				item.GetParam( Strings.USER_ID ) );

			m_transaction.Start( user );

			Msg msg = new Msg( IntellectType, IntellectId, Strings.SHOW_DIALOG, String.Empty );
			msg.SetParam( Strings.TRANSACTION_ID, m_transaction.Id );
			msg.SetParam( Strings.USER_ID, item.GetParam( Strings.USER_ID ) );
			msg.SetParam( Strings.USER_NAME, item.GetParam( Strings.USER_NAME ) );
			msg.SetParam( Strings.USER_SURNAME, item.GetParam( Strings.USER_SURNAME ) );
			msg.SetParam( Strings.USER_PATRONYMIC, item.GetParam( Strings.USER_PATRONYMIC ) );
			msg.SetParam( Strings.USER_DEPARTMENT, item.GetParam( Strings.USER_DEPARTMENT ) );
			msg.SetParam( Strings.USER_POST, item.GetParam( Strings.USER_POST ) );
			msg.SetParam( Strings.USER_ISLOCKED, item.GetParam( Strings.USER_ISLOCKED ) );
			msg.SetParam( Strings.USER_EXPIRED, item.GetParam( Strings.USER_EXPIRED ) );
			bool isExpired = false;
			// A missing or unparsable expiry date is swallowed and leaves isExpired false.
			try
			{
				isExpired = DateTime.Parse( msg.GetParam( Strings.USER_EXPIRED ) ) < DateTime.Now;
			}
			catch { }
			msg.SetParam( Strings.USER_ISEXPIRED, isExpired ? Strings.PARAM_OK : Strings.PARAM_ERROR );

			// Every stored key is listed at index i. The inventory flag is OK only for a key that
			// is both in stock and not blocked.
			List<KWKey> keysBase = App.Inst.Storage.FindAll<KWKey>();
			msg.SetParamInt( Strings.COUNT_KEYS, keysBase.Count );
			for ( int i = 0; i < keysBase.Count; i++ )
			{
				KWKey key = keysBase[i];
				msg.SetParam( String.Format( Strings.ID_KEY_FORMAT, i ), key.IntellectId );
				msg.SetParam( String.Format( Strings.NAME_KEY_FORMAT, i ), key.IntellectName );
				msg.SetParam( String.Format( Strings.ACCESS_KEY_FORMAT, i ), idKeysUser.Contains( key.IntellectId ) ? Strings.PARAM_OK : Strings.PARAM_ERROR );
				msg.SetParam( String.Format( Strings.INVENTORY_KEY_FORMAT, i ), key.IsInventory && !key.IsBlock ? Strings.PARAM_OK : Strings.PARAM_ERROR );
			}
			App.Inst.SendMessage( ref msg );
		}

		/// <summary>
		/// Shows the same dialog without a user: the transaction user is the empty string, and
		/// every key's access flag is PARAM_ERROR.
		/// </summary>
		private void actionTask( Object[] args )
		{
			if ( m_transaction.IsRun )
				return;

			ConnectionError err = readStateKeys();
			errorHandler( err, true );
			if ( err.Level != ConnectionError.LevelError.NoError )
				return;

			m_transaction.Start( String.Empty );

			Msg msg = new Msg( IntellectType, IntellectId, Strings.SHOW_DIALOG, String.Empty );
			msg.SetParam( Strings.TRANSACTION_ID, m_transaction.Id );

			List<KWKey> keysBase = App.Inst.Storage.FindAll<KWKey>();
			msg.SetParamInt( Strings.COUNT_KEYS, keysBase.Count );
			for ( int i = 0; i < keysBase.Count; i++ )
			{
				KWKey key = keysBase[i];
				msg.SetParam( String.Format( Strings.ID_KEY_FORMAT, i ), key.IntellectId );
				msg.SetParam( String.Format( Strings.NAME_KEY_FORMAT, i ), key.IntellectName );
				msg.SetParam( String.Format( Strings.ACCESS_KEY_FORMAT, i ), Strings.PARAM_ERROR );
				msg.SetParam( String.Format( Strings.INVENTORY_KEY_FORMAT, i ), key.IsInventory && !key.IsBlock ? Strings.PARAM_OK : Strings.PARAM_ERROR );
			}
			App.Inst.SendMessage( ref msg );
		}

		/// <summary>
		/// Sends one system message per alarm, or a single localized no-alarms message when the
		/// list is empty.
		/// </summary>
		private void getAlarmsTask( Object[] args )
		{
			List<AlarmData> alarms;
			ConnectionError err = m_connection.GetAlarms( m_user, m_pin, out alarms );
			errorHandler( err, true );
			if ( err.Level != ConnectionError.LevelError.NoError )
				return;

			foreach ( AlarmData alarm in alarms )
				SendMessage( Strings.SYSTEM_MESSAGE, alarm.ToString() );
			if ( alarms.Count == 0 )
				SendMessage( Strings.SYSTEM_MESSAGE, LocalResources.GetString( () => Properties.Resources.NoAlarms ) );
		}

		private void resetAlarmsTask( Object[] args )
		{
			ConnectionError err = m_connection.ResetAlarms( m_user, m_pin );
			errorHandler( err, true );
		}

		/// <summary>
		/// Maps the dialog's key ids back to device numbers, skipping ids with no stored key. The
		/// device answers with two lists. Numbers in returnKeys go through localRemoveKey under the
		/// transaction user, and numbers in acessUnknownUserKeys go through localReturnKey. The
		/// transaction is stopped on both branches, so a new dialog can start.
		/// </summary>
		private void removeKeysTask( Object[] args )
		{
			DRAREREX.Misc.Msg item = (DRAREREX.Misc.Msg)args[0];
			int countKeys = item.GetParamAsInt32( Strings.COUNT_KEYS );
			List<ushort> numbers = new List<ushort>( countKeys );
			for ( int i = 0; i < countKeys; i++ )
			{
				KWKey key = App.Inst.Storage.FindFirst<KWKey>( x => x.IntellectId == item.GetParam( String.Format( Strings.ID_KEY_FORMAT, i ) ) );
				if ( key != null )
					numbers.Add( key.Number );
			}

			List<ushort> returnKeys;
			List<ushort> acessUnknownUserKeys;
			ConnectionError err = m_connection.RemoveKey( m_user, m_pin, numbers, out returnKeys, out acessUnknownUserKeys );
			errorHandler( err, true );
			if ( err.Level != ConnectionError.LevelError.NoError )
				m_transaction.Stop();
			else
			{
				foreach ( ushort number in returnKeys )
					localRemoveKey( number, m_transaction.User );
				foreach ( ushort number in acessUnknownUserKeys )
					localReturnKey( number );

				m_transaction.Stop();
			}
		}

		private void returnKeysTask( Object[] args )
		{
			// Only this count is sent to the device. The key numbers come back in the two output
			// lists and are handled as in removeKeysTask.
			byte countKeys = (byte)( (DRAREREX.Misc.Msg)args[0] ).GetParamAsInt32( "count_keys" );

			List<ushort> returnKey;
			List<ushort> returnUnknownUserKey;
			ConnectionError err = m_connection.ReturnKeyAutoMode( m_user, m_pin, countKeys, out returnKey, out returnUnknownUserKey );
			errorHandler( err, true );
			if ( err.Level != ConnectionError.LevelError.NoError )
				m_transaction.Stop();
			else
			{
				foreach ( ushort number in returnKey )
					localRemoveKey( number, m_transaction.User );
				foreach ( ushort number in returnUnknownUserKey )
					localReturnKey( number );

				m_transaction.Stop();
			}
		}

		/// <summary>
		/// On error the inventory is left as it was. On success the set is replaced in one locked
		/// step, and each stored key whose number is in the list gets Return(). Stored keys missing
		/// from the list are not touched here.
		/// </summary>
		private ConnectionError readStateKeys()
		{
			List<ushort> keys;
			ConnectionError err = m_connection.GetInventoryKeys( out keys );

			if ( err.Level != ConnectionError.LevelError.NoError )
				return err;

			lock ( m_inventory )
			{
				m_inventory.Clear();
				m_inventory.UnionWith( keys );
			}

			App.Inst.Storage.FindAll<KWKey>( x => keys.Contains( x.Number ) ).ForEach( x => x.Return() );

			return err;
		}

		/// <summary>
		/// Key events go to keyEventHandler. Event 1 is dropped without a message. Event 97 empties
		/// the inventory, deletes every stored key and then falls through to the generic report.
		/// Every other event is sent on the device, with the event id as the action plus date and
		/// time.
		/// </summary>
		private void eventHandler( TransactionData item, bool first )
		{
			if ( ProtocolConsts.IsKeyTransaction( item.EventID ) )
			{
				keyEventHandler( item, first );
				return;
			}

			switch ( item.EventID )
			{
			case 1:
				return;
			case 97:
				lock ( m_inventory )
					m_inventory.Clear();
				foreach ( KWKey key in App.Inst.Storage.FindAll<KWKey>() )
				{
					Msg deleteMsg = CoreMessageHelper.GetDeleteObjectMessage( key.IntellectType, key.IntellectId );
					App.Inst.SendMessage( ref deleteMsg );
				}
				break;
			}

			Msg msg = new Msg( IntellectType, IntellectId, item.EventID.ToString(), String.Empty );
			msg.SetParam( Strings.PARAM_TIME_DATE, item.Time.ToString( Strings.FORMAT_DATE ) );
			msg.SetParam( Strings.PARAM_TIME_TIME, item.Time.ToString( Strings.FORMAT_TIME ) );
			App.Inst.SendMessage( ref msg );
		}

		/// <summary>
		/// Without TransactionKeyData, only the bare event id is reported, on the device.
		/// </summary>
		private void keyEventHandler( TransactionData item, bool first )
		{
			TransactionKeyData data = item.ExtData as TransactionKeyData;
			if ( data == null )
			{
				SendMessage( item.EventID.ToString(), null );
				return;
			}

			switch ( item.EventID )
			{
			case 18 :
			case 32 :
			case 33 :
			case 34 :
			case 35 :
			case 36 :
				// With first true (the handshake replay), nothing happens. A live event goes
				// through localRemoveKey, which acts only if the number was still in the set, so a
				// repeated event sends nothing further.
				if ( !first )
					localRemoveKey( data.Key, String.Empty );
				return;
			case 17 :
			case 37 :
			case 38 :
			case 39 :
			case 40 :
			case 41 :
				if ( !first )
					localReturnKey( data.Key );
				return;
			case 16 :
				// The new key is not in storage yet, so the report goes on the device with the
				// number as text, next to a request to create the key object.
				lock ( m_inventory )
					m_inventory.Add( data.Key );

				Msg addKeyMsg = CoreMessageHelper.GetCreateObjectMessage( Strings.KEYWATCHER_KEY, IntellectId, new Dictionary<string, object>
				{
					{ Strings.NUMBER, data.Key }
				} );
				App.Inst.SendMessage( ref addKeyMsg );

				sendKeyMsg( item.EventID.ToString(), item.Time, String.Format( "{0}: {1}",
					LocalResources.GetString( () => Properties.Resources.NumberKey ),
					data.Key.ToString() ) );
				return;
			case 25 :
				// The report goes on the key object if it was stored, before its deletion is
				// processed; otherwise it goes on the device with the number.
				lock ( m_inventory )
					m_inventory.Remove( data.Key );

				KWKey key = App.Inst.Storage.FindFirst<KWKey>( x => x.Number == data.Key );
				if ( key != null )
				{
					Msg deleteKeyMsg = CoreMessageHelper.GetDeleteObjectMessage( key.IntellectType, key.IntellectId );
					App.Inst.SendMessage( ref deleteKeyMsg );

					sendKeyMsg( key, item.EventID.ToString(), item.Time );
					return;
				}
				sendKeyMsg( item.EventID.ToString(), item.Time, String.Format( "{0}: {1}",
					LocalResources.GetString( () => Properties.Resources.NumberKey ),
					data.Key.ToString() ) );
				return;
			default :
				key = App.Inst.Storage.FindFirst<KWKey>( x => x.Number == data.Key );
				if ( key != null )
					sendKeyMsg( key, item.EventID.ToString(), item.Time );
				else
					sendKeyMsg( item.EventID.ToString(), item.Time, String.Format( "{0}: {1}",
						LocalResources.GetString( () => Properties.Resources.NumberKey ),
						data.Key.ToString() ) );
				return;
			}
		}

		/// <summary>
		/// Reports on the key object itself. The other overload reports on the device and puts the
		/// text in param0.
		/// </summary>
		private void sendKeyMsg( KWKey key, string action, DateTime time )
		{
			Msg msg = new Msg( key.IntellectType, key.IntellectId, action, String.Empty );
			msg.SetParam( Strings.PARAM_TIME_DATE, time.ToString( Strings.FORMAT_DATE ) );
			msg.SetParam( Strings.PARAM_TIME_TIME, time.ToString( Strings.FORMAT_TIME ) );
			App.Inst.SendMessage( ref msg );
		}

		private void sendKeyMsg( string action, DateTime time, string param )
		{
			Msg msg = new Msg( IntellectType, IntellectId, action, String.Empty );
			msg.SetParam( Strings.PARAM_TIME_DATE, time.ToString( Strings.FORMAT_DATE ) );
			msg.SetParam( Strings.PARAM_TIME_TIME, time.ToString( Strings.FORMAT_TIME ) );
			msg.SetParam( "param0", param );
			App.Inst.SendMessage( ref msg );
		}

		/// <summary>
		/// Acts only if the number was in the inventory; the result of Remove gates it, so each
		/// removal is announced once. It sends "18", the same id as the first case group in
		/// keyEventHandler: on the key if it is stored, otherwise on the device with the number and
		/// user.
		/// </summary>
		private void localRemoveKey( ushort number, string user )
		{
			bool isChange;
			lock ( m_inventory )
				isChange = m_inventory.Remove( number );
			if ( !isChange )
				return;

			KWKey key = App.Inst.Storage.FindFirst<KWKey>( x => x.Number == number );
			if ( key == null )
				SendMessage( "18",
					String.Format( "{0}: {1}, {2}: {3}",
						LocalResources.GetString( () => Properties.Resources.NumberKey ),
						number,
						LocalResources.GetString( () => Properties.Resources.User ),
						user ) );
			else
			{
				key.SendMessage( "18", user );
				key.Remove( user );
			}
		}

		/// <summary>
		/// Mirrors localRemoveKey: only a number newly added to the set is announced, as "17", and
		/// then the key's Return() is called.
		/// </summary>
		private void localReturnKey( ushort number )
		{
			bool isChange;
			lock ( m_inventory )
				isChange = m_inventory.Add( number );
			if ( !isChange )
				return;

			KWKey key = App.Inst.Storage.FindFirst<KWKey>( x => x.Number == number );
			if ( key == null )
				SendMessage( "17",
					String.Format( "{0}: {1}",
						LocalResources.GetString( () => Properties.Resources.NumberKey ),
						number ) );
			else
			{
				key.SendMessage( "17", null );
				key.Return();
			}
		}

		/// <summary>
		/// Edge-triggered: the state update and the message happen only when the flag actually
		/// changes, so repeated errors send one CONNECTION_LOST.
		/// </summary>
		private void linkLost()
		{
			if ( !m_link )
				return;
			m_link = false;
			updateState();
			SendMessage( Strings.CONNECTION_LOST, null );
		}

		private void linkFind()
		{
			if ( m_link )
				return;
			m_link = true;
			updateState();
			SendMessage( Strings.CONNECTION_FIND, null );
		}

		/// <summary>
		/// Only a timeout hides the dialog here. The CANCEL, REMOVE_KEYS and RETURN_KEYS paths hide
		/// it themselves before queuing work.
		/// </summary>
		private void _cancel( object sender, CancelEventArgs e )
		{
			if ( e.Reason == CancelEventArgs.ReasonCancel.Timeout )
				SendMessage( Strings.HIDE_DIALOG, null );
		}

		/// <summary>
		/// Levels not listed return with no effect. A connection error drops the link. A protocol
		/// error leaves the link flag unchanged and is reported unless IsRepeat is set; force,
		/// passed by tasks started from a message, reports it anyway.
		/// </summary>
		private void errorHandler( ConnectionError error, bool force )
		{
			switch( error.Level )
			{
			default:
				return;
			case ConnectionError.LevelError.NoError:
				linkFind();
				break;
			case ConnectionError.LevelError.Connection :
				linkLost();
				break;
			case ConnectionError.LevelError.Protocol :
				if ( force || !error.IsRepeat )
					SendMessage( Strings.CONNECTION_ERROR, error.Message );
				break;
			}
		}

		/// <summary>
		/// Publishes exactly one state. No-link takes precedence, and the alarm flag counts only
		/// while the link is up.
		/// </summary>
		private void updateState()
		{
			DeviceState state = new DeviceState();
			if ( m_link )
				state.Add( m_alarm ? Strings.STATE_ALARM : Strings.STATE_NORMAL );
			else
				state.Add( Strings.STATE_NOLINK );

			SetState( state, false );
		}

		/// <summary>
		/// Соединение с контроллером.
		/// </summary>
		private SimpleConnection m_connection;

		/// <summary>
		/// Задачи.
		/// </summary>
		private TaskManager m_taskManager;

		/// <summary>
		/// Порт контроллера.
		/// </summary>
		private int m_comPort;

		/// <summary>
		/// Идентификатор пользователя.
		/// </summary>
		private ushort m_user;

		/// <summary>
		/// ПИН пользователя.
		/// </summary>
		private ushort m_pin;

		/// <summary>
		/// Серийный номер устройства.
		/// </summary>
		private uint m_serial;

		/// <summary>
		/// Транзакция с пользователем.
		/// </summary>
		private TransactionController m_transaction;

		/// <summary>
		/// Флаг инициализации дерева.
		/// </summary>
		private bool m_treebuild;
        
		/// <summary>
		/// Инвентарь.
		/// </summary>
		private SortedSet<ushort> m_inventory;

		/// <summary>
		/// Флаг активности линии связи.
		/// </summary>
		private bool m_link;

		/// <summary>
		/// Флаг тревоги.
		/// </summary>
		private bool m_alarm;
    }
}
