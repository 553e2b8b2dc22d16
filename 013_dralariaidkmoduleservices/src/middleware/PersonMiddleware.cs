/*
 * Replaces a person_uid param with a user description. The uid is matched against DataService
 * users through SprComparer, the user's id goes into param1, and a localized name phrase is
 * appended to param0. An empty uid fails NeedProcessed, but a whitespace-only uid passes.
 */
using System.Linq;
using dralaria.idk.module.interfaces;
using dralaria.idk.module.services.handlers;
using DRAREREX.Misc;
using Microsoft.Extensions.Localization;

namespace dralaria.idk.module.services.middleware;

internal class PersonMiddleware : IIdkMiddleware
{
    private readonly DataService _dataService;
    private readonly IStringLocalizer<PersonMiddleware> _localizer;

    public PersonMiddleware(DataService dataService, IStringLocalizer<PersonMiddleware> localizer)
    {
        _dataService = dataService;
        _localizer = localizer;
    }
    
    public bool NeedProcessed(Msg msg)
    {
        return !string.IsNullOrEmpty(msg.GetParam("person_uid"));
    }

    public void Processed(ref Msg msg)
    {
        var uid = msg.GetParam("person_uid");

        var user = _dataService.IntellectUsers.FirstOrDefault(x => SprComparer.Compare(x.Value, uid)).Value;
        if (user is not null)
        {
            msg.SetParam("param1", user.Id);
            var paramValue = msg.GetParam("param0");
            // A dot is added only when param0 has text that does not already end in one. For
            // example, "Door open" becomes "Door open. <user>: Ann Lee. ", while "Door open."
            // gains no extra dot.
            var spacer = string.IsNullOrWhiteSpace(paramValue) || paramValue.TrimEnd().EndsWith(".")
                ? ""
                : ".";
            paramValue =
                $"{paramValue}{spacer} {_localizer["user"]}: {user.Name} {user.ExtendedParams["surname"]}. ";
            msg.SetParam("param0", paramValue);
        }

        // The uid is removed even when no user matched, so the raw uid never stays in the message.
        msg.RemoveParam("person_uid");
    }
}
