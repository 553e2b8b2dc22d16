/*
 * Key for a time interval made of a time-zone number, start and end moments and a day count.
 * Values are stored as given with no ordering or range checks, and equality, hashing and the text
 * form cover all four fields.
 */
using System;
using System.Text;


namespace CSharpRunUtils.AssociationStorage
{
    class IntervalId
    {
        internal int      TimeZoneId { get; private set; }
        internal DateTime Start      { get; private set; }
        internal DateTime End        { get; private set; }
        internal int      Days       { get; private set; }


        public IntervalId(int timeZoneId, DateTime start, DateTime end, int days)
        {
            TimeZoneId = timeZoneId;
            Start      = start;
            End        = end;
            Days       = days; 
        }


        public override string ToString()
        {
            var builder = new StringBuilder();

            builder.Append("{");

            builder.AppendFormat("TimeZoneId:{0} ", TimeZoneId);
            // Start and End print in DateTime's default current-culture format, so the same
            // interval can read differently on machines with different culture settings.
            builder.AppendFormat("Start:{0} ", Start);
            builder.AppendFormat("End:{0} ", End);
            builder.AppendFormat("Days:{0}", Days);

            builder.Append("}");

            return builder.ToString();
        }


        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (this.GetType() != obj.GetType())
                return false;

            var other = obj as IntervalId;

            // DateTime.Equals compares ticks only and ignores Kind, so a UTC and a local value
            // showing the same clock time count as equal here.
            return TimeZoneId.Equals(other.TimeZoneId)
                && Start     .Equals(other.Start)
                && End       .Equals(other.End)
                && Days      .Equals(other.Days);
        }


        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                int hash = 17;

                // With TimeZoneId 3 the running hash is 17 * 23 + 3 = 394 after this step; the two
                // DateTime hashes and Days are folded in the same way.
                hash = hash * 23 + TimeZoneId.GetHashCode();
                hash = hash * 23 + Start     .GetHashCode();
                hash = hash * 23 + End       .GetHashCode();
                hash = hash * 23 + Days      .GetHashCode();
                
                return hash;
            }
        }
    }
}
