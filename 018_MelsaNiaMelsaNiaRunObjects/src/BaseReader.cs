/*
 * Abstract reader type that adds nothing to BaseChild; it only passes the parameter Msg and the
 * sender to the BaseChild constructor.
 */
using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.Channel;
using log4net;
using MelsaNia.MelsaNiaRun.Packets;
using JaldeRen;
using JaldeRen;
using SharpHandlers;

namespace MelsaNia.MelsaNiaRun.Objects
{
    public abstract class BaseReader : BaseChild
    {
        public BaseReader(Msg parameters, MessageSenderWrapper messageSender)
            : base(parameters, messageSender)
        {
        }
    }
}
