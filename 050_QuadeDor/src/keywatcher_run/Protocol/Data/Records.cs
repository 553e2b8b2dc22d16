using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuadeDor.Base.Utils;

namespace QuadeDor.keywatcher_run.Protocol.Data
{
    /// <summary>
    /// The identify record: serial number (10 ASCII bytes), control-program revision major and minor.
    /// </summary>
    internal class IdentifyData
    {
        public string SerialNumber { get; private set; }
        public byte CPRevMaj { get; private set; }
        public byte CPRevMin { get; private set; }

        public static IdentifyData ToRecord(List<byte> data)
        {
            return new IdentifyData
            {
                SerialNumber = Encoding.ASCII.GetString(data.Take(10).ToArray()).Trim('\0', ' '),
                CPRevMaj = data[10],
                CPRevMin = data[11]
            };
        }
    }

    /// <summary>
    /// A device date and time: day, month, year after 2000, hour, minute, second.
    /// </summary>
    internal static class RecordTime
    {
        public static DateTime Parse(List<byte> data, int offset)
        {
            return new DateTime(2000 + data[offset + 2], data[offset + 1], data[offset], data[offset + 3], data[offset + 4], data[offset + 5]);
        }
    }

    /// <summary>
    /// A transaction record (65 bytes): event id (2), date and time (6), key number (2), user (2), rest unused.
    /// </summary>
    internal class TransactionData
    {
        public ushort EventID { get; private set; }
        public DateTime Time { get; private set; }
        public object ExtData { get; private set; }

        /// <summary>
        /// Null when the record holds no valid date.
        /// </summary>
        public static TransactionData Parse(List<byte> data)
        {
            DateTime time;
            try
            {
                time = RecordTime.Parse(data, 2);
            }
            catch (ArgumentException)
            {
                return null;
            }
            var result = new TransactionData { EventID = Numbers.ToUShort(data[0], data[1]), Time = time };
            if (ProtocolConsts.IsKeyTransaction(result.EventID))
                result.ExtData = new TransactionKeyData(Numbers.ToUShort(data[8], data[9]));
            return result;
        }
    }

    internal class TransactionKeyData
    {
        public ushort Key { get; private set; }

        public TransactionKeyData(ushort key)
        {
            Key = key;
        }
    }

    /// <summary>
    /// An alarm record (18 bytes): id (2), alarm code (2), date and time (6), key number (2), rest unused.
    /// </summary>
    internal class AlarmData
    {
        public ushort Id { get; private set; }
        public ushort Code { get; private set; }
        public DateTime Time { get; private set; }
        public ushort Key { get; private set; }

        public static AlarmData Parse(List<byte> data)
        {
            DateTime time;
            try
            {
                time = RecordTime.Parse(data, 4);
            }
            catch (ArgumentException)
            {
                time = DateTime.MinValue;
            }
            return new AlarmData
            {
                Id = Numbers.ToUShort(data[0], data[1]),
                Code = Numbers.ToUShort(data[2], data[3]),
                Time = time,
                Key = Numbers.ToUShort(data[10], data[11])
            };
        }

        public override string ToString()
        {
            return string.Format("Alarm {0}: code {1}, key {2}, {3:dd-MM-yy HH:mm:ss}", Id, Code, Key, Time);
        }
    }

    /// <summary>
    /// A key record of the backup database (48 bytes): key number (2), name (ASCII, rest).
    /// </summary>
    internal class DBKeyRecord
    {
        public ushort KeyNumber { get; private set; }

        /// <summary>
        /// Null for a short record.
        /// </summary>
        public static DBKeyRecord Parse(List<byte> data)
        {
            if (data.Count < 48)
                return null;
            return new DBKeyRecord { KeyNumber = Numbers.ToUShort(data[0], data[1]) };
        }
    }

    /// <summary>
    /// The state machine's status: 'T' in the first byte when the running operation has ended.
    /// </summary>
    internal class SmStatusData
    {
        public bool Terminate { get; private set; }

        public static SmStatusData ToRecord(List<byte> data)
        {
            return new SmStatusData { Terminate = data[0] == 'T' };
        }
    }
}
