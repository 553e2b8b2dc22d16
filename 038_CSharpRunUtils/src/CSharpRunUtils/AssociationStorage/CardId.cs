/*
 * Key for a card built from person, facility and code strings, each required to be non-null at
 * construction. Equality, hashing and a brace-wrapped text form cover all three. PersonId can be
 * reassigned from within the assembly, and doing so changes the instance's Equals and GetHashCode
 * results.
 */
using System;
using System.Text;


namespace CSharpRunUtils.AssociationStorage
{
    class CardId
    {
        internal string PersonId { get; set; }
        internal string Facility { get; private set; }
        internal string Code     { get; private set; }


        public CardId(string personId, string facility, string code)
        {
            // Rejecting nulls up front is what lets Equals and GetHashCode call members on the
            // three strings directly.
            if (personId == null)
                throw new ArgumentNullException("personId");
            if (facility == null)
                throw new ArgumentNullException("facility");
            if (code == null)
                throw new ArgumentNullException("code");

            PersonId = personId;
            Facility = facility;
            Code = code;
        }


        public override string ToString()
        {
            var builder = new StringBuilder();

            builder.Append("{");

            builder.AppendFormat("PersonId:{0} ", PersonId);
            builder.AppendFormat("Facility:{0} ", Facility);
            builder.AppendFormat("Code:{0}",      Code);

            builder.Append("}");

            return builder.ToString();
        }


        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (this.GetType() != obj.GetType())
                return false;

            var other = obj as CardId;

            // String.Equals here is ordinal and case-sensitive, so codes "A1" and "a1" are
            // different cards.
            return PersonId.Equals(other.PersonId)
                && Facility.Equals(other.Facility)
                && Code    .Equals(other.Code);
        }


        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                int hash = 17;

                // Same 17/23 mixing as the other keys, over the fields in the order Equals
                // compares them.
                hash = hash * 23 + PersonId.GetHashCode();
                hash = hash * 23 + Facility.GetHashCode();
                hash = hash * 23 + Code    .GetHashCode();
                
                return hash;
            }
        }
    }
}
