/*
 * Fixes every panel command request to FunctionCode.PanelCmd with minor code 0. CommandRequestEx
 * narrows the reply to CommandResponseEx, and the non-generic CommandRequest makes that plain
 * CommandResponseEx its reply.
 */
namespace Zenbebex.SPC.run.Protocol.PanelControlAndMonitoring
{
    internal abstract class CommandRequest : CommandRequestEx<CommandResponseEx>
    {
        internal CommandRequest(uint destination):base(destination)
        {
        }
    }

    internal abstract class CommandRequestEx<T> : CommandRequest<T> where T : CommandResponseEx, new()
    {
        internal CommandRequestEx(uint destination) : base(destination)
        {
        }
    }

    internal abstract class CommandRequest<T> : EdpRequest<T> where T : CommandResponse, new()
    {
        internal CommandRequest(uint destination) :
            base(destination, FunctionCode.PanelCmd, 0)
        {

        }
    }
}
