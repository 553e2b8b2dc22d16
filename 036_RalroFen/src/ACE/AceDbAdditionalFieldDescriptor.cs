/*
 * Plain row describing an additional field by label, column name, data type and uniqueness;
 * AceSyncField is built from such a row.
 */
using RalroFen.ACE.AceDatabase;
using RalroFen.ACE.AceErrors;
using RalroFen.ACE.AceProperties;

namespace RalroFen.ACE {
    public class AceDbAdditionalFieldDescriptor {

        public string Id { get; set; }

        public string DescType { get; set; }

        public string Label { get; set; }

        public bool IsUnique { get; set; }

        public string ColName { get; set; }

        public string DataType { get; set; }

    }
}
