using System.Collections.Generic;
using Valnotra.ValnotraRun.Objects.ProtocolDataTypes;

namespace Valnotra.ValnotraRun.Objects.Commands
{
    /// <summary>Writes one configuration element of the controller: {1: element id, 2: value}.</summary>
    internal abstract class WriteConfigElements : BaseCommand
    {
        internal enum ElementId : uint
        {
            LOCAL_ANTIPASBACK_BEH = 1,
            LOCAL_ANTIPASSBACK_REUSE_ID_TIME = 2,
            GLOBAL_ANTIPASSBACK_ENABLE = 3,
            GLOBAL_ANTIPASSBACK_TIMESTAMP = 4,
            GLOBAL_ANTIPASSBACK_CONN_TIMEOUT = 5,
            GLOBAL_ANTIPASSBACK_CALL_TIMEOUT = 6,
            LIFT_FLOORS_NUM = 7,
            LIFT_LOWER_FLOOR_NUM = 8
        }

        protected readonly ElementId Id;

        protected WriteConfigElements(ElementId id)
        {
            Id = id;
        }

        protected override UalpApduCode Code
        {
            get { return UalpApduCode.RQ_WRITE_CONFIG_ELEMENTS; }
        }

        protected abstract UslData Value { get; }

        protected override UslRecord GetParam()
        {
            var r = new UslRecord();
            r.AddUint(1, (uint)Id);
            r.Add(2, Value);
            return r;
        }

        public override string ToString()
        {
            return string.Format("{0} {1} = {2}", GetType().Name, Id, Value.stringify(0));
        }
    }

    internal class WriteUintConfigElements : WriteConfigElements
    {
        private readonly uint _value;

        internal WriteUintConfigElements(ElementId id, uint value)
            : base(id)
        {
            _value = value;
        }

        protected override UslData Value
        {
            get { return new UslUint(_value); }
        }
    }

    internal class WriteIntConfigElements : WriteConfigElements
    {
        private readonly int _value;

        internal WriteIntConfigElements(ElementId id, int value)
            : base(id)
        {
            _value = value;
        }

        protected override UslData Value
        {
            get { return new UslInt(_value); }
        }
    }

    /// <summary>
    /// Writes an anti-passback zone: {1: zone number, 2: flags, 3: array of {1: access point
    /// location, 2: side}}, the sides of access points that lead into it.
    /// </summary>
    internal class WriteAcZone : BaseCommand
    {
        private readonly uint _zoneNumber;
        private readonly List<apsi_t> _sides;
        private readonly uint _flags;

        internal WriteAcZone(uint zoneNumber, List<apsi_t> sides, uint flags)
        {
            _zoneNumber = zoneNumber;
            _sides = sides;
            _flags = flags;
        }

        protected override UalpApduCode Code
        {
            get { return UalpApduCode.RQ_WRITE_AC_ZONE; }
        }

        protected override UslRecord GetParam()
        {
            var r = new UslRecord();
            r.AddUint(1, _zoneNumber);
            r.AddUint(2, _flags);
            var a = new UslArray(UslTypeinfo.RECORD);
            foreach (var s in _sides)
            {
                var apsi = new UslRecord();
                apsi.AddUint(1, s.AcpLocation);
                apsi.AddUint(2, s.Side);
                a.Add(apsi);
            }
            r.Add(3, a);
            return r;
        }
    }

    /// <summary>Sets the controller's clock to now: {1: timestamp_t}.</summary>
    internal class SetDateTime : BaseCommand
    {
        protected override UalpApduCode Code
        {
            get { return UalpApduCode.RQ_SET_DATE_TIME; }
        }

        protected override UslRecord GetParam()
        {
            var r = new UslRecord();
            r.AddUint(1, Utils.ConvertDtUtcNowToTimestamp_t());
            return r;
        }
    }
}
