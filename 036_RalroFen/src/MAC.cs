/*
 * Turns control messages addressed to a MAC device node into ACE API requests, awaiting each call
 * with the device's Id and the caller's cancellation token before the handler returns.
 */
using RalroFen.Infrastructure;
using System.Threading;
using System.Threading.Tasks;
using W32_ACEInterface;

namespace RalroFen
{
    [DRAREREX.Runtime.IntellectObject("RALROFEN_DMS_MAC")]
    class MAC : AceDeviceBase
    {
        #region Init

        internal MAC(DRAREREX.Misc.Msg parms)
            : base(parms)
        {
        }

        #endregion Init

        #region Message processing

        protected override async Task onMessageAsync(DRAREREX.Misc.Msg message, CancellationToken cancellationToken)
        {
            // Action strings are matched exactly; COLD_START and WARM_START share one request and
            // differ only in the ACECommands action passed.
            switch (message.Action)
            {
                case "COLD_START":
                    await API.RequestStartMACAsync(Id, ACECommands.Actions.COLD_START, cancellationToken);
                    break;
                case "WARM_START":
                    await API.RequestStartMACAsync(Id, ACECommands.Actions.WARM_START, cancellationToken);
                    break;
                case "SWITCH":
                    await API.RequestSwitchMACAsync(Id, cancellationToken);
                    break;
                case "SYNCHRONIZE":
                    await API.RequestSynchronizeMACAsync(Id, cancellationToken);
                    break;
                case "ACTIVATE_THREAT_LEVEL":
                    // Only this action reads a value from the message itself, the level returned
                    // by GetThreatLevel.
                    await API.ActivateThreatLevelAsync(Id, message.GetThreatLevel(), cancellationToken);
                    break;
                case "DEACTIVATE_THREAT_LEVEL":
                    await API.DeactivateThreatLevelAsync(Id, cancellationToken);
                    break;
                default:
                    // Any other action goes to AceDeviceBase handling unchanged.
                    await base.onMessageAsync(message, cancellationToken);
                    break;
            }
        }
        #endregion Message processing
    }
}
