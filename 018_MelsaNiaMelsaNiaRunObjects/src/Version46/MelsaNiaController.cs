/*
 * Runs one controller link: it opens an optional SSH tunnel, then a MySQL connection to the
 * controller's database, then a TCP command channel, and only then marks the link as LINK_SET.
 * Once connected, ReadEventsAndUpdateStates is polled. It reads a status byte whose bits choose
 * which refreshes run, then clears that byte using the two sequence bytes from the same reply.
 * ExecuteCommands drains the react queue in _dataHolder and routes each react by source type.
 * Controller reacts that fail are put back for a later pass. Time sync, debug-row forwarding and
 * expired-log cleanup share _dbConnection and _comChannel, and _forceUpdateState links link-state
 * changes to the next poll.
 */
namespace MelsaNia.MelsaNiaRun.Objects.Version46
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using Channel;
    using Dependency;
    using DRAREREX.Misc;
    using MySql.Data.MySqlClient;
    using MelsaNia.MelsaNiaRun.Objects.Version46.Packets;
    using MelsaNia.MelsaNiaRun.Packets;
    using Objects;
    using Objects.IAS;
    using Packets;
    using Properties;
    using JaldeRen;

    // ReSharper disable once UnusedMember.Global
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Passed to delayDissconnection around time sync and used as the fallback default command
        /// timeout in buildConnectionString; the 30-day debug-mode check uses its own literal
        /// instead.
        /// </summary>
        private const Int32 DEACTIVATE_DEBUG_MODE_AFTER = 30;
        private const Int32 READ_EVENT_COUNT = 50;
        /// <summary>
        /// Address given to the status-byte read and clear packets.
        /// </summary>
        private const Int32 ADDRESS = 1;
        /// <summary>
        /// Held in milliseconds; each sleep divides it by 1000 to get the seconds fallback for the
        /// "_tcp_timeout" parameter.
        /// </summary>
        private const Int32 TCP_DEFAULT_TIMEOUT = 2000;
        /// <summary>
        /// Attempt count that executeCommand receives for the status-byte read and clear.
        /// </summary>
        private const Int32 MAX_NUMBER_OF_ATTEMTS = 3;
        private const Int32 RESTART_CONTROLLER_TIMEOUT = 60;
        private const Int32 MAX_READER_ADDR = 12;
        /// <summary>
        /// Besides its name, this value is also used as a 1000 ms pause in
        /// UpdateDateTimeWithFakeHwReset.
        /// </summary>
        private const Int32 MIN_VIRTUAL_READER_NUMBER = 1000;
        private const Int32 MAX_VIRTUAL_READER_NUMBER = 1063;
        /// <summary>
        /// Compared with a strict greater-than, so the silent sync runs on the first call after
        /// more than 4 hours.
        /// </summary>
        private const Int32 TIME_UPDATE_INTERVAL_IN_HOURS = 4;
        private const Int32 BUSY_LIMIT = 4;
        private const Int32 APPLY_TIMEOUT = 3000;

        /// <summary>
        /// Non-null only while a tunnel started successfully. When "_use_ssh" is set,
        /// buildConnectionString and connectTcp read the forwarded DbPort and TcpPort from it.
        /// </summary>
        private SshTunnel _sshTunnel;
        private BaseChannel _comChannel;
        private MySqlConnection _dbConnection;
        /// <summary>
        /// Holds the Ac, Bat, Dr, Tmp and Dec flags that SendStateToIntellect turns into state
        /// strings.
        /// </summary>
        private MelsaNiaState _state;
        private readonly MelsaNiaControllerDataHolder _dataHolder;
        private readonly MessageSenderWrapper _eventSender;
        /// <summary>
        /// Set by INIT or SET_PARAMS reacts and by OnLinkStateChanged. It makes the next poll
        /// refresh readers, inputs, outputs, zones, KONE groups and fatal errors whatever the
        /// status bits say, and that poll then resets it.
        /// </summary>
        private Boolean _forceUpdateState;
        private IControllersDataQuery _controllersDataQuery;
        /// <summary>
        /// Stays null until one expired-data sweep succeeds fully; after that it limits sweeps to
        /// one per 24 hours.
        /// </summary>
        private DateTime? _checkOldDebugLogsLastTime;
        private Boolean _fake_hw_reset;
        /// <summary>
        /// Largest number of expired jsDebug rows removed per script in one sweep; it is also
        /// compared with the deleted count to decide whether the sweep finished.
        /// </summary>
        private const UInt32 LIMIT_FOR_EXPIRED_DEBUG_RAWS = 50;
        private const Int32 READ_EVENTS_TIMEOUT_SEC = 2;
        private const Int32 DEFAULT_DELAY_DISCONNECTION_TIME = 5;
        private const Int32 ALWAYS_NUMBER = 65534;
        private const Int32 NEVER_NUMBER = 65535;
        private readonly BaseChildFactory _childFactory = new BaseChildFactory();

        /// <summary>
        /// Maps react action names to the command codes sent to readers.
        /// </summary>
        private readonly Dictionary<String, Int32> READER_REACT_TO_CODE = new Dictionary<String, Int32>()
        {
            { "OPEN_FOR_TIME", 0xA0 },
            { "OPEN", 0xB0 },
            { "CLOSE", 0xC0 },
            { "LOCK", 0xD0 },   // Unlocking
            { "UNLOCK", 0xD2 }  // Locking
        };

        /// <summary>
        /// Maps numeric access event codes to their resource descriptions.
        /// </summary>
        private readonly Dictionary<Int32, String> _accessInEventCodeToDescr = new Dictionary<Int32, String>()
        {
            { 0x01, Resources.AccessInEventCode1 },
            { 0x02, Resources.AccessInEventCode2 },
            { 0x05, Resources.AccessInEventCode5 },
            { 0x06, Resources.AccessInEventCode6 },
            { 0x0B, Resources.AccessInEventCode11 },
            { 0x0C, Resources.AccessInEventCode12 },
            { 0x09, Resources.AccessInEventCode9 },
            { 0x0A, Resources.AccessInEventCode10 },
            { 0xFE, Resources.AccessInEventCode254 }
        };

        private readonly List<AccessRequestStruct> _secondFactorWaitingList = new List<AccessRequestStruct>();
        private readonly List<AccessRequestStruct> _accessRequestList = new List<AccessRequestStruct>();
        private List<BaseChild> _children = new List<BaseChild>();
        /// <summary>
        /// Starts at construction time, so the first silent time sync comes more than 4 hours after
        /// the object is built.
        /// </summary>
        private DateTime _lastUpdateTime = DateTime.Now;
        /// <summary>
        /// When more than 10 minutes have passed since this time, ReadEventsAndUpdateStates reads
        /// events even if no events are pending.
        /// </summary>
        private DateTime _lastForcedEventUpdateTimeToKeepDbConnection = DateTime.Now;
        /// <summary>
        /// Starts true, so the first poll reads events whatever status bit 0 says.
        /// </summary>
        private Boolean _hasEventsToRead = true;
        //  When controller faced exception while fw version in t_controllers differ from controller version 
        private Boolean _autoReaderFwVersionUpdate = true;
        /// <summary>
        /// Script ids in debug mode. ReadDebugInfo does nothing while this list is empty, and the
        /// ids become its fileName filter.
        /// </summary>
        private List<String> _debugScriptIds = new List<String>();
        private ConcurrentDictionary<String, String> _readerAndUserActionToParam2 = new ConcurrentDictionary<String, String>();
        /// <summary>
        /// Maps special input numbers to the short state names BAT, AC, TMP and DR.
        /// </summary>
        private readonly Dictionary<Int32, String> _specialInputNumber2Name = new Dictionary<Int32, String>()
        {
            { 0x01, "BAT" },
            { 0x02, "AC" },
            { 0x03, "TMP" },
            { 0x04, "DR" }
        };

        private List<OnlineModeZoneRequest> _onlineModeRequests = new List<OnlineModeZoneRequest>();
        private List<OnlineModeZoneRequestToOperator> _onlineModeZoneRequestsToOperator = new List<OnlineModeZoneRequestToOperator>();
        private Dictionary<String, DateTime> _readerToLastDisarm = new Dictionary<String, DateTime>();

        // Hardware bug on the controller side:
        // In some measures packet that sets up delayDisconnection to some value (could be 30 mins) gets broken, 
        // and delayDisconnection gets default value (5 sec) after shutting down PC. In that case, we need to set it 
        // back to max time ==> we need to store last max value. As soon as delayDisconnection time expired
        // (going to default value 5) and there is at least one connected service, restore delay to the last used value
        private Int32 _lastDelayDisconnectionValue = DEFAULT_DELAY_DISCONNECTION_TIME;
        private Dictionary<Int32, Int32> _userIdsAndHashesFromController;

        private Random _random = new Random();

        /// <summary>
        /// Only stores its collaborators. No tunnel, database or TCP connection exists until
        /// StartCommunication runs.
        /// </summary>
        internal MelsaNiaController( MelsaNiaControllerDataHolder dataHolder, MessageSenderWrapper eventSender,
            IControllersDataQuery controllersDataQuery )
        {
            _dataHolder = dataHolder;
            _eventSender = eventSender;
            _controllersDataQuery = controllersDataQuery;
            this.DoorWasCracked = false;
        }

        public Boolean Connected => _comChannel.Connected;
        public Boolean? ChangeOnlineMode { get; set; }

        internal Boolean DoorWasCracked { get; private set; }

        /// <summary>
        /// Order matters: the SSH tunnel must come first, because buildConnectionString and
        /// connectTcp take its forwarded ports. The database connects before TCP. Each step that
        /// fails has already set LINK_LOST and slept, so this method only returns.
        /// </summary>
        public void StartCommunication()
        {
            // Repeated calls while the link is up do nothing, which keeps open connections from
            // being replaced.
            if( _dataHolder.State == LinkState.LINK_SET )
                return;

            Program.Log.Info( "Starting communication..." );

            var secure = connectSshIfNeeded();
            // The three-valued result means: null for no SSH needed, true for tunnel up, false for
            // tunnel failure. Only false stops the connect sequence.
            if(secure.HasValue && !secure.Value)
            {
                return;
            }

            if( !connectDb() ) return;

            if( !connectTcp() ) return;
            Program.Log.Info( "Connection established successfully." );
            // The ConnectionSecured text is attached only when a tunnel was actually started.
            _dataHolder.UpdateState( LinkState.LINK_SET, _dataHolder.Updating, secure.HasValue && secure.Value ? Resources.ConnectionSecured : null);
        }

        /// <summary>
        /// Any earlier tunnel is closed first, so a reconnect never leaves a stale one running.
        /// Returns null when "_use_ssh" is off. Returns false after setting LINK_LOST and sleeping
        /// when the tunnel fails to start.
        /// </summary>
        public Boolean? connectSshIfNeeded()
        {
            safeCloseSSHTunnel();
            Boolean needSSH = _dataHolder.Params.Value.GetParamAsBool( "_use_ssh" );
            String privateKey = _dataHolder.Params.Value.GetParam( "_ssh_private_key" );
            // The private key parameter may be stored as Base64; it is decoded before the tunnel
            // uses it.
            if (Base64.IsBase64(privateKey))
            {
                privateKey = Base64.DecodeFrom64(privateKey);
            }
            
            if( needSSH )
            {
                Program.Log.Debug( "Creating SSH tunnel..." );
                // The tunnel forwards the controller's "_ip_port", "_db_port" and port 80. Callers
                // then reach them through local ports on SshPorts.
                _sshTunnel = new SshTunnel( _dataHolder.Params.Value.GetParam( "_ip" ), "NDRintll",
                    _dataHolder.Params.Value.GetParamAsInt32( "_ip_port" ),
                    _dataHolder.Params.Value.GetParamAsInt32( "_db_port" ),
                    80,
                    privateKey
                    ); 
                if( !_sshTunnel.Start( out String reason ) )
                {
                    Int32 indexOfMoreInfo = reason.IndexOf( "More information" );
                    // The reason is cut at "More information", so "Auth failed. More information
                    // ..." becomes "Auth failed.". A match at index 0 or 1 leaves the text as it
                    // is.
                    if( indexOfMoreInfo > 1 ) //0 index found in this case is very strange
                    {
                        reason = reason.Substring( 0, indexOfMoreInfo ).Trim();
                    }
                    Program.Log.FatalFormat( "Failed to create SSH channel: {0}", reason );
                    _sshTunnel = null;
                    _dataHolder.UpdateState( LinkState.LINK_LOST, _dataHolder.Updating, String.Format( Resources.FaildSSHConnection, reason ) );

                    // The wait is _tcp_timeout seconds (the unit TcpChannel.Open takes), 2 by default
                    // (TCP_DEFAULT_TIMEOUT / 1000). This pauses the retry loop before the next
                    // connect attempt.
                    Thread.Sleep( _dataHolder.TryGetPositiveIntegerParam( "_tcp_timeout", TCP_DEFAULT_TIMEOUT / 1000 ) * 1000 );
                    return false;
                }
                Program.Log.Debug( "SSH tunnel established successfully." );
                return true;
            }
            Program.Log.Debug("SSH tunnel not required.");
            return null;
        }

        public Boolean connectDb()
        {
            // Two attempts with a "_tcp_timeout" pause after each failure. The break at the end of
            // the loop is reached only after Open succeeds.
            for( var i = 1; i <= 2; i++ )
            {
                try
                {
                    Program.Log.InfoFormat( "DbChannel Connecting (attempt {0}/{1})...", i, 2 );
                    // A new connection object is built on every attempt. buildConnectionString can
                    // throw when the tunnel is missing, and the catch below treats that as a
                    // failed attempt.
                    _dbConnection = new MySqlConnection( buildConnectionString() );
                    _dbConnection.Open();
                    Program.Log.Debug( "DbChannel Connected." );
                }
                catch( Exception ex )
                {
                    Program.Log.FatalFormat( "Failed to connect to database. Exception: {0}", ex.Message );
                    var exception = ex as MySqlException;
                    if( exception != null )
                    {
                        switch( exception.Number )
                        {
                            case 0:
                                Program.Log.Fatal( "Cannot connect to server" );
                                break;
                            case 1045:
                                Program.Log.Fatal( "Invalid username/password" );
                                break;
                            case 1129:
                                Program.Log.Fatal( "Host is blocked because of many connection errors" );
                                break;
                            default:
                                Program.Log.FatalFormat( "MySqlException.Number: {0}", exception.Number );
                                break;
                        }
                    }
                    // Only the second failure tears down the tunnel and reports LINK_LOST. The
                    // first failure just sleeps and retries.
                    if( i == 2 )
                    {
                        safeCloseSSHTunnel();
                        _dataHolder.UpdateState( LinkState.LINK_LOST, _dataHolder.Updating, String.Format( "{0}. {1}: {2}",
                            Resources.FailToConnectToDatabase, Resources.Reason, ex.Message ) );

                        Thread.Sleep( _dataHolder.TryGetPositiveIntegerParam( "_tcp_timeout", TCP_DEFAULT_TIMEOUT / 1000 ) * 1000 );
                        return false;
                    }

                    Thread.Sleep( _dataHolder.TryGetPositiveIntegerParam( "_tcp_timeout", TCP_DEFAULT_TIMEOUT / 1000 ) * 1000 );
                    continue;
                }
                break;
            }
            return true;
        }

        public Boolean connectTcp()
        {
            var needSSH = _dataHolder.Params.Value.GetParamAsBool( "_use_ssh" );
            try
            {
                _comChannel = new TcpChannel();
                var parameters = _dataHolder.Params;
                // Missing parameters return false without setting LINK_LOST and without sleeping.
                if( parameters == null || parameters.Value == null )
                {
                    return false;
                }

                var ip = String.Empty;
                var port = 0;
                if( needSSH )
                {
                    ip = "127.0.0.1";
                    port = _sshTunnel.SshPorts.TcpPort;
                }
                else
                {
                    ip = parameters.Value.GetParam( "_ip" );
                    port = parameters.Value.GetParamAsInt32( "_ip_port" );
                }
                _comChannel.Settings = new TcpChannel.TcpSettings { Ip = ip, Port = port };
                // The open timeout falls back to 5, while the retry sleeps fall back to 2 seconds.
                _comChannel.Open( _dataHolder.TryGetPositiveIntegerParam( "_tcp_timeout", 5 ) );
            }
            catch( ChannelException ex )
            {
                if( _dbConnection != null ) _dbConnection.Close();
                safeCloseSSHTunnel();
                Program.Log.FatalFormat( "Failed to open TCP communication port. Exception was thrown. {0}", ex );
                _dataHolder.UpdateState( LinkState.LINK_LOST, _dataHolder.Updating, String.Format( "{0}. {1}: {2}",
                    Resources.FailToConnectTcp, Resources.Reason, ex.Message ) );

                Thread.Sleep( _dataHolder.TryGetPositiveIntegerParam( "_tcp_timeout", TCP_DEFAULT_TIMEOUT / 1000 ) * 1000 );
                return false;
            }
            return true;
        }

        /// <summary>
        /// Nulling the field after Stop means repeated calls are harmless.
        /// </summary>
        private void safeCloseSSHTunnel()
        {
            if( _sshTunnel != null )
            {
                _sshTunnel.Stop();
                _sshTunnel = null;
            }
        }

        public void StopCommunication()
        {
            // Teardown only happens from LINK_SET or UPDATING. In any other state the call does
            // nothing.
            if( _dataHolder.State == LinkState.LINK_SET || _dataHolder.State == LinkState.UPDATING )
            {
                safeCloseAllConnectionsAndGenerateLinkLost( true );
            }
        }

        // Execute each TTA.timeout
        public void ReadEventsAndUpdateStates()
        {
            Byte statusByte;
            Byte[] SEQ;
            // SEQ holds the two bytes that followed the status byte in the reply. clearStatusByte
            // must echo them back at the end of the poll.
            Boolean success = readStatusByte( out statusByte, out SEQ );
            if( !success )
            {
                Program.Log.Error( "Failed to read status byte" );
                safeCloseAllConnectionsAndGenerateLinkLost( true );
                return;
            }

            //Bit 0 – event queue not empty (has new events)
            if( BitUtils.GetBit( statusByte, 0 ) || _hasEventsToRead ||
                ( DateTime.Now - _lastForcedEventUpdateTimeToKeepDbConnection ).TotalMinutes > 10 )
            {
                if( !readEvents() )
                {
                    Program.Log.Error( "Failed to read events or update states." );
                    safeCloseAllConnectionsAndGenerateLinkLost( true );
                    return;
                }
            }

            // Children get the current link state after events are read and before any state
            // refresh.
            _children.ForEach( ch => { ch.ParentStateUpdated( _dataHolder.State ); } );

            //Bit 1 – readers states has been changed
            if( _forceUpdateState || BitUtils.GetBit( statusByte, 1 ) || BitUtils.GetBit( statusByte, 4 ) )
            {
                if( !updateReadersStates() )
                {
                    Program.Log.Error( "Failed to update readers states" );
                    safeCloseAllConnectionsAndGenerateLinkLost( true );
                    return;
                }
            }

            //Bit 2 – inputs has been changed
            if( _forceUpdateState || BitUtils.GetBit( statusByte, 2 ) )
            {
                if( !updateInputsStates() )
                {
                    Program.Log.Error( "Failed to update inputs states" );
                    safeCloseAllConnectionsAndGenerateLinkLost( true );
                    return;
                }
            }

            //Bit 3 – outputs has been changed
            if( _forceUpdateState || BitUtils.GetBit( statusByte, 3 ) )
            {
                if( !updateOutputsStates() )
                {
                    Program.Log.Error( "Failed to update outputs states" );
                    safeCloseAllConnectionsAndGenerateLinkLost( true );
                    return;
                }
            }

            //Bit 5 – zones has been changed
            if( _forceUpdateState || BitUtils.GetBit( statusByte, 5 ) )
            {
                // A failure here tears the link down but does not return, so the KONE and script
                // checks and the status-byte clear still run.
                if( !updateZonesStates() )
                {
                    Program.Log.Error( "Failed to update zones states" );
                    safeCloseAllConnectionsAndGenerateLinkLost( true );
                }
            }

            //Bit 6 – KONE has been changed
            if( _forceUpdateState || BitUtils.GetBit( statusByte, 6 ) )
            {
                if( !updateEvriDorsStates() )
                {
                    Program.Log.Error( "Failed to update KONE states" );
                    safeCloseAllConnectionsAndGenerateLinkLost( true );
                }
            }

            //Bit 7 – script fail
            if( _forceUpdateState || BitUtils.GetBit( statusByte, 7 ) )
            {
                // Bit 7 reads fatal errors for every known script id, not only the scripts in
                // debug mode.
                var scripts = Scripts.Inst.GetScriptIds();
                readFatalErrors( scripts );
            }

            _forceUpdateState = false;
            // The clear round trip is skipped when the status is 0x00. For example, 0x05 (bits 0
            // and 2) reads events and inputs and then clears with SEQ.
            if( statusByte != 0 && !clearStatusByte( SEQ ) )
            {
                Program.Log.Error( "Failed to clear status byte" );
                safeCloseAllConnectionsAndGenerateLinkLost( true );
            }
        }

        private String buildConnectionString()
        {
            var parameters = _dataHolder.Params.Value;
            String ip, port;
            if( parameters.GetParamAsBool( "_use_ssh" ) )
            {
                ip = "127.0.0.1";
                if( _sshTunnel == null )
                {
                    throw new Exception( "Initialization error! Reconnect..." );
                }
                port = _sshTunnel.SshPorts.DbPort.ToString();
            }
            else
            {
                ip = parameters.GetParam( "_ip" );
                port = parameters.GetParam( "_db_port" );
            }
            const String db = "dbNAS";
            const String user = "dbUser";
            const String password = "<db-password>";
            Int32 connectionTimeout = _dataHolder.TryGetPositiveIntegerParam( "_db_conn_timeout", 15 );
            Int32 commandTimeout = _dataHolder.TryGetPositiveIntegerParam( "_db_command_timeout", DEACTIVATE_DEBUG_MODE_AFTER );
            return String.Format( "SERVER={0};PORT={1};DATABASE={2};UID={3};PASSWORD={4};Connection Timeout={5};default command timeout={6};"
                                  +"SslMode=None;"       // NO SSL MODE
                                  , ip, port, db, user, password, connectionTimeout, commandTimeout );
        }

        /// <summary>
        /// Success means only that executeCommand returned a reply packet.
        /// </summary>
        private bool clearStatusByte( byte[] SEQ )
        {
            var clearStatusBytePacket = new ClearStatusBytePacket( ADDRESS, SEQ );
            return executeCommand( clearStatusBytePacket, MAX_NUMBER_OF_ATTEMTS, _dataHolder.IsAllLogLevel ) != null;
        }

        /// <summary>
        /// The reply needs at least 3 bytes. For example, {0x06, 0x12, 0x34} gives status 0x06
        /// (bits 1 and 2) and SEQ {0x12, 0x34}. A shorter or missing reply returns false with
        /// status 0 and a null SEQ.
        /// </summary>
        private Boolean readStatusByte( out Byte statusByte, out Byte[] SEQ )
        {
            var readStatusBytePacket = new ReadStatusBytePacket( ADDRESS );
            var statusBytePacket = executeCommand( readStatusBytePacket, MAX_NUMBER_OF_ATTEMTS, _dataHolder.IsAllLogLevel );
            if( statusBytePacket == null || statusBytePacket.Command.Length < 3 )
            {
                statusByte = 0x00;
                SEQ = null;
                return false;
            }

            statusByte = statusBytePacket.Command[0];
            SEQ = new[] { statusBytePacket.Command[1], statusBytePacket.Command[2] };
            return true;
        }

        public void ExecuteCommands()
        {
            // Controller reacts that fail are collected here and re-queued only after the loop.
            // Putting them straight back would make the same loop dequeue them again and never
            // finish.
            var delayedReact = new Queue<Msg>();

            Msg react;
            while( _dataHolder.Reacts.TryDequeue( out react ) )
            {
                // INIT and SET_PARAMS force a full state refresh on the next poll, whatever source
                // type the react has.
                if( react.Action == "INIT" || react.Action == "SET_PARAMS" )
                {
                    _forceUpdateState = true;
                }

                try
                {
                    // Source types not listed here are dropped without a result.
                    switch( react.SourceType )
                    {
                        case "MELSANIA": // controller react
                            if( !handleControllerReact( react ) )
                            {
                                Program.Log.InfoFormat( "Saving react to execute after connection restored: {0}", react );
                                delayedReact.Enqueue( react );
                            }
                            break;
                        case "MELSANIA_READER":
                            handleReaderReact( react );
                            break;
                        case "MELSANIA_INPUT":
                            handleInputReact( react );
                            break;
                        case "MELSANIA_OUTPUT":
                            handleOutputReact( react );
                            break;
                        case "MELSANIA_IO16":
                            handleIoxWindaReact( react );
                            break;
                        case "MELSANIA_VIRTUAL_READER":
                            handleVirtualReaderReact( react );
                            break;
                        case "MELSANIA_IO16_INPUT":
                            handleIO16InputReact( react );
                            break;
                        case "MELSANIA_ZONE":
                            handleZoneReact( react );
                            break;
                        case "MELSANIA_KONE_GROUP":
                            handleKoneGroupReact( react );
                            break;
                        case "CYROVEX_SCRIPT":
                            handleScriptReact( react );
                            break;
                    }
                }
                catch( Exception ex )
                {
                    Program.Log.ErrorFormat( "Failed to execute command. Msg: {0} Exception: {1}", react, ex );
                    _dataHolder.SendCommandResult( react, false, null, ex.Message );
                }
            }

            while( delayedReact.Count > 0 )
            {
                _dataHolder.Reacts.Enqueue( delayedReact.Dequeue() );
            }

            if( _dataHolder.State == LinkState.LINK_SET )
            {
                // The disconnection delay is only checked while the link is set.
                restoreDelayDisconnectionToDefault();
            }
        }

        /// <summary>
        /// Handles at most one delayed react per call. Its boolean result is ignored, and it is not
        /// re-queued on failure.
        /// </summary>
        public void ExecuteDelayedReacts()
        {
            DelayedReact delayedReact;
            if( _dataHolder.TryGetDelayedReact( out delayedReact ) )
            {
                try
                {
                    handleControllerReact( delayedReact.Command );
                }
                catch( Exception ex )
                {
                    Program.Log.ErrorFormat( "Failed to execute delayed react. Msg: {0} Exception: {1}", delayedReact.Command, ex );
                    _dataHolder.SendCommandResult( delayedReact.Command, false, null, ex.Message );
                }
            }
        }

        /// <summary>
        /// The link-state name is always the last entry. For example, Ac and Bat set while LINK_SET
        /// gives "AC","BAT","LINK_SET" before filtering.
        /// </summary>
        public void SendStateToIntellect()
        {
            var actualState = new List<String>();
            if( _state.Ac ) actualState.Add( "AC" );
            if( _state.Bat ) actualState.Add( "BAT" );
            if( _state.Dr ) actualState.Add( "DR" );
            if( _state.Tmp ) actualState.Add( "TMP" );
            if( _state.Dec ) actualState.Add( "DEC_OFF" );

            if( _dataHolder.Updating ) actualState.Add( "UPDATING" );
            actualState.Add( _dataHolder.State.ToString() );

            List<String> clearedStates;
            // With no flags set and not updating, only the link state is sent, for example just
            // LINK_SET or LINK_LOST.
            if( actualState.Count == 1 ) //if link state only - don't need removing
            {
                clearedStates = actualState;
            }
            else
            {
                clearedStates = new List<String>();
                //this removing gonna be in the site manager - if it will be one element - we gonna set it, if another - remove and set.
                clearedStates = actualState.FindAll( v => v != LinkState.LINK_SET.ToString() );
            }
            if( _dataHolder.Params.Value.GetParamAsBool( "_use_ssh" ) && _sshTunnel != null )
            {
                // The replacement only finds LINK_SET when it is the single entry, turning it into
                // LINK_SET_SECURED. In the multi-entry case LINK_SET was already removed.
                clearedStates = clearedStates.Select( s => s.Replace( LinkState.LINK_SET.ToString(), LinkState.LINK_SET_SECURED.ToString() ) ).ToList();
            }
            StatesManager.Inst.UpdateState( _dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, clearedStates.ToArray() );
        }

        /// <summary>
        /// Called when the link becomes set. The disconnection delay is extended to 30 first. A
        /// failed time send or description read is reported to the operator but does not drop the
        /// link.
        /// </summary>
        private void sendTimeAndReadDescription()
        {
            //Voodoo magic
            Thread.Sleep( 250 );
            delayDissconnection( DEACTIVATE_DEBUG_MODE_AFTER );
            if( sendTime() )
            {
                Program.Log.InfoFormat( "sendTime success" );
            }
            else
            {
                _dataHolder.SendErrorMessage( Resources.FailUpdateTime );
            }
            Thread.Sleep( 250 );
            if( readDescriptionFromController() )
            {
                Program.Log.InfoFormat( "readDescriptionFromController success" );
            }
            else
            {
                _dataHolder.SendErrorMessage( Resources.FailReadDescription );
            }
        }

        /// <summary>
        /// On LINK_SET, time and description go out before children, the site manager and zone
        /// storage hear about the change. Setting _forceUpdateState makes the next poll refresh
        /// every state group.
        /// </summary>
        public void OnLinkStateChanged()
        {
            if( _dataHolder.State == LinkState.LINK_SET )
            {
                sendTimeAndReadDescription();
            }

            foreach( var child in _children )
            {
                child.ParentStateUpdated( _dataHolder.State );
            }

            var siteManager = ListOfSiteManagers.Instance.FindByControllerId( _dataHolder.Params.Value );
            if( siteManager != null )
            {
                if( _dataHolder.State == LinkState.LINK_SET )
                    siteManager.OnControllerConnected();
                else siteManager.OnControllerDisconnected();
            }
            ZoneStorage.Instance.OnNewEvent( new ControllerLinkStateChangedEvent( _dataHolder.Params.Value.SourceId, _dataHolder.State ) );
            _forceUpdateState = true;
        }

        /// <summary>
        /// Builds a new list on each call, so callers may change it without affecting later calls.
        /// </summary>
        public List<String> GetConnectionRelatedParameters()
        {
            return new List<String>()
            {
                "_ip",
                "_ip_port",
                "_db_port",
                "_disable_connection"
            };
        }

        /// <summary>
        /// A pending fake hardware reset takes priority over the periodic sync. _lastUpdateTime is
        /// reset even when sendTime fails, so a failed sync waits another full interval.
        /// </summary>
        public void UpdateDateTimeIfNeeded()
        {
            if( _fake_hw_reset )
            {
                UpdateDateTimeWithFakeHwReset();
                return;
            }

            if( ( DateTime.Now - _lastUpdateTime ).TotalHours > TIME_UPDATE_INTERVAL_IN_HOURS )
            {
                if( sendTime() )
                {
                    Program.Log.Info( "Time updated in silent mode" );
                }
                else
                {
                    Program.Log.Warn( "Failed to update time in silent mode." );

                }
                _lastUpdateTime = DateTime.Now;
            }
        }

        /// <summary>
        /// The disconnection delay is raised to 30 around the sequence and set back to 5 at the
        /// end, whether or not the time send succeeds.
        /// </summary>
        public void UpdateDateTimeWithFakeHwReset()
        {
            if( !_fake_hw_reset ) return;

            delayDissconnection( DEACTIVATE_DEBUG_MODE_AFTER, true );

            if( sendTime() )
            {
                Program.Log.Info( "Time updated after receiving event with time from the future" );

                Thread.Sleep( MIN_VIRTUAL_READER_NUMBER ); //time for controller to update scripts

                // After a 1000 ms pause, passes gc_scripts, paramValue3, 101, paramValue1 and
                // nas_mode to updateFieldAndWaitUntilChanged with a 30 000 ms limit.
                var result = updateFieldAndWaitUntilChanged( "gc_scripts", "paramValue3", 101, "paramValue1", "nas_mode", 30 * 1000 );
                // The result starts as CMD_FAIL, and only Success changes it to CMD_DONE. Any
                // other result is reported as a failure. The event is sent only when sendTime
                // succeeded.
                Msg command = new Msg( _dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, ReactType.CMD_FAIL );

                if( result == UpdateAndWaitResult.Timeout || result == UpdateAndWaitResult.Failure )
                {
                    Program.Log.WarnFormat( "Failed FAKE_HW_RESET. Result: {0}", result );
                }
                else if( result == UpdateAndWaitResult.Success )
                {
                    Program.Log.Debug( "FAKE_HW_RESET was done successfully" );
                    command.Action = ReactType.CMD_DONE;
                }
                command.SetParam( "param0", "SEND_TIME" );
                _eventSender.SendEvent( command );
            }
            else
            {
                Program.Log.Warn( "Failed to update time in UpdateDateTimeWithFakeHwReset" );
            }

            _lastUpdateTime = DateTime.Now;
            delayDissconnection( DEFAULT_DELAY_DISCONNECTION_TIME, true );
        }

        /// <summary>
        /// Housekeeping runs on every call, even with no debug scripts. The query takes at most 50
        /// jsDebug rows for the debug scripts, in id order. Each row is forwarded as a
        /// JS_DEBUG_ROW, then exactly those ids are deleted so no row is sent twice.
        /// </summary>
        public void ReadDebugInfo()
        {
            checkIfItsTimeToDisableDebugMode();
            checkExpiredDebugData();

            if( _debugScriptIds.Count == 0 )
                return;

            readFatalErrors( _debugScriptIds );

            var whereClause = buildWhereClause( "fileName", _debugScriptIds );
            var debugCommand = _dbConnection.CreateCommand();
            debugCommand.CommandText = String.Format( "SELECT {0},{1},{2},{3},{4} FROM {5} {6} ORDER BY {7} LIMIT 50",
            "id",// 0
            "time",// 1
            "fileName",// 2
            "line",// 3
            "message",// 4
            "jsDebug",// 5
            whereClause, //6
            "id");// 7

            try
            {
                var timeRaws = new List<String>();
                using( var result = debugCommand.ExecuteReader() )
                {
                    while( result.Read() )
                    {
                        timeRaws.Add( result["id"].ToString() );
                        var logMsg = new Msg( _dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, ReactType.JS_DEBUG_ROW );
                        // Angle brackets in the message are replaced with braces before it is
                        // forwarded.
                        logMsg.SetParam( "message", result["message"].ToString().Replace( '<', '{' ).Replace( '>', '}' ) );
                        logMsg.SetParam( "filename_script_id", result["fileName"].ToString() );
                        logMsg.SetParam( "line", result["line"].ToString() );
                        logMsg.SetParam( "datetime", result.GetDateTime( "time" ).ToString( "yyyy-MM-dd HH:mm:ss.fff" ) );
                        _eventSender.SendEvent( logMsg );
                    }
                }
                // The delete is skipped when nothing was read. If an exception happens after some
                // rows were sent but before the delete, those rows stay in jsDebug and are sent
                // again on the next call.
                if( timeRaws.Count > 0 )
                {
                    debugCommand = _dbConnection.CreateCommand();
                    debugCommand.CommandText = String.Format( "DELETE FROM {0} {1}", "jsDebug", buildWhereClause( "id", timeRaws ) );
                    debugCommand.ExecuteNonQuery();
                }
            }
            catch( Exception e )
            {
                Program.Log.InfoFormat( "Failed to read Active state from the controller. Query: {0} Exception: {1}", debugCommand.CommandText, e.Message );
            }
        }

        /// <summary>
        /// For each script whose debug mode was activated more than 30 days ago, sends an update
        /// that sets "_debug_mode" to 0. Math.Abs makes a future activation date count too. The
        /// message is sent again on each call while the condition holds.
        /// </summary>
        private void checkIfItsTimeToDisableDebugMode()
        {
            Scripts.Inst.GetScriptIds().ForEach( scriptId =>
            {
                var scriptParams = Scripts.Inst.GetParams( scriptId );
                if( scriptParams != null )
                {
                    var lastActivatedAt = scriptParams.GetWhenDebugModeWasActivated();
                    if( lastActivatedAt.HasValue )
                    {
                        if( Math.Abs( ( DateTime.Now - lastActivatedAt.Value ).TotalDays ) > 30 )
                        {
                            Msg react = CoreMessageHelper.GetUpdateObjectMessage( "CYROVEX_SCRIPT",
                                scriptId, new Dictionary<String, Object> { { "_debug_mode", 0 } } );
                            Program.Log.InfoFormat( "Debug mode activated longer than 30 days. ScriptId: {0}", scriptId );
                            _eventSender.SendEvent( react );
                        }
                    }
                }
            } );
        }

        private void checkExpiredDebugData()
        {
            if( _checkOldDebugLogsLastTime != null )
            {
                if( ( DateTime.Now - _checkOldDebugLogsLastTime.Value ).TotalHours < 24 )
                {
                    return;
                }
            }

            // The non-short-circuit & runs both checks even when the first fails. The timestamp is
            // stored only when both succeed, so a failed sweep is retried on the next call instead
            // of after 24 hours.
            if( checkExpiredDebugLogs() & checkExpiredFatalErrors() )
            {
                _checkOldDebugLogsLastTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Each script with parameters gets its own query, keyed by its "_remove_older_than" day
        /// count. An exception returns false at once and skips the scripts not yet checked.
        /// </summary>
        private Boolean checkExpiredDebugLogs()
        {
            Boolean fullyChecked = true;
            foreach( var id in Scripts.Inst.GetScriptIds() )
            {
                var scriptParams = Scripts.Inst.GetParams( id );
                if( scriptParams != null )
                {
                    Int32 daysToKeepLogs = scriptParams.GetParamInt( "_remove_older_than" );
                    var debugCommand = _dbConnection.CreateCommand();

                    //MySQL doesn't have kind of function DATEADD so have to use TIMESTAMPDIFF
                    debugCommand.CommandText = String.Format( "SELECT * FROM {0} WHERE {4} = @scriptId AND TIMESTAMPDIFF(DAY, {1}, NOW()) > {2} ORDER BY {1} LIMIT {3}",
                        "jsDebug", "time", daysToKeepLogs, LIMIT_FOR_EXPIRED_DEBUG_RAWS, "fileName" );
                    debugCommand.Parameters.AddWithValue( "@scriptId", id );

                    var deletedRaws = new List<Tuple<String, String, String, String, String>>();
                    try
                    {
                        var ids = new List<String>();
                        using( var result = debugCommand.ExecuteReader() )
                        {
                            while( result.Read() )
                            {
                                deletedRaws.Add( new Tuple<String, String, String, String, String>(
                                    result["id"].ToString(), result["time"].ToString(),
                                    result["fileName"].ToString(), result["line"].ToString(), result["message"].ToString() ) );

                                ids.Add( result["id"].ToString() );
                            }
                        }
                        // The same command object is reused for the delete. Its @scriptId
                        // parameter stays attached but the DELETE text does not use it.
                        if( ids.Count > 0 )
                        {
                            var whereClause = buildWhereClause( "id", ids );
                            debugCommand.CommandText = String.Format( "DELETE FROM {0} {1}", "jsDebug", whereClause );
                            debugCommand.ExecuteNonQuery();
                        }
                    }
                    catch( Exception ex )
                    {
                        Program.Log.InfoFormat( "Failed to check expired debug data. Ex: {0}", ex.ToString() );
                        return false;
                    }

                    deletedRaws.ForEach( item =>
                    {
                        Program.Log.InfoFormat( "Expired raw from {0} was removed. Data: {1}|{2}|{3}|{4}|{5}", "jsDebug",
                            item.Item1, item.Item2, item.Item3, item.Item4, item.Item5 );
                    } );

                    // The operator gets one INFO event per script, and only when that script lost
                    // rows.
                    if( deletedRaws.Count > 0 )
                    {
                        String operatorMessage = String.Format( "{0} raws from {1} related to script {2} were removed", deletedRaws.Count, "jsDebug", id );
                        var message = new Msg( _dataHolder.Params.Value.SourceType, _dataHolder.Params.Value.SourceId, ReactType.INFO );
                        message.SetParam( "param0", operatorMessage );
                        _eventSender.SendEvent( message );
                    }

                    // fullyChecked becomes false when a script lost between 1 and 49 rows. For
                    // example, 12 deleted rows means the 24-hour stamp is not stored, while 0 or
                    // exactly 50 leave fullyChecked true.
                    if( deletedRaws.Count != 0 && deletedRaws.Count != LIMIT_FOR_EXPIRED_DEBUG_RAWS )
                    {
                        fullyChecked = false;
                    }
                }
            }
            return fullyChecked;
        }
    }
}
