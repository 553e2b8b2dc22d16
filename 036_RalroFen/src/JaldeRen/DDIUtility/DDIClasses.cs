/*
 * Defines an XML-serializable model: a DataSetDDI root holds Object entries, each with lists of
 * React, Event, Icon, State and Rule items, and reacts and events carry typed parameters with
 * name/value options. DataSetDDI.TryParse reads a whole model from a file with XmlSerializer, the
 * string indexer finds an Object by ObjectName, and SerializeTo writes the model back as indented
 * UTF-8 XML. Every list field is created empty in its constructor and marked XmlElement, so its
 * items appear as repeated child elements with no wrapper element. The XmlIgnore'd ...Specified
 * properties decide whether some members are written at all.
 */
namespace JaldeRen.DDIUtility {
	using System;
	using System.Xml.Serialization;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Xml;
	using System.Text;


	/// <remarks/>
	public class DataSetDDI {
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute()]
		public List<Object> Objects;

		/// <summary>
		/// Returns the first Object whose ObjectName equals the key by ordinal string comparison,
		/// or null when none matches; duplicate names are not detected, so later entries with the
		/// same name cannot be reached through this indexer.
		/// </summary>
		public Object this[string objectName] {
			get {
				return Objects.FirstOrDefault(o => o.ObjectName == objectName);
			}
		}

		/// <summary>
		/// Returns false with a null result only when the file does not exist; an existing file is
		/// always deserialized, and XML or format errors from the reader or serializer are not
		/// caught here, so they reach the caller as exceptions.
		/// </summary>
		public static bool TryParse(string fullPath, out DataSetDDI result) {
			if (!System.IO.File.Exists(fullPath)) {
				result = null;
				return false;
			}
			// The using block disposes the reader, and with it the file handle, whether
			// deserialization succeeds or throws.
			using (XmlReader reader = XmlReader.Create(fullPath)) {
				result = new XmlSerializer(typeof(DataSetDDI)).Deserialize(reader) as DataSetDDI;
				return result != null;
			}
		}
		public DataSetDDI() {
			this.Objects = new List<Object>();
		}
		/// <summary>
		/// Returns true after a complete write and false when serialization throws;
		/// XmlWriter.Create sits outside the try, so a path that cannot be opened throws instead of
		/// returning false.
		/// </summary>
		public bool SerializeTo(string fullPath) {
			using (XmlWriter writer = XmlWriter.Create(fullPath, new XmlWriterSettings() { Indent = true, Encoding = Encoding.UTF8 })) {
				try {
					// Passing true writes standalone="yes" into the XML declaration.
					writer.WriteStartDocument(true);
					// A namespace table holding only the empty name stops the serializer from
					// adding its default xmlns:xsi and xmlns:xsd declarations to the root element.
					new XmlSerializer(typeof(DataSetDDI)).Serialize(writer, this, new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty }));
					return true;
				} catch { return false; }
			}
		}
	}

	/// <remarks/>
	public class Object {
		
		/// <remarks/>
		public string ObjectName;
		
		/// <remarks/>
		public string VisibleName;
		
		/// <remarks/>
		public string GroupName;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute()]
		public List<React> Reacts;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute()]
		public List<Event> Events;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute()]
		public List<Icon> Icons;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute()]
		public List<State> States;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute()]
		public List<Rule> Rules;

		/// <summary>
		/// Starting every list empty means an object built in code serializes with no null lists,
		/// and after deserialization an absent child element leaves an empty list rather than null.
		/// </summary>
		public Object() {
			this.Reacts = new List<React>();
			this.Events = new List<Event>();
			this.Icons = new List<Icon>();
			this.States = new List<State>();
			this.Rules = new List<Rule>();
		}
		/// <summary>
		/// Produces "Door1 (Front door)" from ObjectName Door1 and VisibleName Front door; a null
		/// field is formatted as empty text.
		/// </summary>
		public override string ToString() {
			return string.Format("{0} ({1})", ObjectName, VisibleName);
		}
	}

	/// <remarks/>
	public class React {
		
		/// <remarks/>
		public string ReactName;
		
		/// <remarks/>
		public string ReactDescription;
		
		/// <remarks/>
		public bool IsReactArm;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute()]
		public List<ReactParam> ReactParams;

		public React() {
			this.ReactParams = new List<ReactParam>();
		}
		public override string ToString() {
			return string.Format("{0} ({1})", ReactName, ReactDescription);
		}
	}

	/// <remarks/>
	public class ReactParam {
		
		/// <remarks/>
		public string ParamName;
		
		/// <remarks/>
		public string ParamVisibleName;
		
		/// <remarks/>
		public ReactParamType ParamType;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnore()]
        public bool ReactParamValuesSpecified {
            // XmlSerializer treats a bool member named after another member plus "Specified" as
            // that member's write switch, so ReactParamValues is written only when ParamType is
            // ComboBox; being get-only and XmlIgnore'd, the property does not affect reading.
            get {
                return (this.ParamType == ReactParamType.ComboBox);
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute()]
        public List<ReactParamValue> ReactParamValues;

		public ReactParam() {
			this.ReactParamValues = new List<ReactParamValue>();
		}
		public override string ToString() {
			return string.Format("{0} ({1})", ParamName, ParamVisibleName);
		}
	}

	/// <remarks/>
	public class ReactParamValue {
		
		/// <remarks/>
		public string ValueName;
		
		/// <remarks/>
		public string Value;

        public override string ToString() {
			return string.Format("{0} ({1})", ValueName, Value);
        }
	}

	/// <remarks/>
	public class Event {
		
		/// <remarks/>
		public string EventName;
		
		/// <remarks/>
		public string EventDescription;
		
		/// <remarks/>
		public EventType EventType;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnore()]
        public bool EventTypeSpecified {
            get {
                // Same Specified pattern: EventType is left out of the XML while it equals
                // EventType._auto__.
                return (this.EventType != EventType._auto__);
            }
        }

        /// <remarks/>
        public bool IsSoundEnabled;
		
		/// <remarks/>
		public bool IsNetworkDisabled;
		
		/// <remarks/>
		public bool IsProtocolDisabled;
		
		/// <remarks/>
		public bool IsWindowsLogEnabled;
		
		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute()]
		public List<EventParam> EventParams;

		public Event() {
			this.EventParams = new List<EventParam>();
		}
		public override string ToString() {
			return string.Format("{0} ({1})", EventName, EventDescription);
		}
	}

	/// <remarks/>
	public class EventParam {
		
		/// <remarks/>
		public string ParamName;
		
		/// <remarks/>
		public string ParamVisibleName;
		
		/// <remarks/>
		public EventParamType ParamType;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnore()]
        public bool EventParamValuesSpecified {
            get {
                // EventParamValues is written only for ComboBox parameters, mirroring ReactParam.
                return (this.ParamType == EventParamType.ComboBox);
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute()]
        public List<EventParamValue> EventParamValues;

		public EventParam() {
			this.EventParamValues = new List<EventParamValue>();
		}
		public override string ToString() {
			return string.Format("{0} ({1})", ParamName, ParamVisibleName);
		}
	}

	/// <remarks/>
	public class EventParamValue {
		
		/// <remarks/>
		public string ValueName;
		
		/// <remarks/>
		public string Value;
		public override string ToString() {
			return string.Format("{0} ({1})", ValueName, Value);
		}
    }
}
