/*
 * Builds the CMD_DONE reply for a handled command message, addressed to the same source. param0
 * reads "action - sender : name [id]"; without a user_id, or with an unknown one, it names ADMIN
 * with id 0.
 */
using DRAREREX.Misc;
using JaldeRen;

namespace Valnotra.ValnotraRun.Objects
{
    static class EventUtils
    {
        internal static Msg GetCmdDoneEvent(Msg msg)
        {
            Msg result = new Msg(msg.SourceType, msg.SourceId, "CMD_DONE");

            User user = null;
            if (msg.ContainsParam("user_id"))
            {
                SprParser.Get().IntellectUsers.TryGetValue(msg.GetParam("user_id"), out user);
            }
            string param0 = string.Format("{0} - {1} : {2} [{3}]", msg.Action, msg.GetParam("sender"), user != null ? user.Name : "ADMIN", user != null ? user.Id : "0");

            result.SetParam("param0", param0);

            return result;
        }
    }
}
