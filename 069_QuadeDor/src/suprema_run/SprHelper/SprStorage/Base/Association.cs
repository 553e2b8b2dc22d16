/*
 * Pairs an id of one kind with an id of another kind plus a free-text Info string. A static
 * factory lets callers build the pair with the generic arguments inferred from the ids.
 */
namespace QuadeDor.suprema_run.SprHelper.SprStorage.Base
{
    internal class Association<TIntellect, TDevice>
    {
        internal TIntellect IntellectId { get; private set; }
        internal TDevice DeviceId { get; private set; }
        internal string Info { get; set; }

        public Association(TIntellect intellectId, TDevice deviceId, string info)
        {
            IntellectId = intellectId;
            DeviceId = deviceId;
            Info = info;
        }

        public override string ToString()
        {
            // Doubled braces are format escapes, so ids 5 and 7 with Info "x" print as
            // {IntellectId:5 DeviceId:7 Info:x}.
            return string.Format("{{IntellectId:{0} DeviceId:{1} Info:{2}}}", IntellectId, DeviceId, Info);
        }
    }

    internal static class Association
    {
        public static Association<TIntellect, TDevice> Create<TIntellect, TDevice>(
            TIntellect intellectId, TDevice deviceId, string info)
        {
            return new Association<TIntellect, TDevice>(intellectId, deviceId, info);
        }
        public static Association<TIntellect, TDevice> Create<TIntellect, TDevice>(
            TIntellect intellectId, TDevice deviceId)
        {
            // The two-id overload stores an empty Info rather than null.
            return Create<TIntellect, TDevice>(intellectId, deviceId, string.Empty);
        }
    }
}
