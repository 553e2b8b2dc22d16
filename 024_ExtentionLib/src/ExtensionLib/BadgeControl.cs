/*
 * Lets the user create or edit a badge on an Elrevex server, together with its access levels, and
 * hands the resulting field changes back to the core. The constructor subscribes to core messages
 * and announces a session. When the core answers SESSION_ACCEPTED, onSessionAccepted opens an
 * Elrevex session, and beginCreateOrModifyBadge loads badge types, statuses, cardholder settings
 * and, when editing, the badge and its level assignments. setupGUI then fills the property grid
 * and level list on the UI thread. Edits update three flags (parameters valid, parameters changed,
 * levels changed), which checkOkButton combines; onOkButton writes to the server and raises the
 * commit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using AM.Extension;
using AM.Extension.Event;
using AM.Extension.GUI;
using AM.Extension.Infrastructure;

using DRAREREX.Misc;

using Newtonsoft.Json.Linq;

using DebugForm;

using Elrevex;

using QuadeDor;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace ExtensionLib
{
    public class BadgeControl : IdentifierControl
    {
		/// <summary>
		/// Static caches shared by every instance. beginCreateOrModifyBadge refills them when
		/// either is null or when more than five minutes have passed since this instance's
		/// _lastRefreshCacheTime. That time starts at construction, so a new control reuses caches
		/// that are already filled.
		/// </summary>
		private static  IReadOnlyList<SPRObjects.LNLBadgeType> _badgeTypesCache;
		private static  IReadOnlyList<SPRObjects.LNLBadgeStatus> _badgeStatusesCache;

        /// <summary>
        /// Returns true only when SslPolicyErrors is None. The constructor installs it as the
        /// process-wide certificate callback.
        /// </summary>
        public bool ValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) 
        {
            return sslPolicyErrors == SslPolicyErrors.None; 
        }

		private IStorageObject _identifier;
		/// <summary>
		/// True for the parameterless constructor or when the identifier's CoreId is blank. It
		/// skips loading an existing badge, makes onOkButton add rather than modify, and skips
		/// ReplaceAccessLevels.
		/// </summary>
		private readonly bool _isCreate;
		private BadgeIntermediateObject _intermediateBadge;
		private IExtensionData _extData;
		private List<ElrevexLevelListItem> _allLevelItems;

		/// <summary>
		/// Maps core level ids to Elrevex level ids, parsed from levels_sync. A level with no entry
		/// here is never shown or offered.
		/// </summary>
		private IReadOnlyDictionary<int, int> _levelsSync;
		/// <summary>
		/// Elrevex ids of the levels assigned to the badge on the server at load time; setupGUI
		/// uses them to decide each level's starting status.
		/// </summary>
		private HashSet<int> _badgeElrevexLevels;
        private CardholderOptions _chOptions;

        // Validations
        //
        private bool _badgeParamtersValid;
		private bool _badgeParamtersChanged;
        private bool _levelsChanged;

        // Elrevex
        //
        private SimpleSessionWrapper _elrevexSession;
        private	CancellationTokenSource _cts;
		/// <summary>
		/// Server key of the badge. It is set when an existing badge is read or after a create, and
		/// stays null otherwise.
		/// </summary>
		private int? _badgeId;
        private int? _cardholderId;
        private DateTime _lastRefreshCacheTime = DateTime.Now;

		public BadgeControl()
        {
            _isCreate = true;
            
            InitializeComponent();
        }

        public BadgeControl(IExtensionData extentionData, IStorageObject identifier)
		{
			// ServicePointManager settings are static, so this protocol list and the callback
			// below apply to every connection in the process, not only to this control.
			System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
            System.Net.ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidationCallback);

            _extData = extentionData;
			_identifier = identifier;
            _isCreate = string.IsNullOrWhiteSpace(identifier.CoreId);
            InitializeComponent();

			_badgeId = null;
            // The handler is attached before the started message is sent, so it is already in
            // place when the SESSION_ACCEPTED reply arrives.
            _extData.CoreConnector.OnCoreMessage += onCoreMessage;
            var startedMsg = new Msg("LENELOG", "1", "PEXT_SESSION_STARTED");
            startedMsg.SetParam("person_id", extentionData.PersonId);
            _extData.CoreConnector.DoReact(startedMsg);

            var levelImageList = new ImageList();
            levelImageList.ColorDepth = ColorDepth.Depth32Bit;
            levelImageList.ImageSize = new Size(20, 13);
            levelImageList.Images.Add(Properties.Resources.value_changed);     // 0
            levelImageList.Images.Add(Properties.Resources.value_core_diff);   // 1
            levelImageList.Images.Add(Properties.Resources.value_elrevex_diff);  // 2
			levelImageList.Images.Add(Properties.Resources.value_generic);     // 3

            levelsList.SmallImageList = levelImageList;

			badgeNameText.Text = identifier.Name;
            badgeNameText.TextChanged += onBadgeNameTextChanged;
        }

        private static Dictionary<int, int> parseLevelsSync(Msg msg, string paramName)
        {
            var result = new Dictionary<int, int>();

            string param = msg.GetParam(paramName);
            if (string.IsNullOrWhiteSpace(param))
                return result;

            foreach (string pair in param.Split('\u0001'))
            {
                string[] kv = pair.Split('\u0002');
                int core, elrevex;

                if (kv.Length == 2 &&
                    !string.IsNullOrWhiteSpace(kv[0]) && int.TryParse(kv[0], out core) &&
                    !string.IsNullOrWhiteSpace(kv[1]) && int.TryParse(kv[1], out elrevex))
                {
                    result[core] = elrevex;
                }
            }

            return result;
        }

        /// <summary>
        /// Runs on the UI thread through Invoke. The badge is null when creating, or when the
        /// stored elrevex_id could not be read.
        /// </summary>
        private void setupGUI(SPRObjects.LNLBadge badge, IReadOnlyList<SPRObjects.LNLAccessLevelBadgeAssignment> badgeLevels, IReadOnlyDictionary<int, int> levelIdToElrevexId)
        {
            _intermediateBadge = new BadgeIntermediateObject();

			var badgeSetupResult = _intermediateBadge.Setup(badge, _badgeTypesCache, _badgeStatusesCache, _chOptions);
            _badgeElrevexLevels = new HashSet<int>(badgeLevels.Select(bl => bl.AccessLevelID));

            var levels = _extData.GetStorageObjects("LEVEL").ToList();

            _allLevelItems = new List<ElrevexLevelListItem>();
            foreach (var level in levels)
            {
                int levelCoreId;
                int levelElrevexId;

                // Example: a level with CoreId "12" mapped to 40 becomes Changed and is listed if
                // 40 is among the badge's levels. Otherwise it becomes ElrevexDiff and is offered
                // only through the add dialog. A non-numeric CoreId or an unmapped level is
                // dropped.
                if (int.TryParse(level.CoreId, out levelCoreId) && levelIdToElrevexId.TryGetValue(levelCoreId, out levelElrevexId))
                {
                    // Levels already assigned on the server start as Changed, and all others as
                    // ElrevexDiff. Only the assigned ones are listed at first.
                    var attachedStatus = (ValueStatus)(_badgeElrevexLevels.Contains(levelElrevexId) ? ValueStatus.Changed : ValueStatus.ElrevexDiff);
                    var item = new ElrevexLevelListItem(levelElrevexId, levelCoreId, level.Name, attachedStatus);

                    _allLevelItems.Add(item);
                }
            }

            levelsList.BeginUpdate();

			var coll = levelsList.Items;
            var items = _allLevelItems.Where(li => _badgeElrevexLevels.Contains(li.ElrevexId)).ToArray();

			coll.AddRange(items);
            
            levelsList.EndUpdate();
            // This runs before the flags below, so _levelsChanged reflects the freshly loaded list
            // (normally false).
            checkLevelsChanged();

            _badgeParamtersChanged = badgeSetupResult;
            _badgeParamtersValid = _intermediateBadge.IsBadgeValid();

            // A status whose ID is not 1 locks the level group and clears _levelsChanged, so level
            // edits cannot enable OK. A null status leaves the group enabled.
            // onIntermediateBadgeChanged repeats this rule.
            if (_intermediateBadge.STATUS.Value != null && _intermediateBadge.STATUS.Value.ID != 1)
            {
                _levelsChanged = false;
                alGroupBox.Enabled = false;
            }
            else
            {
                alGroupBox.Enabled = true;
            }

            paramsPropGrid.SelectedObject = _intermediateBadge;
            // The handler is attached only after the grid holds the object, so the flags set just
            // above are the starting state.
            _intermediateBadge.ValueChanged += onIntermediateBadgeChanged;

            paramsPropGrid.Enabled = true;
            changeNameCheck.Enabled = true;
            checkOkButton();
        }

        /// <summary>
        /// OK needs a non-blank name when "Set name" is checked, valid parameters, and at least one
        /// change in parameters or levels. A name alone does not count as a change here.
        /// </summary>
        private void checkOkButton()
        {
            bool nameCheck = !this.changeNameCheck.Checked || !string.IsNullOrWhiteSpace(this.badgeNameText.Text);
            okButton.Enabled = nameCheck && _badgeParamtersValid && (_levelsChanged || _badgeParamtersChanged);
        }

        private async Task beginCreateOrModifyBadge(CancellationToken token)
		{
			try
			{
				// Both lists are reloaded together, and the refresh time is updated only after
				// both reads succeed.
				if (_badgeTypesCache == null || _badgeStatusesCache == null || (DateTime.Now - _lastRefreshCacheTime).TotalMinutes > 5)
				{
					_badgeTypesCache = await APIUtils.ReadElements<SPRObjects.LNLBadgeType>(_elrevexSession, null, null);
					_badgeStatusesCache = await APIUtils.ReadElements<SPRObjects.LNLBadgeStatus>(_elrevexSession, null, null);

					_lastRefreshCacheTime = DateTime.Now;
				}

				_chOptions = await _elrevexSession.GetCardholderSettingsAsync();

				// Without cardholder settings or with an empty type or status list, loading stops
				// silently, so the grid and name check stay disabled.
				if (_chOptions == null || _badgeTypesCache.Count < 1 || _badgeStatusesCache.Count < 1) return;

				SPRObjects.LNLBadge badgeToModify = null;
				List<SPRObjects.LNLAccessLevelBadgeAssignment> badgeLevels = new List<SPRObjects.LNLAccessLevelBadgeAssignment>();

				if (_isCreate == false)
				{
					string sElrevexId = _identifier.ExtendedParams["elrevex_id"];
					int badgeId;

					// A missing or non-numeric elrevex_id, or a badge the server does not return,
					// leaves badgeToModify and _badgeId null.
					if (string.IsNullOrWhiteSpace(sElrevexId) == false && Int32.TryParse(sElrevexId, out badgeId))
					{
						var badgeElement = await QuadeDor.APIUtils.ReadElementByID<SPRObjects.LNLBadge>(_elrevexSession, badgeId);
						
						badgeToModify = badgeElement;

						if (badgeToModify != null) {
							List<SPRObjects.LNLAccessLevelBadgeAssignment> badgeLevelsElements =
								await APIUtils.ReadElements<SPRObjects.LNLAccessLevelBadgeAssignment>(
									_elrevexSession,
									null,
									"BadgeKey=" + badgeId);

							badgeLevels = badgeLevelsElements;
							_badgeId = badgeId;
						}
					}
				}

				// OnHandleDestroyed cancels the token, so this check keeps Invoke from running
				// after the handle has been destroyed. The same check guards both error dialogs.
				if (token.IsCancellationRequested == false)
				{
					Invoke(new Action(() => { setupGUI(badgeToModify, badgeLevels, _levelsSync); }));
				}
			}
			catch (ElrevexOnGuard<Elrevex.Error> ex)
			{
				Trace.WriteLine("1" + ex.ToString());

				if (token.IsCancellationRequested == false)
				{
					Invoke(new Action(() => { MessageBox.Show(this, APIUtils.PrepareElrevexMessage(ex.Result.Error1.Message)); }));
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine(ex.ToString());

				if (token.IsCancellationRequested == false)
				{
					Invoke(new Action(() => { MessageBox.Show(this, ex.Message); }));
				}
			}
		}

		/// <summary>
		/// Runs as async void from the message handler; beginCreateOrModifyBadge catches its own
		/// exceptions, so the await does not surface them here.
		/// </summary>
		private async void onSessionAccepted(Msg message)
        {
			// elrevex_url arrives Base64-encoded.
			_elrevexSession = new SimpleSessionWrapper(message.GetParam("elrevex_token"), message.GetParam("elrevex_url").FromBase64());
            _cardholderId = message.GetParamAsInt32("cardholder_id");

            // A cardholder id of zero or below ends the session through raiseDeclineChanges before
            // any loading starts.
            if (_cardholderId <= 0)
            {
                Invoke(new Action(() => {
                    MessageBox.Show(this, "This Cardholder is not exists in OnGuard", "Unable to create/modify Badge");
                    raiseDeclineChanges();
                }));

                return;
            }

            _levelsSync = parseLevelsSync(message, "levels_sync");

            // A fresh source is created for each accepted session; OnHandleDestroyed cancels it.
            _cts = new CancellationTokenSource();

			await beginCreateOrModifyBadge(_cts.Token);
        }

        private void onCoreMessage(object sender, CoreMessageArgs e)
        {
            // Only SESSION_ACCEPTED is acted on; every other action is ignored.
            switch (e.Event.Action)
            {
                case "SESSION_ACCEPTED":
                    onSessionAccepted(e.Event);
                    break;
            }
        }

        private void onIntermediateBadgeChanged(object sender, OverallStatusEventArgs e)
        {
            if (sender is CustomBaseValue) {
                helpLabel.Text = (sender as CustomBaseValue).Help;
            }

            // The flags follow the intermediate object's own report of errors and changes,
            // replacing the values set in setupGUI.
            _badgeParamtersValid = e.Errors.Count == 0;
            _badgeParamtersChanged = e.HasChanges;

            if (_intermediateBadge.STATUS.Value != null && _intermediateBadge.STATUS.Value.ID != 1)
            {
                _levelsChanged = false;
                alGroupBox.Enabled = false;
            }
            else
            {
                alGroupBox.Enabled = true;
                // Re-evaluated when the group is unlocked, because the lock branch had forced
                // _levelsChanged to false.
                checkLevelsChanged();
            }

            checkOkButton();
        }

        private void onSelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
        {
            if (e.NewSelection.Value is CustomBaseValue)
            {
                helpLabel.Text = (e.NewSelection.Value as CustomBaseValue).Help;
            }
        }

        private void onCancelButton(object sender, EventArgs e)
        {
            raiseDeclineChanges();
        }

        /// <summary>
        /// Cancelling before the base call stops pending loading from invoking into a control
        /// without a handle. The field is nulled so a second destroy does not cancel again.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (_cts != null)
            {
                _cts.Cancel();
                _cts = null;
            }
            // Paired with the started message sent by the constructor.
            _extData.CoreConnector.DoReact(new Msg("LENELOG", "1", "PEXT_SESSION_ENDED"));
            
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// Levels count as changed if a listed item is ElrevexDiff, meaning it was added and is not
        /// on the server. They also count as changed if an unlisted item is not ElrevexDiff, meaning
        /// it was removed from the server set.
        /// </summary>
        private void checkLevelsChanged()
        {
            // The ListView collection is copied into a typed list so LINQ can be used on it.
            var items = new List<ElrevexLevelListItem>();
            foreach (ElrevexLevelListItem item in levelsList.Items)
            {
                items.Add(item);
            }

            if (items.Any(item => item.Status.HasFlag(ValueStatus.ElrevexDiff)))
            {
                _levelsChanged = true;
                return;
            }

            // Example: items A and B load as Changed and are listed. Removing B leaves it unlisted
            // and not ElrevexDiff, so the result is true. Adding an ElrevexDiff item C instead
            // makes the check above return true.
            _levelsChanged = _allLevelItems
                .Except(items)
                .Any(item => !item.Status.HasFlag(ValueStatus.ElrevexDiff));
        }

        private IEnumerable<int> getSelectedLevelIds()
        {
            foreach (ElrevexLevelListItem item in levelsList.Items)
            {
                yield return item.ElrevexId;
            }
        }

        private async void onOkButton(object sender, EventArgs e)
        {
			List<int> levels = getSelectedLevelIds().ToList();

            // The diff is taken before the name check and carries _badgeId, which is null for a
            // badge that has not been created yet.
            var diff = _intermediateBadge.GetElrevexDiff(_badgeId);

            // The name must differ, as judged by CompareNoCase, from every other ELREVEX_BADGE
            // storage object. The current identifier is excluded by its CoreId.
            if (changeNameCheck.Checked && _extData.GetStorageObjects("ELREVEX_BADGE").Any(b => b.CoreId != _identifier.CoreId && b.Name.CompareNoCase(badgeNameText.Text)))
            {
                MessageBox.Show(this, "Badge with the same name already exists", "Badge name error", MessageBoxButtons.OK, MessageBoxIcon.Hand);

                return;
            }

            // The buttons are disabled before the server calls and re-enabled if a call fails.
            paramsPropGrid.Enabled = false;
            okButton.Enabled = false;
            cancelButton.Enabled = false;

            try
            {
                if (_badgeParamtersChanged)
                {
                    // A badge created by a failed earlier press is modified, not created again.
                    if (_isCreate && _badgeId == null)
                    {
                        diff.Add("PERSONID", _cardholderId.Value);
                        var createdBadge = await APIUtils.AddInstanceAsync<SPRObjects.LNLBadge>(_elrevexSession, diff);
                        // The returned key feeds the level calls below and the elrevex_id written
                        // back to the core.
                        _badgeId = createdBadge.BADGEKEY;
                    }
                    else
                    {
                        await APIUtils.ModifyInstanceAsync<SPRObjects.LNLBadge>(_elrevexSession, diff);
                    }

                }

                if (_levelsChanged)
                {
                    // For an existing badge, ReplaceAccessLevels is called with a null list before
                    // the listed levels are assigned. If the list is empty, only that first call
                    // is made; on create, only the assign call is needed.
                    if (!_isCreate)
                    {
                        await _elrevexSession.ExecuteMethodAsync("Lnl_Badge", "ReplaceAccessLevels", new Param<int>(_badgeId.Value), null);
                    }

                    if (levels.Count > 0)
                    {
                        await _elrevexSession.ExecuteMethodAsync("Lnl_Badge", "AssignAccessLevel", new Param<int>(_badgeId.Value), new ListParam<List<int>>(levels));
                    }
                }

                if (_badgeParamtersChanged || _levelsChanged || changeNameCheck.Checked)
                {
					var coreDiff = _intermediateBadge.GetCoreDiff();
                    // The server key is written back so that a later edit can read this badge.
                    coreDiff["elrevex_id"] = _badgeId.Value.ToString();
                    if (changeNameCheck.Checked)
                    {
                        coreDiff["name"] = badgeNameText.Text;
                    }
                    // On success the buttons stay disabled; only the two catch blocks re-enable
                    // them.
                    raiseCommitChanges(coreDiff);
                }
            }
            catch (ElrevexOnGuard<Elrevex.Error> ex)
            {
                MessageBox.Show(this, APIUtils.PrepareElrevexMessage(ex.Result.Error1.Message));
                paramsPropGrid.Enabled = true;
                cancelButton.Enabled = true;
                checkOkButton();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message);
                paramsPropGrid.Enabled = true;
                cancelButton.Enabled = true;
                checkOkButton();
            }
        }

        private void onChangeNameCheckChanged(object sender, EventArgs e)
        {
            this.badgeNameText.Enabled = changeNameCheck.Checked;
        }

        /// <summary>
        /// Unlike checkOkButton, this ignores the change flags. For example, a 255-character name
        /// disables OK even when parameters changed.
        /// </summary>
        private void onBadgeNameTextChanged(object sender, EventArgs e)
        {
            // A new name (1 to 254 characters) is itself a change; the badge parameters must still
            // be valid.
            okButton.Enabled = _badgeParamtersValid && badgeNameText.Text.Length > 0 && badgeNameText.Text.Length < 255;
        }

        private void onLevelRemoveButton(object sender, EventArgs e)
        {
            if (levelsList.SelectedItems.Count <= 0)
                return;

            // The selection is copied first because removing items changes SelectedItems while it
            // is being enumerated.
            var items = new List<ElrevexLevelListItem>();
            foreach (ElrevexLevelListItem item in levelsList.SelectedItems)
            {
                items.Add(item);
            }

            levelsList.BeginUpdate();
            items.ForEach(i => levelsList.Items.Remove(i));
            levelsList.EndUpdate();

            checkLevelsChanged();
            checkOkButton();
        }

        private void onLevelAddButton(object sender, EventArgs e)
        {
            var items = new List<ElrevexLevelListItem>();
            foreach (ElrevexLevelListItem item in levelsList.Items)
            {
                items.Add(item);
            }

            // Only levels not already listed are offered, and each confirmed dialog adds one item.
            var availableLevels = _allLevelItems.Except(items);

            var frm = new LevelSearchForm(availableLevels);
            if (frm.ShowDialog() == DialogResult.OK)
            {
                levelsList.Items.Add(frm.SelectedItem);

                checkLevelsChanged();
                checkOkButton();
            }
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && _extData != null)
			{
				// Detaching here stops the connector from calling back into a disposed control.
				_extData.CoreConnector.OnCoreMessage -= onCoreMessage;
			}
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components = null;
        private PropertyGrid paramsPropGrid;
        private Button cancelButton;
        private Button okButton;
        private TextBox badgeNameText;
        private CheckBox changeNameCheck;
        private Label helpLabel;
        private TableLayoutPanel mainLayout;
        private GroupBox alGroupBox;
        private ListView levelsList;
        private ColumnHeader mainColumn;
        private System.Windows.Forms.Panel buttonsPanel;

        private void InitializeComponent()
		{
			this.paramsPropGrid = new System.Windows.Forms.PropertyGrid();
			this.cancelButton = new System.Windows.Forms.Button();
			this.okButton = new System.Windows.Forms.Button();
			this.badgeNameText = new System.Windows.Forms.TextBox();
			this.changeNameCheck = new System.Windows.Forms.CheckBox();
			this.helpLabel = new System.Windows.Forms.Label();
			this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
			this.alGroupBox = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.levelRemoveButton = new System.Windows.Forms.Button();
			this.levelsList = new System.Windows.Forms.ListView();
			this.mainColumn = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.levelAddButton = new System.Windows.Forms.Button();
			this.buttonsPanel = new System.Windows.Forms.Panel();
			this.mainLayout.SuspendLayout();
			this.alGroupBox.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// paramsPropGrid
			// 
			this.paramsPropGrid.CommandsBackColor = System.Drawing.Color.LightBlue;
			this.paramsPropGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.paramsPropGrid.Enabled = false;
			this.paramsPropGrid.HelpVisible = false;
			this.paramsPropGrid.Location = new System.Drawing.Point(0, 0);
			this.paramsPropGrid.Margin = new System.Windows.Forms.Padding(0);
			this.paramsPropGrid.Name = "paramsPropGrid";
			this.mainLayout.SetRowSpan(this.paramsPropGrid, 4);
			this.paramsPropGrid.Size = new System.Drawing.Size(269, 356);
			this.paramsPropGrid.TabIndex = 20;
			this.paramsPropGrid.ViewBackColor = System.Drawing.SystemColors.GradientInactiveCaption;
			this.paramsPropGrid.SelectedGridItemChanged += new System.Windows.Forms.SelectedGridItemChangedEventHandler(this.onSelectedGridItemChanged);
			// 
			// cancelButton
			// 
			this.cancelButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cancelButton.Location = new System.Drawing.Point(428, 370);
			this.cancelButton.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(72, 26);
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.onCancelButton);
			// 
			// okButton
			// 
			this.okButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.okButton.Enabled = false;
			this.okButton.Location = new System.Drawing.Point(350, 370);
			this.okButton.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(72, 26);
			this.okButton.TabIndex = 4;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.okButton.Click += new System.EventHandler(this.onOkButton);
			// 
			// badgeNameText
			// 
			this.mainLayout.SetColumnSpan(this.badgeNameText, 2);
			this.badgeNameText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.badgeNameText.Enabled = false;
			this.badgeNameText.Location = new System.Drawing.Point(350, 333);
			this.badgeNameText.Name = "badgeNameText";
			this.badgeNameText.Size = new System.Drawing.Size(150, 20);
			this.badgeNameText.TabIndex = 21;
			// 
			// changeNameCheck
			// 
			this.changeNameCheck.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.changeNameCheck.Dock = System.Windows.Forms.DockStyle.Fill;
			this.changeNameCheck.Enabled = false;
			this.changeNameCheck.Location = new System.Drawing.Point(272, 335);
			this.changeNameCheck.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
			this.changeNameCheck.Name = "changeNameCheck";
			this.changeNameCheck.Size = new System.Drawing.Size(72, 18);
			this.changeNameCheck.TabIndex = 22;
			this.changeNameCheck.Text = "Set name";
			this.changeNameCheck.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.changeNameCheck.UseVisualStyleBackColor = true;
			this.changeNameCheck.CheckedChanged += new System.EventHandler(this.onChangeNameCheckChanged);
			// 
			// helpLabel
			// 
			this.helpLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.helpLabel.Location = new System.Drawing.Point(0, 356);
			this.helpLabel.Margin = new System.Windows.Forms.Padding(0);
			this.helpLabel.Name = "helpLabel";
			this.mainLayout.SetRowSpan(this.helpLabel, 2);
			this.helpLabel.Size = new System.Drawing.Size(269, 41);
			this.helpLabel.TabIndex = 23;
			this.helpLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// mainLayout
			// 
			this.mainLayout.ColumnCount = 4;
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 78F));
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 78F));
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 78F));
			this.mainLayout.Controls.Add(this.alGroupBox, 1, 0);
			this.mainLayout.Controls.Add(this.buttonsPanel, 1, 1);
			this.mainLayout.Controls.Add(this.changeNameCheck, 1, 3);
			this.mainLayout.Controls.Add(this.helpLabel, 0, 4);
			this.mainLayout.Controls.Add(this.badgeNameText, 2, 3);
			this.mainLayout.Controls.Add(this.paramsPropGrid, 0, 0);
			this.mainLayout.Controls.Add(this.okButton, 2, 5);
			this.mainLayout.Controls.Add(this.cancelButton, 3, 5);
			this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainLayout.Location = new System.Drawing.Point(0, 0);
			this.mainLayout.Name = "mainLayout";
			this.mainLayout.RowCount = 6;
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 13F));
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this.mainLayout.Size = new System.Drawing.Size(503, 397);
			this.mainLayout.TabIndex = 24;
			// 
			// alGroupBox
			// 
			this.mainLayout.SetColumnSpan(this.alGroupBox, 3);
			this.alGroupBox.Controls.Add(this.tableLayoutPanel1);
			this.alGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.alGroupBox.Enabled = false;
			this.alGroupBox.Location = new System.Drawing.Point(272, 0);
			this.alGroupBox.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
			this.alGroupBox.Name = "alGroupBox";
			this.mainLayout.SetRowSpan(this.alGroupBox, 2);
			this.alGroupBox.Size = new System.Drawing.Size(228, 178);
			this.alGroupBox.TabIndex = 25;
			this.alGroupBox.TabStop = false;
			this.alGroupBox.Text = "Access levels";
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.levelRemoveButton, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this.levelsList, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.levelAddButton, 0, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 16);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(222, 159);
			this.tableLayoutPanel1.TabIndex = 25;
			// 
			// levelRemoveButton
			// 
			this.levelRemoveButton.BackgroundImage = ((System.Drawing.Image)(Properties.Resources.misc_cancel));
			this.levelRemoveButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.levelRemoveButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.levelRemoveButton.Enabled = false;
			this.levelRemoveButton.Location = new System.Drawing.Point(27, 134);
			this.levelRemoveButton.Margin = new System.Windows.Forms.Padding(1);
			this.levelRemoveButton.Name = "levelRemoveButton";
			this.levelRemoveButton.Size = new System.Drawing.Size(24, 24);
			this.levelRemoveButton.TabIndex = 27;
			this.levelRemoveButton.UseVisualStyleBackColor = true;
			this.levelRemoveButton.Click += new System.EventHandler(this.onLevelRemoveButton);
			// 
			// levelsList
			// 
			this.levelsList.BackColor = System.Drawing.Color.White;
			this.levelsList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.mainColumn});
			this.tableLayoutPanel1.SetColumnSpan(this.levelsList, 3);
			this.levelsList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.levelsList.FullRowSelect = true;
			this.levelsList.GridLines = true;
			this.levelsList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.levelsList.HideSelection = false;
			this.levelsList.Location = new System.Drawing.Point(0, 0);
			this.levelsList.Margin = new System.Windows.Forms.Padding(0);
			this.levelsList.Name = "levelsList";
			this.levelsList.Size = new System.Drawing.Size(222, 133);
			this.levelsList.TabIndex = 0;
			this.levelsList.UseCompatibleStateImageBehavior = false;
			this.levelsList.View = System.Windows.Forms.View.Details;
			this.levelsList.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.onLevelsListSelectionChanged);
			// 
			// mainColumn
			// 
			this.mainColumn.Width = 200;
			// 
			// levelAddButton
			// 
			this.levelAddButton.BackgroundImage = ((System.Drawing.Image)(Properties.Resources.misc_add));
			this.levelAddButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.levelAddButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.levelAddButton.Location = new System.Drawing.Point(1, 134);
			this.levelAddButton.Margin = new System.Windows.Forms.Padding(1);
			this.levelAddButton.Name = "levelAddButton";
			this.levelAddButton.Size = new System.Drawing.Size(24, 24);
			this.levelAddButton.TabIndex = 0;
			this.levelAddButton.UseVisualStyleBackColor = true;
			this.levelAddButton.Click += new System.EventHandler(this.onLevelAddButton);
			// 
			// buttonsPanel
			// 
			this.mainLayout.SetColumnSpan(this.buttonsPanel, 3);
			this.buttonsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.buttonsPanel.Location = new System.Drawing.Point(269, 178);
			this.buttonsPanel.Margin = new System.Windows.Forms.Padding(0);
			this.buttonsPanel.Name = "buttonsPanel";
			this.buttonsPanel.Padding = new System.Windows.Forms.Padding(6, 1, 1, 1);
			this.buttonsPanel.Size = new System.Drawing.Size(234, 152);
			this.buttonsPanel.TabIndex = 26;
			// 
			// BadgeControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.AliceBlue;
			this.Controls.Add(this.mainLayout);
			this.Name = "BadgeControl";
			this.Size = new System.Drawing.Size(503, 397);
			this.mainLayout.ResumeLayout(false);
			this.mainLayout.PerformLayout();
			this.alGroupBox.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);

        }
		#endregion
		private TableLayoutPanel tableLayoutPanel1;
		private Button levelRemoveButton;
		private Button levelAddButton;

		private void onLevelsListSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			// Remove is usable only while at least one level is selected.
			levelRemoveButton.Enabled = levelsList.SelectedItems.Count > 0;
		}
	}
}
