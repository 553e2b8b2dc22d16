/*
 * Door node: turns door commands into door API calls and door events into a main state, leaving
 * line, sabotage and power events to the shared base.
 */
namespace RalroFen
{
  using RalroFen.ACE;
  using DRAREREX.Misc;
  using System;
  using System.Collections.Generic;
  using System.Threading;
  using System.Threading.Tasks;

  [IntellectObject("RALROFEN_DMS_MAC_AMC_GROUP_DOOR")]
  internal class Door : GroupSubDevice
  {
    internal Door(Msg parms) : base(parms)
    {
    }

    protected async override Task onMessageAsync(Msg message, CancellationToken cancellationToken)
    {
      switch (message.Action)
      {
        // OPEN and OPEN_PERMANENT send the same grant-access command and differ only in the
        // boolean argument, which BLOCK also sets to true.
        case "OPEN":
          await API.DoorCmdAsync(Id, false, ACECommands.DoorCommands.DrActGrantAccess, cancellationToken);
          break;
        case "OPEN_PERMANENT":
          await API.DoorCmdAsync(Id, true, ACECommands.DoorCommands.DrActGrantAccess, cancellationToken);
          break;
        case "BLOCK":
          await API.DoorCmdAsync(Id, true, ACECommands.DoorCommands.DrActBlock, cancellationToken);
          break;
        case "GRANT_ACCESS_IN":
          // Both directional grants pass the message's extended-open-time flag.
          await API.RequestGrantDoorInAsync(Id, message.IsExtendedOpenTime(), cancellationToken);
          break;
        case "GRANT_ACCESS_OUT":
          await API.RequestGrantDoorOutAsync(Id, message.IsExtendedOpenTime(), cancellationToken);
          break;
        // Unlisted actions, such as RESET_STATE, reach the shared handler.
        default:
          await base.onMessageAsync(message, cancellationToken);
          break;
      }
    }

    internal override void ProcessAceEvent(AceEventType eventType, AceEvent aceEvent, string action, Dictionary<string, object> parms)
    {
      switch (eventType.Symbol)
      {
        case "ACS_DOOR_CLOSED":
        case "ACS_DOOR_LOCAL_CLOSED":
        // ACS_DEVICE_NORMAL counts as closed here, so a door reports NORMAL where a reader reports
        // LINE_OK.
        case "ACS_DEVICE_NORMAL":
          SetState("NORMAL");
          break;
        case "ACS_DOOR_OPEN":
        case "ACS_DOOR_OPEN_PERM":
        case "ACS_DOOR_LOCAL_OPEN":
          SetState("OPEN");
          break;
        case "ACS_DOOR_OPEN_UNAUTHORIZED":
          SetState("UNAUTHORIZED_OPEN");
          break;
        case "ACS_DOOR_OPEN_TOO_LONG":
          SetState("OPEN_TOO_LONG");
          break;
        case "ACS_DEVICE_BLOCKED":
          SetState("BLOCKED");
          break;
      }

      // Called after the main state is set, so the state the base sends includes it.
      base.ProcessAceEvent(eventType, aceEvent, action, parms);
    }
  }
}
