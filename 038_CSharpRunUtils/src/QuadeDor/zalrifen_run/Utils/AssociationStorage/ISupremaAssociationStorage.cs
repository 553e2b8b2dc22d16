// The driver's links between core ids and terminal ids (no part holds these): written from their
// callers in AMConverter, on the association collections of CSharpRunUtils.AssociationStorage.
using CSharpRunUtils.AssociationStorage;

namespace QuadeDor.zalrifen_run.Utils.AssociationStorage
{
    internal interface ISupremaAssociationStorage
    {
        Association<int, uint> FindTimeZoneByIntellectId(int intellectId);
        Association<int, uint> FindAccessLevelByIntellectId(int intellectId);
    }

    /// <summary>The links kept in memory: core time zone and level ids to their ids on the terminal.</summary>
    internal class SupremaAssociationStorage : ISupremaAssociationStorage
    {
        internal AssociationCollection<int, uint> TimeZones { get; private set; }
        internal AssociationCollection<int, uint> AccessLevels { get; private set; }

        internal SupremaAssociationStorage()
        {
            TimeZones = new AssociationCollection<int, uint>();
            AccessLevels = new AssociationCollection<int, uint>();
        }

        public Association<int, uint> FindTimeZoneByIntellectId(int intellectId)
        {
            return TimeZones.FindByIntellectId(intellectId);
        }

        public Association<int, uint> FindAccessLevelByIntellectId(int intellectId)
        {
            return AccessLevels.FindByIntellectId(intellectId);
        }
    }
}
