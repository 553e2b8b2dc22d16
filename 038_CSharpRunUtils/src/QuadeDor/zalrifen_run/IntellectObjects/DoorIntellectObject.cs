// A door of the terminals as the driver knows it (no part holds this class): written from its
// callers in AMConverter.
namespace QuadeDor.zalrifen_run.IntellectObjects
{
    /// <summary>
    /// A door: its id on the terminal, and the core object (type, id) it stands for, which a
    /// level's access point names.
    /// </summary>
    internal class DoorIntellectObject
    {
        internal uint Id { get; private set; }
        internal string CoreType { get; private set; }
        internal string CoreId { get; private set; }

        internal DoorIntellectObject(uint id, string coreType, string coreId)
        {
            Id = id;
            CoreType = coreType;
            CoreId = coreId;
        }
    }
}
