/*
 * Panel user record. Parse(JaldeRen.User, Root) fills it from the access system's user, its
 * extended parameters and the area nodes of the tree. GetRawData serialises it for the panel in
 * the protocol's layout. Parse(byte[], IProtocol) reads the name, areas, modifiers, locks and
 * config back from panel bytes that start at the name. PIN codes are stored as three packed
 * decimal bytes.
 */
using DRAREREX.QuadeDor.Intellect.Objects;
using DRAREREX.QuadeDor.Protocol.Consts;
using DRAREREX.QuadeDor.Protocol.Messages.Commands;
using SharpHandlers;
using JaldeRen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DRAREREX.QuadeDor.Protocol.Structs
{
    internal class User
    {
        internal int Number { get; set; }
        internal string Name { get; set; }
        /// <summary>
        /// -1 means no PIN, in which case GetRawData writes three space bytes.
        /// </summary>
        internal int PassCode { get; set; }
        /// <summary>
        /// 1-based area numbers, not a bitmap.
        /// </summary>
        internal byte[] Areas { get; set; }
        internal Modifiers Modifiers { get; set; }
        internal Locks Locks { get; set; }
        internal int Doors { get; set; }
        internal int Tag { get; set; } //extends areas users bitmask
        internal UserConfigs Config { get; set; }

        /// <summary>
        /// Byte layout: user number, 8 name bytes, 3 PIN bytes, area bitmap, modifiers, locks,
        /// AreaBitmapLength zero bytes, 4-byte Tag, 2-byte config. Name must not be null.
        /// </summary>
        internal IEnumerable<byte> GetRawData(IProtocol protocol)
        {
            var res = new List<byte>(23);
            res.AddRange(protocol.GetUserNumber(Number));
            // Names are cut or space-padded to exactly 8 ASCII bytes.
            res.AddRange(Encoding.ASCII.GetBytes(Name.Length > 8 ? Name.Remove(8) : Name.PadRight(8)));
            if (PassCode != -1)
            {
                GetRawPassword(PassCode, ref res);
            }
            else
            {
                res.AddRange(new byte[] { 0x20, 0x20, 0x20 });
            }
            res.AddRange(protocol.GetAreaBitmap(Areas));
            res.Add((byte)Modifiers);
            res.Add((byte)Locks);
            res.AddRange(Enumerable.Repeat((byte)0, protocol.AreaBitmapLength));
            // Written in machine byte order.
            res.AddRange(BitConverter.GetBytes(Tag));
            // Reversing BitConverter's little-endian output (on a little-endian machine) writes
            // the config high byte first, which is how Parse reads it.
            res.AddRange(BitConverter.GetBytes((ushort)Config).Reverse());
            return res;
        }

        /// <summary>
        /// A missing key leaves its string null, and TryParse then yields 0, so absent or invalid
        /// modifier, lock or config values become 0. Doors and Tag are not set here.
        /// </summary>
        internal void Parse(JaldeRen.User dynamicUser, Root root)
        {
            #region Dynamic Tags

            string name;
            dynamicUser.ExtendedParams.TryGetValue("texecom_name", out name);

            string modifiers;
            dynamicUser.ExtendedParams.TryGetValue("texecom_modifiers", out modifiers);
            string config;
            dynamicUser.ExtendedParams.TryGetValue("texecom_config", out config);
            string locks;
            dynamicUser.ExtendedParams.TryGetValue("texecom_locks", out locks);

            byte modifs;
            byte.TryParse(modifiers, out modifs);
            
            byte lcks;
            byte.TryParse(locks, out lcks);

            ushort conf;
            ushort.TryParse(config, out conf);

            #endregion

            Number = Convert.ToInt32(dynamicUser.Id);
            Name = name ?? string.Empty;
            // Convert.ToInt32 throws for a non-numeric PIN.
            PassCode = !string.IsNullOrEmpty(dynamicUser.PinCode) ? Convert.ToInt32(dynamicUser.PinCode) : -1;
            Areas = ParseAreas(root, dynamicUser);
            Modifiers = (Modifiers)modifs;
            Locks = (Locks)lcks;
            Config = (UserConfigs)conf;
        }

        /// <summary>
        /// data starts at the name, without the user number. With bitmap length A the offsets are:
        /// name 0–7, PIN 8–10, areas at 11, modifiers 11 + A, locks 12 + A, config high and low at
        /// 17 + 2A and 18 + 2A. This skips the zero block and the Tag that GetRawData writes.
        /// Number and PassCode are not read.
        /// </summary>
        internal static User Parse(byte[] data, IProtocol protocol)
        {
            var result = new User
            {
                Name = Encoding.ASCII.GetString(data, 0, 8),
                Areas = protocol.GetAreaBitmap(data, 11),
                Modifiers = (Modifiers)data[11 + protocol.AreaBitmapLength],
                Locks = (Locks)data[11 + protocol.AreaBitmapLength + 1],
                Config = (UserConfigs)((data[11 + 2 * protocol.AreaBitmapLength + 2 + 4] << 8) + data[11 + 2 * protocol.AreaBitmapLength + 2 + 5])
            };

            return result;
        }

        /// <summary>
        /// Packs up to six decimal digits as three BCD bytes, taking digit pairs with divisors
        /// 10000, 100 and 1. Leading zero pairs become 0xDD while digits remain. Example: 1234
        /// gives pair 0 → 0xDD, then 12 → 0x12, then 34 → 0x34. A PIN of 0 gives three 0x00 bytes,
        /// and 5 gives DD DD 05.
        /// </summary>
        private void GetRawPassword(int pin, ref List<byte> result)
        {
            {
                bool leading = true;
                for (int divisor = 10000; divisor > 0; divisor = divisor / 100)
                {
                    int pair = pin / divisor;
                    // Once a non-zero pair has been written, later zero pairs are encoded as 0x00,
                    // so inner zeros are kept.
                    if (pair == 0 && pin != 0 && leading)
                    {
                        result.Add(0xDD);
                    }
                    else
                    {
                        leading = false;
                        result.Add((byte)(((pair / 10) << 4) + pair % 10));
                    }

                    pin %= divisor;
                }
            }
        }

        /// <summary>
        /// Collects the Number of each TEXECOM_AREA node whose SourceId matches one of the user's
        /// access points. Access points with no such node are skipped. Numbers are cast to byte.
        /// </summary>
        internal static byte[] ParseAreas(Root root, JaldeRen.User user)
        {
            var result = new List<byte>();

            var intChildren = root.FindAllChildren<IntegrationTreeBase>(x => x.DrarerexParams.SourceType.Contains("TEXECOM_AREA"));

            foreach (var ap in SprParser.Get().GetAccessPoints(user, true)) //получает только зоны отвечающие за проход, имеющих привязку к СКУД и с Rx устройством
            {
                var currentAP = intChildren.Find(x => x.SourceId == ap.Id);
                if (currentAP != null)
                {
                    // The area numbers; GetRawData turns them into the protocol's bitmap.
                    result.Add((byte)currentAP.Number);
                }
            }

            return result.ToArray();
        }
    }
}
