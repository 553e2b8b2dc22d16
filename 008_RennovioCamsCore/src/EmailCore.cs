/*
 * Keeps the in-memory email and SMS setup: contacts, contact groups, messages, triggered messages
 * and per-culture substitution fields. Each collection is filled from an XmlDocument by a
 * SharedLoad method that first clears that collection. Loaders resolve references through the
 * collections already filled. So contacts must be loaded before groups, and contacts, groups and
 * messages before triggered messages, or those references are silently dropped. Each collection
 * has a matching Used*Ids list that the SharedAdd methods record into and search to pick a free
 * id. Server and SMS settings are not stored here; SharedLoadEmailConfigFromXml writes them into
 * the caller's ref variables and gateway object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Rennovio.Cams.Core
{
	public class EmailCore
	{
	#region Public Members

		public const int defaultSmtpPort = 25;
		/// <summary>
		/// Start of the free-id search in the SharedAdd methods; with used ids 1, 2 and 4 the
		/// search stops at 3.
		/// </summary>
		public const int firstId = 1;       // the first id to use in our increasing sequence

		/// <summary>
		/// Passed unchanged to every EmailTrigger built while loading triggered messages, so it
		/// must be assigned before SharedLoadTriggeredMessagesFromXml runs.
		/// </summary>
		public Cams3ResourceManager resourceManager;

		// properties
		public string SmptServerName { get; set; }
		public int SmtpPort { get; set; }
		public string SenderName { get; set; }
		public string SenderAddress { get; set; }			// used as the "from: field when sending an email

		/// <summary>
		/// Set to the first Fields element of the last document given to SharedLoadFieldsFromXml,
		/// or null when that document has none.
		/// </summary>
		public XmlNode FieldsNode { get; set; }
		/// <summary>
		/// Maps a Culture element's code attribute to the fields under it that had DisplayName,
		/// SubstituteString and InternalName.
		/// </summary>
		public Dictionary<string, List<EmailField>> FieldsByCulture { get; set; }

		/// <summary>
		/// Keyed by contact id; the group and triggered-message loaders resolve contact ids through
		/// this dictionary.
		/// </summary>
		public Dictionary<int, Contact> ContactsById { get; set; }
		public List<ContactGroup> Groups { get; set; }
		public List<CamsEmailMessage> Messages { get; set; }
		public List<EmailTriggeredMessage> TriggeredMessages { get; set; }

		// list of ids that have been used (so we can get a unique id)
		public List<int> UsedContactIds { get; set; }
		public List<int> UsedGroupIds { get; set; }
		public List<int> UsedMessageIds { get; set; }
		public List<int> UsedTriggeredMessageIds { get; set; }

		/// <summary>
		/// Prefix that Decrypt expects at the start of the decoded text; decoded text without it is
		/// treated as not produced by Encrypt.
		/// </summary>
		private string header = "Just Another String...";
		/// <summary>
		/// Kept as it is when the Fields element has no defaultCulture attribute.
		/// </summary>
		public string DefaultFieldsCulture = "en-AU";

		// constructor
		public EmailCore()
		{
			SmtpPort = defaultSmtpPort;
			FieldsNode = null;

			FieldsByCulture = new Dictionary<string, List<EmailField>>();
			ContactsById = new Dictionary<int, Contact>();
			Groups = new List<ContactGroup>();
			Messages = new List<CamsEmailMessage>();
			TriggeredMessages = new List<EmailTriggeredMessage>();
			UsedContactIds = new List<int>();
			UsedGroupIds = new List<int>();
			UsedMessageIds = new List<int>();
			UsedTriggeredMessageIds = new List<int>();
		}

		/// <summary>
		/// Shared function to load all the configuration from an xml 
		/// </summary>
		public void SharedLoadEmailConfigFromXml(XmlDocument xmlDoc
			, ref string smptServerName
			, ref int port
			, ref string senderName
			, ref string senderAddress
			, ref bool useSsl
			, ref bool useDefaultCredentials
			, ref string domain
			, ref string user
			, ref string password
			, SmsGatewayConfiguration smsGatewayConfig)
		{
			// Each ref parameter is written only when its element exists, so the values the caller
			// passes in act as defaults; without a Config element nothing is changed.
			XmlNode eConfig = xmlDoc.SelectSingleNode("//Config");
			if (eConfig == null) return;

			XmlNode eSmtpServer = eConfig.SelectSingleNode("SmtpServer");
			if (eSmtpServer != null)
			{
				smptServerName = eSmtpServer.InnerText;
			}

			XmlNode ePort = eConfig.SelectSingleNode("Port");
			if (ePort != null)
			{
				// A Port that doesn't parse as an Int32 in the database culture becomes 25, not
				// the caller's previous value.
				try
				{
					port = Convert.ToInt32(ePort.InnerText, DatabaseCulture.Culture.NumberFormat);
				}
				catch
				{
					port = defaultSmtpPort;
				}
			}

			XmlNode eSenderName = eConfig.SelectSingleNode("SenderName");
			if (eSenderName != null)
			{
				senderName = eSenderName.InnerText;
			}

			XmlNode eSenderAddress = eConfig.SelectSingleNode("SenderAddress");
			if (eSenderAddress != null)
			{
				senderAddress = eSenderAddress.InnerText;
			}

			XmlNode eUseSsl = eConfig.SelectSingleNode("UseSSL");
			if (eUseSsl != null)
			{
				// Boolean.Parse throws on text other than true or false; the exception leaves this
				// method with the earlier settings already written.
				useSsl = Boolean.Parse(eUseSsl.InnerText);
			}

			XmlNode eUseDefaultCredentials = eConfig.SelectSingleNode("UseDefaultCredentials");
			if (eUseDefaultCredentials != null)
			{
				useDefaultCredentials = Boolean.Parse(eUseDefaultCredentials.InnerText);
			}

			// these aren't necessary if useDefaultCredentials is set
			if (!useDefaultCredentials)
			{
				// Reached only when useDefaultCredentials is false, whether it came from the XML
				// above or from the caller, so Domain, User and Password in the XML are otherwise
				// ignored.
				XmlNode eDomain = eConfig.SelectSingleNode("Domain");
				if (eDomain != null)
				{
					domain = eDomain.InnerText;
				}

				XmlNode eUser = eConfig.SelectSingleNode("User");
				if (eUser != null)
				{
					user = eUser.InnerText;
				}

				XmlNode ePassword = eConfig.SelectSingleNode("Password");
				if (ePassword != null)
				{
					// Decrypt returns text that isn't in Encrypt's format unchanged, so the stored
					// password may be in either form.
					password = Decrypt(ePassword.InnerText);
				}
			}

			// The SMS element is optional; when it exists its children are written into
			// smsGatewayConfig, which then must not be null.
			var eSmsGateway = eConfig.SelectSingleNode("SMS");

			if (eSmsGateway != null)
			{
				var eEnabled = eSmsGateway.SelectSingleNode("Enabled");
				if (eEnabled != null)
				{
					// Convert.ToBoolean and Convert.ToUInt16 are not guarded, so bad Enabled or
					// Port text, or a port above 65535, throws out of this method.
					smsGatewayConfig.SmsEnabled = Convert.ToBoolean(eEnabled.InnerText);
				}

				var eIpAddress = eSmsGateway.SelectSingleNode("IpAddress");
				if (eIpAddress != null)
				{
					smsGatewayConfig.IpAddress = eIpAddress.InnerText;
				}

				var eSmsPort = eSmsGateway.SelectSingleNode("Port");
				if (eSmsPort != null)
				{
					smsGatewayConfig.Port = Convert.ToUInt16(eSmsPort.InnerText);
				}

				var eUsername = eSmsGateway.SelectSingleNode("Username");
				if (eUsername != null)
				{
					smsGatewayConfig.Username = eUsername.InnerText;
				}

				var ePassword = eSmsGateway.SelectSingleNode("Password");
				if (ePassword != null)
				{
					smsGatewayConfig.Password = Decrypt(ePassword.InnerText);
				}
			}
		}

		/// <summary>
		/// Encrypts a string
		/// </summary>
		private string Encrypt(string str)
		{
			try
			{
				return Convert.ToBase64String(Encoding.Unicode.GetBytes(header + str));
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Decrypts a string
		/// </summary>
		private string Decrypt(string str)
		{
			try
			{
				// Reverses Encrypt's format: base64-decodes, reads the bytes as UTF-16 and, only
				// when the text starts with header, returns the rest; for example Encrypt("pw")
				// decodes to header + "pw" and yields "pw".
				string decrypted = Encoding.Unicode.GetString(Convert.FromBase64String(str));
				if (decrypted.IndexOf(header) == 0) // we can't just compare the b64 string otherwise we'd get a false positive decrypt on the orginal unencrypted b64 string
				{
					return decrypted.Substring(header.Length);
				}
				else // it was some other unencrypted b64 string
				{
					// Valid base64 without the header, and input that isn't base64 at all (caught
					// below), come back as passed in.
					return str;
				}
			}
			catch
			{
				// some failure occured while decrypting... return the original string
				return str;
			}
		}

		/// <summary>
		/// Shared function to load all of the contacts from an XmlDocument
		/// </summary>
		public void SharedLoadContactsFromXml(XmlDocument xmlDoc)
		{
			// clear all existing contacts
			SharedClearAllContacts();

			// Matches Contact elements under any Contacts element anywhere in the document.
			XmlNodeList eContactList = xmlDoc.SelectNodes("//Contacts/Contact");

			foreach (XmlNode eContact in eContactList)
			{
				int id;
				try
				{
					// A missing attribute makes Attributes[...] null and the dereference throws
					// into the catch, so a contact without a parsable id or without a name is
					// skipped.
					id = Convert.ToInt32(eContact.Attributes["id"].Value, DatabaseCulture.Culture.NumberFormat);
				}
				catch
				{
					continue;
				}

				string name;
				try
				{
					name = eContact.Attributes["name"].Value;
				}
				catch
				{
					continue;
				}

				// decide if it's an email address or a phone number
				if (eContact.Attributes["address"] != null)
				{
					// email address
					string address = eContact.Attributes["address"].Value;
					// An address attribute wins when both address and phonenumber exist, and a
					// contact with neither is dropped. A repeated valid id makes ContactsById.Add
					// throw, which is not caught here.
					SharedAddEmailContact(id, name, address, true);
				}
				else if (eContact.Attributes["phonenumber"] != null)
				{
					// sms contact
					string phonenumber = eContact.Attributes["phonenumber"].Value;
					SharedAddSmsContact(id, name, phonenumber, true);
				}
			}
		}

		/// <summary>
		/// Shared function to load all of the contact groups from an XmlDocument
		/// </summary>
		public void SharedLoadGroupsFromXml(XmlDocument xmlDoc)
		{
			// clear all existing groups
			SharedClearAllGroups();

			XmlNodeList eGroupList = xmlDoc.SelectNodes("//Groups/Group");

			foreach (XmlNode eGroup in eGroupList)
			{
				int id;
				string name = string.Empty;
				try
				{
					id = Convert.ToInt32(eGroup.Attributes["id"].Value, DatabaseCulture.Culture.NumberFormat);
				}
				catch
				{
					continue;
				}

				try
				{
					name = eGroup.Attributes["name"].Value;
				}
				catch
				{
					continue;
				}

				// load all of the contacts in this group
				List<Contact> contacts = new List<Contact>();
				// Every child node's text is read as a contact id; text that doesn't parse, or an
				// id missing from ContactsById (KeyNotFoundException), is skipped, so contacts
				// must be loaded first.
				foreach (XmlNode eContactId in eGroup.ChildNodes)
				{
					try
					{
						int contactId = Convert.ToInt32(eContactId.InnerText, DatabaseCulture.Culture.NumberFormat);
						contacts.Add(ContactsById[contactId]);
					}
					catch
					{
						continue;
					}
				}
				// The group is added even when none of its contact ids resolved, giving an empty
				// member list.
				SharedAddGroup(id, name, contacts, true);
			}
		}

		/// <summary>
		/// Function that loads all of the messages from an xml document
		/// </summary>
		public void SharedLoadMessagesFromXml(XmlDocument xmlDoc)
		{
			// clear all existing messages
			ClearAllMessages();

			XmlNodeList eMessageList = xmlDoc.SelectNodes("//Messages/Message");

			foreach (XmlNode eMessage in eMessageList)
			{
				int id;
				string body = string.Empty;
				try
				{
					id = Convert.ToInt32(eMessage.Attributes["id"].Value, DatabaseCulture.Culture.NumberFormat);
				}
				catch
				{
					continue;
				}
				// A Message without a Subject element is skipped entirely; a missing Body leaves
				// the body as an empty string.
				XmlNode eSubject = eMessage.SelectSingleNode("Subject");
				if (eSubject != null)
				{
					string subject = eSubject.InnerText;
					XmlNode eBody = eMessage.SelectSingleNode("Body");
					if (eBody != null)
					{
						body = eBody.InnerText;
					}
					// SharedAddMessage does no free-id search, so the parsed id is stored exactly
					// as read.
					SharedAddMessage(id, subject, body, true);
				}
			}
		}

		/// <summary>
		/// Shared function to load all of the triggered messages from an XmlDocument
		/// </summary>
		public void SharedLoadTriggeredMessagesFromXml(XmlDocument xmlDoc)
		{
			// clear all existing triggered messages
			SharedClearAllTriggeredMessages();

			XmlNodeList eTriggeredMessageList = xmlDoc.SelectNodes("//TriggeredMessages/TriggeredMessage");

			foreach (XmlNode eTriggeredMessage in eTriggeredMessageList)
			{
				// this collection will be for this triggered message only
				List<Contact> contacts = new List<Contact>();
				List<ContactGroup> groups = new List<ContactGroup>();
				List<EmailTrigger> emailTriggers = new List<EmailTrigger>();

				int triggeredMessageId;
				try
				{
					triggeredMessageId = Convert.ToInt32(eTriggeredMessage.Attributes["id"].Value, DatabaseCulture.Culture.NumberFormat);
				}
				catch
				{
					continue;
				}
				// A triggered message is kept only when it has a SendTo element and a MessageId
				// that parses and names a loaded message. It also needs a Triggers element;
				// without any of these it is skipped silently.
				XmlNode eSendTo = eTriggeredMessage.SelectSingleNode("SendTo");
				if (eSendTo != null)
				{
					// loads all of the contacts and groups and puts them into lists
					SharedLoadTriggeredMessageSendTo(eSendTo, ref contacts, ref groups);

					XmlNode eMessageId = eTriggeredMessage.SelectSingleNode("MessageId");
					if (eMessageId != null)
					{
						int msgId;
						try
						{
							msgId = Convert.ToInt32(eMessageId.InnerText, DatabaseCulture.Culture.NumberFormat);
						}
						catch
						{
							continue;
						}
						// Messages must be loaded before this runs, because an unknown message id
						// drops the whole triggered message.
						CamsEmailMessage message = SharedMessageFromMessageId(msgId);
						if (message != null)
						{
							// load the triggers
							XmlNode eTriggers = eTriggeredMessage.SelectSingleNode("Triggers");
							if (eTriggers != null)
							{
								// Triggers that fail to parse are left out, so a triggered message
								// can be added with an empty trigger list.
								SharedLoadTriggeredMessageTriggers(eTriggers, ref emailTriggers);

								SharedAddTriggeredMessage(triggeredMessageId
									, message
									, contacts
									, groups
									, emailTriggers
									, true);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Shared function to load all of the email fields from an XmlDocument
		/// </summary>
		public void SharedLoadFieldsFromXml(XmlDocument xmlDoc)
		{
			// clear the fields that were loaded previously
			SharedClearAllFields();

			// Without a Fields element, FieldsByCulture stays empty after the clear above and
			// DefaultFieldsCulture keeps its current value.
			FieldsNode = xmlDoc.SelectSingleNode("//Fields");
			if (FieldsNode == null) return;

			// set the default fields culture if one exists
			try
			{
				// A missing defaultCulture attribute throws into the empty catch, leaving the
				// previous default in place.
				DefaultFieldsCulture = FieldsNode.Attributes["defaultCulture"].Value;
			}
			catch
			{
				// no default culture
			}

			XmlNodeList eCulture = FieldsNode.SelectNodes("//Culture");

			foreach (XmlNode ec in eCulture)
			{
				string culture = string.Empty;
				try
				{
					culture = ec.Attributes["code"].Value;
				}
				catch
				{
					// A Culture without a code attribute is skipped together with all its fields.
					continue;
				}

				XmlNodeList eFieldList = ec.SelectNodes("Field");
				List<EmailField> emailFields = new List<EmailField>();
				foreach (XmlNode eField in eFieldList)
				{
					EmailField field = new EmailField();
					// A field is kept only when DisplayName, SubstituteString and InternalName all
					// exist; InternalFormat is optional and stays unset when absent.
					XmlNode eDisplayName = eField.SelectSingleNode("DisplayName");
					if (eDisplayName != null)
					{
						field.DisplayName = eDisplayName.InnerText;
						XmlNode eSubstituteString = eField.SelectSingleNode("SubstituteString");
						if (eSubstituteString != null)
						{
							field.SubstituteString = eSubstituteString.InnerText;
							XmlNode eInternalName = eField.SelectSingleNode("InternalName");
							if (eInternalName != null)
							{
								field.InternalName = eInternalName.InnerText;
								XmlNode eInternalFormat = eField.SelectSingleNode("InternalFormat");
								if (eInternalFormat != null)
								{
									field.InternalFormat = eInternalFormat.InnerText;
								}
								emailFields.Add(field);
							}
						}
					}
				}
				// A culture code seen twice makes Dictionary.Add throw ArgumentException, which
				// leaves this method with the earlier cultures already loaded.
				FieldsByCulture.Add(culture, emailFields);
			}
		}

		/// <summary>
		/// Completely wipes any loaded fields
		/// </summary>
		private void SharedClearAllFields()
		{
			FieldsByCulture.Clear();
		}

		/// <summary>
		/// Loads contacts and groups that a TriggeredMessage will be sent to
		/// </summary>
		private void SharedLoadTriggeredMessageSendTo(XmlNode sendToNode
							, ref List<Contact> contacts
							, ref List<ContactGroup> groups)
		{
			// Only direct ContactId and GroupId children are read; ids that don't parse or aren't
			// loaded are skipped, and the lists are appended to rather than replaced.
			XmlNodeList eContactIdList = sendToNode.SelectNodes("ContactId");
			foreach (XmlNode eContactId in eContactIdList)
			{
				int contactId;
				try
				{
					contactId = Convert.ToInt32(eContactId.InnerText, DatabaseCulture.Culture.NumberFormat);
				}
				catch
				{
					continue;
				}
				Contact contact = SharedContactFromContactId(contactId);
				if (contact != null)
				{
					contacts.Add(contact);
				}
			}

			XmlNodeList eGroupIdList = sendToNode.SelectNodes("GroupId");
			foreach (XmlNode eGroupId in eGroupIdList)
			{
				int groupId;
				try
				{
					groupId = Convert.ToInt32(eGroupId.InnerText, DatabaseCulture.Culture.NumberFormat);
				}
				catch
				{
					continue;
				}
				ContactGroup group = SharedGroupFromGroupId(groupId);
				if (group != null)
				{
					groups.Add(group);
				}
			}
		}

		/// <summary>
		/// Loads a list of email triggers for a TriggeredMessage
		/// </summary>
		private void SharedLoadTriggeredMessageTriggers(XmlNode triggersNode
										, ref List<EmailTrigger> triggers)
		{
			// find all Trigger nodes
			XmlNodeList eTriggerList = triggersNode.SelectNodes("Trigger");

			foreach (XmlNode ec in eTriggerList)
			{
				// The ids start as CamsId.NotSet, the alarm as Unknown and the class as null, so
				// each trigger keeps these for the parts its type doesn't read.
				int emailTriggerId;
				int controllerId = CamsId.NotSet;
				int sensorId = CamsId.NotSet;
				int zoneId = CamsId.NotSet;
				string zoneClass = null;
				OutputMessageType type = OutputMessageType.ZoneAlarm;
				AlarmType alarm = AlarmType.Unknown;

				try
				{
					emailTriggerId = Convert.ToInt32(ec.Attributes["id"].Value, DatabaseCulture.Culture.NumberFormat);
				}
				catch
				{
					continue;
				}

				// first, see what type of Trigger it is
				XmlNode eZoneAlarm = ec.SelectSingleNode("ZoneAlarm");
				// The type is taken from the first child found in the order ZoneAlarm,
				// SensorAlarm, SystemAlarm, ZoneIsolation, ControllerOnline; a Trigger with both
				// SystemAlarm and ZoneIsolation becomes a system alarm.
				if (eZoneAlarm != null)
				{
					// it's a zone alarm trigger
					type = OutputMessageType.ZoneAlarm;

					// get the zone
					SharedLoadTriggerZone(eZoneAlarm, ref zoneId);

					// get the class
					XmlNode eClass = ec.SelectSingleNode("Class");
					// Class is looked up on the Trigger element itself, not inside ZoneAlarm, and
					// only zone alarm triggers read it.
					if (eClass != null)
					{
						zoneClass = eClass.InnerText;
					}
				}
				else
				{
					XmlNode eSnsaAlarm = ec.SelectSingleNode("SensorAlarm");
					if (eSnsaAlarm != null)
					{
						// it's a sensor alarm trigger
						type = OutputMessageType.LaserAlarm;

						// ControllerId, SensorId and Alarm are all read from inside the
						// SensorAlarm element.
						SharedLoadTriggerSensorAlarm(eSnsaAlarm, ref controllerId, ref sensorId, ref alarm);
					}
					else
					{
						XmlNode eSysaAlarm = ec.SelectSingleNode("SystemAlarm");
                        if (eSysaAlarm != null)
						{
							// it's a system alarm trigger
							type = OutputMessageType.SystemAlarm;

							SharedLoadTriggerSystemAlarm(eSysaAlarm, ref controllerId, ref alarm);
						}
						else
						{
							XmlNode eZoneIsolation = ec.SelectSingleNode("ZoneIsolation");
							if (eZoneIsolation != null)
							{
								// it's a zone isolation alarm
								type = OutputMessageType.ZoneIsolation;

								// get the zone
								SharedLoadTriggerZone(eZoneIsolation, ref zoneId);
							}
							else
							{
                                XmlNode eCtrlOnline = ec.SelectSingleNode("ControllerOnline");
                                if (eCtrlOnline != null)
                                {
                                    type = OutputMessageType.ControllerOnline;
                                    // A controller-online trigger reads only ControllerId from
                                    // inside its element; zone, sensor and alarm keep their
                                    // starting values.
                                    SharedLoadTriggerController(eCtrlOnline, ref controllerId);
                                }
                                else
                                { 
								    // the trigger type is unknown - skip to next one
								    continue;
                                }
                            }
						}
					}
				}

				// Built only for recognised trigger types with a parsable id, since every other
				// path above hits continue.
				EmailTrigger et = new EmailTrigger(resourceManager, type, emailTriggerId, controllerId, sensorId, zoneId, alarm, zoneClass);
				triggers.Add(et);
			}
		}

		/// <summary>
		/// A missing ZoneId leaves zoneId as the caller set it; a present but unparsable one ends
		/// as CamsId.NotSet because the reset comes before the parse.
		/// </summary>
		private void SharedLoadTriggerZone(XmlNode zNode, ref int zoneId)
		{
			XmlNode eZoneId = zNode.SelectSingleNode("ZoneId");
			if (eZoneId == null) return;

			zoneId = CamsId.NotSet;
			try
			{
				zoneId = Convert.ToInt32(eZoneId.InnerText, DatabaseCulture.Culture.NumberFormat);
			}
			catch { }
		}

		private void SharedLoadTriggerSensorAlarm(XmlNode snsaNode, ref int ctrlId, ref int sensorId, ref AlarmType alarm)
		{
			SharedLoadTriggerController(snsaNode, ref ctrlId);
			SharedLoadTriggerSensor(snsaNode, ref sensorId);
			SharedLoadTrigAlarm(snsaNode, ref alarm);
		}

		private void SharedLoadTriggerSystemAlarm(XmlNode sysaNode, ref int ctrlId, ref AlarmType alarm)
		{
			SharedLoadTriggerController(sysaNode, ref ctrlId);
			SharedLoadTrigAlarm(sysaNode, ref alarm);
		}

		/// <summary>
		/// Same rules as SharedLoadTriggerZone: no ControllerId keeps the caller's value, and bad
		/// text gives CamsId.NotSet.
		/// </summary>
		private void SharedLoadTriggerController(XmlNode parentNode, ref int ctrlId)
		{
			XmlNode eCtrlId = parentNode.SelectSingleNode("ControllerId");
			if (eCtrlId == null) return;

			ctrlId = CamsId.NotSet;
			try
			{
				ctrlId = Convert.ToInt32(eCtrlId.InnerText, DatabaseCulture.Culture.NumberFormat);
			}
			catch { }
		}

		/// <summary>
		/// Same rules as SharedLoadTriggerZone, applied to the SensorId child.
		/// </summary>
		private void SharedLoadTriggerSensor(XmlNode parentNode, ref int sensorId)
		{
			XmlNode eSensorId = parentNode.SelectSingleNode("SensorId");
			if (eSensorId == null) return;

			sensorId = CamsId.NotSet;
			try
			{
				sensorId = Convert.ToInt32(eSensorId.InnerText, DatabaseCulture.Culture.NumberFormat);
			}
			catch { }
		}

		/// <summary>
		/// Enum.Parse here is case-sensitive and also accepts numeric text; any failure keeps the
		/// caller's alarm value.
		/// </summary>
		private void SharedLoadTrigAlarm(XmlNode parentNode, ref AlarmType alarm)
		{
			XmlNode eAlarm = parentNode.SelectSingleNode("Alarm");
			if (eAlarm == null) return;

			try
			{
				alarm = (AlarmType)Enum.Parse(typeof(AlarmType), eAlarm.InnerText);
			}
			catch { }
		}

		/// <summary>
		/// Returns null for an id not in ContactsById; callers skip such ids.
		/// </summary>
		private Contact SharedContactFromContactId(int contactId)
		{
			if (ContactsById.ContainsKey(contactId))
			{
				return ContactsById[contactId];
			}
			return null;
		}

		/// <summary>
		/// Linear search where the first group with the id wins; SharedAddGroup doesn't reject
		/// repeated valid ids, so duplicates can exist.
		/// </summary>
		private ContactGroup SharedGroupFromGroupId(int groupId)
		{
			foreach (ContactGroup group in Groups)
			{
				if (group.Id == groupId)
				{
					return group;
				}
			}
			return null;
		}

		private CamsEmailMessage SharedMessageFromMessageId(int msgId)
		{
			foreach (CamsEmailMessage message in Messages)
			{
				if (message.Id == msgId)
				{
					return message;
				}
			}
			return null;
		}

		/// <summary>
		/// Ids that CamsId.IsValid rejects are replaced by the lowest unused id from firstId
		/// upward, for example 3 when 1, 2 and 4 are used. A valid id is used as given, and if it
		/// is already a key, ContactsById.Add throws after the id was recorded. Returns the id
		/// actually used.
		/// </summary>
		public int SharedAddEmailContact(int id
									, string name
									, string address
									, bool saved)
		{
			if (!CamsId.IsValid(id))
			{
				// the id we were given isn't valid - increment until we get one that is
				id = firstId;
				while (UsedContactIds.Contains(id))
				{
					id++;
				}
			}

			UsedContactIds.Add(id);

			Contact contact = new EmailContact(id, name, address, saved);
			ContactsById.Add(contact.Id, contact);

			return contact.Id;
		}

		/// <summary>
		/// Shares UsedContactIds with email contacts, so an allocated id skips ids taken by either
		/// kind of contact.
		/// </summary>
		public int SharedAddSmsContact(int id
								, string name
								, string phonenumber
								, bool saved)
		{
			if (!CamsId.IsValid(id))
			{
				// the id we were given isn't valid - increment until we get one that is
				id = firstId;
				while (UsedContactIds.Contains(id))
				{
					id++;
				}
			}

			UsedContactIds.Add(id);

			Contact contact = new SmsContact(id, name, phonenumber, saved);
			ContactsById.Add(contact.Id, contact);

			return contact.Id;
		}

		/// <summary>
		/// Clears all of the contacts that have been loaded
		/// </summary>
		private void SharedClearAllContacts()
		{
			// Both lists are cleared together so the next load can reuse the same ids.
			UsedContactIds.Clear();
			ContactsById.Clear();
		}

		public ContactGroup SharedAddGroup(int id
									, string name
									, List<Contact> contacts
									, bool saved)
		{
			// Same free-id search as for contacts, over UsedGroupIds; the contacts list is handed
			// to ContactGroup as passed in.
			if (!CamsId.IsValid(id))
			{
				// the id we were given isn't valid - increment until we get one that is
				id = firstId;
				while (UsedGroupIds.Contains(id))
				{
					id++;
				}
			}

			UsedGroupIds.Add(id);

			ContactGroup newGroup = new ContactGroup(id, name, contacts, saved);
			Groups.Add(newGroup);
			return newGroup;
		}

		/// <summary>
		/// Clears all of the groups that have been loaded
		/// </summary>
		private void SharedClearAllGroups()
		{
			UsedGroupIds.Clear();
			Groups.Clear();
		}

		/// <summary>
		/// Adds a CAMS message to the EmailClient
		/// </summary>
		public CamsEmailMessage SharedAddMessage(
											int id
                                            , string subject
											, string body
											, bool saved)
		{
			// Unlike the other SharedAdd methods there is no free-id search; the id is recorded
			// and used exactly as given, even if already in UsedMessageIds.
			UsedMessageIds.Add(id);
         	CamsEmailMessage message = new CamsEmailMessage(id, subject, body, saved);
			Messages.Add(message);
			return message;
		}

		/// <summary>
		/// Clear all of the messages that have been loaded
		/// </summary>
		private void ClearAllMessages()
		{
			UsedMessageIds.Clear();
			Messages.Clear();
		}

		public void SharedAddTriggeredMessage(int id
									, CamsEmailMessage message
									, List<Contact> contacts
									, List<ContactGroup> groups
									, List<EmailTrigger> triggers
									, bool saved)
		{
			// Same free-id search as for contacts, over UsedTriggeredMessageIds; the new
			// EmailTriggeredMessage is appended to TriggeredMessages.
			if (!CamsId.IsValid(id))
			{
				// the id we were given isn't valid - increment until we get one that is
				id = firstId;
				while (UsedTriggeredMessageIds.Contains(id))
				{
					id++;
				}
			}

			UsedTriggeredMessageIds.Add(id);
			EmailTriggeredMessage etm = new EmailTriggeredMessage(id, message, contacts, groups, triggers, saved);
			TriggeredMessages.Add(etm);
		}

		/// <summary>
		/// Clears all of the triggered messages that have been loaded
		/// </summary>
		private void SharedClearAllTriggeredMessages()
		{
			// Clearing the ids with the list lets the next load reuse them.
			UsedTriggeredMessageIds.Clear();
			TriggeredMessages.Clear();
		}
		#endregion
	}
}
