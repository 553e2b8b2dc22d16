using System;

namespace Zenbebex.SPC.run.Protocol
{
    /// <summary>
    /// Base for outgoing frames. Each instance takes the next sequence number from a shared
    /// counter.
    /// </summary>
    internal abstract class EdpRequest : EdpFrame
    {
        /// <summary>
        /// Generator for sequence number. Is is increment after each request.
        /// </summary>
        internal static UInt32 MessageNumber = 0;

        internal abstract EdpResponse GetResponse();

        internal abstract EdpResponse CreateResponse();

        /// <summary>
        /// Create instance and init default parameters. 
        /// </summary>
        /// <param name="destination">Panel address.</param>
        /// <param name="commandMajor">Command code.</param>
        /// <param name="commandMinor">Subcommand.</param>
        internal EdpRequest(uint destination, FunctionCode commandMajor, byte commandMinor)
            : base()
        {
            DestinationId = destination;
            CommandMajor = commandMajor;
            CommandMinor = commandMinor;
            // The counter is static and is not synchronized, so requests built concurrently on
            // several threads can get the same number. A uint counter wraps to 0 after 4294967295.
            SequenceNumber = MessageNumber;
            MessageNumber++;
        }
    }

    internal abstract class EdpRequest<T> : EdpRequest where T : EdpResponse, new()
    {
        internal EdpRequest(uint destination, FunctionCode cmdMajor, byte cmdMinor)
            : base(destination, cmdMajor, cmdMinor)
        {

        }

        /// <summary>
        /// Create instance of connected response frame.
        /// </summary>
        internal override EdpResponse GetResponse()
        {
            // The response keeps a back-reference to its request, so responses can read the
            // request's range and numbers while parsing.
            T reply = new T();
            reply.Request = this;
            return reply;
        }

        /// <summary>
        /// Return connected response based on default response.
        /// </summary>
        internal override EdpResponse CreateResponse()
        {
            EdpResponse reply = GetResponse();
            return OnCreateResponse(reply);
        }

        /// <summary>
        /// Return connected response based on specified response.
        /// </summary>
        internal virtual EdpResponse OnCreateResponse(EdpResponse response)
        {
            // Builds a matching reply locally by swapping source and destination and echoing the
            // sequence number and major code. The minor code is left unset.
            response.SourceId = DestinationId;
            response.DestinationId = SourceId;
            response.SequenceNumber = SequenceNumber;
            response.CommandMajor = CommandMajor;
            return response;
        }
    }
}
