/*
 * Immutable association records tie one intellect identifier to one or two device identifiers and
 * a name. The static class offers Create factories whose type arguments are inferred from the
 * values passed, and the shorter overloads fill the name with an empty string. Each record
 * compares, hashes and prints by all of its fields, name included, so two records that differ only
 * by name are distinct values.
 */
using System;
using System.Text;


namespace CSharpRunUtils.AssociationStorage
{
    static class Association
    {
        /// <summary>
        /// Type arguments come from the argument types, so Create(5, "dev", "n") yields an
        /// Association&lt;int, string&gt;.
        /// </summary>
        public static Association<TIntellect, TDevice> Create<TIntellect, TDevice> (TIntellect intellectId, TDevice deviceId, string name)
        {
            return new Association<TIntellect, TDevice>(intellectId, deviceId, name);
        }


        public static Association<TIntellect, TDevice> Create<TIntellect, TDevice> (TIntellect intellectId, TDevice deviceId)
        {
            // Passing string.Empty instead of null lets Equals and GetHashCode call into Name
            // directly for records built here.
            return Create<TIntellect, TDevice>(intellectId, deviceId, string.Empty);
        }


        public static Association<TIntellect, TDevice1, TDevice2> Create<TIntellect, TDevice1, TDevice2> (TIntellect intellectId, TDevice1 deviceId1, TDevice2 deviceId2, string name)
        {
            return new Association<TIntellect, TDevice1, TDevice2>(intellectId, deviceId1, deviceId2, name);
        }


        public static Association<TIntellect, TDevice1, TDevice2> Create<TIntellect, TDevice1, TDevice2> (TIntellect intellectId, TDevice1 deviceId1, TDevice2 deviceId2)
        {
            return Create<TIntellect, TDevice1, TDevice2>(intellectId, deviceId1, deviceId2, string.Empty);
        }
    }


    /// <summary>
    /// Pairs one intellect identifier with one device identifier; the private setters mean every
    /// value is fixed by the constructor.
    /// </summary>
    class Association<TIntellect, TDevice>
    {
        internal TIntellect IntellectId { get; private set; }
        internal TDevice    DeviceId    { get; private set; }
        internal string     Name        { get; private set; }


        public Association(TIntellect intellectId, TDevice deviceId, string name)
        {
            IntellectId = intellectId;
            DeviceId = deviceId;
            Name = name;
        }


        public override string ToString()
        {
            var builder = new StringBuilder();

            builder.Append("{");

            builder.AppendFormat("IntellectId:{0} ", IntellectId);
            builder.AppendFormat("DeviceId:{0} "   , DeviceId);
            builder.AppendFormat("Name:\"{0}\""    , Name);

            builder.Append("}");

            return builder.ToString();
        }


        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // An exact type match keeps equality symmetric and means the as-cast below cannot
            // produce null.
            if (this.GetType() != obj.GetType())
                return false;

            var other = obj as Association<TIntellect, TDevice>;

            // Identifiers use their own Equals, so for class-typed identifiers such as
            // AccessPointId, CardId or IntervalId two records match when the identifier contents
            // match, not only when they are the same instance.
            return IntellectId.Equals(other.IntellectId)
                && DeviceId   .Equals(other.DeviceId)
                && Name       .Equals(other.Name);
        }


        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                int hash = 17;
                
                // Fields are mixed in the same order Equals compares them, so equal records hash
                // equally; swapping the intellect and device values usually yields a different
                // hash.
                hash = hash * 23 + IntellectId.GetHashCode();
                hash = hash * 23 + DeviceId.GetHashCode();
                hash = hash * 23 + Name.GetHashCode();

                return hash;
            }
        }
    }


    /// <summary>
    /// Same as the one-device form, with a second device identifier that also takes part in
    /// equality, hashing and the text form.
    /// </summary>
    class Association<TIntellect, TDevice1, TDevice2>
    {
        internal TIntellect IntellectId { get; private set; }
        internal TDevice1   DeviceId1   { get; private set; }
        internal TDevice2   DeviceId2   { get; private set; }
        internal string     Name        { get; private set; }


        public Association(TIntellect intellectId, TDevice1 deviceId1, TDevice2 deviceId2, string name)
        {
            IntellectId = intellectId;
            DeviceId1 = deviceId1;
            DeviceId2 = deviceId2;
            Name = name;
        }


        public override string ToString()
        {
            var builder = new StringBuilder();

            builder.Append("{");

            builder.AppendFormat("IntellectId:{0} ", IntellectId);
            builder.AppendFormat("DeviceId1:{0} "  , DeviceId1);
            builder.AppendFormat("DeviceId2:{0} "  , DeviceId2);
            builder.AppendFormat("Name:\"{0}\""    , Name);

            builder.Append("}");

            return builder.ToString();
        }


        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (this.GetType() != obj.GetType())
                return false;

            var other = obj as Association<TIntellect, TDevice1, TDevice2>;

            // All four fields must match, so the same identifiers under a different name count as
            // a different record.
            return IntellectId.Equals(other.IntellectId)
                && DeviceId1  .Equals(other.DeviceId1)
                && DeviceId2  .Equals(other.DeviceId2)
                && Name       .Equals(other.Name);
        }


        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                int hash = 17;
                
                hash = hash * 23 + IntellectId.GetHashCode();
                hash = hash * 23 + DeviceId1.GetHashCode();
                hash = hash * 23 + DeviceId2.GetHashCode();
                hash = hash * 23 + Name.GetHashCode();

                return hash;
            }
        }
    }
}
