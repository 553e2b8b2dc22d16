/*
 * Runs an OPC DA and AE wrapper as a tree of message-driven objects inside a debug form, with a
 * Root whose child factory maps each message source type to a rule, server or item class. Root
 * sends CHECK_INITS when initialized and starts every server child once INITS_PASSED arrives. A DA
 * server opens one group fed with its monitored items; each new item value is filtered for
 * duplicates, checked against an optional rule, and turned into state, custom event, progress and
 * analog messages. An AE server turns each event callback into an event message for the matching
 * item or for itself. Element and OPCSyncElement wrap browsed servers into a parent-linked tree
 * for synchronization with the object tree.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Linq;
using System.Text;
using DRAREREX.Misc;
using DebugForm;
using JaldeRen;
using JaldeRen.Synchronization;
using AxxOpcRcw;
using AxxOpcRcw.Misc;
using AxxOpcRcwCore.NativeComn;
using AxxOpcRcw.Misc.GUI;
using QuadeDor.GUI;
using Properties = QuadeDor.opc_wrapper_run.Properties;

namespace QuadeDor
{
	/// <summary>
	/// The window procedure drops the left double-click message, so the tree view's default
	/// handling never sees it and a double-click does not expand or collapse a node.
	/// </summary>
	class TreeViewNoAutoExpand : TreeView
	{
		protected override void DefWndProc(ref Message m)
		{
			// Suppress WM_LBUTTONDBLCLK
			if (m.Msg == 0x203) { return; }
			// Allow everything else
			base.DefWndProc(ref m);
		}
	}
	static class Program
	{
		/// <summary>
		/// Factory handed to Root for building children: SourceType picks the class, and any other
		/// source type throws, so only these five kinds can be created through it.
		/// </summary>
		static TreeBase createChild(Msg msg)
		{
			switch(msg.SourceType)
			{
				case "OPC_DA_RULE":
					return new DaRule(msg);
				case "OPC_DA_SERVER":
					return new ServerDa(msg);
				case "OPC_DA_ITEM":
					return new ItemDa(msg);
				case "OPC_AE_SERVER":
					return new ServerAe(msg);
				case "OPC_AE_ITEM":
					return new ItemAe(msg);
				default:
					throw new InvalidOperationException("Wrong tree");
			}
		}
		[STAThread]
		static void Main(string[] args)
		{
			DRAREREX.LocalizationForm.UILocalizer.Get().LocalizeResource(typeof(Properties.Resources));
			// The first argument becomes the Root id, so without it an error box is shown and the
			// program ends before any UI setup.
			if (args.GetLength(0) < 1)
			{
				MessageBox.Show(Properties.Resources.NoParametersError, Properties.Resources.ErrorCaption, MessageBoxButtons.OK);
				return;
			}
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			try
			{
				// Exceptions that escape the message loop are caught and dropped, so Main simply
				// returns.
				Application.Run(new DebugForm.DebugForm(new Root(args[0], createChild),
					2263, Properties.Resources.notifyIcon, Properties.Resources.LoggerCaption));
			}
			catch(Exception)
			{
			}
		}
	}
}

namespace QuadeDor
{
	/// <summary>
	/// Base for every tree object here; it keeps the object's current state names and reports them
	/// through sendStates.
	/// </summary>
	abstract class OpcTreeBase : TreeBase
	{
		/// <summary>
		/// Created in onInit; an empty list is reported as the single state NORMAL, otherwise it
		/// holds names such as OFFLINE or STATEn.
		/// </summary>
		protected List<string> _currentStates;
        /// <summary>
        /// Create not OPC object
        /// </summary>
		internal OpcTreeBase(string id, CreateChildDelegate creator) : base(id, creator, true, false)
		{
		}

		internal Msg GetParams()
		{
			return DrarerexParams;
		}
		
		internal OpcTreeBase(Msg prms) : base(prms)
		{
		}

		internal void SendSysMessage(string message)
		{
			SendMessage("SYSTEM_MESSAGE", message);
		}

		protected void sendStates()
		{
			// An empty list becomes one NORMAL entry, so the receiver always gets at least one
			// state.
			SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, _currentStates.Count == 0 ? new string[]{ "NORMAL" } : _currentStates.ToArray()));
		}

		/// <summary>
		/// Sends only when the states are not exactly [OFFLINE]; for example [OFFLINE, STATE1] has
		/// count 2 and is reset, while [OFFLINE] sends nothing. Direct and nested OpcTreeBase
		/// children are then visited regardless of whether this object sent.
		/// </summary>
		internal void ProcessDisconnectRecource()
		{
			if(_currentStates.Count > 1 || !_currentStates.Contains("OFFLINE"))
			{
				_currentStates.Clear();
				_currentStates.Add("OFFLINE");
				sendStates();
			}

			// Дочерние всегда в состоянии без событий, однако, их необходимо перевести в OFFLINE
			// В остальном поведение должно совпадать с _родительскими_
			FindAllChildren<OpcTreeBase>(false).ForEach(c => c.ProcessDisconnectRecource());
		}

		/// <summary>
		/// The list is created here, so it exists only for classes whose onInit reaches this one.
		/// </summary>
		protected override void onInit(Msg message)
		{
			_currentStates = new List<string>();

			// initial_state is a '+' separated list with empty pieces dropped, so "STATE1++STATE3"
			// gives STATE1 and STATE3.
			if(message.ContainsParam("initial_state"))
				_currentStates.AddRange(message.GetParam("initial_state").Split(new char[] { '+' },
					StringSplitOptions.RemoveEmptyEntries));

			// A server without server_url or an item without item_name is rejected: a system
			// message is sent and deletion of the object is requested.
			var noServerUrl = (message.SourceType == "OPC_DA_SERVER" || message.SourceType == "OPC_AE_SERVER")
				&& string.IsNullOrEmpty(message.GetParam("server_url"));
			var noItemName = (message.SourceType == "OPC_DA_ITEM" || message.SourceType == "OPC_AE_ITEM")
				&& string.IsNullOrEmpty(message.GetParam("item_name"));
			if(noServerUrl || noItemName)
			{
				SendSysMessage(Properties.Resources.CreationRestricted);
				SendMessage(CoreMessageHelper.GetDeleteObjectMessage(message.SourceType, message.SourceId));
			}
		}
	}
}

namespace QuadeDor
{
	/// <summary>
	/// Rule object holding up to ten state bands and ten indicator bands read from its own
	/// parameters; items refer to it by rule_id.
	/// </summary>
	sealed class DaRule : OpcTreeBase
	{
		/// <summary>
		/// One state band: an inclusive value range, the state number that becomes STATEn, and the
		/// text used for a custom event.
		/// </summary>
		sealed class RuleOption
		{
			internal readonly int Number;
			internal readonly int ValueMin;
			internal readonly int ValueMax;
			internal readonly string Text;

			private RuleOption()
			{
			}

			private RuleOption(int number, int vMin, int vMax, string txt)
			{
				this.Number = number;
				this.ValueMin = vMin;
				this.ValueMax = vMax;
				this.Text = txt;
			}

			/// <summary>
			/// Reads keys such as STATES.use.3; a slot is skipped unless use is "1" and min is not
			/// above max.
			/// </summary>
			internal static bool TryCreateOption(Msg prms, int i, out RuleOption dest)
			{
				dest = null;
				if(OpcUtils.GetFmtStr(prms, i, "use", "STATES") != "1")
					return false;
				var min = OpcUtils.GetFmtInt(prms, i, "min", "STATES");
				var max = OpcUtils.GetFmtInt(prms, i, "max", "STATES");
				if(min > max)
					return false;
				dest = new RuleOption(OpcUtils.GetFmtInt(prms, i, "num", "STATES"), min, max,
					OpcUtils.GetFmtStr(prms, i, "txt", "STATES"));
				return true;
			}
		}
		/// <summary>
		/// Bands may overlap; order follows slot number 0 to 9.
		/// </summary>
		List<RuleOption> _ruleOptions;
		List<Indicator> _indicatorOptions;

		public DaRule(Msg prms) : base(prms)
		{
			_ruleOptions = new List<RuleOption>();
			_indicatorOptions = new List<Indicator>();
		}

		/// <summary>
		/// Every band whose inclusive range holds cur contributes (STATEnum, text). For bands
		/// [0,10] num 1 and [5,20] num 2, cur 7 yields STATE1 and STATE2; cur 30 yields only
		/// (NORMAL, empty text).
		/// </summary>
		internal List<Tuple<string, string>> GetRuleResults(double cur)
		{
			var stateWithMessage = new List<Tuple<string, string>>();
			_ruleOptions.FindAll(r => cur >= r.ValueMin && cur <= r.ValueMax).ForEach(r =>
				stateWithMessage.Add(new Tuple<string, string>(string.Format("STATE{0}", r.Number),
					r.Text)));
			if(stateWithMessage.Count == 0)
				stateWithMessage.Add(new Tuple<string, string>("NORMAL", string.Empty));
			return stateWithMessage;
		}

		/// <summary>
		/// Only the first indicator in slot order whose inclusive range holds cur is used, even if
		/// later ones overlap.
		/// </summary>
		internal bool TryGetIndicatorResult(double cur, out Indicator dest)
		{
			dest = _indicatorOptions.FirstOrDefault(i => cur >= i.ValueMin && cur <= i.ValueMax);
			return dest != null;
		}

		/// <summary>
		/// Both lists are cleared and rebuilt from slots 0 to 9, so init and every parameter change
		/// fully replace the previous rule; a malformed slot is just left out.
		/// </summary>
		void adaptRule()
		{
			_ruleOptions.Clear();
			_indicatorOptions.Clear();
			var p = DrarerexParams;
			for(var i = 0; i < 10; ++i)
			{
				RuleOption opt;
				if(RuleOption.TryCreateOption(p, i, out opt))
					_ruleOptions.Add(opt);
				Indicator ind;
				if(Indicator.TryCreateIndicator(p, i, out ind))
					_indicatorOptions.Add(ind);
			}
		}

		protected override void onInit(Msg message)
		{
			adaptRule();
		}

		protected override void onSetParams(Msg oldParams)
		{
			adaptRule();
		}
	}
	/// <summary>
	/// Maps a value band onto a scale range and an RGB colour used for the item's progress display.
	/// </summary>
	sealed class Indicator
	{
		internal readonly int ValueMin;
		internal readonly int ValueMax;
		internal readonly int ScaleMin;
		internal readonly int ScaleMax;
		internal readonly byte ColorRed;
		internal readonly byte ColorGreen;
		internal readonly byte ColorBlue;

		private Indicator(int vMin, int vMax, int sMin, int sMax, byte r, byte g, byte b)
		{
			this.ValueMin = vMin;
			this.ValueMax = vMax;
			this.ScaleMin = sMin;
			this.ScaleMax = sMax;
			this.ColorRed = r;
			this.ColorGreen = g;
			this.ColorBlue = b;
		}

		/// <summary>
		/// Reads IND.* keys for slot i; both the value range and the scale range must be ordered,
		/// otherwise the slot is skipped.
		/// </summary>
		internal static bool TryCreateIndicator(Msg prms, int i, out Indicator dest)
		{
			dest = null;
			if(OpcUtils.GetFmtStr(prms, i, "use", "IND") != "1")
				return false;
			var min = OpcUtils.GetFmtInt(prms, i, "min", "IND");
			var max = OpcUtils.GetFmtInt(prms, i, "max", "IND");
			var sMin = OpcUtils.GetFmtInt(prms, i, "scl_min", "IND");
			var sMax = OpcUtils.GetFmtInt(prms, i, "scl_max", "IND");
			if(min > max || sMin > sMax)
				return false;
			dest = new Indicator(min, max, sMin, sMax,
				(byte)OpcUtils.GetFmtInt(prms, i, "clr_r", "IND"),
				(byte)OpcUtils.GetFmtInt(prms, i, "clr_g", "IND"),
				(byte)OpcUtils.GetFmtInt(prms, i, "clr_b", "IND"));
			return true;
		}
	}
}

namespace QuadeDor
{
	/// <summary>
	/// Shared item behaviour: the item id taken from item_name and the monitoring flag taken from
	/// the monitoring parameter.
	/// </summary>
	abstract class ItemBase : OpcTreeBase
	{
		readonly string _itemId;

		public string ItemID
		{
			get
			{
				return _itemId;
			}
		}

		internal bool Monitoring
		{
			get;
			private set;
		}

		internal ItemBase(Msg prms) : base(prms)
		{
			// Read once at construction, so later parameter changes do not alter ItemID.
			_itemId = prms.GetParam("item_name");
		}

		protected virtual void onMonitoringChanged() { }

		protected override void onInit(Msg message)
		{
			base.onInit(message);

			Monitoring = message.GetParam("monitoring") == "1";
		}

		/// <summary>
		/// Acts only when the monitoring parameter text changed, so unrelated parameter updates do
		/// not touch the server group.
		/// </summary>
		protected override void onSetParams(Msg oldParams)
		{
			if(DrarerexParams.GetParam("monitoring") != oldParams.GetParam("monitoring"))
			{
				Monitoring = DrarerexParams.GetParam("monitoring") == "1";
				onMonitoringChanged();
			}
		}
	}

	/// <summary>
	/// DA item: receives value updates from the group, applies its rule, and can write a value to
	/// the server.
	/// </summary>
	class ItemDa : ItemBase, IItemDa
	{
		// Optimizations
		Nullable<int> _lastIndicator;
		/// <summary>
		/// Last accepted value, compared against each update to drop repeats and, unless timestamps
		/// are ignored, older data.
		/// </summary>
		ValueData _lastValueData;

		internal ItemDa(Msg prms) : base(prms)
		{
			_lastValueData = null;
		}

		/// <summary>
		/// Expects a ServerDa parent; turning monitoring on adds this item to the live group and
		/// turning it off removes it.
		/// </summary>
		protected override void onMonitoringChanged()
		{
			GetParent<ServerDa>().ModifyGroup(this, Monitoring);
		}

		/// <summary>
		/// Blank values are ignored. onMessage does not await this, so the handler returns before
		/// the write ends and the outcome arrives only as a system message.
		/// </summary>
		async Task changeValue(string value)
		{
			if(!string.IsNullOrWhiteSpace(value))
			{
                var cancelToken = new CancellationTokenSource();
				var err = await GetParent<ServerDa>().Write(this, value, cancelToken.Token);
				if(err == Error.S_OK)
					SendSysMessage("Written");
				else
					SendSysMessage($"Writing error '{err}'");
			}
		}

		protected override void onMessage(Msg message)
		{
			if(message.Action == "CHANGE_VALUE" && message.ContainsParam("value"))
			{
				changeValue(message.GetParam("value"));
			}
		}

		/// <summary>
		/// The rule is looked up by rule_id among Root's children, and the value must parse as an
		/// invariant-culture number, else nothing happens. Events are computed before the state
		/// list is replaced, so only states newly entered with non-blank text raise CUSTOM_EVENT.
		/// Example: states [NORMAL], value enters STATE2 with text "High": states become [STATE2],
		/// are sent, and "High" is raised; another value in the same band sends nothing.
		/// </summary>
		void checkRule(string value)
		{
			var ruleId = DrarerexParams.GetParam("rule_id");
			if(string.IsNullOrWhiteSpace(ruleId))
				return;
			var rule = GetParent<Root>().FindFirstChild<DaRule>(c => c.CoreId == ruleId, false);
			if(rule == null)
				return;
			double cur;
			if(!double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out cur))
				return;
			var statesWithEvents = rule.GetRuleResults(cur);
			var diff = statesWithEvents.FindAll(s => !_currentStates.Contains(s.Item1) && !string.IsNullOrWhiteSpace(s.Item2));
			// The list is replaced and resent only when its size or membership differs from the
			// rule result.
			if(_currentStates.Count != statesWithEvents.Count || _currentStates.Any(l1 => !statesWithEvents.Exists(l2 => l2.Item1 == l1)))
			{
				_currentStates.Clear();
				statesWithEvents.ForEach(s => _currentStates.Add(s.Item1));
				sendStates();
			}
			diff.ForEach(e => SendMessage("CUSTOM_EVENT", e.Item2));

			Indicator ind;
			if(rule.TryGetIndicatorResult(cur, out ind))
			{
				// Linear mapping onto the scale: band 0..100, scale 0..10, cur 25 gives 25/100*10
				// = 2.5, which rounds away from zero to 3. A zero-width band maps to ScaleMin.
				var scaleRange = ind.ScaleMax - ind.ScaleMin;
				var inRange = Math.Abs(ind.ValueMax - ind.ValueMin);
				var curAbs = Math.Abs(cur - ind.ValueMin);
				var aimValue = (int)Math.Round(ind.ScaleMin + (inRange == 0 ? 0 : curAbs / inRange) * scaleRange, MidpointRounding.AwayFromZero);
				// Progress is sent only when the scaled value differs from the last one sent.
				if(!_lastIndicator.HasValue || _lastIndicator.Value != aimValue)
				{
					var prms = new Msg(DrarerexParams.SourceType, DrarerexParams.SourceId, "PROGRESS_PARAMS");
					prms.SetParamInt("value", aimValue);
					prms.SetParam("color", string.Format("{0}:{1}:{2}", ind.ColorRed, ind.ColorGreen, ind.ColorBlue));
					prms.SetParamInt("hide_progress", 0);
					TreeBase.SendMessage(prms);
				}
				_lastIndicator = aimValue;
			}
			else
			{
				// When no indicator band matches, the progress is hidden once and the cache
				// cleared, so later misses send nothing.
				if(_lastIndicator.HasValue)
				{
					var prms = new Msg(DrarerexParams.SourceType, DrarerexParams.SourceId, "PROGRESS_PARAMS");
					prms.SetParamInt("hide_progress", 1);
					TreeBase.SendMessage(prms);
					_lastIndicator = null;
				}
			}
		}

		/// <summary>
		/// Updates with a null value are dropped. A repeat of the same text is always dropped, and
		/// unless IgnoreTimestamp is set, an update not newer than the last one is dropped too.
		/// </summary>
		void IItemDa.OnDataChanged(ValueData data)
		{
			if(data.Value == null)
				return;

			// фильтруем дубликаты и пред. значения
			if(_lastValueData != null)
			{
				if(_lastValueData.TextValue == data.TextValue)
					return;
				if(!Properties.Settings.Default.IgnoreTimestamp && _lastValueData.Timestamp >= data.Timestamp)
					return;
			}
			_lastValueData = data;

			// The rule is applied before VALUE_CHANGED is sent, so state and event messages go out
			// ahead of the new value.
			checkRule(data.TextValue);

			TreeBase.SendMessage(new Msg("OPC_DA_ITEM", DrarerexParams.SourceId, "VALUE_CHANGED", string.Format("param0<{0}>", data.TextValue)));
			// For digital items, a one-entry analog list is also sent with delete_previous set,
			// replacing what was shown before.
			if(DrarerexParams.GetParam("digital") == "1")
			{
				// Полагаемся, что GROUP_ANALOG заменяет значения у исходного GROUP_ANALOG
				var ap = new Msg(DrarerexParams.SourceType, DrarerexParams.SourceId, "ANALOG_PARAMS", string.Empty);
				ap.SetParamInt("delete_previous", 1);
				ap.SetParamInt("ANALOG.count", 1);
				ap.SetParam(string.Format("ANALOG.name.{0}", 0), "Value: ");
				ap.SetParam(string.Format("ANALOG.value.{0}", 0), data.TextValue);
				ap.SetParam(string.Format("ANALOG.unit.{0}", 0), string.Empty);
				TreeBase.SendMessage(ap);
			}
		}
	}

	/// <summary>
	/// AE item; ServerAe uses its ItemID to route incoming events to it.
	/// </summary>
	class ItemAe : ItemBase
	{
		internal ItemAe(Msg prms) : base(prms)
		{
		}
	}
}

namespace QuadeDor
{
	/// <summary>
	/// DA server object owning one OPC server connection and one group for all monitored items.
	/// </summary>
	class ServerDa : DrarerexServerBase
	{
		/// <summary>
		/// Both are null while disconnected; Start creates them and onServerShutdown disposes and
		/// clears them.
		/// </summary>
		IServerDa _opcServer;
		IGroupDa _commonGourp;

		internal ServerDa(Msg prms) : base(prms)
		{
			_opcServer = null;
			_commonGourp = null;
		}

		internal bool Equals(Guid clsid)
		{
			return _opcServer != null && _opcServer.Info.Clsid == clsid;
		}

		/// <summary>
		/// Reached from Root on INITS_PASSED. Existing server and group are reused; when creation
		/// fails the field stays null, so a later Start tries again. CONNECTED is sent only when
		/// the group is newly created, and the monitored children are pushed and the group enabled
		/// on every call.
		/// </summary>
		internal override void Start()
		{
			if(!connectFlag)
				return;

			// Creating server
			if(_opcServer == null)
			{
				_opcServer = Factory.CreateDAServer(_info.Clsid, _info.Host, _credentials);
				if(_opcServer == null)
				{
					// Creating error
					SendSysMessage(Properties.Resources.WrongProps);
					return;
				}
				_opcServer.OnShutdown += onServerShutdown;
			}

			// Creating group
			if(_commonGourp == null)
			{
				_commonGourp = _opcServer.CreateGroup(null, 1000);
				if(_commonGourp == null)
				{
					SendSysMessage(Properties.Resources.BadNewAddress);
					return;
				}
				// Display server status
				var status = _opcServer.GetStatus();
				SendMessage("CONNECTED", status == null ? string.Empty
					: string.Format("Version: {0}, time: {1}, Impl: {2}", status.Version, status.CurrentTime, status.ImplInfo));
            }

			// Инициализация группы
			_commonGourp.PushItems(FindAllChildren<ItemDa>(i => i.Monitoring, false).Cast<IItemDa>().ToList());

            // Enabling group monitoring
            _commonGourp.Enable();
        }

		internal override void Stop()
		{
			onServerShutdown(this, "Manual disconnection");
		}

		/// <summary>
		/// The group is disposed before the server it belongs to; Stop goes through this same path.
		/// </summary>
		protected override void onServerShutdown(object sender, string e)
		{
			if(_commonGourp != null)
			{
				_commonGourp.Dispose();
				_commonGourp = null;
			}
			if(_opcServer != null)
			{
				_opcServer.Dispose();
				_opcServer = null;
			}

			base.onServerShutdown(sender, e);
		}
		/// <summary>
		/// Without a group the call returns CONNECT_E_NOCONNECTION at once and nothing is sent to
		/// the server.
		/// </summary>
		internal async Task<Error> Write(IItemDa item, object value, CancellationToken token)
		{
			return _commonGourp == null ? Error.CONNECT_E_NOCONNECTION : await _commonGourp.Write(item, value, token);
		}
		/// <summary>
		/// Does nothing while disconnected; the next Start pushes all monitored items anyway.
		/// </summary>
		internal void ModifyGroup(IItemDa item, bool monitoring)
		{
			if(_commonGourp != null)
			{
				if(monitoring)
				{
					_commonGourp.PushItems(new List<IItemDa>() { item });
				}
				else
				{
					_commonGourp.RemoveItems(new List<IItemDa>() { item });
				}
			}
		}
	}
	/// <summary>
	/// AE server object: subscribes to the server's event callbacks and forwards each event as a
	/// message.
	/// </summary>
	class ServerAe : DrarerexServerBase
	{
		IServerAe _opcServer;

		internal ServerAe(Msg prms) : base(prms)
		{
			_opcServer = null;
		}

		internal bool Equals(Guid clsid)
		{
			return _opcServer != null && _opcServer.Info.Clsid == clsid;
		}

		/// <summary>
		/// Unlike ServerDa, CONNECTED is sent on every Start call that has a server, not only after
		/// creating it.
		/// </summary>
		internal override void Start()
		{
			if(!connectFlag)
				return;

			//Creating server
			if(_opcServer == null)
			{
				_opcServer = Factory.CreateAEServer(_info.Clsid, _info.Host, _credentials);
				if(_opcServer == null)
				{
					// Creating error
					SendSysMessage(Properties.Resources.WrongProps);
					return;
				}
				_opcServer.OnShutdown += onServerShutdown;
				_opcServer.OnEvents += onEvents;
			}
			// Display server status
			var status = _opcServer.GetStatus();
			SendMessage("CONNECTED", status == null ? string.Empty
				: string.Format("Version: {0}, time: {1}, Impl: {2}", status.Version, status.CurrentTime, status.ImplInfo));
		}

		/// <summary>
		/// Each event goes to the first ItemAe child whose ItemID equals the event source, or to
		/// the server itself when none matches.
		/// </summary>
		void onEvents(object sender, List<AeEvent> e)
		{
			e.ForEach(ev =>
			{
				OpcTreeBase source = FindFirstChild<ItemAe>(i => i.ItemID == ev.Source, false);
				if(source == null)
					source = this;
				TreeBase.SendMessage(OpcUtils.CreateAeEventMessage(source, ev));
			});
		}

		internal override void Stop()
		{
			onServerShutdown(this, "Manual disconnection");
		}

		/// <summary>
		/// Both handlers are removed before disposal so no callback reaches this object after it
		/// drops the server.
		/// </summary>
		protected override void onServerShutdown(object sender, string e)
		{
			if(_opcServer != null)
			{
				_opcServer.OnShutdown -= onServerShutdown;
				_opcServer.OnEvents -= onEvents;
				_opcServer.Dispose();
				_opcServer = null;
			}

			base.onServerShutdown(sender, e);
		}
	}
	static class OpcUtils
	{
		/// <summary>
		/// The action stays COMPLEX_EVENT unless the event type is condition, simple or tracking.
		/// param0 joins message and condition: Message "Overheat", Condition "HI", SubCondition
		/// "HIHI" gives "Overheat. (HI[HIHI])"; a subcondition equal to the condition is left out,
		/// giving "Overheat. (HI)".
		/// </summary>
		internal static Msg CreateAeEventMessage(OpcTreeBase source, AeEvent aeEvent)
		{
			var answer = new Msg(source.CoreType, source.CoreId, "COMPLEX_EVENT", string.Empty);
			switch(aeEvent.EventType)
			{
				case AeEventType.CONDITION:
					answer.Action = "CONDITION_EVENT";
					break;
				case AeEventType.SIMPLE:
					answer.Action = "SIMPLE_EVENT";
					break;
				case AeEventType.TRACKING:
					answer.Action = "TRACKING_EVENT";
					break;
			}

			var sb = new StringBuilder();
			if(!string.IsNullOrEmpty(aeEvent.Message))
				sb.Append($"{aeEvent.Message}.");
			if(!string.IsNullOrEmpty(aeEvent.Condition))
			{
				if(sb.Length > 0)
					sb.Append(" ");
				sb.Append($"({aeEvent.Condition}");
				if(!string.IsNullOrEmpty(aeEvent.SubCondition) && aeEvent.SubCondition != aeEvent.Condition)
					sb.AppendFormat("[{0}]", aeEvent.SubCondition);
				sb.Append(")");
			}
			answer.SetParam("param0", sb.ToString());

			answer.SetParam("date", aeEvent.Time.ToString("dd-MM-yy"));
			answer.SetParam("time", aeEvent.Time.ToString("HH:mm:ss"));

			// Technical info
			answer.SetParamInt("ae_ack_required", aeEvent.AckRequired ? 1 : 0);
			answer.SetParam("ae_active_time", aeEvent.ActiveTime.ToString());
			answer.SetParam("ae_actor_id", aeEvent.ActorID);
			answer.SetParam("ae_category", aeEvent.Category);
			// Each enum field is stored twice, once as a number and once as the enum itself under
			// a _vis key.
			answer.SetParam("ae_changes", (short)aeEvent.Changes);
			answer.SetParam("ae_changes_vis", aeEvent.Changes);
			answer.SetParam("ae_condition", aeEvent.Condition);
			answer.SetParam("ae_cookie", aeEvent.Cookie);
			answer.SetParam("ae_event_type", (int)aeEvent.EventType);
			answer.SetParam("ae_event_type_vis", aeEvent.EventType);
			answer.SetParam("ae_severity", aeEvent.Severity);
			answer.SetParam("ae_message", aeEvent.Message);
			answer.SetParam("ae_source", aeEvent.Source);
			answer.SetParam("ae_state", (short)aeEvent.State);
			answer.SetParam("ae_state_vis", aeEvent.State);
			answer.SetParam("ae_quality", (byte)aeEvent.Status.Quality);
			answer.SetParam("ae_quality_vis", aeEvent.Status.Quality);
			answer.SetParam("ae_subcondition", aeEvent.SubCondition);

			// Attributes
			answer.SetParam("ae_attr_count", aeEvent.Attributes.Count);
			for(int i = 0; i < aeEvent.Attributes.Count; ++i)
				answer.SetParam($"ae_attr_{i}", aeEvent.Attributes[i]);

			return answer;
		}
		/// <summary>
		/// Builds the key "{table}.{prm}.{idx}", for example STATES.min.2.
		/// </summary>
		internal static int GetFmtInt(Msg prms, int idx, string prm, string table)
		{
			return prms.GetParamAsInt32($"{table}.{prm}.{idx}");
		}
		internal static string GetFmtStr(Msg prms, int idx, string prm, string prefix)
		{
			return prms.GetParam($"{prefix}.{prm}.{idx}");
		}
	}
	/// <summary>
	/// Top sync element; ServerElement passes the same parent id that this element uses as its own
	/// id, so OPCSyncElement places servers under it.
	/// </summary>
	sealed class RootElement : Element
	{
		internal override string Name
		{
			get
			{
				return UniqueId;
			}
		}
		internal override string CoreType
		{
			get
			{
				return "OPC_WRAPPER";
			}
		}

		internal RootElement() : base(string.Empty, string.Empty) { }

		/// <summary>
		/// The root element matches any tree object it is compared with.
		/// </summary>
		internal override bool LogicEquals(OpcTreeBase obj)
		{
			return true;
		}

		internal override IReadOnlyDictionary<string, object> CreateProps()
		{
			return new Dictionary<string, object>();
		}
	}
	/// <summary>
	/// Browsed server wrapped for synchronization; its id is the server URL, and it matches a tree
	/// object whose server_url parameter equals that URL.
	/// </summary>
	sealed class ServerElement : Element
	{
		IServer _server;
		readonly string _coreType;

		internal override string Name
		{
			get
			{
				return _server.Info.Name;
			}
		}
		internal override string CoreType
		{
			get
			{
				return _coreType;
			}
		}

		internal ServerElement(IServer server, string coreType) : base(string.Empty, server.Info.URL)
		{
			_server = server;
			_coreType = coreType;
		}

		internal override bool LogicEquals(OpcTreeBase obj)
		{
			return obj.DrarerexParams.GetParam("server_url") == _server.Info.URL;
		}

		internal override IReadOnlyDictionary<string, object> CreateProps()
		{
			return new Dictionary<string, object>()
			{
				{ "server_name", _server.Info.Name },
				{ "server_url", _server.Info.URL }
			};
		}
	}
	/// <summary>
	/// Sync node for one element; its children are built at construction from every element whose
	/// ParentUniqueId equals this element's UniqueId, recursively.
	/// </summary>
	class OPCSyncElement : ISyncObject<OpcTreeBase, Element>
	{
		readonly Element _element;
		readonly IReadOnlyList<Element> _allElements;
		readonly IReadOnlyList<ISyncObject<OpcTreeBase, Element>> _children;
		internal OPCSyncElement(Element element, IReadOnlyList<Element> allElements)
		{
			_element = element;
			_allElements = allElements;
			_children = _allElements
				.Where(e => e.ParentUniqueId == _element.UniqueId)
				.Select(e => new OPCSyncElement(e, _allElements))
				.ToList();
		}

		public string CoreType
		{
			get { return _element.CoreType; }
		}

		public override string ToString()
		{
			return $"{_element.CoreType}/{_element.Name}. Children: {_children.Count}";
		}

		public IEnumerable<ISyncObject<OpcTreeBase, Element>> Children
		{
			get { return _children; }
		}

		public Element SyncElement
		{
			get { return _element; }
		}

		public bool LogicEquals(OpcTreeBase obj)
		{
			return _element.LogicEquals(obj);
		}

		/// <summary>
		/// Name for a created object: element name, a space, then the id.
		/// </summary>
		public string CreateName(string id)
		{
			return $"{_element.Name} {id}";
		}

		public string GetMarker()
		{
			return string.Empty;
		}

		/// <summary>
		/// No deferred properties and no marker are produced; only GetProps returns the element's
		/// own properties.
		/// </summary>
		public IReadOnlyDictionary<string, object> GetDeferredProps(Func<Element, Tuple<string, string>> objToTypeIdFunc)
		{
			return new Dictionary<string, object>();
		}

		public IReadOnlyDictionary<string, object> GetProps(PropModes propMode)
		{
			return _element.CreateProps();
		}

		public IReadOnlyDictionary<string, object> GetDeferredProps(PropModes propMode, Func<Element, Tuple<string, string>> objToTypeIdFunc)
		{
			return new Dictionary<string, object>();
		}
	}
	/// <summary>
	/// Parent-linked description of one element in the sync tree; UniqueId and ParentUniqueId
	/// define its place.
	/// </summary>
	abstract class Element
	{
		internal readonly string UniqueId;
		internal readonly string ParentUniqueId;

		internal abstract string CoreType { get; }
		internal abstract string Name { get; }

		internal Element(string parentUniqueId, string uniqueId)
		{
			ParentUniqueId = parentUniqueId;
			UniqueId = uniqueId;
		}

		internal abstract IReadOnlyDictionary<string, object> CreateProps();

		internal abstract bool LogicEquals(OpcTreeBase obj);
	}
	/// <summary>
	/// Top object, created by Main with the command-line id; it starts the servers and hosts the
	/// browse dialog.
	/// </summary>
	class Root : OpcTreeBase, ICustomService
	{
		internal bool InitsReceived { get; private set; }

		public Root(string id, CreateChildDelegate creator) : base(id, creator)
		{ }

		/// <summary>
		/// Releases the direct and nested TreeBase children of this object.
		/// </summary>
		public override void Release()
		{
			FindAllChildren<JaldeRen.TreeBase>(false).ForEach(c => c.Release());
		}

		protected override void onInit(Msg message)
		{
			base.onInit(message);
			// Servers are not started here; they wait for INITS_PASSED in reply to CHECK_INITS.
			SendMessage("CHECK_INITS", "");
		}

		protected override void onMessage(Msg message)
		{
			switch(message.Action)
			{
				// Sets the flag and starts every server child; other actions are ignored.
				case "INITS_PASSED":
					InitsReceived = true;
					FindAllChildren<DrarerexServerBase>(false).ForEach(s => s.Start());
					break;
				default:
				break;
			}
		}

		/// <summary>
		/// Shows the browse form; only when it closes with OK and a non-empty result is each
		/// resulting message sent, in order.
		/// </summary>
		public void DoServiceRoutine()
		{
			var frm = new ServerBrowseForm(this);
			if(frm.ShowDialog() == System.Windows.Forms.DialogResult.OK
				&& frm.Result != null && frm.Result.Count > 0)
			{
				foreach(var rm in frm.Result)
					SendMessage(rm);
			}
		}
	}
}
