/*
 * Builds XML elements describing BACnet objects (a device plus analog, character string and binary
 * value objects) and appends them to the OBJECTS element under a document's root. Each object
 * element holds a type, an instance number and a PROPERTIES list whose entries carry an id, an
 * application tag and a VALUE text. Instance numbers come from static counters shared across
 * calls: AddParams restarts the analog and string counters, AddEvents continues the string
 * counter, and AddStates restarts the binary counter. Calling AddEvents before AddParams makes the
 * string instances repeat once AddParams restarts at 0. UpdateParams numbers with its own local
 * counters instead.
 */
using System.Xml.Linq;
using System.Collections.Generic;
using System;
using System.IO.BACnet;

namespace QuadeDor
{
    namespace bacnetwrapper_run
    {
        namespace Utils
        {
            static class XmlMaster
            {
                #region Private Fields
                /// <summary>
                /// Produces object identifier text as type name and instance joined by a colon, for
                /// example "OBJECT_DEVICE:5", since String.Format writes the enum's name.
                /// </summary>
                private const string IDENTIFIER_FORMAT = "{0}:{1}";

                /// <summary>
                /// Next instance numbers per object kind; they persist between calls because the
                /// class is static.
                /// </summary>
                private static int analogInstance;
                private static int stringInstance;
                private static int binaryInstance;
                #endregion

                #region Internal methods
                /// <summary>
                /// Adds one device object; the instance text is used as given for both the INSTANCE
                /// attribute and the identifier, and name becomes its object name.
                /// </summary>
                internal static void AddDevice(ref XDocument document, string name, string instance, Dictionary<string, string> paramsDevice)
                {
                    // The root must already contain an OBJECTS element; otherwise Element returns
                    // null and Add throws NullReferenceException.
                    document.Root.Element(ElementsBacnet.Elements.OBJECTS).Add(deviceXML(instance, name, paramsDevice));
                }

                internal static void AddParams(ref XDocument document, Dictionary<string, string> provideParams)
                {
                    var objects = document.Root.Element(ElementsBacnet.Elements.OBJECTS);

                    // Resetting here means each call numbers parameters from 0, so a second call
                    // on the same document repeats instances already present.
                    analogInstance = 0;
                    stringInstance = 0;
                    foreach (var param in provideParams)
                    {
                        uint value;
                        // Only text that parses as an unsigned 32-bit integer becomes an analog
                        // value: "42" gives analog instance 0, while "-1", "3.5" or "on" become
                        // character string values.
                        if (UInt32.TryParse(param.Value, out value))
                        {
                            objects.Add(analogValueXML((analogInstance++).ToString(), param.Key, value));
                        }
                        else
                        {
                            objects.Add(stringValueXML((stringInstance++).ToString(), param.Key, param.Value));
                        }
                    }
                }

                internal static void AddEvents(ref XDocument document, List<string> provideEvents)
                {
                    var objects = document.Root.Element(ElementsBacnet.Elements.OBJECTS);


                    foreach (var param in provideEvents)
                    {
                        // stringInstance is not reset, so events continue after parameter strings:
                        // two string parameters take 0 and 1, and two events then take 2 and 3.
                        // Each event starts with an empty present value.
                        objects.Add(stringValueXML((stringInstance++).ToString(), param, ""));
                    }
                }

                internal static void AddStates(ref XDocument document, List<string> provideStates)
                {
                    var objects = document.Root.Element(ElementsBacnet.Elements.OBJECTS);
                    // Binary numbering restarts at 0 on every call, so calling AddStates twice on
                    // one document repeats instances 0, 1 and so on.
                    binaryInstance = 0;

                    foreach (var state in provideStates)
                    {
                        // Each state becomes a binary value whose present value starts at 0.
                        objects.Add(binaryValueXML((binaryInstance++).ToString(), state, 0));
                    }
                }

                internal static void UpdateParams(ref XElement bacnetObjects, Dictionary<string, string> provideParams)
                {
                    // These locals hide the static counters, so each call numbers from 0 again and
                    // leaves the shared counters unchanged; objects are appended to whatever the
                    // element already holds.
                    int analogInstance = 0, stringInstance = 0;

                    foreach (var param in provideParams)
                    {
                        uint value;
                        if (UInt32.TryParse(param.Value, out value))
                        {
                            bacnetObjects.Add(analogValueXML((analogInstance++).ToString(), param.Key, value));
                        }
                        else
                        {
                            bacnetObjects.Add(stringValueXML((stringInstance++).ToString(), param.Key, param.Value));
                        }
                    }
                }
                #endregion

                #region Private methods
                /// <summary>
                /// Missing keys leave the matching string null, and the VALUE element for that
                /// property is then written empty.
                /// </summary>
                private static XElement deviceXML(string instance, string name, Dictionary<string, string> paramsDevice)
                {
                    string description;
                    paramsDevice.TryGetValue("description", out description);

                    string apduTimeouts;
                    paramsDevice.TryGetValue("apdu_timeout", out apduTimeouts);

                    string apduRetries;
                    paramsDevice.TryGetValue("apdu_retries", out apduRetries);

                    string maxAcceptedLength;
                    paramsDevice.TryGetValue("max_apdu_length_accepted", out maxAcceptedLength);

                    // Services supported, object types supported, object list and status flags are
                    // written with empty values; ProvideUtils has methods that build the first
                    // three as BACnet values.
                    return new XElement(ElementsBacnet.Elements.OBJECT,
                        new XAttribute(ElementsBacnet.Attributes.TYPE, BacnetObjectTypes.OBJECT_DEVICE),
                        new XAttribute(ElementsBacnet.Attributes.INSTANCE, instance),
                        new XElement(ElementsBacnet.Elements.PROPERTIES,
                            propertyXML(BacnetPropertyIds.PROP_OBJECT_IDENTIFIER, BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, String.Format(IDENTIFIER_FORMAT, BacnetObjectTypes.OBJECT_DEVICE, instance)),
                            propertyXML(BacnetPropertyIds.PROP_OBJECT_NAME, BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING, name),
                            propertyXML(BacnetPropertyIds.PROP_OBJECT_TYPE, BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, (uint)BacnetObjectTypes.OBJECT_DEVICE),
                            propertyXML(BacnetPropertyIds.PROP_SYSTEM_STATUS, BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, (uint)BacnetDeviceStatus.OPERATIONAL),
                            propertyXML(BacnetPropertyIds.PROP_PROTOCOL_SERVICES_SUPPORTED, BacnetApplicationTags.BACNET_APPLICATION_TAG_BIT_STRING, string.Empty),
                            propertyXML(BacnetPropertyIds.PROP_PROTOCOL_OBJECT_TYPES_SUPPORTED, BacnetApplicationTags.BACNET_APPLICATION_TAG_BIT_STRING, string.Empty),
                            propertyXML(BacnetPropertyIds.PROP_OBJECT_LIST, BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, string.Empty),
                            propertyXML(BacnetPropertyIds.PROP_MAX_APDU_LENGTH_ACCEPTED, BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, maxAcceptedLength),
                            propertyXML(BacnetPropertyIds.PROP_SEGMENTATION_SUPPORTED, BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, (uint)BacnetSegmentations.SEGMENTATION_NONE),
                            propertyXML(BacnetPropertyIds.PROP_APDU_TIMEOUT, BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, apduTimeouts),
                            propertyXML(BacnetPropertyIds.PROP_NUMBER_OF_APDU_RETRIES, BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, apduRetries),
                            propertyXML(BacnetPropertyIds.PROP_STATUS_FLAGS, BacnetApplicationTags.BACNET_APPLICATION_TAG_BIT_STRING, string.Empty),
                            propertyXML(BacnetPropertyIds.PROP_DESCRIPTION, BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING, description)
                        )
                    );
                }

                private static XElement analogValueXML(string instance, string name, uint value)
                {
                    // Analog, string and binary objects share the base element and differ only in
                    // type and in the present value added to its PROPERTIES list.
                    XElement element = getBaseValueXML(BacnetObjectTypes.OBJECT_ANALOG_VALUE, instance, name);
                    element.Element(ElementsBacnet.Elements.PROPERTIES).Add(propertyXML(BacnetPropertyIds.PROP_PRESENT_VALUE, BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT, value));

                    return element;
                }

                private static XElement stringValueXML(string instance, string name, string value)
                {
                    XElement element = getBaseValueXML(BacnetObjectTypes.OBJECT_CHARACTERSTRING_VALUE, instance, name);
                    element.Element(ElementsBacnet.Elements.PROPERTIES).Add(propertyXML(BacnetPropertyIds.PROP_PRESENT_VALUE, BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING, value));

                    return element;
                }

                private static XElement binaryValueXML(string instance, string name, uint value)
                {
                    XElement element = getBaseValueXML(BacnetObjectTypes.OBJECT_BINARY_VALUE, instance, name);
                    // Binary present values are stored with the unsigned-integer tag.
                    element.Element(ElementsBacnet.Elements.PROPERTIES).Add(propertyXML(BacnetPropertyIds.PROP_PRESENT_VALUE, BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, value));

                    return element;
                }

                /// <summary>
                /// Shared property set for value objects: event state 0, identifier, name, type,
                /// empty status flags, and out-of-service written as "FALSE" from the upper-cased
                /// bool text. Each caller then adds a present value.
                /// </summary>
                private static XElement getBaseValueXML(BacnetObjectTypes type, string instance, string name)
                {
                    return new XElement(ElementsBacnet.Elements.OBJECT,
                        new XAttribute(ElementsBacnet.Attributes.TYPE, type),
                        new XAttribute(ElementsBacnet.Attributes.INSTANCE, instance),
                        new XElement(ElementsBacnet.Elements.PROPERTIES,
                            propertyXML(BacnetPropertyIds.PROP_EVENT_STATE, BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, 0),
                            propertyXML(BacnetPropertyIds.PROP_OBJECT_IDENTIFIER, BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, String.Format(IDENTIFIER_FORMAT, type, instance)),
                            propertyXML(BacnetPropertyIds.PROP_OBJECT_NAME, BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING, name),
                            propertyXML(BacnetPropertyIds.PROP_OBJECT_TYPE, BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED, (uint)type),
                            propertyXML(BacnetPropertyIds.PROP_STATUS_FLAGS, BacnetApplicationTags.BACNET_APPLICATION_TAG_BIT_STRING, string.Empty),
                            propertyXML(BacnetPropertyIds.PROP_OUT_OF_SERVICE, BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN, false.ToString().ToUpper())
                        )
                    );
                }

                /// <summary>
                /// A null string adds no text, leaving an empty VALUE element.
                /// </summary>
                private static XElement propertyXML(BacnetPropertyIds id, BacnetApplicationTags tag, string value)
                {
                    return new XElement(ElementsBacnet.Elements.PROPERTY,
                        new XAttribute(ElementsBacnet.Attributes.ID, id),
                        new XAttribute(ElementsBacnet.Attributes.TAG, tag),
                        new XElement(ElementsBacnet.Elements.VALUE, value)
                    );
                }

                /// <summary>
                /// The integer literal 0 passed for event state binds to this overload; the number
                /// is written as its decimal text, so 42 becomes "42".
                /// </summary>
                private static XElement propertyXML(BacnetPropertyIds id, BacnetApplicationTags tag, uint value)
                {
                    return new XElement(ElementsBacnet.Elements.PROPERTY,
                        new XAttribute(ElementsBacnet.Attributes.ID, id),
                        new XAttribute(ElementsBacnet.Attributes.TAG, tag),
                        new XElement(ElementsBacnet.Elements.VALUE, value)
                    );
                }
                #endregion
            }
        }
    }
}
