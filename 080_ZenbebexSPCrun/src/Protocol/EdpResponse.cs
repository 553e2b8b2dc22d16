namespace Zenbebex.SPC.run.Protocol
{
    /// <summary>
    /// Base for incoming frames. Request is set only when a response is created through the
    /// request.
    /// </summary>
    internal abstract class EdpResponse : EdpFrame
    {
        internal EdpRequest Request;

        /// <summary>
        /// True if command response has error. This property is override for commands with control code.
        /// </summary>
        internal virtual bool HasError
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Protected so that instances come from subclasses; the generic request constraint needs a
        /// parameterless constructor.
        /// </summary>
        protected EdpResponse()
            : base()
        {

        }
    }
}
