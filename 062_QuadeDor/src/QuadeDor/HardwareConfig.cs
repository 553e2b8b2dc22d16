/*
 * Decodes the identification bytes reported by a controller into its capacity, key type, operating
 * mode and version. The constructor derives every property from its five byte arguments.
 * GetDiagDataStr then formats them into a resource text.
 */
using QuadeDor.welvenia_run.Properties;

namespace QuadeDor
{
    class HardwareConfig
    {
        internal enum KeyTypes
        {
            TouchMemory = 0,
            Wiegand26 = 1,
            ABA = 2
        }

        internal enum Modes
        {
            Turnstile = 1,
            OneDoor = 3,
            Tambour = 5,
            Parking = 6,
            TwoDoors = 8

        }

        internal bool Supported { get; private set; }

        internal Modes Mode { get; private set; }


        internal KeyTypes KeyType { get; private set; }

        internal ushort UsersCount { get; private set; }

        internal ushort EventsCount { get; private set; }

        internal string VersionName { get; private set; }

        internal byte Version { get; private set; }

        internal byte Release { get; private set; }

        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// The high nibble of verByte sets the capacity. For example, 0x42 has high nibble 4, which
        /// gives 4072 users and 4096 events, and VersionName is "42". An unknown nibble marks the
        /// config unsupported with zero counts, but the other fields are still decoded.
        /// </summary>
        internal HardwareConfig(byte verByte, byte rdrTypesByte, byte rdrByte, byte rlsByte, byte modeByte)
        {
            Supported = true;
            switch (verByte >> 4)
            {
                case 1:
                    UsersCount = 1000;
                    EventsCount = 1024;
                    break;
                case 4:
                    UsersCount = 4072;
                    EventsCount = 4096;
                    break;
                case 8:
                    UsersCount = 8167;
                    EventsCount = 8192;
                    break;
                default:
                    UsersCount = 0;
                    EventsCount = 0;
                    Supported = false;
                    break;
            }

            // rdrTypesByte 0x60 fixes Wiegand26 and Parking, and rdrByte and modeByte are ignored.
            if (rdrTypesByte == 0x60)
            {
                KeyType = KeyTypes.Wiegand26;
                Mode = Modes.Parking;
            }
            else
            {
                // Both nibbles are cast straight to KeyTypes, and bit 3 of rdrByte chooses between
                // them. For example, rdrTypesByte 0x21 gives ABA when rdrByte is 0x08, and
                // Wiegand26 when rdrByte is 0x00. Nibbles above 2 produce unnamed enum values.
                var readerType = (KeyTypes)(rdrTypesByte & 0x0F);
                var readerTypeEx = (KeyTypes)((rdrTypesByte >> 4) & 0x0F);

                KeyType = (rdrByte & 0x08) > 0 ? readerTypeEx : readerType;

                // A mode nibble of 6 becomes TwoDoors (8), so Parking is set only on the 0x60
                // branch. Other nibbles are cast directly and may produce unnamed Modes values.
                if ((modeByte & 0x0F) == 6)
                {
                    Mode = Modes.TwoDoors;
                }
                else
                {
                    Mode = (Modes)(modeByte & 0x0F);

                }
            }


            Release = rlsByte;

            Version = verByte;
            VersionName = string.Format("{0:X2}", verByte);
        }


        internal string GetDiagDataStr()
        {


            // The tab and carriage-return characters are passed as format arguments 6 and 7, so
            // the resource text can place them by index.
            return string.Format(Resources.CtrlInfoFormat, VersionName, Release, UsersCount, EventsCount, Mode, KeyType, "\t", "\r");

        }

    }
}
