/*
 * Keeps one zone's state list and reports changes. ProcessLogPlus and ProcessAlarmEvent set
 * OPEN/CLOSE and ALARM directly. ProcessZoneState takes a full panel report, raises OPEN and CLOSE
 * events, and turns CLOSE into CLOSE_SET when the zone's group is set. OMIT and UNOMIT messages
 * become control packets queued on the GalaxyPanel ancestor, after the same confirmation check the
 * outputs use.
 */
#region usings

using System;
using System.Collections.Generic;
using System.Linq;

using DRAREREX.Misc;

using QuadeDor.Transport;

using QuadeDor.fentador_run.Properties;

#endregion usings

namespace QuadeDor.GalaxyChilds
{
internal class RIOZone : ChildBase
{

#region Ctor

public RIOZone(Msg message)
    : base(message)
{
}
#endregion Ctor

protected override int getAddress()
{
    // Uses the same scheme as outputs: the parent's address times ten plus this zone's own number,
    // with overflow throwing.
    return checked(base.GetParent<ChildBase>().Address * 10 + base.getAddress());
}

internal void ProcessLogPlus( bool isLogPlus )
{
    string newState = isLogPlus ? "OPEN" : "CLOSE";
    string stateToRemove = isLogPlus ? "CLOSE" : "OPEN";
    // OPEN and CLOSE exclude each other. States are sent only if the removal or the add changed
    // something, so a repeated CLOSE on a closed zone sends nothing.
    bool hasChanged = _currentStates.Remove(stateToRemove);
    if (!_currentStates.Contains(newState))
    {
        _currentStates.Add(newState);
        hasChanged = true;
    }
    if (hasChanged)
    {
        sendStates();
    }
}

internal void ProcessAlarmEvent()
{
    if (!_currentStates.Contains("ALARM"))
    {
        _currentStates.Add("ALARM");
        sendStates();
    }
}

/// <summary>
/// Обработка событий зоны, полученных по Netcet
/// </summary>
internal void ProcessZoneState(IReadOnlyDictionary<int, List<string>> allStates, bool isV5)
{
    List<string> currStates;

    if (!allStates.TryGetValue(Address, out currStates))
    {
        return;
    }

    // A zone already in CLOSE_SET counts as closed, so moving between CLOSE and CLOSE_SET raises
    // no new CLOSE event.
    bool isCloseWasBefore = _currentStates.Contains("CLOSE") || _currentStates.Contains("CLOSE_SET");
    if (currStates.Contains("CLOSE") && !isCloseWasBefore)
    {
        sendMessage("CLOSE", "");
    }
    if (currStates.Contains("OPEN") && !_currentStates.Contains("OPEN"))
    {
        sendMessage("OPEN", "");
    }

    string groupId = DrarerexParams.GetParam("group_id");
    // The group is found by matching the zone's group_id against each Group's CoreId. An empty id,
    // a missing group or an unset group leaves CLOSE as reported.
    if (currStates.Contains("CLOSE") && !string.IsNullOrWhiteSpace(groupId))
    {
        Group group = GetParent<GalaxyPanel>().FindFirstChild<Group>(g => g.CoreId == groupId, false);
        if (group != null && group.IsSet)
        {
            currStates.Remove("CLOSE");
            currStates.Add("CLOSE_SET");
        }
    }
    compareAndSendNewStates(currStates);
}

private void omit( bool value, ReactInfo reactInfo )
{
    // The placeholder takes the zone address; the trailing digit is 1 for OMIT and 0 for UNOMIT.
    string cmd = value ? "SB{0}*1" : "SB{0}*0";
    GetParent<GalaxyPanel>().AddTransportReact(
        createTransportReact( Packet.CreateControl( cmd, Address ), reactInfo.ToString() ) );
}

protected override void onMessage( Msg message )
{
    ReactInfo reactInfo = ReactInfo.Create( message, this );
    if ( reactInfo.Confirmed != null && reactInfo.Confirmed == false )
    {
        sendSystemMessage( reactInfo.ToString(), reactInfo.OperatorID, string.Empty );
        return;
    }
    switch (message.Action)
    {
        case "UNOMIT": omit( false, reactInfo ); break;
        case "OMIT": omit( true, reactInfo ); break;
    }
}
}
}
