/*
 * Drives one panel output. ON, OFF, LOCK and UNLOCK commands arrive through onMessage, and ON_TIME
 * and OFF_TIME also start a timer that later applies the opposite state. Switching queues a
 * set-output packet on the GalaxyPanel ancestor. ProcessOutputState takes the states the panel
 * reports and raises _ON or _OFF for states that are new. LOCKED lives only in the shared
 * _currentStates list. It blocks operator switching but not the timer's own reversal, and
 * ProcessOutputState copies it into each report for this address so the report does not drop it.
 */
#region usings

using System;
using System.Linq;
using System.Collections.Generic;

using DRAREREX.Misc;

using QuadeDor.Transport;

using QuadeDor.fentador_run.Properties;
using JaldeRen;

#endregion usings


namespace QuadeDor.GalaxyChilds
{

/// <summary>
/// Выход (и внутренний и внешний). Выходы 2 видов: об'единенные выходы и выходы по времени.
/// </summary>

internal class RIOOutput : ChildBase
{

#region Data & Ctor

/// <summary>
/// One timer per output. _nextState holds the state the timer applies when it fires.
/// </summary>
private readonly System.Timers.Timer _timer;
private bool _nextState;

/// <summary>
/// Пара - состояние(св-во CurrentStates) -> события
/// <ключ, значение>       "ON" -> "_ON"
/// </summary>
private static readonly Dictionary<string, string> _stateToEventsSync =
    new Dictionary<string, string>
    {
    { "ON", "_ON" },
    { "OFF", "_OFF" }
    };

public RIOOutput(Msg message)
    : base(message)
{
    _timer = new System.Timers.Timer();
    _timer.Elapsed += onTimerElapsed;
}
#endregion Data & Ctor

protected override int getAddress()
{
    // The output address is the parent's address times ten plus this child's own number, so parent
    // 3 and own 4 give 34. checked makes an overflow throw instead of wrapping.
    return checked(base.GetParent<ChildBase>().Address * 10 + base.getAddress());
}

internal void ProcessOutputState(IReadOnlyDictionary<int, List<string>> allStates)
{
    List<string> currStates;

    if (!allStates.TryGetValue(Address, out currStates))
    {
        return;
    }
    // The panel report carries no LOCKED, so it is copied into the report to keep the lock through
    // the comparison below. This adds to the caller's list.
    if (_currentStates.Contains("LOCKED"))
    {
        currStates.Add("LOCKED");
    }

    // Only states that are new since the last report and listed in _stateToEventsSync raise
    // events. For example, a report with ON after a previous OFF sends _ON.
    currStates.Except(_currentStates).ToList().FindAll( s => _stateToEventsSync.ContainsKey(s) )
              .Select( s => _stateToEventsSync[s] ).ToList()
              .ForEach( e => sendMessage(e, "") );
    compareAndSendNewStates(currStates);
}

/// <summary>
/// LOCKED is added or removed through helpers that return whether the state changed, and _LOCKED or
/// _UNLOCKED is sent with the operator ID only in that case.
/// </summary>
private void doLockUnlock( bool isLock, ReactInfo reactInfo = null )
{
    if (isLock && addStateAndSendIfNeed("LOCKED"))
    {
        sendMessage("_LOCKED", reactInfo.OperatorID);
    }
    else if (!isLock && removeStateAndSendIfNeed("LOCKED", ""))
    {
        sendMessage("_UNLOCKED", reactInfo.OperatorID);
    }
}

private int getIntervalForSwitch(Msg message)
{
    // The interval is in seconds: the configured time, overridden by the message's switch_time.
    // Anything outside 1..60 becomes 5, so switch_time 90 yields 5000 ms.
    int interval = base.DrarerexParams.GetParamAsInt32("time");

    if (message.ContainsParam("switch_time"))
    {
        interval = message.GetParamAsInt32("switch_time");
    }

    if (interval < 1 || interval > 60)
    {
        interval = 5;
    }

    return checked(interval * 1000);
}

protected override void onMessage(Msg message)
{
    ReactInfo reactInfo = ReactInfo.Create( message, this );
    // Only an explicit false refuses the request; a null Confirmed goes on to the action. Actions
    // not listed in the switch do nothing.
    if (reactInfo.Confirmed != null && reactInfo.Confirmed == false)
    {
        sendSystemMessage(reactInfo.ToString(), reactInfo.OperatorID, string.Empty);
        return;
    }

    switch (message.Action)
    {
        case "ON":
            changeState(true, false, 0, reactInfo);
            break;
        case "OFF":
            changeState(false, false, 0, reactInfo);
            break;
        case "ON_TIME":
            changeState(true, true, getIntervalForSwitch(message), reactInfo);
            break;
        case "OFF_TIME":
            changeState(false, true, getIntervalForSwitch(message), reactInfo);
            break;
        case "LOCK":
        case "UNLOCK":
            doLockUnlock(message.Action == "LOCK", reactInfo);
            break;
    }
}

private void changeState(bool isOn, bool useTimer, int interval, ReactInfo reactInfo)
{
    // The lock blocks only requests that carry a ReactInfo. The timer passes null, so a scheduled
    // reversal still switches a locked output.
    bool isLockedRequest = reactInfo != null && _currentStates.Contains("LOCKED");
    if (isLockedRequest)
    {
        reactInfo.CustomExInfo = Resources._SYS_OUTPUT_ACTION_REJECT;
        sendSystemMessage(reactInfo.ToString(),
            reactInfo.OperatorID, reactInfo.PinCodeUser == null ? string.Empty : reactInfo.PinCodeUser.Id);
        return;
    }

    Packet cmd = PacketBuilder.BuildSetOutputCommand(Address, isOn);

    GetParent<GalaxyPanel>().AddTransportReact(
        createTransportReact( cmd, reactInfo == null ? Resources._SYS_OUTPUT_OFF_BY_TIMER : reactInfo.ToString() ) );

    // A timed switch arms the reverse state. A plain switch stops the timer, which cancels any
    // pending reversal. A rejected locked request returns before this point and leaves a running
    // timer untouched.
    if (true == useTimer)
    {
        _nextState = !isOn;

        _timer.Interval = interval;
        _timer.Start();
    }
    else
    {
        _timer.Stop();
    }
}

private void onTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
{
    // Stopping first makes the timer act once. Passing null reactInfo skips the lock check and
    // uses the by-timer text for the transport react.
    _timer.Stop();
    changeState(_nextState, false, 0, null);
}

}

}
