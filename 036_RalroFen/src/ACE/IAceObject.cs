/*
 * Contract for objects that raise Modified and persist themselves through cancellable asynchronous
 * create, update and delete calls.
 */
using System.Threading.Tasks;
using System.Threading;

namespace RalroFen.ACE {
    internal interface IAceObject {
        event ModifiedEventHandler Modified;

        Task CreateAsync(CancellationToken cancellationToken);
        Task UpdateAsync(CancellationToken cancellationToken);
        Task DeleteAsync(CancellationToken cancellationToken);
    }
}
