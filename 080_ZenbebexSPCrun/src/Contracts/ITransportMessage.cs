/*
 * Transport message contract with source and destination endpoints and a mutable byte list as
 * payload.
 */
using System.Collections.Generic;
using System.Net;

namespace Zenbebex.SPC.run.Contracts
{
    internal interface ITransportMessage
    {
        EndPoint Source { get; }
        EndPoint Destination { get; }
        List<byte> Data { get; }
    }
}
