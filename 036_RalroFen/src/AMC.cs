/*
 * Handles an access controller node: the COLD_START and WARM_START commands each send a start
 * request with a different reset action. CMOS battery events set or clear a CMOS_BAT_LOW flag
 * before the shared event handling sends the event and the state.
 */
namespace RalroFen
{
  using RalroFen.ACE;
  using DRAREREX.Misc;
  using System;
  using System.Collections.Generic;
  using System.Threading;
  using System.Threading.Tasks;

  [IntellectObject("RALROFEN_DMS_MAC_AMC")]
  internal class AMC : AceDeviceBase
  {
    internal AMC(Msg parms) : base(parms)
    {
    }

    protected async override Task onMessageAsync(Msg message, CancellationToken cancellationToken)
    {
      switch (message.Action)
      {
        case "COLD_START":
          await API.RequestStartAMCAsync(Id, ACECommands.Actions.ActResetAmcCold, cancellationToken);
          break;
        case "WARM_START":
          await API.RequestStartAMCAsync(Id, ACECommands.Actions.ActResetAmcWarm, cancellationToken);
          break;
        // Any other action, including RESET_STATE, falls through to the shared handler.
        default:
          await base.onMessageAsync(message, cancellationToken);
          break;
      }
    }

    internal override void ProcessAceEvent(AceEventType eventType, AceEvent aceEvent, string action, Dictionary<string, object> parms)
    {
      switch (eventType.Symbol)
      {
        case "ACS_CMOS_BAT_LOW":
          AddMultistate("CMOS_BAT_LOW");
          break;
        case "ACS_CMOS_BAT_OK":
          RemoveMultistate("CMOS_BAT_LOW");
          break;
      }

      // Runs after the flag change, so the SendState inside the base call includes it.
      base.ProcessAceEvent(eventType, aceEvent, action, parms);
    }
  }
}
