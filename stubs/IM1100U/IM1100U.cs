// Stand-in for the vendor libraries of the IM-1100U USB HID card reader/writer (VID 0x0483,
// PID 0x5751), which can't be had: WCLHidDevice (HID enumeration) and IM1100URW (reader commands),
// only the members part 022 calls. The reader is the one this machine "has" (listed by Browse);
// the card lying on it is the file named by the environment variable IM1100U_CARD (no variable or
// no file: no card). The file holds a MIFARE Classic 1K image, 64 blocks of 16 bytes; an empty
// file is a new card (zero blocks, every sector trailer key A = key B = FFFFFFFFFFFF).
// Commands work as on the card: LoginSector checks key A ("AA") or B ("BB") of the sector's
// trailer, ReadBlock/WriteBlock/WriteKey need a login to the block's sector; WriteBlock takes the
// block as hex text (first 32 digits), ReadBlock gives the 16 raw bytes, WriteKey sets the logged-in
// key type's key to keyValue.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace WCLHidDevice.HID
{
    public class HIDInfo
    {
        public HIDInfo(string product, string vendor, string serial, string path, short vid, short pid)
        {
            Product = product; Vendor = vendor; Serial = serial; Path = path; Vid = vid; Pid = pid;
        }
        public string Product { get; private set; }
        public string Vendor { get; private set; }
        public string Serial { get; private set; }
        public string Path { get; private set; }
        public short Vid { get; private set; }
        public short Pid { get; private set; }
    }

    public static class HIDBrowse
    {
        public static List<HIDInfo> Browse()
            => new List<HIDInfo> { new HIDInfo("IM-1100U", "IM", "0001", "hid:im1100u", 0x483, 0x5751) };
    }
}

namespace WCLHidDevice
{
    public static class FindIM1100U
    {
        /// <summary>Completes info with the attached reader of its VID/PID; false when none.</summary>
        public static bool doGetHID(ref HID.HIDInfo info)
        {
            var want = info;
            var found = HID.HIDBrowse.Browse().FirstOrDefault(d => d.Vid == want.Vid && d.Pid == want.Pid);
            if (found == null)
                return false;
            info = found;
            return true;
        }
    }
}

namespace IM1100URW
{
    public class MifareParam
    {
        public int FunctionTimeout;
        public string Ocled, Ocbeep, Occontrol;
        public string keyType;
        public string keyValue;
        public int sectorNo;
        public int blockNo;
        public byte[] blockValue;
    }

    public class DirectIM1100U
    {
        private WCLHidDevice.HID.HIDInfo _reader;
        private int _sector = -1;
        private string _keyType;

        public bool Connect(WCLHidDevice.HID.HIDInfo info)
        {
            _reader = info;
            return true;
        }

        private static string cardFile
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("IM1100U_CARD");
                return !string.IsNullOrEmpty(path) && File.Exists(path) ? path : null;
            }
        }

        private static byte[] load(string path)
        {
            var card = File.ReadAllBytes(path);
            if (card.Length == 1024)
                return card;
            card = new byte[1024];
            for (int s = 0; s < 16; s++)
            {
                var t = s * 64 + 48;
                for (int i = 0; i < 6; i++) card[t + i] = card[t + 10 + i] = 0xFF;
                card[t + 6] = 0xFF; card[t + 7] = 0x07; card[t + 8] = 0x80; card[t + 9] = 0x69;
            }
            return card;
        }

        private static byte[] hex(string text, int digits)
        {
            if (text == null || text.Length < digits)
                return null;
            try { return Enumerable.Range(0, digits / 2).Select(i => Convert.ToByte(text.Substring(i * 2, 2), 16)).ToArray(); }
            catch (FormatException) { return null; }
        }

        public bool SelectCard(MifareParam mp)
        {
            _sector = -1;
            return _reader != null && cardFile != null;
        }

        public bool LoginSector(MifareParam mp)
        {
            _sector = -1;
            var path = cardFile;
            var key = hex(mp.keyValue, 12);
            if (_reader == null || path == null || key == null || mp.sectorNo < 0 || mp.sectorNo > 15 || (mp.keyType != "AA" && mp.keyType != "BB"))
                return false;
            var at = mp.sectorNo * 64 + 48 + (mp.keyType == "AA" ? 0 : 10);
            var card = load(path);
            if (!key.SequenceEqual(card.Skip(at).Take(6)))
                return false;
            _sector = mp.sectorNo;
            _keyType = mp.keyType;
            return true;
        }

        private bool loggedIn(MifareParam mp) => _sector >= 0 && mp.blockNo / 4 == _sector && cardFile != null;

        public bool ReadBlock(MifareParam mp)
        {
            if (!loggedIn(mp))
                return false;
            mp.blockValue = load(cardFile).Skip(mp.blockNo * 16).Take(16).ToArray();
            return true;
        }

        public bool WriteBlock(MifareParam mp)
        {
            var data = mp.blockValue == null ? null : hex(System.Text.Encoding.ASCII.GetString(mp.blockValue), 32);
            if (!loggedIn(mp) || data == null || mp.blockNo % 4 == 3 || mp.blockNo == 0)
                return false;
            var path = cardFile;
            var card = load(path);
            Array.Copy(data, 0, card, mp.blockNo * 16, 16);
            File.WriteAllBytes(path, card);
            return true;
        }

        public bool WriteKey(MifareParam mp)
        {
            var key = hex(mp.keyValue, 12);
            var path = cardFile;
            if (_sector < 0 || key == null || path == null)
                return false;
            var card = load(path);
            Array.Copy(key, 0, card, _sector * 64 + 48 + (_keyType == "AA" ? 0 : 10), 6);
            File.WriteAllBytes(path, card);
            return true;
        }

        public bool Beep(MifareParam mp) => _reader != null;
    }
}
