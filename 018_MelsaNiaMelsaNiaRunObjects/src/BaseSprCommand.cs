/*
 * Change records for users, timezones, levels and holidays, each pairing an old state with a new
 * one; ToString renders a localized description from resource format strings. A null new state
 * means a removal, a null old state means a creation, and both set means a change.
 */
using JaldeRen;
using System;
using System.Collections.Generic;
using MelsaNia.MelsaNiaRun.Properties;

namespace MelsaNia.MelsaNiaRun.Objects
{
    abstract class BaseSprCommand
    {
        protected BaseSprCommand()
        {

        }
    }

    class UserSprCommand : BaseSprCommand
    {
        internal User OldUser;
        internal User NewUser;

        public override string ToString()
        {
            // At least one side must be set: when NewUser is null, the name and id of OldUser are
            // read.
            if(NewUser == null)
                return string.Format(Resources.RemoveUser, OldUser.GetNameAndSurname(), OldUser.Id);
            if(OldUser == null)
                return string.Format(Resources.CreateUser, NewUser.GetNameAndSurname(), NewUser.Id);
            return string.Format(Resources.ChangeUser, NewUser.GetNameAndSurname(), NewUser.Id);
        }
    }

    class TimezoneSprCommand : BaseSprCommand
    {
        internal Timezone OldTimezone;
        internal Timezone NewTimezone;

        public override string ToString()
        {
            // Timezones and levels are described only by their Number.
            if(NewTimezone == null)
                return string.Format(Resources.RemoveTimezone, OldTimezone.Number);
            if(OldTimezone == null)
                return string.Format(Resources.CreateTimezone, NewTimezone.Number);
            return string.Format(Resources.ChangeTimezone, NewTimezone.Number);
        }
    }

    class LevelSprCommand : BaseSprCommand
    {
        internal Level OldLevel;
        internal Level NewLevel;

        public override string ToString()
        {
            if(NewLevel == null)
                return string.Format(Resources.RemoveLevel, OldLevel.Number);
            if(OldLevel == null)
                return string.Format(Resources.CreateLevel, NewLevel.Number);
            return string.Format(Resources.ChangeLevel, NewLevel.Number);
        }
    }

    class HolidaySprCommand : BaseSprCommand
    {
        /// <summary>
        /// ToString ignores this list and always returns the same holiday-change text.
        /// </summary>
        internal List<DateTime> Holidays;

        public override string ToString()
        {
            return Resources.ChangeHolidays;
        }
    }
}
