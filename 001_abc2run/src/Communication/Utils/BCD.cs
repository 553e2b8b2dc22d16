/*
 * Packs PIN strings and DateTime fields into BCD, two decimal digits per byte with the first or
 * tens digit in the high nibble, and decodes one 7-byte date-time. DateTimeToSSMMHHDWDDMMYY writes
 * the same byte order that YYMMDDDWHHMMSSToDateTime reads: seconds, minutes, hours, day of week,
 * day, month, two-digit year. The one-byte helpers DateToDay, DateToMonth and DateToYear are
 * combined in two orders by DateToYYMMDD and DateToDDMMYY.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace abc_2_run.Communication.Utils
{
    static class BCD
    {
        #region Fields

        /// <summary>
        /// Only ASCII '0' to '9' are keys, so any other character, Unicode digits included, fails
        /// the lookup in PinToBCD.
        /// </summary>
        private static Dictionary<char, byte> _numbers = new Dictionary<char, byte>
        {
            { '0', 0 }, { '1', 1 }, { '2', 2 }, { '3', 3 }, { '4', 4 }, { '5', 5 }, { '6', 6 }, { '7', 7 }, { '8', 8 }, { '9', 9 }
        };

        #endregion Fields

        #region Methods

        /// <summary>
        /// For example, "123" with resultLength 2 gives {0x12, 0x3F}: the digit 1 fills the high
        /// nibble of byte 0, 2 fills its low nibble, 3 fills the high nibble of byte 1, and the
        /// unused nibble stays F. A resultLength of 0 returns an empty array, and a negative one
        /// makes Enumerable.Range throw.
        /// </summary>
        public static byte[] PinToBCD(string value, int resultLength)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));

            // Every nibble starts as F, so each AND below clears exactly the bits of its own
            // nibble and leaves the other nibble untouched.
            var result = Enumerable.Range(0, resultLength).Select(x => (byte)0xFF).ToArray();

            // The i / 2 bound stops after 2 * resultLength digits, so a longer PIN is cut off
            // without error.
            for (int i = 0; i < value.Length && i / 2 < resultLength; i++)
            {
                byte n = 0;

                if (!_numbers.TryGetValue(value[i], out n))
                {
                    // A single non-digit anywhere voids the whole PIN, returning all 0xFF rather
                    // than the digits packed so far.
                    return Enumerable.Range(0, resultLength).Select(x => (byte)0xFF).ToArray();
                }

                if (i % 2 == 0)
                {
                    result[i / 2] &= (byte)((n << 4) | 0x0F);
                }
                else
                {
                    result[i / 2] &= (byte)(n | 0xF0);
                }
            }

            return result;
        }

        /// <summary>
        /// For example, 14:07:35 gives 0x35, 0x07 and 0x14 in bytes 0 to 2. Byte 3 is 0 for Monday
        /// through 6 for Sunday, and byte 6 keeps only the last two digits of the year.
        /// </summary>
        public static byte[] DateTimeToSSMMHHDWDDMMYY(DateTime dateTime)
        {
            var result = new byte[7];

            byte currentByte = 0;

            currentByte = (byte)((dateTime.Second / 10) << 4);
            currentByte += (byte)(dateTime.Second % 10);
            result[0] = currentByte;

            currentByte = (byte)((dateTime.Minute / 10) << 4);
            currentByte += (byte)(dateTime.Minute % 10);
            result[1] = currentByte;

            currentByte = (byte)((dateTime.Hour / 10) << 4);
            currentByte += (byte)(dateTime.Hour % 10);
            result[2] = currentByte;

            switch (dateTime.DayOfWeek)
            {
                case DayOfWeek.Monday: result[3] = 0x00; break;
                case DayOfWeek.Tuesday: result[3] = 0x01; break;
                case DayOfWeek.Wednesday: result[3] = 0x02; break;
                case DayOfWeek.Thursday: result[3] = 0x03; break;
                case DayOfWeek.Friday: result[3] = 0x04; break;
                case DayOfWeek.Saturday: result[3] = 0x05; break;
                case DayOfWeek.Sunday: result[3] = 0x06; break;
            }

            currentByte = (byte)((dateTime.Day / 10) << 4);
            currentByte += (byte)(dateTime.Day % 10);
            result[4] = currentByte;

            currentByte = (byte)((dateTime.Month / 10) << 4);
            currentByte += (byte)(dateTime.Month % 10);
            result[5] = currentByte;

            currentByte = (byte)(((dateTime.Year % 100) / 10) << 4);
            currentByte += (byte)((dateTime.Year % 100) % 10);
            result[6] = currentByte;

            return result;
        }

        /// <summary>
        /// Reads data[6] as the year, data[5] month, data[4] day, data[2] hour, data[1] minute and
        /// data[0] seconds, adding 2000 to the year and ignoring data[3]. Nibbles above 9 are not
        /// checked, so a bad month or day surfaces only as the ArgumentOutOfRangeException from the
        /// DateTime constructor.
        /// </summary>
        public static DateTime YYMMDDDWHHMMSSToDateTime(IList<byte> data)
        {
            if (data == null) throw new ArgumentNullException(nameof(data));
            if (data.Count != 7) throw new ArgumentException($"{nameof(data)}.Count is not equal to 7");

            var year = (((data[6] >> 4) & 0x0F) * 10) + (data[6] & 0x0F) + 2000;
            var month = (((data[5] >> 4) & 0x0F) * 10) + (data[5] & 0x0F);
            var day = (((data[4] >> 4) & 0x0F) * 10) + (data[4] & 0x0F);
            var hour = (((data[2] >> 4) & 0x0F) * 10) + (data[2] & 0x0F);
            var minute = (((data[1] >> 4) & 0x0F) * 10) + (data[1] & 0x0F);
            var second = (((data[0] >> 4) & 0x0F) * 10) + (data[0] & 0x0F);

            return new DateTime(year, month, day, hour, minute, second);
        }

        /// <summary>
        /// Day 31 gives 0x31, and day 5 gives 0x05.
        /// </summary>
        public static byte DateToDay(DateTime dateTime)
        {
            byte result = 0;

            result = (byte)((dateTime.Day / 10) << 4);
            result += (byte)(dateTime.Day % 10);

            return result;
        }

        public static byte DateToMonth(DateTime dateTime)
        {
            byte result = 0;

            result = (byte)((dateTime.Month / 10) << 4);
            result += (byte)(dateTime.Month % 10);

            return result;
        }

        public static byte DateToYear(DateTime dateTime)
        {
            byte result = 0;

            result = (byte)(((dateTime.Year % 100) / 10) << 4);
            result += (byte)((dateTime.Year % 100) % 10);

            return result;
        }

        /// <summary>
        /// Byte order is year, month, day; DateToDDMMYY below reverses it.
        /// </summary>
        public static byte[] DateToYYMMDD(DateTime dateTime)
        {
            return new byte[3]
            {
                DateToYear(dateTime),
                DateToMonth(dateTime),
                DateToDay(dateTime)
            };
        }

        public static byte[] DateToDDMMYY(DateTime dateTime)
        {
            return new byte[3]
            {
                DateToDay(dateTime),
                DateToMonth(dateTime),
                DateToYear(dateTime)
            };
        }

        /// <summary>
        /// Seconds are dropped; for example, 09:05 gives {0x09, 0x05}.
        /// </summary>
        public static byte[] TimeToHHMM(DateTime dateTime)
        {
            byte currentByte = 0;

            var result = new byte[2];

            currentByte = (byte)((dateTime.Hour / 10) << 4);
            currentByte += (byte)(dateTime.Hour % 10);
            result[0] = currentByte;

            currentByte = (byte)((dateTime.Minute / 10) << 4);
            currentByte += (byte)(dateTime.Minute % 10);
            result[1] = currentByte;

            return result;
        }

        #endregion Methods
    }
}
