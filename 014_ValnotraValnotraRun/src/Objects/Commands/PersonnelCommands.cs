using System;
using System.Collections.Generic;
using Valnotra.ValnotraRun.Objects.ProtocolDataTypes;

namespace Valnotra.ValnotraRun.Objects.Commands
{
    /// <summary>Writes a person's data: {1: person id, 2: lift handicapped, 3: surname, 4: name}.</summary>
    internal class WriteEmployeeInformations : BaseCommand
    {
        private readonly uint _personId;
        private readonly uint _liftHandicapped;
        private readonly string _surname;
        private readonly string _name;

        internal WriteEmployeeInformations(uint personId, uint liftHandicapped, string surname, string name)
        {
            _personId = personId;
            _liftHandicapped = liftHandicapped;
            _surname = surname;
            _name = name;
        }

        protected override UalpApduCode Code
        {
            get { return UalpApduCode.RQ_WRITE_EMPLOYEE_INFORMATIONS; }
        }

        protected override UslRecord GetParam()
        {
            var r = new UslRecord();
            r.AddUint(1, _personId);
            r.AddUint(2, _liftHandicapped);
            r.AddString(3, _surname);
            r.AddString(4, _name);
            return r;
        }
    }

    /// <summary>
    /// Writes an identifier and its rules: {1: identifier, 2: person id, 3: array of {1: access
    /// point location, 2: rule of side 0, 3: rule of side 1}, 4: PIN, 5: array of lift floors, 6:
    /// default floor[, 7: valid from, 8: valid until (timestamp_t)]}.
    /// </summary>
    internal class WriteIdentifierRules : BaseCommand
    {
        private readonly identifier_t _identifier;
        private readonly uint _personId;
        private readonly List<shrlink_t> _rules;
        private readonly string _pinCode;
        private readonly List<uint> _liftFloors;
        private readonly uint _liftDefaultFloor;
        private readonly DateTime? _begin;
        private readonly DateTime? _expired;

        internal WriteIdentifierRules(identifier_t identifier, uint personId, List<shrlink_t> rules, string pinCode,
            List<uint> liftFloors, uint liftDefaultFloor, DateTime? begin, DateTime? expired)
        {
            _identifier = identifier;
            _personId = personId;
            _rules = rules;
            _pinCode = pinCode;
            _liftFloors = liftFloors;
            _liftDefaultFloor = liftDefaultFloor;
            _begin = begin;
            _expired = expired;
        }

        protected override UalpApduCode Code
        {
            get { return UalpApduCode.RQ_WRITE_IDENTIFIER_RULES; }
        }

        protected override UslRecord GetParam()
        {
            var r = new UslRecord();
            r.Add(1, _identifier.ToUslRecord());
            r.AddUint(2, _personId);
            var rules = new UslArray(UslTypeinfo.RECORD);
            foreach (var rule in _rules)
            {
                var link = new UslRecord();
                link.AddUint(1, rule.AcpLocation);
                link.AddUint(2, rule.SharedScheduleFirstSide);
                link.AddUint(3, rule.SharedScheduleSecondSide);
                rules.Add(link);
            }
            r.Add(3, rules);
            r.AddString(4, _pinCode ?? "");
            var floors = new UslArray(UslTypeinfo.UINT);
            foreach (var floor in _liftFloors)
            {
                floors.Add(new UslUint(floor));
            }
            r.Add(5, floors);
            r.AddUint(6, _liftDefaultFloor);
            if (_begin.HasValue)
            {
                r.AddUint(7, Utils.ConvertDateTimeToTimestamp_t(_begin.Value));
            }
            if (_expired.HasValue)
            {
                r.AddUint(8, Utils.ConvertDateTimeToTimestamp_t(_expired.Value));
            }
            return r;
        }

        public override string ToString()
        {
            return string.Format("WriteIdentifierRules {0} person {1}", _identifier, _personId);
        }
    }

    /// <summary>Deletes an identifier with its rules: {1: identifier}.</summary>
    internal class DeleteIdentifierRules : BaseCommand
    {
        private readonly identifier_t _identifier;

        internal DeleteIdentifierRules(identifier_t identifier)
        {
            _identifier = identifier;
        }

        protected override UalpApduCode Code
        {
            get { return UalpApduCode.RQ_DELETE_IDENTIFIER_RULES; }
        }

        protected override UslRecord GetParam()
        {
            var r = new UslRecord();
            r.Add(1, _identifier.ToUslRecord());
            return r;
        }

        public override string ToString()
        {
            return string.Format("DeleteIdentifierRules {0}", _identifier);
        }
    }

    /// <summary>
    /// Writes a shared rule (a schedule): {1: number, 2: attributes (1 for the fixed "never" and
    /// "always" rules), 3: weekly points, 4: holiday points}, each point {1: time, 2: value}.
    /// </summary>
    internal class WriteSharedRules : BaseCommand
    {
        private readonly uint _number;
        private readonly shrules_t _rules;
        private readonly uint _attributes;

        internal WriteSharedRules(uint number, shrules_t rules, uint attributes)
        {
            _number = number;
            _rules = rules;
            _attributes = attributes;
        }

        protected override UalpApduCode Code
        {
            get { return UalpApduCode.RQ_WRITE_SHARED_RULES; }
        }

        private static UslArray points(List<shpoint_t> sched)
        {
            var a = new UslArray(UslTypeinfo.RECORD);
            foreach (var p in sched)
            {
                var point = new UslRecord();
                point.AddUint(1, p.Time);
                point.AddUint(2, p.Val);
                a.Add(point);
            }
            return a;
        }

        protected override UslRecord GetParam()
        {
            var r = new UslRecord();
            r.AddUint(1, _number);
            r.AddUint(2, _attributes);
            r.Add(3, points(_rules.MainSched));
            r.Add(4, points(_rules.HdSched));
            return r;
        }

        public override string ToString()
        {
            return string.Format("WriteSharedRules {0}", _number);
        }
    }

    /// <summary>Deletes a shared rule: {1: number}.</summary>
    internal class DeleteSharedRules : BaseCommand
    {
        private readonly uint _number;

        internal DeleteSharedRules(uint number)
        {
            _number = number;
        }

        protected override UalpApduCode Code
        {
            get { return UalpApduCode.RQ_DELETE_SHARED_RULES; }
        }

        protected override UslRecord GetParam()
        {
            var r = new UslRecord();
            r.AddUint(1, _number);
            return r;
        }
    }

    /// <summary>Writes a holiday: {1: year, 2: month, 3: day}.</summary>
    internal class WriteHoliday : BaseCommand
    {
        private readonly uint _year, _month, _day;

        internal WriteHoliday(uint year, uint month, uint day)
        {
            _year = year;
            _month = month;
            _day = day;
        }

        protected override UalpApduCode Code
        {
            get { return UalpApduCode.RQ_WRITE_HOLIDAY; }
        }

        protected override UslRecord GetParam()
        {
            var r = new UslRecord();
            r.AddUint(1, _year);
            r.AddUint(2, _month);
            r.AddUint(3, _day);
            return r;
        }
    }

    /// <summary>Deletes every item of a structure: {1: structure id}.</summary>
    internal class DeleteAll : BaseCommand
    {
        internal enum StructId : uint
        {
            IdentifierAndSharedRules = 1,
            Holidays = 2
        }

        private readonly StructId _structId;

        internal DeleteAll(StructId structId)
        {
            _structId = structId;
        }

        protected override UalpApduCode Code
        {
            get { return UalpApduCode.RQ_DELETE_ALL; }
        }

        protected override UslRecord GetParam()
        {
            var r = new UslRecord();
            r.AddUint(1, (uint)_structId);
            return r;
        }

        public override string ToString()
        {
            return string.Format("DeleteAll {0}", _structId);
        }
    }
}
