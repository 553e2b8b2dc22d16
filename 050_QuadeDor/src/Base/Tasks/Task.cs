namespace QuadeDor.Base.Tasks
{
    /// <summary>
    /// A call of function on target with args, run by a TaskManager once delayMs have passed.
    /// </summary>
    internal class Task : ITask
    {
        public object Target { get; private set; }
        public TaskFunction Function { get; private set; }
        public object[] Args { get; private set; }
        public int Priority { get; private set; }
        public int TimeLeft { get; set; }

        public Task(object target, TaskFunction function, int priority, int delayMs, params object[] args)
        {
            Target = target;
            Function = function;
            Priority = priority;
            TimeLeft = delayMs;
            Args = args;
        }
    }
}
