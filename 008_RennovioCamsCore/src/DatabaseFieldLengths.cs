/*
 * Holds the maximum nvarchar lengths for config and runtime database columns. These are const
 * values, which are compiled into every assembly that uses them, so changing one requires
 * rebuilding those assemblies.
 */
namespace Rennovio.Cams.Core
{
    /// <summary>
    /// This class defines the max lengths for nvarchar database fields, whichif exceeded will cause
    /// a database exception when updating or inserting data into the database.
    /// </summary>
    public class DatabaseFieldLengths
    {
        // Config database
        public const int ConfigCustomClassificationDisplayName = 30;
        public const int ConfigCustomClassificationCommsName   = 50;

        // Runtime database
        public const int RuntimeActiveAlarmDescription   = 200;
        public const int RuntimeClassificationClassName  = 50;
        public const int RuntimeClassificationDisplayName  = 50;
    }
}
