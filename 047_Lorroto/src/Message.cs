using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DRAREREX.Misc;
using Lorroto.Intellect;
using Lorroto.VertXUtils;

namespace Lorroto
{
    /// <summary>
    /// An event or alarm message of a controller, as the DLL hands it over: fields split by
    /// Utils.ParseEventMessageData, 0-7 common to all (EventMessageConsts: id, type, class code,
    /// task code, event code, priority, time, MAC), from 8 on as the message type lays them out
    /// ([Field(n)] on the subclass). The subclass names the core event (GetMessageCode), the
    /// object it comes from (FindSource) and what goes into the event's parameters ([MessageParam]).
    /// </summary>
    internal abstract class Message
    {
        private const BindingFlags BINDING = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly Dictionary<int, Func<Message>> _factories = new Dictionary<int, Func<Message>>
        {
            { EventMessageConsts.CARDID_MSG_TYPE_ID, CardIdNoteMsg.GetMessage },
            { EventMessageConsts.CARDPINNUM_MSG_TYPE_ID, CardPinNumMsg.GetMessage },
            { EventMessageConsts.CARDIDPIN_MSG_TYPE_ID, CardIdPinMsg.GetMessage },
            { EventMessageConsts.CARDIDSTAT_MSG_TYPE_ID, CardIdStatMsg.GetMessage },
            { EventMessageConsts.BADRDR_MSG_TYPE_ID, BadReaderMsg.GetMessage },
            { EventMessageConsts.INTERFACEEEPROM_MSG_TYPE_ID, InterfaceEEPROMMsg.GetMessage },
            { EventMessageConsts.LOCALATOD_MSG_TYPE_ID, LocalA2DMsg.GetMessage },
            { EventMessageConsts.INTERFACEIO_MSG_TYPE_ID, InterfaceIOMsg.GetMessage },
            { EventMessageConsts.LOCALIO_MSG_TYPE_ID, LocalIOMsg.GetMessage },
            { EventMessageConsts.SETTIME_MSG_TYPE_ID, SetTimeMsg.GetMessage },
            { EventMessageConsts.CARDIDNUM_TYPE_ID, CardIdNumMsg.GetMessage },
            { EventMessageConsts.CARDIDNOTE_MSG_TYPE_ID, CardIdNoteMsg.GetMessage },
            { EventMessageConsts.CARDDETECTED_MSG_ID, CardDetectedMsg.GetMessage },
        };

        internal string MessageText { get; set; }
        internal string MacAddress { get; private set; }
        protected string EventCode { get; private set; }
        protected string ClassCode { get; private set; }
        protected string TaskCode { get; private set; }

        protected abstract void GetMessageCode();

        /// <summary>
        /// Builds the message of the type in field 1 and fills it; an unknown type or a message
        /// shorter than its common part gives null.
        /// </summary>
        internal static Message ParseEventMessage(string[] data)
        {
            int type;
            Func<Message> factory;
            if (data == null || data.Length <= EventMessageConsts.MAC_ADDR_POS
                || !int.TryParse(data[EventMessageConsts.EVENT_MESSAGE_TYPE_POS].Trim(), out type)
                || !_factories.TryGetValue(type, out factory))
                return null;

            Message message = factory();
            message.ClassCode = data[EventMessageConsts.CLASS_CODE_POS].Trim();
            message.TaskCode = data[EventMessageConsts.TASK_CODE_POS].Trim();
            message.EventCode = data[EventMessageConsts.EVENT_CODE_POS].Trim();
            message.MacAddress = data[EventMessageConsts.MAC_ADDR_POS].Trim();
            foreach (PropertyInfo prop in message.GetType().GetProperties(BINDING))
            {
                var field = (FieldAttribute)prop.GetCustomAttributes(typeof(FieldAttribute), true).FirstOrDefault();
                if (field == null || field.Index >= data.Length)
                    continue;
                var setter = prop.GetSetMethod(true) ?? prop.DeclaringType.GetProperty(prop.Name, BINDING).GetSetMethod(true);
                setter?.Invoke(message, new object[] { data[field.Index].Trim() });
            }
            message.GetMessageCode();
            return message;
        }

        /// <summary>The controllers the message comes from (its MAC ends with theirs); subclasses narrow it down.</summary>
        internal virtual IEnumerable<IntellectObject> FindSource(IEnumerable<VertX_Controller> controllerList)
        {
            return controllerList.Where(c => !string.IsNullOrWhiteSpace(c.MAC) && MacAddress != null
                && MacAddress.EndsWith(c.MAC, StringComparison.OrdinalIgnoreCase)).Cast<IntellectObject>();
        }

        /// <summary>Copies every [MessageParam] property with a value into the core event.</summary>
        internal void UpdateIntellectMessageParams(ref Msg msg)
        {
            foreach (PropertyInfo prop in GetType().GetProperties(BINDING))
            {
                var param = (MessageParamAttribute)prop.GetCustomAttributes(typeof(MessageParamAttribute), true).FirstOrDefault();
                if (param == null)
                    continue;
                var value = prop.GetValue(this, null) as string;
                if (!string.IsNullOrEmpty(value))
                    msg.SetParam(param.ParamName, value);
            }
        }
    }

    /// <summary>
    /// Card number messages: interface and reader in fields 8 and 9, the card (hex) and its bit
    /// count where the subclass puts them; the source is the reader.
    /// </summary>
    internal abstract class CardNumMsgBase : Message
    {
        [Field(8)]
        public string InterfaceID { get; private set; }

        [Field(9)]
        public string ReaderAddress { get; private set; }

        public virtual string HexCardPin { get; protected set; }

        public virtual string NBits { get; protected set; }

        internal override IEnumerable<IntellectObject> FindSource(IEnumerable<VertX_Controller> controllerList)
        {
            int interfaceId;
            if (!int.TryParse(InterfaceID, out interfaceId))
                yield break;
            foreach (var controller in base.FindSource(controllerList))
            {
                var @interface = (controller as VertX_Controller).GetInterfaceByAddress(interfaceId);
                if (@interface == null)
                    continue;
                yield return (IntellectObject)@interface.GetReaderByAddress(ReaderAddress) ?? @interface;
            }
        }
    }
}
