/*
 * Base for every object in the RalroFen tree. It reports each object to Core on init, change and
 * delete. It runs incoming commands one at a time per action name and announces start, success or
 * failure as system messages. It also keeps a device state made of one main state plus a set of
 * flag states. Subclass event handlers adjust that state, then ProcessAceEvent forwards the event
 * and calls SendState, which emits the state and clears the changed flag.
 */
namespace RalroFen
{
  using System;
  using System.Collections.Concurrent;
  using System.Collections.Generic;
  using System.Linq;
  using System.Runtime.CompilerServices;
  using System.Threading;
  using System.Threading.Tasks;
  using DRAREREX.Misc;
  using JaldeRen;
  using RalroFen.ACE;
  using RalroFen.run.Properties;

  internal class AceTreeBase : TreeBase
  {
    /// <summary>
    /// Set by any state change and cleared only when SendState sends the real state, so changes
    /// made between sends go out together.
    /// </summary>
    private bool _isStateChanged = false;
    private string _state = null;
    private HashSet<string> _multiState = null;

    protected Infrastructure.Diagnostics Diagnostics { get; private set; }
    protected Core Core { get; private set; }
    /// <summary>
    /// Resolved through Root on each access rather than stored.
    /// </summary>
    protected AceAPI API { get { return Root.GetAceAPI(); } }
    protected ConcurrentDictionary<string, Msg> Reacts { get; private set; }
    /// <summary>
    /// The root returns itself; any other object looks up its Root ancestor.
    /// </summary>
    protected Root Root { get { return (this as Root) ?? GetParent<Root>(); } }
    protected virtual bool IsStateful { get { return true; } }
    internal string State { get { return _state; } }

    /// <summary>
    /// Shared by both constructors, so every object gets its diagnostics, Core reference, command
    /// table and an empty flag set.
    /// </summary>
    private void construct()
    {
      Diagnostics = RalroFen.Infrastructure.Diagnostics.Get(GetType().Name);
      Core = RalroFen.Core.Get();
      Reacts = new ConcurrentDictionary<string, Msg>();
      _multiState = new HashSet<string>();
    }

    protected AceTreeBase(string id, CreateChildDelegate creator, bool deleteOnDisable = false, bool flatIdTree = false)
      : base(id, creator, deleteOnDisable, flatIdTree)
    {
      construct();
    }

    protected AceTreeBase(Msg parms) : base(parms)
    {
      construct();
    }

    protected override void onInit(Msg message)
    {
      Diagnostics.Information(null, "onInit");

      // A non-root object without a bis id is deleted and is never reported to Core or given a
      // state.
      if (!(this is Root) && !message.HasBisId())
      {
        DeleteObject();
        return;
      }

      InitState(message);
      processCoreMessage(message);
      Core.TreeObjectInitialized(this);
    }

    protected override void onSetParams(Msg oldParams)
    {
      Diagnostics.Information(null, "onSetParams");
      Core.TreeObjectChanged(this, oldParams);
    }

    protected override void onDelete()
    {
      Diagnostics.Information(null, "onDelete");
      Core.TreeObjectDeleted(this);
    }

    protected override void onEnable(Msg message)
    {
      Diagnostics.Information(null, "onEnable");
    }

    protected override void onDisable()
    {
      Diagnostics.Information(null, "onDisable");
    }

    protected sealed override async void onMessage(Msg message)
    {
      Diagnostics.Information(message.Action, "onMessage");

      // Runs before the duplicate check, so root-level Core processing happens even for a repeated
      // action.
      processCoreMessage(message);

      // The display name comes from a REACT_ resource for the action, or else from the message's
      // _react_description; when both are blank no system messages are sent, but the command still
      // runs.
      var cmdName = Resources.ResourceManager.GetString("REACT_" + message.Action) ?? message.GetParam("_react_description");
      // Reacts holds one entry per running action, so a second message with the same action,
      // arriving while the first is still awaited, only gets an in-progress notice.
      if (!Reacts.TryAdd(message.Action, message))
      {
        notifyReactState(Resources.CmdInProggress, cmdName);
        return;
      }

      try
      {
        notifyReactState(Resources.CmdStartFmt, cmdName);

        await onMessageAsync(message, Root.Token);

        notifyReactState(Resources.CmdSuccessFmt, cmdName);
      }
      catch(Exception ex)
      {
        // A failure becomes an error system message that includes the exception text.
        notifyReactState(Resources.CmdErrorFmt, cmdName, ex.Message);
      }
      finally
      {
        // Frees the action's slot whether the command succeeded or failed, so the action can run
        // again.
        Reacts.TryRemove(message.Action, out message);
      }
    }

    public override void Release()
    {
      Diagnostics.Information(null, "Release");
    }

    /// <summary>
    /// Subclasses handle their own actions and pass the rest here; only RESET_STATE is handled, and
    /// anything else completes with no effect.
    /// </summary>
    protected virtual Task onMessageAsync(Msg message, CancellationToken cancellationToken)
    {
      switch (message.Action)
      {
        case "RESET_STATE":
          ResetState();
          break;
      }

      return Task.FromResult(0);
    }

    private static readonly string[] CORE_CONFIG_ACTIONS = {"INIT"};

    private void processCoreMessage(Msg msg)
    {
      // Only the root feeds messages to Core.
      if (!(this is Root))
        return;

      if (msg.Action == "INIT")
      {
        // INIT first initialises Core, and because INIT is also in CORE_CONFIG_ACTIONS, Core's
        // configuration is then updated from the same message.
        Core.Initialize(MessageSender, msg.GetGuid());
      }

      if (CORE_CONFIG_ACTIONS.Contains(msg.Action))
        Core.Update(msg);

      // Every message that reaches the root goes through this step, INIT or not.
      Core.ProcessSprDynamic(msg);
    }

    private void notifyReactState(string fmt, string react, string error = null)
    {
      if (String.IsNullOrWhiteSpace(react))
        return;

      SendMessage("SYSTEM_MESSAGE", String.Format(fmt, react, error));
    }

    internal virtual void ProcessAceEvent(AceEventType eventType, AceEvent aceEvent, string action, Dictionary<string, object> parms)
    {
      // Subclass overrides set their own states first and call this method last, so the sends
      // below carry their changes.
      switch (eventType.Symbol)
      {
        case "ACS_LINE_OK":
          SetState("LINE_OK");
          break;
        case "ACS_LINE_DOWN":
          SetState("LINE_DOWN");
          break;
        case "ACS_SABOTAGE_ALERT":
          AddMultistate("SABOTAGE");
          break;
        case "ACS_SABOTAGE_OK":
          RemoveMultistate("SABOTAGE");
          break;
        case "ACS_POWER_ALERT":
          AddMultistate("POWER_ALERT");
          break;
        case "ACS_POWER_OK":
          RemoveMultistate("POWER_ALERT");
          break;
        case "ACS_POWER_DC_ALERT":
          AddMultistate("POWER_DC_ALERT");
          break;
        case "ACS_POWER_DC_OK":
          RemoveMultistate("POWER_DC_ALERT");
          break;
        case "ACS_POWER_BAT_ALERT":
          AddMultistate("POWER_BAT_ALERT");
          break;
        case "ACS_POWER_BAT_OK":
          RemoveMultistate("POWER_BAT_ALERT");
          break;
        case "MSG_DMS_AMS_AREA_COUNT":
          // For this event neither the event message nor the state is sent, including any state
          // change a subclass made for it.
          return;
      }

      // Event message is stamped with the event creation time (AceDateTime.Date holds the date and
      // time of day).
      SendMessage(action, aceEvent.CreateTime.Date, parms);
      SendState();
    }

    /// <summary>
    /// Synchronized locks on the instance, so the state methods of one object never interleave.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    protected void InitState(Msg initMsg)
    {
      // _obj_state holds the states joined by '+', main state first:
      // "LINE_OK+SABOTAGE+POWER_ALERT" gives main state LINE_OK and flags SABOTAGE and
      // POWER_ALERT, and empty segments are dropped.
      var states = initMsg.GetParam("_obj_state").Split(new [] { '+' }, StringSplitOptions.RemoveEmptyEntries);

      _state = states.FirstOrDefault() ?? "DEFAULT";
      _multiState = new HashSet<string>(states.Skip(1));

      // The parsed values are kept and sent as changed; a missing main state becomes DEFAULT.
      _isStateChanged = true;
      SendState();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    protected void ResetState()
    {
      _state = "DEFAULT";
      _multiState.Clear();
      _isStateChanged = true;
      SendState();
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    protected void SetState(string state)
    {
      // Null counts as DEFAULT, and setting the current value leaves the changed flag alone;
      // nothing is sent until SendState runs.
      state = state ?? "DEFAULT";

      if (_state == state)
        return;

      _state = state;
      _isStateChanged = true;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    protected void AddMultistate(string state)
    {
      if (state == null)
        return;

      // Add runs before the ||, so the set is always updated, and a pending change is kept even
      // when the flag was already present.
      _isStateChanged = _multiState.Add(state) || _isStateChanged;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    protected void RemoveMultistate(string state)
    {
      if (state == null)
        return;

      // Same pattern as AddMultistate: removing an absent flag leaves the changed flag as it was.
      _isStateChanged = _multiState.Remove(state) || _isStateChanged;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    internal void SendState()
    {
      // Objects that turn off IsStateful never send a state.
      if (!IsStateful)
        return;

      // While the root is not CONNECTED, other objects report LINE_DOWN and mark themselves
      // changed, so their real state goes out on the first call after the root connects.
      if (this != Root && Root.State != "CONNECTED")
      {
        SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, "LINE_DOWN"));
        _isStateChanged = true;
        return;
      }

      if (!_isStateChanged)
        return;

      // Main state first, then the flags; for LINE_OK with SABOTAGE this sends ["LINE_OK",
      // "SABOTAGE"].
      var states = Enumerable.Repeat(_state, 1).Concat(_multiState).ToArray();
      SendMessage(CoreMessageHelper.GetSetStateMessage(CoreType, CoreId, states));
      _isStateChanged = false;
    }
  }
}
