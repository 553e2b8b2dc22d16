/*
 * Contract for a disposable client that sends reader requests to a driver; ReaderDialog starts it,
 * loads the saved request and reader options, then performs actions and saves each request that
 * succeeded.
 */
using common.readers.amext.models;

using System;
using System.Threading;
using System.Threading.Tasks;

namespace common.readers.amext.readers_server
{
    public interface IReaderClient : IDisposable
    {
        /// <summary>
        /// Raised with status messages, possibly off the UI thread; the dialog marshals them
        /// itself.
        /// </summary>
        event Action<CrMessage> Message;

        Task Start(CancellationToken token);

        Task<ReaderOption> GetReaderOptions(CancellationToken token);

        /// <summary>
        /// Perform reader action and get its result
        /// </summary>
        /// <param name="readerRequest"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        Task<Result> PerformAction(ReaderRequest readerRequest, CancellationToken token);

        Task<ReaderRequest> LoadRequest(string uid, CancellationToken token);

        Task SaveRequest(string uid, ReaderRequest request, CancellationToken token);
    }
}
