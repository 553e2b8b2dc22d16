/*
 * Base for device commands, carrying only the command type fixed at construction.
 */
namespace abc_2_run.Intellect.Utils
{
    class AcsCommand
    {
        internal AcsCommandType CommandType { get; private set; }

        public AcsCommand(AcsCommandType commandType)
        {
            CommandType = commandType;
        }
    }
}
