/*
 * Turns controller payload bytes into card, event-record and QR-code objects. Each TryParse checks
 * the length first and returns false on a mismatch instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using tortavio.run.Utility;

namespace tortavio.run.BusinessLayer.Protocol
{
    internal sealed class CardInfo
    {
        internal readonly uint Card;
        internal readonly byte Status;
        internal readonly byte Reader;

        private CardInfo(uint card, byte status, byte reader)
        {
            Card = card;
            Status = status;
            Reader = reader;
        }

        /// <summary>
        /// Expects exactly 5 bytes. Byte 0 is the reader and bytes 1-4 are the card number in host
        /// byte order, e.g. {2, 0x10, 0x27, 0, 0} gives reader 2 and card 10000 on a little-endian
        /// host. Status comes from the caller, not the payload.
        /// </summary>
        internal static bool TryParse(byte[] data, byte status, out CardInfo info)
        {
            if (data.Length != 5)
            {
                info = null;
                return false;
            }
            info = new CardInfo(BitConverter.ToUInt32(data, 1), status, data[0]);
            return true;
        }
    }
    // информация о зафиксированных событиях со времени последней проверки
    internal sealed class RecordInfo
    {
        const int RECORD_SIZE = 17;

        internal readonly uint Card;
        internal readonly DateTime DT;
        internal readonly byte Event;
        internal readonly byte Reader;

        private RecordInfo(uint card, DateTime dt, byte ev, byte reader)
        {
            Card = card;
            DT = dt;
            Event = ev;
            Reader = reader;
        }

        internal static bool TryParse(byte[] data, out List<RecordInfo> records)
        {
            records = new List<RecordInfo>();
            // Byte 0 is the record count and each record takes 17 bytes, so 2 records need 35
            // bytes. A count of 0 in a 1-byte payload passes with an empty list, and on failure
            // the list is empty rather than null.
            if (data.Length == 0 || (data.First() * RECORD_SIZE != data.Length - 1))
                return false;

            for (int r = 1; r < data.Length; r += RECORD_SIZE)
            {
                // Each record has the card at +0, the date from +4, the event at +10 and the
                // reader at +11; bytes +12 to +16 are not read.
                RecordInfo ri = new RecordInfo(
                    BitConverter.ToUInt32(data, r),
                    TortavioDateTime.Parse(data, r + 4),
                    data[r + 10],
                    data[r + 11]);
                records.Add(ri);
            }
            return true;
        }
    }

    internal class QrCodeInfo
    {
        internal string Code { get; private set; }

        private const int OFFSET = 1;

        private QrCodeInfo() { }

        internal static bool TryParse(IEnumerable<byte> data, out QrCodeInfo info)
        {
            // info is created before the check, so it is non-null even when false is returned. The
            // first byte is always dropped, so a 1-byte payload yields an empty code.
            info = new QrCodeInfo();
            var raw = data.ToList();
            if (raw.Count >= OFFSET)
            {
                info.Code = System.Text.Encoding.ASCII.GetString(raw.GetRange(1, raw.Count() - 1).ToArray());
                return true;
            }
            return false;
        }
    }
}
