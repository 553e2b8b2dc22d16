/*
 * Fixes system requests to FunctionCode.SystemCmd with minor code 0. The non-generic form makes
 * SystemCommandResponse its reply type, while the generic form accepts any EdpResponse.
 */
namespace Zenbebex.SPC.run.Protocol.SystemControlAndMonitoring
{
    internal class SystemCommandRequest : SystemCommandRequest<SystemCommandResponse>
    {
        internal SystemCommandRequest(uint destination) : base(destination)
        {

        }
    }

    internal class SystemCommandRequest<T> : EdpRequest<T> where T : EdpResponse, new()
    {
        internal SystemCommandRequest(uint destination) :
            base(destination, FunctionCode.SystemCmd, 0)
        {

        }
    }
}
