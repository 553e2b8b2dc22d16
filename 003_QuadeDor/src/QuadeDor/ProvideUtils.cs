/*
 * Turns message parameters into dictionaries and lists, and builds the BACnet values a served
 * device answers with from a DeviceStorage. The message helpers select parameter names by a marker
 * substring and strip it to get keys or names. The storage helpers produce the object list by
 * array index, fixed bit strings of supported object types and services, the present values of
 * group members, and the per-object results of a read-property-multiple request. GetPropPresent
 * delegates member resolution to the private GetPresentValueProperty. The class keeps no state
 * between calls.
 */
using System.Collections.Generic;
using System.IO.BACnet;
using System.IO.BACnet.Storage;
using DRAREREX.Misc;
using SharpHandlers;

namespace QuadeDor
{
    namespace bacnetwrapper_run
    {
        namespace Utils
        {
            class ProvideUtils
            {
                internal Dictionary<string, string> GetProvideParams(Msg msg)
                {
                    Dictionary<string, string> result = new Dictionary<string, string>();

                    // parse provides params
                    foreach (string param in msg.GetParamNames())
                    {
                        // Contains matches the marker anywhere in the name and Replace strips
                        // every occurrence, so "pr_param_speed" becomes key "speed"; if two names
                        // reduce to the same key, Add throws ArgumentException.
                        if (param.Contains("pr_param_"))
                        {
                            string newKey = param.Replace("pr_param_", string.Empty);
                            result.Add(newKey, msg.GetParam(param));
                        }
                    }

                    return result;
                }

                /// <summary>
                /// Copies every parameter under its own name with no filtering; a name reported
                /// twice by GetParamNames would make Add throw.
                /// </summary>
                internal Dictionary<string, string> GetParams(Msg msg)
                {
                    Dictionary<string, string> result = new Dictionary<string, string>();
                    foreach (var param in msg.GetParamNames())
                    {
                        result.Add(param, msg.GetParam(param));
                    }

                    return result;
                }

                internal List<string> GetProvideStates(Msg msg)
                {
                    List<string> result = new List<string>();

                    foreach (var param in msg.GetParamNames())
                    {
                        // Only the name matters here, not the parameter's value; "pr_state_ALARM"
                        // yields "ALARM", and order and duplicates follow GetParamNames.
                        if (param.Contains("pr_state_"))
                        {
                            string newState = param.Replace("pr_state_", string.Empty);
                            result.Add(newState);
                        }
                    }

                    return result;
                }

                internal List<string> GetProvideEvents(Msg msg)
                {
                    List<string> result = new List<string>();

                    foreach (var param in msg.GetParamNames())
                    {
                        // Same stripping as for states, but with the event marker; the values of
                        // these parameters are ignored too.
                        if (param.Contains("pr_event_"))
                        {
                            string newState = param.Replace("pr_event_", string.Empty);
                            result.Add(newState);
                        }
                    }

                    return result;
                }

                /// <summary>
                /// Follows BACnet array indexing: 0 asks for the element count, 1 to N for one
                /// object identifier, and uint.MaxValue for the whole list. With three stored
                /// objects, 0 gives unsigned 3, 2 gives the identifier of Objects[1], and
                /// uint.MaxValue gives all three identifiers; an index above 3 throws
                /// IndexOutOfRangeException.
                /// </summary>
                internal BacnetValue[] GetObjList(uint arrIndex, DeviceStorage storage)
                {
                    BacnetValue[] result = new BacnetValue[0];

                    if (arrIndex == 0)
                    {
                        result = new BacnetValue[1] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT, (uint)storage.Objects.Length) };
                    }
                    else if (arrIndex != uint.MaxValue)
                    {
                        // Array positions are 1-based because index 0 is reserved for the count,
                        // hence arrIndex - 1.
                        result = new BacnetValue[1] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, new BacnetObjectId(storage.Objects[arrIndex - 1].Type, storage.Objects[arrIndex - 1].Instance)) };
                    }
                    else
                    {
                        BacnetValue[] temp = new BacnetValue[storage.Objects.Length];
                        // Slots are filled in the same order as storage.Objects, so position i of
                        // the answer is element i + 1 of the BACnet array.
                        for (int i = 0; i < temp.Length; i++)
                        {
                            temp[i].Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID;
                            temp[i].Value = new BacnetObjectId(storage.Objects[i].Type, storage.Objects[i].Instance);
                        }

                        result = temp;
                    }

                    return result;
                }

                /// <summary>
                /// Marks the three object kinds that XmlMaster creates besides the device: analog
                /// value, character string value and binary value.
                /// </summary>
                internal BacnetValue[] GetTypesSupported()
                {
                    BacnetValue val = new BacnetValue();
                    BacnetBitString supportedTypes = new BacnetBitString();

                    supportedTypes.SetBit((byte)BacnetObjectTypes.OBJECT_ANALOG_VALUE, true);
                    supportedTypes.SetBit((byte)BacnetObjectTypes.OBJECT_CHARACTERSTRING_VALUE, true);
                    supportedTypes.SetBit((byte)BacnetObjectTypes.OBJECT_BINARY_VALUE, true);

                    val.Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_BIT_STRING;
                    val.Value = supportedTypes;

                    return new BacnetValue[1] { val };
                }

                internal BacnetValue[] GetServicesSupported()
                {
                    BacnetValue val = new BacnetValue();
                    BacnetBitString supportedServices = new BacnetBitString();

                    // Writing the highest service position first, as false, makes the bit string
                    // span every service position rather than ending at the highest bit set true
                    // below.
                    supportedServices.SetBit((byte)BacnetServicesSupported.MAX_BACNET_SERVICES_SUPPORTED, false);

                    // Only the services set true below are advertised; every other position stays
                    // false.
                    supportedServices.SetBit((byte)BacnetServicesSupported.SERVICE_SUPPORTED_SUBSCRIBE_COV, true);
                    supportedServices.SetBit((byte)BacnetServicesSupported.SERVICE_SUPPORTED_I_AM, true);
                    supportedServices.SetBit((byte)BacnetServicesSupported.SERVICE_SUPPORTED_WHO_IS, true);

                    supportedServices.SetBit((byte)BacnetServicesSupported.SERVICE_SUPPORTED_READ_PROP_MULTIPLE, true);
                    supportedServices.SetBit((byte)BacnetServicesSupported.SERVICE_SUPPORTED_READ_PROPERTY, true);
                    supportedServices.SetBit((byte)BacnetServicesSupported.SERVICE_SUPPORTED_WRITE_PROPERTY, true);
                    supportedServices.SetBit((byte)BacnetServicesSupported.SERVICE_SUPPORTED_CONFIRMED_COV_NOTIFICATION, true);
                    supportedServices.SetBit((byte)BacnetServicesSupported.SERVICE_SUPPORTED_UNCONFIRMED_COV_NOTIFICATION, true);
                    supportedServices.SetBit((byte)BacnetServicesSupported.SERVICE_SUPPORTED_SUBSCRIBE_COV_PROPERTY, true);
                    supportedServices.SetBit((byte)BacnetServicesSupported.SERVICE_SUPPORTED_REINITIALIZE_DEVICE, true);

                    val.Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_BIT_STRING;
                    val.Value = supportedServices;

                    return new BacnetValue[1] { val };
                }

                /// <summary>
                /// Reads the object's group member list with array index 0xFFFFFFFF, meaning all
                /// entries. Any result other than Good yields a single device-class internal-error
                /// value instead of partial data.
                /// </summary>
                internal List<BacnetValue> GetPropPresent(BacnetObjectId objId, DeviceStorage storage)
                {
                    List<BacnetValue> result = new List<BacnetValue>();
                    IList<BacnetValue> properties;

                    if (storage.ReadProperty(objId, BacnetPropertyIds.PROP_LIST_OF_GROUP_MEMBERS, 0xFFFFFFFF, out properties) != DeviceStorage.ErrorCodes.Good)
                    {
                        result.Add(new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ERROR, new BacnetError(BacnetErrorClasses.ERROR_CLASS_DEVICE, BacnetErrorCodes.ERROR_CODE_INTERNAL_ERROR)));
                    }
                    else
                    {
                        result.AddRange(GetPresentValueProperty(properties, storage));
                    }

                    return result;
                }

                internal BacnetValue[] GetPresentValueOct()
                {
                    BacnetValue val = new BacnetValue();
                    // Builds a fixed 2000-byte octet string alternating 'A' and 'B', so it starts
                    // "ABAB" and ends with 'B' at index 1999.
                    byte[] bytes = new byte[2000];

                    for (int i = 0; i < bytes.Length; i++)
                    {
                        bytes[i] = i % 2 == 0 ? (byte)'A' : (byte)'B';
                    }

                    val.Tag = BacnetApplicationTags.BACNET_APPLICATION_TAG_OCTET_STRING;
                    val.Value = bytes;

                    return new BacnetValue[1] { val };
                }

                /// <summary>
                /// Answers each read access specification in request order. A request for PROP_ALL
                /// alone reads every property of the object. Any other reference list goes to
                /// ReadPropertyMultiple, whose return value is not checked, so its values are added
                /// as produced.
                /// </summary>
                internal List<BacnetReadAccessResult> GetPropAll(BacnetClient sender, BacnetAddress adr, IList<BacnetReadAccessSpecification> properties, byte invokeId, DeviceStorage storage)
                {
                    List<BacnetReadAccessResult> results = new List<BacnetReadAccessResult>();
                    IList<BacnetPropertyValue> values;

                    foreach (BacnetReadAccessSpecification objPropertyRefs in properties)
                    {
                        if (objPropertyRefs.propertyReferences.Count == 1 && objPropertyRefs.propertyReferences[0].propertyIdentifier == (uint)BacnetPropertyIds.PROP_ALL)
                        {
                            if (storage.ReadPropertyAll(objPropertyRefs.objectIdentifier, out values) == false)
                            {
                                // When one object is unknown the error response is sent here and
                                // null is returned, dropping results already built; a caller must
                                // test for null and send no second reply.
                                sender.ErrorResponse(adr, BacnetConfirmedServices.SERVICE_CONFIRMED_READ_PROP_MULTIPLE, invokeId, BacnetErrorClasses.ERROR_CLASS_OBJECT, BacnetErrorCodes.ERROR_CODE_UNKNOWN_OBJECT);
                                return null;
                            }
                        }
                        else
                        {
                            storage.ReadPropertyMultiple(objPropertyRefs.objectIdentifier, objPropertyRefs.propertyReferences, out values);
                        }
                        results.Add(new BacnetReadAccessResult(objPropertyRefs.objectIdentifier, values));
                    }

                    return results;
                }

                /// <summary>
                /// Turns each group member reference into a READ_ACCESS_RESULT value. Entries whose
                /// value is not a read access specification are skipped. A property that fails to
                /// read gets its own internal-error value, so one bad reference does not stop the
                /// others.
                /// </summary>
                private List<BacnetValue> GetPresentValueProperty(IList<BacnetValue> properties, DeviceStorage storage)
                {
                    List<BacnetValue> result = new List<BacnetValue>();

                    foreach (var property in properties)
                    {
                        if (property.Value is BacnetReadAccessSpecification)
                        {
                            BacnetReadAccessSpecification reference = (BacnetReadAccessSpecification)property.Value;

                            BacnetReadAccessResult currentReference = new BacnetReadAccessResult
                            {
                                objectIdentifier = reference.objectIdentifier
                            };

                            List<BacnetPropertyValue> referenceResult = new List<BacnetPropertyValue>();
                            foreach (var id in reference.propertyReferences)
                            {
                                BacnetPropertyValue propertyValue = new BacnetPropertyValue()
                                {
                                    property = id
                                };

                                if (storage.ReadProperty(reference.objectIdentifier, (BacnetPropertyIds)id.propertyIdentifier, id.propertyArrayIndex, out propertyValue.value) != DeviceStorage.ErrorCodes.Good)
                                {
                                    propertyValue.value = new BacnetValue[] { new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_ERROR, new BacnetError(BacnetErrorClasses.ERROR_CLASS_DEVICE, BacnetErrorCodes.ERROR_CODE_INTERNAL_ERROR)) };
                                }

                                referenceResult.Add(propertyValue);
                            }

                            currentReference.values = referenceResult;

                            result.Add(new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_READ_ACCESS_RESULT, currentReference));
                        }
                    }

                    return result;
                }
            }
        }
    }
}
