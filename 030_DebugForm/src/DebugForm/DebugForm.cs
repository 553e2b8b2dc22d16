using System;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using SharpHandlers;
using DRAREREX.Misc;
using DRAREREX.IIDK;
using JaldeRen;
using DebugForm.Properties;

namespace DebugForm
{
	/// <summary>
	/// This form is responsible for debugging Intellect plug-ins
	/// </summary>
	public partial class DebugForm : Form, IMessageFilter, IMessageSender
	{
		private static readonly uint MAX_LOG_LINES = 500;
		internal static readonly uint PREDEFINED_COLUMNS_COUNT = 5;

		private StartupParameters _startupParameters;
		private bool _debugMode;
		private volatile bool _logStopped;
		private List<CompareFilter> _filters;
		private List<string> _paramColumns;
		private PredefColorsConfig _predefColors;
		private ConcurrentQueue<LogData> _tempLogs;
		private bool _isLogsThreadAlive;
		private Thread _lazyLogsImplThread;
		private IntellectMessageHandler _coreHandler;
		private IntellectConnector intellectConnector;
		private SafeMessageRouter _messageRouter;

		static DebugForm()
		{
			// Runs once per process, before the first form is created.
			DumpCollector.Run();
		}


		private void init(IntellectMessageHandler handler, StartupParameters startupParameters)
		{
			_startupParameters = startupParameters;
			DRAREREX.LocalizationForm.UILocalizer.Get().LocalizeResource(typeof(Resources));
			// debug mode flag
			var debug = uint.TryParse(DRAREREXRegInfo.GetValue("Debug", "0"), out var tmp) && tmp != 0;

			_debugMode = debug;
			// are logs stopped?
			_logStopped = false;
			// log cache
			_tempLogs = new ConcurrentQueue<LogData>();

			// start lazy log thread
			_isLogsThreadAlive = true;
			_lazyLogsImplThread = new Thread(lazyLogProc) { IsBackground = true, Name = "DBGForm lazy logs thread" };
			_lazyLogsImplThread.Start();

			// init components
			InitializeComponent();

			// try load filters
			if (_debugMode)
			{
				// get all paths for predefined filters
				var path = Path.GetDirectoryName(Application.ExecutablePath);
				// The order sets the priority: a module file beats a module-type file, which beats
				// a global file. Only the first file that exists is loaded.
				var mffPath = (from m in new List<SaveModes> { SaveModes.Module, SaveModes.ModuleType, SaveModes.Global }
					select $"{path}\\{Utils.GetFilterFileName(startupParameters.IntellectPort, handler.SourceId, m)}.mff").ToList();

				// if any of predefined filters exists, load it
				if (Utils.TryLoadFilters(mffPath.FirstOrDefault(f => File.Exists(f)),
					out _filters, out _paramColumns, out _predefColors, out var reason))
				{
					// apply loaded filters
					processFilters();
				}
			}

			// init list control table
			GUIHelper.SetListViewDoubleBuffered(logListView);

			// save delegate to core handler
			_coreHandler = handler;
			// From here on, the handler sends its outgoing messages through SendMsg, which passes
			// them to the router.
			_coreHandler.SetMessageSender(this);

			// show service button for handlers, implementing ICustomService
			if (_coreHandler is ICustomService)
				customButton.Visible = true;

			// create and init connector
			intellectConnector = new IntellectConnector();
			intellectConnector.OnMessage += onMessage;

			// set captions
			var caption = $"{_startupParameters.DebugFormCaption} {handler.SourceId}";
			// restrict caption, to avoid exception on settings tray icon with long string
			if (caption.Length > 63)
				caption = caption.Substring(0, 63);
			// set icon
			Icon = _startupParameters.NotifyIcon;
			notifyIcon.Icon = _startupParameters.NotifyIcon;
			notifyIcon.Text = caption;
			// The tray icon, and with it the way to show the window, exists only in debug mode.
			notifyIcon.Visible = _debugMode;
			Text = caption;

			// create message router
			_messageRouter = new SafeMessageRouter(intellectConnector.Send, _coreHandler.OnMessage, addLogDelegate);

			// set event handler
			logListView.KeyDown += onLogListViewKeyDown;
		}


		/// <summary>
		/// DebugForm constructor
		/// </summary>
		/// <param name="handler">Core message handler object</param>
		/// <param name="startupParameters">Parameters for window initialization</param>
		public DebugForm(IntellectMessageHandler handler, StartupParameters startupParameters)
		{
			init(handler, startupParameters);
		}

		/// <summary>
		/// DebugForm constructor
		/// </summary>
		/// <param name="handler">Core message handler object</param>
		/// <param name="intellectPort">Core port number</param>
		/// <param name="notifyIcon">Icon for taskbar and app window</param>
		/// <param name="debugFormCaption">Caption text for debug form</param>
		public DebugForm(IntellectMessageHandler handler, ushort intellectPort, Icon notifyIcon, string debugFormCaption)
		{
			init(handler, new StartupParameters(intellectPort, notifyIcon, debugFormCaption));
		}


		public int SendMsg(ref Msg msg)
		{
			return _messageRouter.OnOutgoingMessage(ref msg);
		}


		private void lazyLogProc()
		{
			// Posts a queue drain to the UI thread about once a second. It sleeps in 100 ms slices
			// so that clearing _isLogsThreadAlive stops the loop within about 100 ms.
			while (_isLogsThreadAlive)
			{
				if (this.InvokeRequired)
					this.BeginInvoke((Action)logImpl);
				else
					logImpl();
				for (var i = 0; i < 10; ++i)
				{
					Thread.Sleep(100);
					if (!_isLogsThreadAlive)
						break;
				}
			}
		}


		private Color getPredefinedColor(Msg message)
		{
			switch (message.Action)
			{
				// for create, update, delete sets color 1
				case "CREATE_OBJECT":
				case "UPDATE_OBJECT":
				case "DELETE_OBJECT":
					return _predefColors.CoreCrUpdDelColor;
				// for init and set params sets color 2
				case "INIT":
				case "SET_PARAMS":
					return _predefColors.InitSetParamsColor;
				// for set state - differs
				case "SET_STATE":
					// SET_STATE gets its own colour only when the core sent it; from any other
					// source it uses the default colour.
					if (message.SourceType == "CORE")
						return _predefColors.CoreSetStateColor;
					else
						return _predefColors.DefaultColor;
				// all core related actions 
				case "SETUP_DELHOLIDAY":
				case "SETUP_DELLEVEL":
				case "SETUP_DELPERSON":
				case "SETUP_DELTIMEZONE":
				case "SETUP_HOLIDAY":
				case "SETUP_LEVEL":
				case "SETUP_PERSON":
				case "SETUP_TIMEZONE":
					return _predefColors.CoreDynamicColor;
				// default color by default
				default:
					return _predefColors.DefaultColor;
			}
		}

		/// <summary>
		/// This method will check if message apply to log, and enqueue this message, 
		/// if it does apply to filter. Otherwise it will be ignored.
		/// </summary>
		/// <param name="isReact">Flag shows if message is incoming or outgoing</param>
		/// <param name="message">Message to log</param>
		private void nativeAddLog(bool isReact, Msg message, DateTime dateTime)
		{
			if (!_debugMode)
				return;

			// check filters
			if (!filtersEnabledCheck.Checked || _filters.Count == 0)
			{
				// declare element with default color
				_tempLogs.Enqueue(new LogData(isReact, message, dateTime, getPredefinedColor(message)));
				return;
			}

			// traverse over all filters and display first fits
			var filter = _filters.FirstOrDefault(f => f.Compare(message));
			if (filter != null)
				_tempLogs.Enqueue(new LogData(isReact, message, dateTime, filter.Color));
		}


		/// <summary>
		/// Delegated call for log adding from logic side.
		/// So it should be enclosed in lock.
		/// </summary>
		/// <param name="isReact">Flag shows if message is incoming or outgoing</param>
		/// <param name="message"> Message to log</param>
		private void addLogDelegate(bool isReact, Msg message, DateTime dateTime)
		{
			// _logStopped is volatile because the router calls this from outside the UI thread.
			if (!_logStopped)
				nativeAddLog(isReact, message, dateTime);
		}

		/// <summary>
		/// This method moves queued log entries into the log list.
		/// </summary>
		private void logImpl()
		{
			if (!_debugMode)
				return;
			if (_tempLogs.IsEmpty)
				return;

			logListView.BeginUpdate();
			uint dequeueCount = 0;
			// add all saved change logs to our log
			while (dequeueCount <= MAX_LOG_LINES && !_tempLogs.IsEmpty)
			{
				LogData log;
				if (_tempLogs.TryDequeue(out log))
				{
					// check log capacity, remove first element, and then add entry
					if (logListView.Items.Count == MAX_LOG_LINES)
						logListView.Items.RemoveAt(0);
					logListView.Items.Add(new LogListViewItem(log, _paramColumns));
				}
				++dequeueCount;
			}
			logListView.EndUpdate();
		}


		/// <summary>
		/// Use this method for correctly pass messages to logic
		/// </summary>
		private void onMessage(object sender, DrarerexMessageEventArgs args)
		{
			_messageRouter.OnIncomingMessage(args.Message);
		}


		private void updateCaption(string text)
		{
			notifyIcon.Text = text != null && text.Length > 63 ? text.Substring(0, 63) : text;
			Text = text;
		}

		/// <summary>
		/// Update debug form and tray icon text
		/// </summary>
		/// <param name="text"></param>
		public void UpdateCaption(string text)
		{
			if (this.InvokeRequired)
				Invoke((Action<string>)updateCaption, text);
			else
				updateCaption(text);
		}

		/*
		 * Form event overrides
		 */
		#region form events

		protected override void OnLoad(EventArgs e)
		{
			// windows vista style hide
			SetVisibleCore(false);
			// register own message filter
			Application.AddMessageFilter(this);

			// A non-zero result means the connection failed. The dialog defaults to No, which
			// closes the form.
			if (intellectConnector.Connect(DRAREREXRegInfo.GetValue("Core IP Address", "127.0.0.1"), _startupParameters.IntellectPort,
				_coreHandler.SourceId) != 0)
			{
				if (MessageBox.Show(Resources.CoreNotFoundContinue, Resources.ErrorCaption,
					MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation,
						MessageBoxDefaultButton.Button2, MessageBoxOptions.ServiceNotification)
						== DialogResult.No)
				{
					Close();
					return;
				}
			}
			
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			// The router and the core handler are released first, so no new log entries arrive
			// while the log thread is stopped.
			_messageRouter.Release();
			_coreHandler.Release();

			// signal
			_isLogsThreadAlive = false;
			// Waits up to 2 s for the log thread to finish, then interrupts it.
			if (_lazyLogsImplThread.IsAlive && !_lazyLogsImplThread.Join(2000))
				_lazyLogsImplThread.Interrupt();
			_lazyLogsImplThread = null;
			base.OnClosing(e);
		}

		protected override void WndProc(ref Message m)
		{
			switch (m.Msg)
			{
				// Handle commands from the context menu
				case GlobalConstants.WM_SYSCOMMAND:
					// The low four bits of wParam are used by the system, so they are masked off
					// before comparing. Closing from the title bar only hides the window; the form
					// really closes only through Close().
					switch (m.WParam.ToInt32() & 0xFFF0)
					{
						case GlobalConstants.SC_CLOSE:
							Hide();
							return;
					}
					break;
			}

			base.WndProc(ref m);
		}

		public bool PreFilterMessage(ref Message m)
		{
			switch (m.Msg)
			{
				case 3024:
					// The filter is removed before Close so this message is not handled a second
					// time while the form shuts down.
					Application.RemoveMessageFilter(this);
					Close();
					return true;
				default:
					return false;
			}
		}
		#endregion form events

		/*
		 * Form element events
		 */
		#region form control events

		/// <summary>
		/// Control visibility of main form inside application
		/// </summary>
		/// <param name="makeVisible">Show or hide form</param>
		private void switchMainForm(bool makeVisible)
		{
			if (_debugMode)
			{
				if (makeVisible)
				{
					// show if hidden
					if (!Visible)
						base.Show();
					// show if minimized
					if (WindowState == FormWindowState.Minimized)
						WindowState = FormWindowState.Normal;
					// set this form topmost...
					TopLevel = true;
					// ...and forget about it
					Activate();
				}
				else if (Visible) // just hide it if visible
				{
					Hide();
				}
			}
		}

		private void onTrayDoubleClick(object sender, MouseEventArgs e)
		{
			// show hidden form
			switchMainForm(true);
		}


		private void onStartBtn(object sender, EventArgs e)
		{
			_logStopped = false;
			stopBtn.Enabled = true;
			startBtn.Enabled = false;
			// Filter settings and the filter checkbox can only be changed while logging is
			// stopped.
			logSettingsBtn.Enabled = false;
			filtersEnabledCheck.Enabled = false;
		}

		private void onStopBtn(object sender, EventArgs e)
		{
			_logStopped = true;
			stopBtn.Enabled = false;
			startBtn.Enabled = true;
			logSettingsBtn.Enabled = true;
			filtersEnabledCheck.Enabled = true;
		}

		private void onClearBtn(object sender, EventArgs e)
		{
			logListView.Items.Clear();
		}

		/// <summary>
		/// Remove all columns except predefined ones, 
		/// create new columns for parameter names, which present in filters,
		/// and add logs, that applyed to filter rules
		/// </summary>
		private void processFilters()
		{
			logListView.BeginUpdate();
			// remove columns
			while (logListView.Columns.Count > PREDEFINED_COLUMNS_COUNT)
				logListView.Columns.RemoveAt(logListView.Columns.Count - 1);
			// add param name columns
			logListView.Columns.AddRange((from p in _paramColumns
										  select new ColumnHeader { Text = p, Width = 100 }).ToArray());
			// re-init temp log queue
			_tempLogs = new ConcurrentQueue<LogData>();
			// process all logs
			foreach (LogListViewItem i in logListView.Items)
				nativeAddLog(i.Data.IsReact, i.Data.Message, i.Data.Time);
			// clear list control, remove all
			logListView.Items.Clear();
			// process all logs, again, now fits all conditions of filters
			logImpl();
			// remove all logs we not needed
			GC.Collect();
			// end update log list view
			logListView.EndUpdate();
		}

		private void onLogSettingsBtn(object sender, EventArgs e)
		{
			// log filter configuration form
			var form = new SettingsForm(Icon, _startupParameters.IntellectPort, _coreHandler.SourceId, _filters,
				_paramColumns, _predefColors);
			// apply new filters if button OK pressed on SettingsForm
			if (form.ShowDialog() == DialogResult.OK)
			{
				_filters = form.ResultFilters;
				_paramColumns = form.ResultColumns;
				_predefColors = form.ColorsConfig;
			}
			// re-process filters
			processFilters();
		}

		private void onSutdownBtn(object sender, EventArgs e)
		{
			Close();
		}

		private void onLogListViewDoubleClick(object sender, MouseEventArgs e)
		{
			if (logListView.SelectedItems.Count != 1)
				return;
			var messageView = new MessageForm(((LogListViewItem)logListView.SelectedItems[0]).Data.Message);
			messageView.ShowDialog();
		}

		/// <summary>
		/// When user press CTRL + ALT + SHIFT + S, all logs will save to a file
		/// </summary>
		private void onLogListViewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Control && e.Alt && e.Shift && e.KeyCode == Keys.S)
			{
				var f = new SaveFileDialog();
				if (f.ShowDialog() == DialogResult.OK)
					using (var fs = File.Create(f.FileName))
					using (var sw = new StreamWriter(fs))
					{
						sw.WriteLine("Obvetix filtered log data. Created: " +
								   DateTime.Now.ToLongDateString() + " " +
								   DateTime.Now.ToLongTimeString() + "\r\n");
						foreach (LogListViewItem i in logListView.Items)
							sw.WriteLine("[" + i.Data.Time.ToString(@"dd-MM-yy hh\:mm\:ss\.fff") + "] " +
									   (i.Data.IsReact ? "From Core" : "To Core") + @": " +
									   i.Data.Message);

						sw.Flush();
					}
			}
		}


		private void onCustomButton(object sender, EventArgs e)
		{
			if (_coreHandler is ICustomService)
				(_coreHandler as ICustomService).DoServiceRoutine();
		}

		private void onMakeDumpButton(object sender, EventArgs e)
		{
			DumpCollector.WriteDump();
			MessageBox.Show(Resources.DumpMadeText);
		}

		private void onRestartBtn(object sender, EventArgs e)
		{
			if (MessageBox.Show(Resources.WatchdogWarning, Resources.MainFormRestartBtn,
				MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
				return;
			var info = Process.GetCurrentProcess().StartInfo;
			info.FileName = Application.ExecutablePath;
			// The new process gets this module's SourceId, so it restarts the same module.
			info.Arguments = _coreHandler.SourceId;
			info.UseShellExecute = false;
			// Exits first and then starts the new process, which uses the same executable path.
			Application.Exit();
			Process.Start(info);
		}

		#endregion form control events

	}
}
