using System.Collections.Generic;

namespace Rennovio.Cams.Core
{
    /// <summary>
    /// A substitution field of email texts: shown as DisplayName, written as SubstituteString,
    /// filled from the value InternalName with InternalFormat.
    /// </summary>
    public class EmailField
    {
        public string DisplayName { get; set; }
        public string SubstituteString { get; set; }
        public string InternalName { get; set; }
        public string InternalFormat { get; set; }
    }

    public class CamsEmailMessage
    {
        public int Id { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public bool Saved { get; set; }

        public CamsEmailMessage(int id, string subject, string body, bool saved)
        {
            Id = id;
            Subject = subject;
            Body = body;
            Saved = saved;
        }
    }

    /// <summary>
    /// What sends a triggered message: a zone alarm (zone, class), a sensor or system alarm
    /// (controller, sensor, alarm type), a zone isolation or a controller coming online.
    /// </summary>
    public class EmailTrigger
    {
        public Cams3ResourceManager ResourceManager { get; private set; }
        public OutputMessageType Type { get; set; }
        public int Id { get; set; }
        public int ControllerId { get; set; }
        public int SensorId { get; set; }
        public int ZoneId { get; set; }
        public AlarmType Alarm { get; set; }
        public string ZoneClass { get; set; }

        public EmailTrigger(Cams3ResourceManager resourceManager, OutputMessageType type, int id, int controllerId,
            int sensorId, int zoneId, AlarmType alarm, string zoneClass)
        {
            ResourceManager = resourceManager;
            Type = type;
            Id = id;
            ControllerId = controllerId;
            SensorId = sensorId;
            ZoneId = zoneId;
            Alarm = alarm;
            ZoneClass = zoneClass;
        }
    }

    public class EmailTriggeredMessage
    {
        public int Id { get; set; }
        public CamsEmailMessage Message { get; set; }
        public List<Contact> Contacts { get; set; }
        public List<ContactGroup> Groups { get; set; }
        public List<EmailTrigger> Triggers { get; set; }
        public bool Saved { get; set; }

        public EmailTriggeredMessage(int id, CamsEmailMessage message, List<Contact> contacts, List<ContactGroup> groups,
            List<EmailTrigger> triggers, bool saved)
        {
            Id = id;
            Message = message;
            Contacts = contacts;
            Groups = groups;
            Triggers = triggers;
            Saved = saved;
        }
    }

    public class SmsGatewayConfiguration
    {
        public bool SmsEnabled { get; set; }
        public string IpAddress { get; set; }
        public ushort Port { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
