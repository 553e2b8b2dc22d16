/*
 * When active, passes only users whose level is always or never, or who have at least one level
 * from SprParser that Converter accepts for the given devices. When inactive, it passes everyone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuadeDor.suprema_run.Devices;
using JaldeRen;

namespace QuadeDor.suprema_run.SprHelper.UserFilters
{
    internal class IncorrectAccessLevelUserFilter : IUserFilter
    {
        private bool _active;

        public IncorrectAccessLevelUserFilter(bool active)
        {
            _active = active;
        }

        public bool IsValid(User user, string fingerprints, List<SupremaDevice> deviceColelction)
        {
            return !_active ||
                user.IsAlwaysLevel ||
                user.IsNeverLevel ||
                SprParser.Get().GetLevels(user, true).Any(l => Converter.IsValidAccessLevel(l, deviceColelction));
        }
    }
}
