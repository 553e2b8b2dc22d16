/*
 * Declares XML shapes for key lists and key states, built on KeyIdBase, which holds the KEY_ID
 * attribute. NamedKey adds KEY_NAME, and KeyState adds owner name parts, a state string and a
 * date; KeyParam is a KEY_PARAMETER request carrying only a key ID. Each level's typed Equals
 * compares its own attributes and then defers to the level below, and each GetHashCode folds the
 * base hash together with its own fields, so equality and hashing grow in step down the chain.
 */
using System;
using System.Xml.Serialization;
using safekey.run.Utility;

namespace safekey.run.Protocol.Impl
{
    [XmlRoot("KEYS", IsNullable = false)]
    public class Keys
    {
        [XmlElement("KEY")]
        public NamedKey[] Items { get; set; }
    }

    public class NamedKey : KeyIdBase
    {
        [XmlAttribute("KEY_NAME")]
        public String Name { get; set; }

        public override bool Equals(object obj)
        {
            var key = obj as NamedKey;
            if(obj != null)
            {
                return Equals(key);
            }
            return base.Equals(obj);
        }

        public Boolean Equals(NamedKey key)
        {
            // Name is compared here, and the base call then compares Id.
            return key != null && key.Name == Name && base.Equals(key);
        }

        public override int GetHashCode()
        {
            return HashCodeUtility.Hash(base.GetHashCode(), Name);
        }
    }

    [XmlRoot("KEY_STATES", IsNullable = false)]
    public class KeyStates
    {
        [XmlElement("KEY_STATE")]
        public KeyState[] Items { get; set; }
    }

    public class KeyState : NamedKey
    {
        [XmlAttribute("STATE")]
        public String State { get; set; }

        [XmlAttribute("OWNER_ID")]
        public String OwnerId { get; set; }

        [XmlAttribute("NAME_PREFIX")]
        public String PrefixName { get; set; }

        [XmlAttribute("FIRSTNAME")]
        public String FirstName { get; set; }
       
        [XmlAttribute("MIDNAME")]
        public String MidName { get; set; }

        [XmlAttribute("LASTNAME")]
        public String LastName { get; set; }

        [XmlAttribute("DATE")]
        public DateTime Date { get; set; }

        public override bool Equals(object obj)
        {
            var state = obj as KeyState;
            if(obj != null)
            {
                return Equals(state);
            }
            return base.Equals(obj);
        }

        public Boolean Equals(KeyState state)
        {
            // Compares the owner and state attributes, then defers to NamedKey, which checks the
            // name and the ID.
            return state != null && state.FirstName == FirstName &&
                state.LastName == LastName && state.MidName == MidName && state.OwnerId == OwnerId &&
                state.PrefixName == PrefixName && state.Date == Date && state.State == State && base.Equals(state);
        }

        public override int GetHashCode()
        {
            // Starts from the NamedKey hash, which already covers Id and Name, then mixes in the
            // fields compared above.
            return HashCodeUtility.GetHashForObjects(base.GetHashCode(), FirstName, LastName, MidName,
                OwnerId, PrefixName, Date, State);
        }
    }

    [XmlRoot("KEY_PARAMETER", IsNullable = false)]
    public class KeyParam : KeyIdBase { }

    public class KeyIdBase
    {
        [XmlAttribute("KEY_ID")]
        public String Id { get; set; }

        public KeyIdBase()
        {
            // Id starts as an empty string rather than null, so a newly built key already has a
            // non-null ID to compare and hash.
            Id = String.Empty;
        }

        public override bool Equals(object obj)
        {
            var key = obj as KeyIdBase;
            // Only KeyIdBase instances, subclasses included, reach the ID comparison; other
            // objects fall back to reference equality.
            if(key != null)
            {
                return Equals(key);
            }
            return base.Equals(obj);
        }

        public Boolean Equals(KeyIdBase key)
        {
            // At this level two keys are equal when their IDs match as strings.
            return key != null && key.Id == Id;
        }

        public override int GetHashCode()
        {
            return HashCodeUtility.Hash(Id);
        }
    }
}
