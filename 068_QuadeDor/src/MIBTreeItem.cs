using System.Collections.Generic;

namespace QuadeDor
{
    /*
     * Class for representing nodes in SNMP MIB objects tree
     */
    internal class MIBTreeItem
    {
        public MIBTreeItem Parent { get; private set; }
        /*
         * Used to distinguish several objects with the same names, but different MIB documents (RFCs)
         */
        public string DocName { get; private set; }
        public string Name { get; private set; }
        public uint Index { get; private set; }
        public List<MIBTreeItem> Children { get; private set; }

        public MIBTreeItem(MIBTreeItem parent, string docName, string name, uint index)
        {
            Parent = parent;
            DocName = docName;
            Name = name;
            Index = index;
            Children = new List<MIBTreeItem>();
        }

        /// <summary>
        /// Builds the path from the root with each name preceded by a carriage return; for iso.org
        /// it yields "\riso\rorg".
        /// </summary>
        public string ToStairsString()
        {
            return string.Format("{0}\r{1}", Parent != null ? Parent.ToStairsString() : string.Empty, Name);
        }

        /// <summary>
        /// Dotted name path from the root with a leading dot; for iso.org.dod it yields
        /// ".iso.org.dod", using names, not numeric indexes.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}.{1}", Parent != null ? Parent.ToString() : string.Empty, Name);
        }
    }
}
