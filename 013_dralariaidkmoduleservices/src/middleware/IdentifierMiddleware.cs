/*
 * Enriches param0 with a localized user description and card description, and fills param1 with
 * the matched user id. A person is taken from a person_uid param, which is looked up in
 * DataService, or from a Person object stored under "person". A user is also looked up from an
 * IIdentifier stored under "identifier", using the card_format param. The static TryGet helpers
 * serve both NeedProcessed and Processed, so the gate and the work read the message the same way.
 * Each consumed source param is removed, so a second pass finds nothing to do.
 */
using System.Linq;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using dralaria.boilerplate.data.enumeration;
using dralaria.boilerplate.data.model;
using dralaria.idk.module.interfaces;
using dralaria.idk.module.proto.detail;
using dralaria.idk.module.services.handlers;
using dralaria.lib.driver.extension;
using DRAREREX.Misc;
using Microsoft.Extensions.Localization;

namespace dralaria.idk.module.services.middleware;

/// <summary>
/// Facility and card code as they are shown in the text. The default value, with both fields null,
/// means "no printable card".
/// </summary>
internal readonly record struct Card(string Facility, string Code);

internal class IdentifierMiddleware : IIdkMiddleware
{
    private const string PERSON_UID = "person_uid";
    private const string PERSON = "person";
    private const string IDENTIFIER = "identifier";

    private readonly DataService _dataService;
    private readonly IIdentifierFormatter _identifierFormatter;
    private readonly IStringLocalizer<IdentifierMiddleware> _localizer;

    public IdentifierMiddleware(DataService dataService, IIdentifierFormatter identifierFormatter, IStringLocalizer<IdentifierMiddleware> localizer)
    {
        _dataService = dataService;
        _identifierFormatter = identifierFormatter;
        _localizer = localizer;
    }

    public bool NeedProcessed(Msg msg)
    {
        return TryGetPersonUid(msg, out _) || TryGetPerson(msg, out _) || TryGetIdentifier(msg, out _);
    }

    public void Processed(ref Msg msg)
    {
        var paramValue = msg.GetParam("param0");
        // Trailing dots and spaces are trimmed so the ". " separators added by the Set*Description
        // methods never double up. For example, "Access granted. " becomes "Access granted".
        var sb = new StringBuilder(paramValue?.TrimEnd('.', ' '));

        bool hasPersonUid = TryGetPersonUid(msg, out string personUid);
        bool hasPerson = TryGetPerson(msg, out Person person);
        bool hasIdentifier = TryGetIdentifier(msg, out IIdentifier identifier);

        // person_uid takes precedence over a Person object. If the uid matches no user, nothing is
        // appended and param1 is not set, but the param is still removed.
        if (hasPersonUid)
        {
            var user = FindUserByUid(personUid);
            if (user is not null)
            {
                SetUserDescription(user, sb);
                msg.SetParam("param1", user.Id);
            }

            msg.RemoveParam(PERSON_UID);
        }
        else if (hasPerson)
        {
            SetUserDescription(person, sb);
            msg.RemoveParam(PERSON);
        }

        if (hasIdentifier)
        {
            var card = IdentifierToCard(identifier);
            // Wiegand is used when the message carries no card_format. The same format drives both
            // the user lookup and the identifier formatting.
            var cardFormat = msg.Get<CardFormat>("card_format", CardFormat.Wiegand);

            // A user from person_uid wins, so no identifier lookup is made even when that uid
            // found nothing. With a Person object, param1 still comes from the identifier match,
            // but the description is not added a second time.
            if (!hasPersonUid)
            {
                var user = FindUserByIdentifier(identifier, cardFormat);
                if (user is not null)
                {
                    msg.SetParam("param1", user.Id);
                    if (!hasPerson)
                    {
                        SetUserDescription(user, sb);
                    }
                }
            }

            // Identifier types outside the three handled cases give a default Card. They add no
            // card text and no facility_code or card params, yet the identifier param is still
            // removed.
            if (card != default)
            {
                var formattedIdentifier = _identifierFormatter.ToFormattedIdentifier(identifier, cardFormat);
                // The formatter's output replaces the raw card only when it returns a non-default
                // value. Otherwise the raw Wiegand numbers or letter-prefixed codes are printed.
                if (formattedIdentifier != default(FormattedIdentifier))
                {
                    card = new Card(formattedIdentifier.Facility, formattedIdentifier.Card);
                }

                SetCardDescription(card, sb);
                msg.SetParam("facility_code", card.Facility);
                msg.SetParam("card", card.Code);
            }

            msg.RemoveParam(IDENTIFIER);
        }

        // Example: "Door open." with person_uid matching Ann Lee and a Wiegand identifier with
        // facility 12 and card 345 gives "Door open. <user>: Ann Lee. <card>: (12) 345".
        msg.SetParam("param0", sb.ToString());
    }

    internal void SetUserDescription(Person person, StringBuilder sb)
    {
        if (sb.Length > 0)
        {
            sb.Append(". ");
        }

        sb.AppendFormat("{0}: {1}", _localizer["user"], person.Bio);
    }

    internal void SetUserDescription(User user, StringBuilder sb)
    {
        if (sb.Length > 0)
        {
            sb.Append(". ");
        }
        sb.AppendFormat("{0}: {1} {2}", _localizer["user"], user.Name, user.ExtendedParams["surname"]);
    }

    internal void SetCardDescription(Card card, StringBuilder sb)
    {
        if (sb.Length > 0)
        {
            sb.Append(". ");
        }

        sb.AppendFormat("{0}: ({1}) {2}", _localizer["card"], card.Facility, card.Code);
    }

    internal User? FindUserByUid(string uid)
    {
        // When nothing matches, FirstOrDefault yields a default key/value pair whose Value is
        // null, which callers treat as "no user".
        return _dataService.IntellectUsers.FirstOrDefault(x => SprComparer.Compare(x.Value, uid)).Value;
    }

    internal User? FindUserByIdentifier(IIdentifier identifier, CardFormat cardFormat)
    {
        return _dataService.IntellectUsers.FirstOrDefault(x => SprComparer.Compare(x.Value, identifier, cardFormat)).Value;
    }

    internal static Card IdentifierToCard(IIdentifier identifier)
    {
        return identifier switch
        {
            Identifier<Wiegand> x => new Card(x.Id.Facility.ToString(), x.Id.Card.ToString()),
            Identifier<SmartCard> x => new Card("m", x.Id.Card),
            Identifier<TouchMemory> x => new Card("t", x.Id.Id),
            _ => default
        };
    }

    internal static bool TryGetPersonUid(Msg msg, [NotNullWhen(true)] out string? personUid)
    {
        // A whitespace-only uid counts as absent here.
        if (!string.IsNullOrWhiteSpace(msg.GetParam(PERSON_UID)))
        {
            personUid = msg.GetParam(PERSON_UID);
            return true;
        }

        personUid = null;
        return false;
    }

    internal static bool TryGetIdentifier(Msg msg, [NotNullWhen(true)] out IIdentifier? identifier)
    {
        if (msg.Get(IDENTIFIER) is IIdentifier iIdentifier)
        {
            identifier = iIdentifier;
            return true;
        }

        identifier = null;
        return false;
    }

    internal static bool TryGetPerson(Msg msg, [NotNullWhen(true)] out Person? person)
    {
        if (msg.Get(PERSON) is Person iPerson)
        {
            person = iPerson;
            return true;
        }

        person = null;
        return false;
    }
}
