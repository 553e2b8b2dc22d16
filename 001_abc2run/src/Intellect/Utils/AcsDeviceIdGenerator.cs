/*
 * Finds free slots in association tables. Each candidate index is probed in turn, and the first
 * one the table has no entry for is returned; null means every candidate is taken.
 */
using System;
using JaldeRen;
using JaldeRen.Storage;

namespace abc_2_run.Intellect.Utils
{
    static class AcsDeviceIdGenerator
    {
        /// <summary>
        /// Tries addresses 0 up to maxNumber - 1, so a maxNumber of zero or less returns null at
        /// once. Above 256 the byte wrap means later rounds recheck addresses already tried.
        /// </summary>
        public static Nullable<Byte> TimeZoneAddress(ITable<TimeZoneAssociation> table, Int32 maxNumber)
        {
            Byte address = 0;
            for (int i = 0; i < maxNumber; i++)
            {
                address = (Byte)(i & 0xFF);
                if (table.FindByIndex<TimeZoneDeviceIndex>(new TimeZoneDeviceIndex(address)) == null)
                    return address;
            }
            return null;
        }

        /// <summary>
        /// Same search as TimeZoneAddress, run over the access level table.
        /// </summary>
        public static Nullable<Byte> AccessLevelAddress(ITable<AccessLevelAssociation> table, Int32 maxNumber)
        {
            Byte address = 0;
            for (int i = 0; i < maxNumber; i++)
            {
                address = (Byte)(i & 0xFF);
                if (table.FindByIndex<AccessLevelDeviceIndex>(new AccessLevelDeviceIndex(address)) == null)
                    return address;
            }
            return null;
        }
     
        public static CardPositionDeviceIndex CardPositionDevice(ITable<CardAssociation> table, UInt16 cardCode, Int32 bankNumber)
        {
            CardPositionDeviceIndex index = null;
            // Every bank but the last offers one slot per card, at the record equal to the card
            // code's low byte. For example, code 0x1234 with 4 banks tries (0,0x34), (1,0x34) and
            // (2,0x34), then scans bank 3.
            for (int i = 0; i < bankNumber - 1; i++ )
            {
                index = new CardPositionDeviceIndex((Byte)(i & 0xFF), (Byte)(cardCode & 0xFF));
                if (table.FindByIndex<CardPositionDeviceIndex>(index) == null)
                    return index;
            }

            //Последний банк ячеек на 256 карт
            for (int i = 0; i <= 255; i++)
            {
                index = new CardPositionDeviceIndex((Byte)((bankNumber - 1) & 0xFF), (Byte)(i & 0xFF));
                if (table.FindByIndex<CardPositionDeviceIndex>(index) == null)
                    return index;
            }

            //В таблице закончились пустые ячейки
            return null;
        }
    }
}
