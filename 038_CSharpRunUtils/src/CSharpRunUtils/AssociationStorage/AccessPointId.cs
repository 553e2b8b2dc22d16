/*
 * Immutable key made of an access level number plus type and id strings. Equals and GetHashCode
 * cover all three fields, so instances with equal contents act as the same dictionary key. The
 * text form is wrapped in braces, for example {AccessLevelId:2 Type:"x" Id:"y"}.
 */
using System;
using System.Text;


namespace CSharpRunUtils.AssociationStorage
{
    class AccessPointId
    {
        internal int AccessLevelId { get; private set; }
        internal string Type { get; private set; }
        internal string Id { get; private set; }


        public AccessPointId(int accessLevelId, string type, string id)
        {
            AccessLevelId = accessLevelId;
            Type = type;
            Id = id;
        }


        public override string ToString()
        {
            var builder = new StringBuilder();

            builder.Append("{");

            builder.AppendFormat("AccessLevelId:{0} ",         AccessLevelId);
            builder.AppendFormat("Type:\"{0}\" ", Type);
            builder.AppendFormat("Id:\"{0}\"",    Id);

            builder.Append("}");

            return builder.ToString();
        }


        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // Demanding the exact runtime type keeps Equals symmetric with derived types and
            // guarantees the cast below is not null.
            if (this.GetType() != obj.GetType())
                return false;

            var other = obj as AccessPointId;

            return AccessLevelId.Equals(other.AccessLevelId)
                && Type.Equals(other.Type)
                && Id.Equals(other.Id);
        }


        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                int hash = 17;
                
                // Each step multiplies by 23 before adding, so field order matters; with
                // AccessLevelId 1 this step gives 17 * 23 + 1 = 392.
                hash = hash * 23 + AccessLevelId.GetHashCode();
                hash = hash * 23 + Type.GetHashCode();
                hash = hash * 23 + Id  .GetHashCode();

                return hash;
            }
        }
    }
}
