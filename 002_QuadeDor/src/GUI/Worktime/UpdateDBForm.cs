/*
 * Runs SQL maintenance batches against the database given by the root connection string: two
 * stored-procedure recalculations, trigger setup, and a full update framed by pre- and post-update
 * script files. Each button handler calls doScriptsAsync, which lets one batch run at a time
 * through DatabaseConnector. It stores the cancellation source and the running task in fields that
 * the abort handler and OnClosing also use, and switches the controls between idle and busy. After
 * a successful trigger setup or update, trigger presence is read again so the status label shows
 * it.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using AM.GUI.Theme;
using QuadeDor.account_manager_run.Properties;

namespace QuadeDor.GUI.Worktime
{
	internal partial class UpdateDBForm: ColorizedForm
	{
		/// <summary>
		/// SET DATEFORMAT mdy makes SQL Server read date strings in the session as month, day, year
		/// before the stored procedure is executed.
		/// </summary>
		private static readonly string CONVERT_SCRIPT		= "set dateformat mdy\r\nExec wt_ConvertProtocol";
		private static readonly string CONVERT_REGION		= "set dateformat mdy\r\nExec wt_Reaccount_Region_Pass";
		private readonly DatabaseConnector _db;
		private CancellationTokenSource _scriptCts;
		/// <summary>
		/// This field stays set after the task completes, so the checks below test IsCompleted as
		/// well as null.
		/// </summary>
		private Task _scriptTask;
		private bool _triggersSet;

		internal UpdateDBForm()
		{
			InitializeComponent();
			_db				= new DatabaseConnector(CoreSingleton.Get().Root.ConnectionString);
			// Trigger presence is queried synchronously while the form is built, so the label is
			// right from the first display.
			_triggersSet	= _db.IsWorktimeTriggersPresent();
			_scriptTask		= null;
			_scriptCts		= null;
			processUIState(false);
		}

		private void processUIState(bool isInProgress)
		{
			// The trigger label is refreshed on every state change, which is how a new
			// _triggersSet value becomes visible.
			triggersStateLabel.Text			= _triggersSet ? Resources.WTUtilTriggersPresent : Resources.WTUtilTriggersAbsent;
			triggersSetupButton.Enabled		= !isInProgress;
			recalcByProtocolButton.Enabled	= !isInProgress;
			recalcByJournalButton.Enabled	= !isInProgress;
			updateDBButton.Enabled			= !isInProgress;
			executionProgress.Enabled		= isInProgress;
			executionProgress.Style			= isInProgress ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous;
			abortButton.Enabled				= isInProgress;
		}

		private async Task doScriptsAsync(string caption, Action successAction, params string[] scripts)
		{
			// A second click while a batch runs is ignored. This check sits outside try, so the
			// rejected call does not reset the busy controls.
			if ((_scriptTask != null) && !_scriptTask.IsCompleted)
				return;
			try
			{
				processUIState(true);
				_scriptCts		= new CancellationTokenSource();
				Task<TaskExecutionResult> executeTask	= _db.TryExecuteScriptAsync(_scriptCts.Token, scripts);
				_scriptTask		= executeTask;
				// The await resumes on the UI thread, so the message boxes and control updates
				// below run there.
				TaskExecutionResult result	= await executeTask;
				// Success has three values. Null means no outcome and shows the error or
				// termination text. False shows the error or failure text. True runs successAction
				// and reports success.
				if (!result.Success.HasValue)
				{
					MessageBox.Show(result.ErrorMessage ?? Resources.WTUtitExecResultTerminated,
									caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
				if (result.Success.Value && (successAction != null))
					successAction();
				if (result.Success.Value)
					MessageBox.Show(Resources.WTUtitExecResultSuccess, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
				else
					MessageBox.Show(result.ErrorMessage ?? Resources.WTUtitExecResultFailed,
									caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				// Runs on every exit, including the null-result return and exceptions, and after
				// successAction, so the label shows the refreshed trigger flag.
				processUIState(false);
			}
		}

		private async void onRecalcByProtocol(object sender, EventArgs e)
		{
			await doScriptsAsync(Resources.WTUtilRecalcByProto, null, CONVERT_SCRIPT).ConfigureAwait(true);
		}

		private async void onRecalcByJournal(object sender, EventArgs e)
		{
			await doScriptsAsync(Resources.WTUtilRecalcByJournal, null, CONVERT_REGION).ConfigureAwait(true);
		}

		private async void onTriggersSetupButton(object sender, EventArgs e)
		{
			await doScriptsAsync(Resources.WTUtilUpdateTriggers, () => _triggersSet = _db.IsWorktimeTriggersPresent(), Resources.DbTriggers).ConfigureAwait(true);
		}

		private async void onUpdateDBButton(object sender, EventArgs e)
		{
			// Script files are looked up next to the executing assembly, with the Db* names
			// preferred over the Intellect* names. If either the pre-update or the post-update
			// script is missing, nothing runs.
			string path						= Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			string preScriptPath			= Path.Combine(path, "DbPreUpdate.sql");
			if (!File.Exists(preScriptPath))
			{
				preScriptPath				= Path.Combine(path, "IntellectPreUpdate.sql");
				if (!File.Exists(preScriptPath))
				{
					MessageBox.Show(Resources.WTUtilMissedPreScript);
					return;
				}
			}
			string postScriptPath			= Path.Combine(path, "DbPostUpdate.sql");
			if (!File.Exists(postScriptPath))
			{
				postScriptPath				= Path.Combine(path, "IntellectPostUpdate.sql");
				if (!File.Exists(postScriptPath))
				{
					MessageBox.Show(Resources.WTUtilMissedPostScript);
					return;
				}
			}

			// Scripts run in this order: pre-update file, update resource, trigger resource,
			// post-update file. All four go to one TryExecuteScriptAsync call, so abort and the
			// result cover the whole sequence.
			await doScriptsAsync(Resources.WTUpdateDB, () => _triggersSet = _db.IsWorktimeTriggersPresent(),
								 File.ReadAllText(preScriptPath),
								 Resources.DbUpdate, Resources.DbTriggers,
								 File.ReadAllText(postScriptPath)).ConfigureAwait(true);
		}

		/// <summary>
		/// Cancel only signals the token passed to TryExecuteScriptAsync, and awaiting waits for
		/// that call to end. The abort button is enabled only while the form is busy.
		/// </summary>
		private async void onAbortButton(object sender, EventArgs e)
		{
			if ((_scriptCts != null) && !_scriptCts.IsCancellationRequested)
				_scriptCts.Cancel();
			_scriptCts = null;
			if ((_scriptTask != null) && !_scriptTask.IsCompleted)
				await _scriptTask;
			_scriptTask = null;
		}

		/// <summary>
		/// Closing is refused while the database task is unfinished, so the form and its connector
		/// stay open until the task ends.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			if ((_scriptTask != null) && !_scriptTask.IsCompleted)
				e.Cancel = true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}
	}
}
