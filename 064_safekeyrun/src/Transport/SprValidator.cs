/*
 * Decides whether a user, card, level, access point or time zone is usable for key access, using
 * the parsed level and time-zone tables. The checks nest. A user needs some card or pin, plus
 * either the always-level flag or an active level that passes CheckLevel. A level needs an access
 * point that passes CheckAccessPoint, and an access point in turn needs an active time zone.
 */
using System;
using System.Linq;
using JaldeRen;

namespace safekey.run.Transport
{
    internal static class SprValidator
    {
        internal static Boolean CheckUser(User user)
        {
            return CheckUser(user, false);
        }

        internal static Boolean CheckUser(User user, Boolean force)
        {
            if(user == null)
            {
                return false;
            }

            // Force skips the card, pin and level checks but not the null check.
            if(force)
            {
                return true;
            }

            // A non-empty cards collection counts here even if every card would later fail
            // CheckCard.
            Boolean hasKeyAccess = (user.Cards != null && user.Cards.Any()) || 
                !String.IsNullOrWhiteSpace(user.PinCode);
            Boolean hasAccessPoint = user.IsAlwaysLevel || user.ActiveLevelIds.Any(CheckLevel);

            return hasKeyAccess && hasAccessPoint;
        }

        internal static Boolean CheckCard(User.Card card)
        {
            return card != null && !String.IsNullOrWhiteSpace(card.Code);
        }

        internal static Boolean CheckLevel(Int32 id)
        {
            // -1 - All levels;
            if(id == -1)
            {
                return true;
            }

            // -2 - No access;
            if(id == -2)
            {
                return false;
            }

            Level item;
            // Level not found;
            if(SprParser.Get().IntellectLevels == null || !SprParser.Get().IntellectLevels.TryGetValue(id, out item))
            {
                return false;
            }

            // Level doesn't contains access points;
            else if(item.AccessPoints == null || !item.AccessPoints.Any())
            {
                return false;
            }
            else
            {
                // One valid access point is enough to make the whole level usable.
                return item.AccessPoints.Any(CheckAccessPoint);
            }
        }

        internal static Boolean CheckAccessPoint(Level.AccessPoint point)
        {
            // An access point needs a non-blank ID and type and a time zone that CheckTimeZone
            // accepts.
            return point != null && !String.IsNullOrWhiteSpace(point.Id) && !String.IsNullOrWhiteSpace(point.Type) 
                && CheckTimeZone(point.TimeZone);
        }

        internal static Boolean CheckTimeZone(Int32 id)
        {
            // New access by default, is active;
            if(id == -1)
            {
                return true;
            }

            // No access;
            if(id == -2)
            {
                return false;
            }

            Timezone item;
            // Zone not found inside collection;
            if(SprParser.Get().IntellectTimeZones == null || !SprParser.Get().IntellectTimeZones.TryGetValue(id, out item))
            {
                return false;
            }

            // Zone found;
            return item.IsActive;
        }
    }
}
