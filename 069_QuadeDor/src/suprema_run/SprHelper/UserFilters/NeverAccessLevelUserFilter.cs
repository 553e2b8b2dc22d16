/*
 * When active, rejects users whose IsNeverLevel flag is set and passes all others; when inactive,
 * it passes every user without checking.
 */
using System.Collections.Generic;
using QuadeDor.suprema_run.Devices;
using JaldeRen;

namespace QuadeDor.suprema_run.SprHelper.UserFilters
{
    internal class NeverAccessLevelUserFilter : IUserFilter
    {
        private bool _active;

        public NeverAccessLevelUserFilter(bool active)
        {
            _active = active;
        }

        public bool IsValid(User user, string fingerprints, List<SupremaDevice> deviceColelction)
        {
            return !_active ||
                !user.IsNeverLevel;
        }
    }
}
