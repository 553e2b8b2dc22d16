using DRAREREX.Misc;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.Channel;
using log4net;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.UsersStorage;
using CoreServices.Messaging;
using JaldeRen;
using SharpHandlers;
using MelsaNia.MelsaNiaRun.Objects.DataLoader;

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
