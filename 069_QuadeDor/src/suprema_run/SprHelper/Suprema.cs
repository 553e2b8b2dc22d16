/*
 * Options for which user data is written: WriteDataOption has three, WriteUserOption in
 * UserFilters six, all with explicit integer values.
 */
using QuadeDor.suprema_run.SDK.BioStar1.API;
using JaldeRen;

namespace QuadeDor.suprema_run.SprHelper {
    enum WriteDataOption {
        OnlyCard = 0,
        OnlyTemplates = 1,
        CardAndTemplates = 2
    }

    namespace UserFilters
    {
        enum WriteUserOption
        {
            CardOrTemplates = 0,
            Card = 1,
            Templates = 2,
            OnlyCard = 3,
            OnlyTemplates = 4,
            CardAndTemplates = 5
        }
    }
}
