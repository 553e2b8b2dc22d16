/*
 * Root node of the manager tree. It handles core messages, keeps the view form in step with its
 * parameters, and builds the camera map when a CHECK_PASSED message arrives. Form work goes
 * through _viewForm.Invoke so it runs on the form's thread. Camera controls live on a separate STA
 * thread that fillCamSyncMap starts and Release stops. Operator actions from the form return
 * through TemplateReactOccurs and PersonFileRequested, which turn them into outgoing messages.
 * Most handlers use _viewForm and assume CreateViewForm has already run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Threading;
using DRAREREX.Misc;
using DebugForm;
using EditorWpf;
using QuadeDor.event_manager_run.Properties;
using JaldeRen;
using DRAREREX.LocalizationForm;

namespace QuadeDor
{
    internal class Root : ManagerTreeBase, ILogicController
    {
        #region Fields
        /// <summary>
        /// Loop flag for camThreadProc. It is set just before the thread starts and cleared by
        /// Release so the loop ends.
        /// </summary>
        private bool _camThreadAlive;
        private Thread _camThread;
        /// <summary>
        /// Guards onInit so the field lists are parsed and CHECK_INIT is sent only on the first
        /// init.
        /// </summary>
        private bool _inited;
        private ViewForm _viewForm;
        /// <summary>
        /// Taken from ACTIVATE's user_id and empty until then. It is written into PUSH_BUTTON
        /// messages.
        /// </summary>
        private string _operatorId;
        private List<Tuple<string, string>> _fieldToNameSync;    //параметр уд. для отображения --- читабельная информация
        /// <summary>
        /// Maps each camera id to the IP of the host serving it; fillCamSyncMap fills it. The same
        /// dictionary object is passed to the camera thread and exposed through CamsSync.
        /// </summary>
        private Dictionary<string, string> _camIdToIPSync;
        /// <summary>
        /// Created on the camera thread, so it stays null until that thread has run.
        /// </summary>
        private CamHelper _camHelper;
        #endregion

        #region Properties
        internal IEnumerable<Tuple<string, string>> FieldsSync
        {
            get
            {
                return _fieldToNameSync;
            }
        }
        internal IReadOnlyDictionary<string, string> CamsSync
        {
            get
            {
                return _camIdToIPSync;
            }
        }
        #endregion

        #region Events
        public event EventHandler<PersonPhotoSentArgs> OnPersonPhotoSent;
        #endregion

        #region Constructor
        public Root( string id, CreateChildDelegate creator )
            : base( id, creator )
        {
            _operatorId = string.Empty;
            _inited = false;
            _fieldToNameSync = new List<Tuple<string, string>>();
            _camIdToIPSync = new Dictionary<string, string>();

            _camThreadAlive = false;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Body of the camera thread. args is the tuple built in fillCamSyncMap: host-to-camera
        /// counts and camera-id-to-IP. It builds the helper, wires the helper's lookup and refresh
        /// methods into the view form's adapter settings, then idles until stopped.
        /// </summary>
        private void camThreadProc( object args )
        {
            Tuple<Dictionary<string, int>, Dictionary<string, string>> argsAsTuple = args as Tuple<Dictionary<string, int>, Dictionary<string, string>>;

            //в этом же потоке создавать контролы мониторинга
            _camHelper = new CamHelper( argsAsTuple.Item1, argsAsTuple.Item2 );
            AdaptSettings adaptSettings = new AdaptSettings();
            adaptSettings.PERSON_PARAMS_PREFIX = "rule_service_pfmt";
            adaptSettings.PHOTO_FOLDER = @"Bmp\Person";
            adaptSettings.PERSON_ID_PARAM = "param1";
            adaptSettings.GetCamControlByCamId = new AdaptSettings.GetCamControlByCamIdDelegate( _camHelper.GetCamMonitorControl );
            adaptSettings.DoRefreshAllCameras = new AdaptSettings.RefreshAllCameras( _camHelper.SetupAllCameras );
            _viewForm.SetSettings( adaptSettings );

            // Keeps this STA thread alive, pumping its messages and checking every 100 ms, until
            // Release clears _camThreadAlive.
            while( _camThreadAlive )
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep( 100 );
            }
        }

        public void CreateViewForm( string coreId )
        {
            _viewForm = new ViewForm( coreId, null, this );
            _viewForm.Show();
        }

        /// <summary>
        /// Clearing the flag lets the thread's loop exit within about one 100 ms sleep. If the
        /// thread has not ended after 2 s it is aborted. Nothing happens when the thread was never
        /// started.
        /// </summary>
        public override void Release()
        {
            if( _camThreadAlive )
            {
                _camThreadAlive = false;
                if( !_camThread.Join( 2000 ) )
                {
                    _camThread.Abort();
                }
            }
        }

        private void notifyChangeTemplate( Template source )
        {
            _viewForm.TemplateChanged( source );
        }

        internal void OnTemplateChanged( Template source )
        {
            // Control.Invoke runs the update on the thread that owns _viewForm and blocks until it
            // finishes.
            _viewForm.Invoke( new Action<Template>( notifyChangeTemplate ), new object[] { source } );
        }

        #region Message Handling
        /// <summary>
        /// Reads a Base64 parameter and decodes it with the system default code page. It splits the
        /// text into records on \x0002 and each record on \x0001. Only records with exactly two
        /// non-empty parts become (field, display name) pairs. Example: "card\x0001Card\x0002bad"
        /// yields ("card", "Card") and drops "bad". Pairs are appended, so both calls in onInit add
        /// to the same list.
        /// </summary>
        private void parseFieldsSync( string param )
        {
            foreach( string entry in Encoding.Default.GetString( Convert.FromBase64String( DrarerexParams.GetParam( param ) ) )
                .Split( new char[] { '\x0002' }, StringSplitOptions.RemoveEmptyEntries ) )
            {
                string[] splitted = entry.Split( new char[] { '\x0001' }, StringSplitOptions.RemoveEmptyEntries );
                if( 2 == splitted.Length )
                {
                    _fieldToNameSync.Add( Tuple.Create<string, string>( splitted[ 0 ], splitted[ 1 ] ) );
                }
            }
        }
        

        /// <summary>
        /// Builds the camera-to-IP map and starts the camera thread. It searches
        /// slave_to_slave_sync for a block made of this machine's name, \x0001, one or more
        /// Destination\x0002IP\x0003 entries, and a closing \x0004. Its pairs are added to hostToIp
        /// only when exactly one such block exists. hostToIp starts with this machine mapped to
        /// 127.0.0.1.
        /// </summary>
        private void fillCamSyncMap( ref Msg message )
        {
            Regex regSlaveToAliases = new Regex( string.Format( @"({0})\x0001((?<Destination>[^\x0002\x0004]+)\x0002(?<IP>[^\x0003]+)\x0003)+\x0004", Environment.MachineName ) );
            //host to address of cam server
            MatchCollection mathes = regSlaveToAliases.Matches( message.GetParam( "slave_to_slave_sync" ) );
            var hostToIp = new Dictionary<string, string>() { { Environment.MachineName, "127.0.0.1" } };
            if( 1 == mathes.Count ) //only one template
            {
                Enumerable.Range( 0, mathes[ 0 ].Groups[ "IP" ].Captures.Count )
                    .ToList()
                    .ForEach( m => hostToIp[ mathes[ 0 ].Groups[ "Destination" ].Captures[ m ].Value ] =
                        mathes[ 0 ].Groups[ "IP" ].Captures[ m ].Value
                    );
            }

            // cam_to_slave_sync holds camId\x0001host records separated by \x0002. A camera is
            // mapped only when its host is known. Example: "c7\x0001PC2", with PC2 mapped to ipB,
            // gives c7 → ipB. A camera with an unknown host is left out.
            foreach( string pair in message.GetParam( "cam_to_slave_sync" ).Split( new char[] { '\x0002' }, StringSplitOptions.RemoveEmptyEntries ) )
            {
                string[] splitted = pair.Split( new char[] { '\x0001' } );
                if( hostToIp.ContainsKey( splitted[ 1 ] ) )
                {
                    _camIdToIPSync[ splitted[ 0 ] ] = hostToIp[ splitted[ 1 ] ];
                }
            }

            // Each template's host/camera list. Empty lists are dropped, so when no template has
            // cameras the count map below stays empty.
            List<List<Tuple<string, string>>> templateCamsList = FindAllChildren<Template>( x => true, false )
                .Select( t => t.GetTemplateHostToCamInfo() )
                .Where( list => list.Count > 0 )
                .ToList();
            
            // Distinct IP values from the camera map; several cameras on one host collapse into
            // one entry.
            List<string> hostList = _camIdToIPSync
                .GroupBy( s => s.Value )
                .Select( s => s.Key )
                .ToList();

            Dictionary<string, int> hostToCamCount = new Dictionary<string, int>();

            if( templateCamsList.Count > 0 )
            {
                hostList.ForEach( host => 
                {
                    // The count for each IP is the largest number of entries with that Item1 in
                    // any single template's list. Example: two templates with two and one matching
                    // entries give 2.
                    hostToCamCount[ host ] = templateCamsList.Max( l => l.Count( ctl => ctl.Item1 == host ) );
                } );
            }

            // The flag must be true before Start, or the thread's loop would exit immediately
            // after setup.
            _camThreadAlive = true;
            _camThread = new Thread( camThreadProc );
            // The apartment state must be set before Start; STA is needed for the controls created
            // on this thread.
            _camThread.SetApartmentState( ApartmentState.STA );
            _camThread.Start( Tuple.Create<Dictionary<string, int>, Dictionary<string, string>>( hostToCamCount, _camIdToIPSync ) );
        }

        /// <summary>
        /// Parameter values are read on the calling thread. Only RefreshMainFormLocation, given the
        /// monitor, layout flags and pos_x/pos_y/pos_w/pos_h rectangle, runs on the form's thread.
        /// </summary>
        private void setupViewFormPlacement()
        {
            _viewForm.Invoke( new Action<Placement>( ( Placement p ) =>
            {
                _viewForm.RefreshMainFormLocation( p );
            } ),
                new object[] { new Placement( DrarerexParams.GetParamAsInt32( "monitor" ), DrarerexParams.GetParamAsBool( "fixed_layout" ), DrarerexParams.GetParamAsBool( "top_level" ),
                    new Rectangle( DrarerexParams.GetParamAsInt32( "pos_x" ), DrarerexParams.GetParamAsInt32( "pos_y" ), DrarerexParams.GetParamAsInt32( "pos_w" ), DrarerexParams.GetParamAsInt32( "pos_h" ) ) ) } );
        }

        private void setupViewFormShowConfig()
        {
            string protoColor = DrarerexParams.GetParam( "proto_color" );
            Color defColor = SystemColors.Control;
            Color protoColorAsColor = Utils.ParseCOLORREF( protoColor, defColor );
            // ShowConfiguration is built from the current parameters on the calling thread, then
            // applied on the form's thread.
            _viewForm.Invoke( new Action<ShowConfiguration>( ( ShowConfiguration c ) =>
            {
                _viewForm.SetShowConfig( c );
            } ),
                new object[] { new ShowConfiguration( this.DrarerexParams ) } );
        }

        protected override void onInit( Msg message )
        {
            // Base init runs on every call; everything after the guard runs once. Camera setup
            // does not happen here; it waits for CHECK_PASSED in onMessage.
            base.onInit( message );
            if( _inited ) return;
            _inited = true;
            
            parseFieldsSync( "fields_sync" );
            parseFieldsSync( "ex_fields_sync" );
            sendMessage( "CHECK_INIT" );

            setupViewFormShowConfig();
            setupViewFormPlacement();
        }

        private bool areParamsChanged( Msg oldParams, params string[] paramNames )
        {
            // True if any named parameter's old value differs from its current value as an exact
            // string comparison. With no names it returns false.
            return paramNames.Any( p => oldParams.GetParam( p ) != DrarerexParams.GetParam( p ) );
        }

        protected override void onSetParams( Msg oldParams )
        {
            // Placement and display settings are reapplied only when one of their own parameters
            // changed, so unrelated updates leave the form as it is.
            base.onSetParams( oldParams );
            //top_level, fixed_layout,pos_x, pos_y, pos_w,pos_h,monitor
            if( areParamsChanged( oldParams, "top_level", "fixed_layout", "pos_x", "pos_y", "pos_w", "pos_h", "monitor" ) )
            {
                setupViewFormPlacement();
            }
            //"show_type", "prop_show","show_time", "select_type", "show_last_info", "hide_confirmed", "can_be_cleared", "max_show","hide_l_type", "hide_l_event", "user_l_mode", "proto_color"
            if( areParamsChanged( oldParams, "prop_show", "show_type", "show_time", "select_type", "show_last_info", "hide_confirmed",
                "can_be_cleared", "max_show", "hide_l_type", "hide_l_event", "user_l_mode", "proto_color" ) )
            {
                setupViewFormShowConfig();
            }
        }
        #endregion

        #region Actions Handling
        private void changeGUIFormLogicVisibility( bool forcedHide )
        {
            _viewForm.ChangeVisibility( forcedHide );
        }

        private void externalApprove( string guid )
        {
            _viewForm.ApproveEvent( guid );
        }
        #endregion

        protected override void onMessage( Msg message )
        {
            // Actions not listed here are ignored.
            switch( message.Action )
            {
                case "FILE_SENT":
                    if( OnPersonPhotoSent != null )
                    {
                        // Listeners get the file's base name: a file_to of Bmp\Person\42.bmp gives
                        // "42".
                        OnPersonPhotoSent( this, new PersonPhotoSentArgs( Path.GetFileNameWithoutExtension( message.GetParam( "file_to" ) ) ) );
                    }
                    break;
                case "ACTIVATE":
                    // The operator id is kept for later PUSH_BUTTON messages; then the form is
                    // shown without forced hiding.
                    _operatorId = message.GetParam( "user_id" );
                    _viewForm.Invoke( new Action<bool>( changeGUIFormLogicVisibility ), new object[] { false } );
                    break;
                case "DEACTIVATE":
                    _viewForm.Invoke( new Action<bool>( changeGUIFormLogicVisibility ), new object[] { true } );
                    break;
                case "TEMPLATE_ACTION":
                    string templateId = message.GetParam( "rule_service_template" );
                    // Both the template and the rule named in the message must be children of this
                    // node. If either is missing the message is dropped.
                    Template requestedTemplate = FindFirstChild<Template>( x => x.CoreId == templateId );

                    string ruleId = message.GetParam( "rule_service_rule" );
                    Rule requestedRule = FindFirstChild<Rule>( x => x.CoreId == ruleId );

                    if( null != requestedTemplate && null != requestedRule )
                    {
                        _viewForm.AddTemplateMessage( ref message, requestedTemplate, requestedRule );
                    }
                    break;
                case "EVENT_APPROVED":
                    _viewForm.Invoke( new Action<string>( externalApprove ), new object[] { message.GetParam( "rule_service_guid" ) } );
                    break;
                case "CHECK_PASSED":
                    // This is where the camera map is built and the camera thread started.
                    fillCamSyncMap( ref message );
                    break;
            }
        }
        #endregion

        protected override void onEnable( Msg message )
        {
            // Enable and disable show or hide the form like ACTIVATE and DEACTIVATE, but they
            // leave the operator id unchanged.
            _viewForm.Invoke( new Action<bool>( changeGUIFormLogicVisibility ), new object[] { false } );
        }

        protected override void onDisable()
        {
            _viewForm.Invoke( new Action<bool>( changeGUIFormLogicVisibility ), new object[] { true } );
        }

        /// <summary>
        /// Turns a button press on an event into a PUSH_BUTTON message. param1 carries the event's
        /// source as "type;id;action". param3 carries card, facility code, operator and the event's
        /// param1. param2 stays ";;" unless the react supplies a destination.
        /// </summary>
        public void TemplateReactOccurs( ButtonArgs buttonArgs, Msg message, string operatorComment )
        {
            Msg msg = new Msg( CoreType, CoreId, "PUSH_BUTTON" );
            msg.SetParam( "rule_service_computer_name", Environment.MachineName );
            msg.SetParam( "rule_service_operator_id", _operatorId );
            msg.SetParam( "param0", buttonArgs.ButtonName );

            string param1Action = string.Format( "{0};{1};{2}", message.GetParam( "rule_service_src_type" ),
                message.GetParam( "rule_service_src_id" ), message.GetParam( "rule_service_action" ) );
            msg.SetParam( "param1", param1Action );

            msg.SetParam( "param2", ";;" );

            string param3Greater = string.Format( "{0};{1};{2};{3}", message.GetParam( "card" ), message.GetParam( "facility_code" ),
                _operatorId, message.GetParam( "param1" ) );
            msg.SetParam( "param3", param3Greater );

            // If no react matches, the message is still sent, but without rule_service_guid and
            // with param2 left as ";;".
            React messageReact = FindFirstChild<React>( (React r) => r.CoreId == buttonArgs.ReactID );

            if( null != messageReact )
            {
                React.Modes reactMode = ( null == messageReact ) ? React.Modes.ObjectReaction : messageReact.Mode;
                msg.SetParam( "rule_service_guid", message.GetParam( "rule_service_guid" ) );
                // Object reactions put the react's destination type, id and action in param2 and
                // record the execution. Other modes run the react's shell command instead.
                if( reactMode == React.Modes.ObjectReaction )
                {
                    string param2Greater = string.Format( "{0};{1};{2}", messageReact.DrarerexParams.GetParam( "react_dest_type" ),
                        messageReact.DrarerexParams.GetParam( "react_dest_id" ), messageReact.DrarerexParams.GetParam( "react_action" ) );
                    msg.SetParam( "param2", param2Greater );

                    messageReact.ProcessActionExecuted( message, _operatorId, operatorComment );
                }
                else
                {
                    Guid conduct;
                    // An absent or unparsable guid leaves conduct as Guid.Empty, which is passed
                    // on unchanged.
                    Guid.TryParse( message.GetParam( "rule_service_pfmt_guid" ), out conduct );
                    //отправка сигнала ПО для выполнения команды!!!
                    messageReact.ProcessShellCmd( conduct );
                }
            }

            TreeBase.SendMessage( msg );
        }

        public void PersonFileRequested( string personId, bool photoIsPresent, DateTime photoDateTime, string expectedFileFrom, string expectedFileTo )
        {
            Msg msg = new Msg( "CORE", String.Empty, "GET_FILE" );
            // Date and time are sent only when a photo is already present, formatted as dd-MM-yy
            // and HH:mm:ss.
            if( photoIsPresent )
            {
                msg.SetParam( "date", photoDateTime.ToString( "dd-MM-yy" ) );
                msg.SetParam( "time", photoDateTime.ToString( "HH:mm:ss" ) );
            }
            msg.SetParam( "objtype", CoreType );
            msg.SetParam( "objid", CoreId );
            msg.SetParam( "filename", expectedFileFrom );
            msg.SetParamInt( "relative", 1 );
            msg.SetParam( "file_to", expectedFileTo );
            TreeBase.SendMessage( msg );
        }

        public void FreeAllControls()
        {
            // Nothing happens until the camera thread has created the helper.
            if( null != _camHelper )
            {
                _camHelper.FreeAllControls();
            }
        }

        /// <summary>
        /// True when react (defined by reactId) exists and
        /// it was requested to comment
        /// </summary>
        public bool IsReactNeedsToBeCommented( string reactId )
        {
            React messageReact = FindFirstChild<React>( ( React r ) => r.CoreId == reactId );
            // Any req_cmnt value other than exactly "1" counts as not requested.
            return ( null != messageReact && messageReact.DrarerexParams.GetParam( "req_cmnt" ) == "1" );
        }
    }
}
