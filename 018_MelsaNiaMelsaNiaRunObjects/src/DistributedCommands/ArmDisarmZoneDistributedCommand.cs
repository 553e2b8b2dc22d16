/*
 * Builds a distributed arm or disarm command for one zone and works out which other controllers
 * must receive it. The constructor rejects missing arguments, stores them, then scans the zone's
 * INPUTS table. For each input in use, it adds the parent id of that input to
 * RelatedControllersIds, and at the end it removes the issuing controller, so the set holds only
 * other controllers.
 */
using DRAREREX.Misc;
using System;
using System.Collections.Generic;

namespace MelsaNia.MelsaNiaRun.Objects.DistributedCommands
{
    class ArmDisarmZoneDistributedCommand : BaseDistributedCommand
    {
        internal readonly string Action;
        internal readonly string ControllerId;
        internal readonly Msg ZoneSettings;
        internal readonly JaldeRen.User User;

        internal ArmDisarmZoneDistributedCommand(string action, 
                                                 string controllerId, 
                                                 Msg zoneSettings, 
                                                 JaldeRen.User user)
        {
            // controllerId is not checked, unlike the other three arguments.
            if (string.IsNullOrEmpty(action) ||
                zoneSettings == null ||
                user == null)
            {
                throw new ArgumentException();
            }
            Action = action;
            ZoneSettings = zoneSettings;
            User = user;
            ControllerId = controllerId;
            fillRelatedControllers();
        }

        internal override string GetNiceDescription()
        {
            return $@"DistributedCommand: {Action} ZoneId: {ZoneSettings.SourceId} UserId: {User.Id}";
        }

        private void fillRelatedControllers()
        {
            // The row count comes from the count of the id column in INPUTS, and then each row i
            // is read by index. Example: three inputs with use 1, 0 and 1, whose ids have parents
            // A, B and A. Issued by A, this leaves an empty set; issued by C, it leaves {A}.
            int inputsCount = MsgUtils.GetParamAsInt32(ZoneSettings, "INPUTS", "id", "count");
            for (int i = 0; i < inputsCount; i++)
            {
                int use = MsgUtils.GetParamAsInt32(ZoneSettings, "INPUTS", "use", i);
                if (use == 1)
                {
                    string paramType = ZoneSettings.GetParam("INPUTS", "type", i);
                    string paramId = ZoneSettings.GetParam("INPUTS", "id", i);
                    string controllerId = MsgUtils.GetParentId(paramId);
                    RelatedControllersIds.Add(controllerId);
                }
            }

            // This runs after the loop, so the issuing controller is dropped even when several of
            // its own inputs were added; the HashSet has already merged those duplicates.
            RelatedControllersIds.Remove(ControllerId);
        }
    }
}
