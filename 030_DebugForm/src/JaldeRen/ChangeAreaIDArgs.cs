// The change of the area a person is in (no part holds this class): raised by SprParser on
// PERSON_CHANGE_AREA with the user already holding the new AreaID.
using System;

namespace JaldeRen
{
    internal class ChangeAreaIDArgs : EventArgs
    {
        internal readonly User User;
        internal readonly string OldAreaID;

        internal ChangeAreaIDArgs(User user, string oldAreaID)
        {
            User = user;
            OldAreaID = oldAreaID;
        }
    }
}
