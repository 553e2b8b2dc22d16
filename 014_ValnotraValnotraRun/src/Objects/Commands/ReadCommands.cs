using Valnotra.ValnotraRun.Objects.ProtocolDataTypes;

namespace Valnotra.ValnotraRun.Objects.Commands
{
    /// <summary>
    /// Reads the event log (registrations): {1: most records to return, 2: count of records
    /// handled since the last read}; the answer is {1: array of event records}.
    /// </summary>
    internal class GetRegistration : BaseCommand
    {
        private readonly uint _maxCount;
        private readonly uint _handledCount;

        internal GetRegistration(uint maxCount, uint handledCount)
        {
            _maxCount = maxCount;
            _handledCount = handledCount;
        }

        protected override UalpApduCode Code
        {
            get { return UalpApduCode.RQ_QUERY_REGISTRATION; }
        }

        protected override UslRecord GetParam()
        {
            var r = new UslRecord();
            r.AddUint(1, _maxCount);
            r.AddUint(2, _handledCount);
            return r;
        }
    }

    /// <summary>
    /// Reads a system property: {1: resource class, 2: param1, 3: param2, 4: param3}. The two
    /// additional values are not sent; they carry the platform ids SYNC needs for the answer.
    /// </summary>
    internal class ReadSystemProperties : BaseCommand
    {
        internal ReadSystemProperties(uint resourceClass, uint param1, uint param2, uint param3, string additionalInfo1, uint additionalInfo2)
        {
            ResourseClass = resourceClass;
            Param1 = param1;
            Param2 = param2;
            Param3 = param3;
            AdditionalInfo1 = additionalInfo1;
            AdditionalInfo2 = additionalInfo2;
        }

        internal uint ResourseClass { get; private set; }
        internal uint Param1 { get; private set; }
        internal uint Param2 { get; private set; }
        internal uint Param3 { get; private set; }
        internal string AdditionalInfo1 { get; private set; }
        internal uint AdditionalInfo2 { get; private set; }

        protected override UalpApduCode Code
        {
            get { return UalpApduCode.RQ_READ_SYSTEM_PROPERTIES; }
        }

        protected override UslRecord GetParam()
        {
            var r = new UslRecord();
            r.AddUint(1, ResourseClass);
            r.AddUint(2, Param1);
            r.AddUint(3, Param2);
            r.AddUint(4, Param3);
            return r;
        }

        public override string ToString()
        {
            return string.Format("ReadSystemProperties {0} {1} {2} {3}", ResourseClass, Param1, Param2, Param3);
        }
    }
}
