namespace QuadeDor.Base.Tasks
{
    /// <summary>
    /// Signature every queued task runs; arguments arrive untyped, so each function must cast them
    /// itself.
    /// </summary>
    internal delegate void TaskFunction(params object[] args); //Делегат метода задачи

}
