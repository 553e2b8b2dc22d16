/*
 * Carries one message through the program: a numeric type plus an optional payload, extra data,
 * the sending client's connection info or a list of target client ids. Each constructor fills a
 * different subset of these and leaves the rest null, and IsClientMessage tells whether connection
 * info is present.
 */
using System;
using System.Collections.Generic;
using Rennovio.Common.Communication;

namespace Rennovio.Cams.Core
{
    public class Cams3Message
    {
        private uint                msgType = uint.MaxValue;
        private object              message;
        private object              extraData;
        private RennovioTcpInfo          clientInfo;
        private List<Guid>          clients;

        public uint MessageType
        {
            get { return msgType; }
            set { msgType = value; }
        }

        public object Message
        {
            get { return message; }
            set { message = value; }
        }
        
        public object ExtraData
        {
            get { return extraData; }
            set { extraData = value; }
        }

        public RennovioTcpInfo ClientInfo
        {
            get { return clientInfo; }
            set { clientInfo = value; }
        }

        public List<Guid> Clients
        {
            get { return clients; }
            set { clients = value; }
        }

        /// <summary>
        /// True exactly when ClientInfo is non-null, whether it was set by a constructor or by the
        /// setter.
        /// </summary>
        public bool IsClientMessage
        {
            get { return clientInfo != null ? true : false; }
        }

        public Cams3Message(uint msgType)
        {
            this.msgType = msgType;
        }

        public Cams3Message(uint msgType, object message)
        {
            this.msgType = msgType;
            this.message = message;
        }

        public Cams3Message(uint msgType, object message, object extraData)
        {
            this.msgType = msgType;
            this.message = message;
            this.extraData = extraData;
        }

        /// <summary>
        /// An argument whose static type is RennovioTcpInfo binds to this overload rather than the
        /// (uint, object) one, so it lands in ClientInfo, Message stays null and IsClientMessage is
        /// true.
        /// </summary>
        public Cams3Message(uint msgType, RennovioTcpInfo clientInfo)
        {
            this.msgType = msgType;
            this.clientInfo = clientInfo;
        }

        public Cams3Message(uint msgType, object message, RennovioTcpInfo clientInfo)
        {
            this.msgType = msgType;
            this.message = message;
            this.clientInfo = clientInfo;
        }

        /// <summary>
        /// The list reference is stored as given, not copied. A literal null as the third argument
        /// is ambiguous among the three-argument overloads and needs a cast to pick one.
        /// </summary>
        public Cams3Message(uint msgType, object message, List<Guid> clients)
        {
            this.msgType = msgType;
            this.message = message;
            this.clients = clients;
        }
    }
}
