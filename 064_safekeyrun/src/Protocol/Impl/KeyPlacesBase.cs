/*
 * Declares the XML shapes for key-place exchanges: a KEYPLACE_PARAMETER request naming a group,
 * block and place number, and a KEYPLACES response listing KEYPLACE entries with sensor,
 * fixed-key, key and error attributes. KeyPlace defines value equality over all nine attributes,
 * so two parsed entries that describe the same slot in the same state compare and hash alike.
 */
using System;
using System.Xml.Serialization;
using safekey.run.Utility;

namespace safekey.run.Protocol.Impl
{
    [XmlRoot("KEYPLACE_PARAMETER", IsNullable = false)]
    public class KeyPlaceParam
    {
        [XmlAttribute("GID")]
        public Int32 Guid { get; set; }

        [XmlAttribute("BLOCK")]
        public Int32 Block { get; set; }

        [XmlAttribute("KEYPLACE")]
        public Int32 KeyPlace { get; set; }
    }

    [XmlRoot("KEYPLACES", IsNullable = false)]
    public class KeyPlaces
    {
        [XmlElement("KEYPLACE")]
        public KeyPlace[] Items { get; set; }
    }

    public class KeyPlace
    {
        [XmlAttribute("GID")]
        public Int32 Guid { get; set; }

        [XmlAttribute("BLOCK")]
        public Int32 Block { get; set; }

        [XmlAttribute("KEYPLACE")]
        public Int32 Place { get; set; }

        [XmlAttribute("OPTO_SENSOR")]
        public String OptoSensor { get; set; }

        [XmlAttribute("FIX_KEY")]
        public String FixKey { get; set; }

        [XmlAttribute("KEY_ID")]
        public String Id { get; set; }

        [XmlAttribute("ERR_ID")]
        public Int32 Error { get; set; }

        [XmlAttribute("ERR_MSG")]
        public String ErrorMessage { get; set; }

        [XmlAttribute("KEY_NAME")]
        public String Name { get; set; }

        public override bool Equals(object obj)
        {
            // Typed matches go to the field-by-field overload; any other object falls back to the
            // reference equality inherited from object.
            if(obj is KeyPlace)
            {
                return Equals((KeyPlace) obj);
            }
            return base.Equals(obj);
        }

        public Boolean Equals(KeyPlace place)
        {
            // Strings compare by value with ==, so two null attributes count as equal, while a
            // null argument yields false.
            return place != null &&
                   place.Guid == Guid &&
                   place.Id == Id &&
                   place.Block == Block &&
                   place.FixKey == FixKey &&
                   place.Name == Name &&
                   place.OptoSensor == OptoSensor &&
                   place.Place == Place &&
                   place.Error == Error &&
                   place.ErrorMessage == ErrorMessage;
        }

        public override int GetHashCode()
        {
            // Hashes the same nine attributes that Equals compares, so places that are equal also
            // hash alike.
            return HashCodeUtility.GetHashForObjects(Id, Guid, Block, FixKey, Name, OptoSensor, Place, Error, ErrorMessage);
        }
    }
}
