/*
 * Reader node: maps reader commands onto reader API calls and reader events onto its main state.
 * Readers derive from AMCIO rather than GroupSubDevice, yet the import places them under a group,
 * so they get only the shared device behaviour from that chain.
 */
namespace RalroFen
{
  using RalroFen.ACE;
  using DRAREREX.Misc;
  using System;
  using System.Collections.Generic;
  using System.Threading;
  using System.Threading.Tasks;

  [IntellectObject("RALROFEN_DMS_MAC_AMC_GROUP_READER")]
  internal class Reader : AMCIO
  {
    internal Reader(Msg parms) : base(parms) { }

    protected async override Task onMessageAsync(Msg message, CancellationToken cancellationToken)
    {
      switch (message.Action)
      {
        // Each _ON/_OFF pair sends the same reader command, with true for ON and false for OFF.
        case "ACCSMON_ON":
          await API.ReaderCmdAsync(Id, true, ACECommands.RdrCommands.RdrActWriteOutput, cancellationToken);
          break;
        case "ACCSMON_OFF":
          await API.ReaderCmdAsync(Id, false, ACECommands.RdrCommands.RdrActWriteOutput, cancellationToken);
          break;
        case "ENTRMANL_ON":
          await API.ReaderCmdAsync(Id, true, ACECommands.RdrCommands.RdrActSetEntryManual, cancellationToken);
          break;
        case "ENTRMANL_OFF":
          await API.ReaderCmdAsync(Id, false, ACECommands.RdrCommands.RdrActSetEntryManual, cancellationToken);
          break;
        case "ENTRBLOK_ON":
          await API.ReaderCmdAsync(Id, true, ACECommands.RdrCommands.RdrActSetEntryBlock, cancellationToken);
          break;
        case "ENTRBLOK_OFF":
          await API.ReaderCmdAsync(Id, false, ACECommands.RdrCommands.RdrActSetEntryBlock, cancellationToken);
          break;
        // Antipassback and video verification use their own API calls, each taking the same on/off
        // flag.
        case "ANTIPASSBACK_ON":
          await API.SetAntiPassbackAsync(Id, true, cancellationToken);
          break;
        case "ANTIPASSBACK_OFF":
          await API.SetAntiPassbackAsync(Id, false, cancellationToken);
          break;
        case "VIDEO_VERIFICATION_ON":
          await API.SetVideoVerification(Id, true, cancellationToken);
          break;
        case "VIDEO_VERIFICATION_OFF":
          await API.SetVideoVerification(Id, false, cancellationToken);
          break;
        case "ACCESS_REPLY":
          // The reply carries the card id and grant decision from the message; the remaining
          // argument is passed as null.
          await API.RequestAccessReplyAsync(Id, message.GetCardId(), message.IsGrant(), null, cancellationToken);
          break;
        case "GRANT_ACCESS":
          // Grants pass the message's extended-open-time flag.
          await API.RequestGrantAccessAsync(Id, message.IsExtendedOpenTime(), cancellationToken);
          break;
        case "CARD_VERIFICATION":
          // Verification requests go out by card id or by person id, each taken from the message.
          await API.RequestVerificationCardIdAsync(Id, message.GetCardId(), cancellationToken);
          break;
        case "PERSON_VERIFICATION":
          await API.RequestVerificationPersIdAsync(Id, message.GetPersonId(), cancellationToken);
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
        // An access event also sets LINE_OK, the same as ACS_DEVICE_NORMAL.
        case "ACS_ACCESS":
        case "ACS_DEVICE_NORMAL":
          SetState("LINE_OK");
          break;
        case "ACS_DEVICE_BLOCKED":
          SetState("BLOCKED");
          break;
      }

      // An access event is forwarded as ACCESS_IN; this rename has to come before the base call,
      // which sends the action.
      if (eventType.Symbol == "ACS_ACCESS") action = "ACCESS_IN";

      base.ProcessAceEvent(eventType, aceEvent, action, parms);
    }
  }
}
