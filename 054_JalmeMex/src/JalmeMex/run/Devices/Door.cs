/*
 * Represents an access point on a controller and turns incoming action messages into script
 * commands over the root's socket connection. Each message is handled on a background task. It
 * maps the action to a command and status, checks locks first where needed, sends the command and
 * then updates the door state and reports it. Alarm confirmation goes through the web-service
 * client instead.
 */
using DRAREREX.Misc;
using JalmeMex.run.DeviceFinder;
using JalmeMex.run.Transport;
using JalmeMex.run.Utils;
using System;
using System.Threading.Tasks;

namespace JalmeMex.run.Devices
{
    internal class Door : Device
    {
        internal Door(Msg prms) : base(prms)
        {

        }

        protected override void onInit(Msg message)
        {
            base.onInit(message);
        }

        /// <summary>
        /// Returns before the action finishes, so several messages can be in progress at once. The
        /// catch sees only failures to start the task.
        /// </summary>
        protected override void onMessage(Msg message)
        {
            try
            {
                Task.Run(async () =>
                {
                    await onMessageAsync(message);
                });
            }
            catch (Exception ex)
            {
                Logging.Error(ex.Message);
            }
        }

        private async Task onMessageAsync(Msg message)
        {
            // Unknown actions only wait briefly and change nothing.
            switch (message.Action)
            {
                case "CONFIRM_ALARM":
                    await confirmAlarm();
                    break;
                case "LOCK":
                    await processReact("lock", ApStatus.locked);
                    break;
                case "UNLOCK":
                    await processReact("unlock", ApStatus.unlocked);
                    break;
                case "ACTIVE":
                    await processReact("normal", ApStatus.activated);
                    break;
                case "PROVIDE_ACCESS":
                    await processReact("provideAccess", ApStatus.provideAccess);
                    break;
                default:
                    await Task.Delay(10);
                    break;
            }
        }

        /// <summary>
        /// For LOCK on key "12:Door1", this sends execute(lock, "12:Door1"); then records the
        /// locked state. The Send is not awaited for a reply.
        /// </summary>
        private async Task processReact(string command, ApStatus status)
        {
            // Only lock and unlock first ask whether the door is already in the target state.
            if (status == ApStatus.locked || status == ApStatus.unlocked)
            {
                await checkLocking(status);
            }
            GetParent<Root>().SocketConnection.Send(string.Format("execute({0}, \"{1}\");\n", command, GetKey()), "Process react");
            doorStatusChange(status);
        }

        private async Task checkLocking(ApStatus status)
        {
            string command = "isLocked";
            if (status == ApStatus.unlocked)
            {
                command = "isUnlocked";
            }
            // For unlock the query is isUnlocked; a reply containing "true" reports "Unlocked"
            // (command minus its first two letters). The command is still sent afterwards.
            string isLockedResponse = await GetParent<Root>().SocketConnection.SendRequest(string.Format("execute({0}, \"{1}\");\n", command, GetKey()), "processReact", 50);
            if (isLockedResponse.Contains("true"))
            {
                SendMessage("SYS_MSG", String.Format(JalmeMex.run.Properties.Resources.LockCheck, command.Substring(2)));
            }
        }

        /// <summary>
        /// Confirms the alarm in the web service, matched by this door's state name and type, then
        /// clears the local alarm flag and reports NORMAL.
        /// </summary>
        private async Task confirmAlarm()
        {
            UnconfirmedAccessPointSearchInfo info = new UnconfirmedAccessPointSearchInfo();
            info.AccessPointInfo = new UnconfirmedAccessPointSearchInfoAccessPointInfo 
            {
                Name = State.Name,
                Type = State.Type 
            };
            await GetParent<Root>().Client.confirmAccessPointsAsync(info);
            State.Alarm = false;
            SendStateMessage("NORMAL");
            SendMessage("SYS_MSG", Properties.Resources.ConfirmAlarm);
        }

        /// <summary>
        /// Activated reports ALARM while the alarm flag is set and NORMAL otherwise. The last line
        /// stores the new status in both cases.
        /// </summary>
        private void doorStatusChange(ApStatus status)
        {
            switch (status)
            {
                case ApStatus.activated:
                    if (State.Alarm)
                    {
                        State.Status = ApStatus.activated;
                        SendStateMessage("ALARM");
                    }
                    else
                    {
                        SendStateMessage("NORMAL");
                    }
                    break;
                case ApStatus.locked:
                    State.Status = ApStatus.locked;
                    SendStateMessage("LOCKED");
                    break;
                case ApStatus.unlocked:
                    State.Status = ApStatus.unlocked;
                    SendStateMessage("UNLOCKED");
                    break;
                case ApStatus.provideAccess:
                    State.Status = ApStatus.provideAccess;
                    SendStateMessage("PROVIDE_ACCESS");
                    break;
            }
            State.Status = status;
        }

        internal string GetEntrance()
        {
            return DrarerexParams.GetParam("entrance_id");
        }

        internal string GetId()
        {
            return DrarerexParams.GetParam("door_id");
        }
    }
}
