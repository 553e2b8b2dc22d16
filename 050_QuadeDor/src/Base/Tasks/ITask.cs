/*
 * Describes a pending call of a TaskFunction with its arguments, priority and remaining time.
 */
namespace QuadeDor.Base.Tasks
{
    internal interface ITask
    {
        object Target { get; }
        TaskFunction Function { get; }
        object[] Args { get; }

        int Priority { get; }

        int TimeLeft { get; set; }
    }
}
