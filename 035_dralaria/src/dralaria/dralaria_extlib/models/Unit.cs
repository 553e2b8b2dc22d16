/*
 * One node of a device's unit tree, holding its type names, display name, status, property
 * parameters and child units; other code walks it recursively.
 */
namespace dralaria.dralaria_extlib.models
{
    public class Unit
    {
        public string Uid { get; set; }

        public string InternalType { get; set; }

        public string LocalizedInternalType { get; set; }

        public string DisplayName { get; set; }

        public string Type { get; set; }

        public int Status { get; set; }

        public Param[] Properties { get; set; }

        public Unit[] Units { get; set; }
    }
}
