/*
 * Appends the names of approving users to a message's param0 when the message carries confirmation
 * uids. Processed reads up to five params, confirmation_uid_0 to confirmation_uid_4, resolves each
 * through getUser against the users held by DataService, and removes each one it reads.
 * NeedProcessed checks only confirmation_uid_0, so the other uids are reached only when that one
 * is present.
 */
using System.Linq;
using dralaria.idk.module.interfaces;
using dralaria.idk.module.services.handlers;
using DRAREREX.Misc;
using Microsoft.Extensions.Localization;

namespace dralaria.idk.module.services.middleware;

internal class ConfirmationMiddleware : IIdkMiddleware
{
    private readonly DataService _dataService;
    private readonly IStringLocalizer<ConfirmationMiddleware> _localizer;

    public ConfirmationMiddleware(DataService dataService, IStringLocalizer<ConfirmationMiddleware> stringLocalizer)
    {
        _dataService = dataService;
        _localizer = stringLocalizer;
    }
    
    public bool NeedProcessed(Msg msg)
    {
        return msg["confirmation_uid_0"] != null;
    }

    public void Processed(ref Msg msg)
    {
        var paramValue = msg.GetParam("param0");
        if (msg["confirmation_uid_0"] != null)
        {
            var userNames = "";
            // Only indexes 0 to 4 are scanned, so a confirmation_uid_5 or higher stays in the
            // message untouched.
            var uids = Enumerable.Range(0, 5).Select(x => $"confirmation_uid_{x}");
            foreach (var uid in uids)
            {
                var value = msg.GetParam(uid);
                if (value != null)
                {
                    {
                        userNames = !string.IsNullOrEmpty(userNames) ? userNames + ", " + this.getUser(value) : this.getUser(value);
                        msg.RemoveParam(uid);
                    }
                }
            
            }
            // Example: param0 "Door opened" with two uids that resolve to "Ann Lee" and "Bob Ray"
            // becomes "Door opened. <approved> (Ann Lee, Bob Ray)".
            paramValue = $"{paramValue}. {_localizer["approved"]} ({userNames})";
            msg.SetParam("param0", paramValue);
            return;
        }
        else if (msg["confirmation_id_0"] != null)
        {
            // With no confirmation_uid_0, only the confirmation_id_0 marker is dropped and param0
            // is left as it was.
            msg.RemoveParam("confirmation_id_0");
        }
    }
    
    private string getUser(string uid)
    {
        var users = _dataService.IntellectUsers.Values;
        if (users.FirstOrDefault(x => SprComparer.Compare(x, uid)) is { } user)
        {
            return user.Name + " " + user.ExtendedParams["surname"];
        }

        // An unmatched uid appears as-is in the approved list, so the list never loses an entry.
        return uid;
    }
}
