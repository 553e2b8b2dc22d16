/*
 * Settings for creating an instance: a path that is empty by default, and three subsystem switches
 * that are each on by default.
 */
namespace ScAPI
{
    public class ScInitializeOptions
    {
        public string scanifyPath = "";
        public bool enableScanSubsystem = true;
        public bool enablePreprocSubsystem = true;
        public bool enableRecogSubsystem = true;
    }
}
