// The card converter of the personnel model (no part declares it): written from its callers in
// 018 (controller events and online access). A controller keeps a card as a number and a prefix
// (the facility code), both written in decimal; the core's events carry "card" and "facility_code".
using System.Globalization;
using DRAREREX.Misc;

namespace JaldeRen
{
    internal partial class SprParser
    {
        private readonly SprCardConverter _cardConverter = new SprCardConverter();

        internal SprCardConverter CardConverter { get { return _cardConverter; } }
    }

    internal sealed class SprCardConverter
    {
        internal const string PARAM_CARD = "card";
        internal const string PARAM_FACILITY = "facility_code";

        /// <summary>The controller's card number and prefix as card and facility code (0 where one is no number).</summary>
        internal void FromController(string number, string prefix, out ulong card, out ulong facility)
        {
            ulong.TryParse((number ?? string.Empty).Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out card);
            ulong.TryParse((prefix ?? string.Empty).Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out facility);
        }

        /// <summary>Sets the controller's card on an event.</summary>
        internal void FromControllerToEvent(string number, string prefix, Msg msg)
        {
            ulong card, facility;
            FromController(number, prefix, out card, out facility);
            SetFacilityAndCardToMsg(msg, facility, card);
        }

        internal void SetFacilityAndCardToMsg(Msg msg, ulong facility, ulong card)
        {
            msg.SetParam(PARAM_FACILITY, facility.ToString(CultureInfo.InvariantCulture));
            msg.SetParam(PARAM_CARD, card.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>The card of a react or event; false when it carries no card number.</summary>
        internal bool GetFacilityAndCardFromMsg(Msg msg, out ulong facility, out ulong card)
        {
            facility = 0;
            if (!ulong.TryParse(msg.GetParam(PARAM_CARD).Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out card))
                return false;
            ulong.TryParse(msg.GetParam(PARAM_FACILITY).Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out facility);
            return true;
        }
    }
}
