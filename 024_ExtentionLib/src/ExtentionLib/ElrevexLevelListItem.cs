using System.Windows.Forms;

namespace ExtensionLib
{
    /// <summary>
    /// List row for one access level, carrying both its Elrevex and Intellect ids plus a status that
    /// picks the row image.
    /// </summary>
    internal class ElrevexLevelListItem : ListViewItem
    {
        internal readonly int ElrevexId;      // this value is for elrevex
        internal readonly int IntellectId;  // this value is for intellect
        internal readonly ValueStatus Status;
        
        internal ElrevexLevelListItem(int elrevexId, int intellectId, string name, ValueStatus status) : base(name)
        {
            ElrevexId         = elrevexId;
            IntellectId     = intellectId;
            Status          = status;

            // Image index 2 marks a level flagged ElrevexDiff; every other status shows index 3, so
            // other flags share one image.
            if (Status.HasFlag(ValueStatus.ElrevexDiff))
            {
                ImageIndex = 2;
            }
            else
            {
                ImageIndex = 3;
            }
        }
    }
}
