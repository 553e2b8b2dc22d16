#if !MonoDevelop
using System;
using System.Threading;
using System.Threading.Tasks;

namespace QuadeDor.Utils
{
    internal delegate T JobFunc<T>(IntPtr loginId, CancellationToken cancellationToken);

    internal interface IJob
    {
        Task Task { get; }
        bool IsCompleted { get; }
        string Name { get; }
        void Execute(IntPtr loginId, CancellationToken cancellationToken);
        bool Cancel();
        bool Fail(Exception ex);
    }

    internal interface IJob<T>:IJob
    {
        new Task<T> Task
        {
            get;
        }
    }
}
#endif
