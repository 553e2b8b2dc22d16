/*
 * Reads a panel's configuration over a transport by issuing a fixed series of flash-read commands
 * and assembling the replies into one ParadoxConfig. ReadAsync runs six readers in order on the
 * calling thread, and each blocks on DoCommand. All of them write into the shared _cfg field, so
 * later steps rely on earlier ones: zones attach to areas already read, and zone and door records
 * find their devices by serial in the device list built first. Each reply's Data has its first
 * five bytes dropped, and the rest is treated as payload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;

namespace QuadeDor
{
    class CfgReader
    {
        /// <summary>
        /// Config under construction; it is replaced by each ReadAsync call and filled in by the
        /// reader methods.
        /// </summary>
        private ParadoxConfig _cfg;
        private Transport _comm;

        internal CfgReader(Transport transport)
        {
            _comm = transport;
        }

        internal ParadoxConfig ReadAsync(int evoSerial, CancellationToken token)
        {
            _cfg = new ParadoxConfig(evoSerial, 8, 4);

            // The order matters. readDevices must precede readZoneParams and readDoors, which look
            // devices up by serial. readAreaNames must precede readZoneTypes, which attaches zones
            // to areas by number. readZoneLabels and readZoneParams only update zones that
            // readZoneTypes created.
            var cmds = new Action<CancellationToken>[] {
                readDevices,
                readAreaNames,
                readZoneTypes,
                readZoneLabels,
                readZoneParams,
                readDoors
            };

            // An exception thrown by any step stops the sequence, so no partly filled config is
            // returned.
            foreach (var f in cmds)
                f(token);

            return _cfg;
        }

        private void readAreaNames(CancellationToken token)
        {//#define WPA_AREA_LABEL_OFS 0x3A63
            ushort ofset = 0x3A63; //refer to Panel.inc AreaLabels
            for (int i = 0; i < 8; i++)
            {
                Packet p = _comm.DoCommand(Packet.ReadFlash(ofset, CfgConsts.LABEL_SIZE, false), token);
                _cfg.Areas.Add(new ParadoxConfig.AreaInfo
                {
                    Number = i + 1,
                    Name = System.Text.Encoding.ASCII.GetString(p.Data.GetRange(5, CfgConsts.LABEL_SIZE).ToArray()).TrimEnd()
                });
                ofset += CfgConsts.AREA_LABELS_SHIFT; //#define WPA_SIZEOF_AREA_BLK 107
            }
        }

        private void readZoneTypes(CancellationToken token)
        {
            ushort ofset = CfgConsts.ZONES_FROM_1_TYPES_OFFSET;
            List<byte> data = new List<byte>();

            // Six reads: the first three come from the zone 1 block and the last three from the
            // zone 97 block, each advancing by MAX_FLASH_READ_SIZE.
            for (int i = 0; i < 6; i++)
            {
                if (i == 3)
                    ofset = CfgConsts.ZONES_FROM_97_TYPES_OFFSET;

                Packet p = _comm.DoCommand(Packet.ReadFlash(ofset, CfgConsts.MAX_FLASH_READ_SIZE, false), token);

                // Only even-indexed payload bytes are kept, and each kept byte is later read as
                // one zone's entry.
                data.AddRange(p.Data.Skip(5)
                    .Where((x, idx) => idx % 2 == 0));
                
                ofset += CfgConsts.MAX_FLASH_READ_SIZE;
            }
            
            // data must hold at least MAX_NUMBER_OF_ZONES bytes; if the replies are shorter,
            // data[i] throws.
            for (int i = 0; i < CfgConsts.MAX_NUMBER_OF_ZONES; i++)
            {
                // The high nibble is the zone type and the low nibble the area number, so 0x23
                // gives type 2 in area 3; zones of type 0 get no record.
                byte zoneType = (byte)(data[i] >> 4);

                if (zoneType == 0)
                    continue;

                byte areaNumber = (byte)(data[i] & 0x0F);
                var area = _cfg.Areas.FirstOrDefault(a=>a.Number==areaNumber);
                // Only areas 1 to 8 exist, so a low nibble of 0 or 9 to 15 lands here, and the
                // zone is logged and dropped.
                if (area==null)
                {
                    Trace.TraceError("paradox dbg: error. zone {0} area {1} not found", i + 1, areaNumber);
                    continue;
                }

                // One ZoneInfo object is shared by the area's list and the config's list, so later
                // updates are seen through both.
                var item = new ParadoxConfig.ZoneInfo { AreaRef = area, Number = i + 1, Type = zoneType };
                area.Zones.Add(item);
                _cfg.Zones.Add(item);
            }
        }

        private void readZoneLabels(CancellationToken token)
        {
            ushort ofset = CfgConsts.ZONES_FROM_1_LABELS_OFFSET;
            // 48 reads, 24 from each label block; the copy loop needs each reply to carry at most
            // MAX_FLASH_READ_SIZE payload bytes or the buffer index runs past its end.
            int labelsChunk = 48;
            int len = labelsChunk * CfgConsts.MAX_FLASH_READ_SIZE;
            byte[] data = new byte[len];
            int dataOfs=0;

            for (int i = 0; i < labelsChunk; i++)
            {
                if (i == 24)
                    ofset = CfgConsts.ZONES_FROM_97_LABELS_OFFSET;//extended labels;

                Packet p = _comm.DoCommand(Packet.ReadFlash(ofset, CfgConsts.MAX_FLASH_READ_SIZE, false), token);

                foreach (var b in p.Data.Skip(5))
                    data[dataOfs++] = b;

                ofset += CfgConsts.MAX_FLASH_READ_SIZE;
            }

            // Labels sit back to back by zone number, so zone 5 reads LABEL_SIZE bytes starting at
            // 4 × LABEL_SIZE; only zones that readZoneTypes created get names.
            foreach (var item in _cfg.Zones)
                item.Name = System.Text.Encoding.ASCII.GetString(data, (item.Number - 1) * CfgConsts.LABEL_SIZE, CfgConsts.LABEL_SIZE).TrimEnd();
        }

        private void readZoneParams(CancellationToken token)
        {
            ushort ofs = CfgConsts.ZONE_FROM_1_INFO_OFFSET;
            List<byte> data = new List<byte>();
            for (int i = 0; i < 16; i++)
            {
                // Sixteen reads, eight per block, of 64 bytes each except the last in each block
                // (i = 7 and i = 15), which asks for 32; the offset still advances by
                // MAX_FLASH_READ_SIZE.
                byte cnt = (byte)(64 / (i == 7 || i == 15 ? 2 : 1));
                if (i == 8)
                    ofs = CfgConsts.ZONE_FROM_97_INFO_OFFSET;

                Packet p = _comm.DoCommand(Packet.ReadFlash(ofs, cnt, false), token);
                data.AddRange(p.Data.Skip(5));
                ofs += CfgConsts.MAX_FLASH_READ_SIZE;
            }

            for (int i = 0; i < CfgConsts.MAX_NUMBER_OF_ZONES; i++)
            {
                // Five bytes per zone hold a big-endian serial and an input byte: zone 3 (i = 2)
                // uses bytes 10 to 13 for the serial and byte 14 for the input, and bytes 01 02 03
                // 04 give 0x01020304.
                int serial = data[i * 5] << 24 | data[i * 5 + 1] << 16 | data[i * 5 + 2] << 8 | data[i * 5 + 3];
                var device = _cfg.Devices.FirstOrDefault(d => d.Serial == serial);
                var zone = _cfg.Zones.FirstOrDefault(z=>z.Number==i+1);
                // A zero serial, a serial that matches no device, or a zone that was never created
                // leaves the zone without a device.
                if (serial != 0 && device != null && zone != null)
                {
                    zone.DeviceRef = device;
                    zone.DeviceInput = data[i * 5 + 4];
                }
            }
        }

        private void readDevices(CancellationToken token)
        {
            Packet p = _comm.DoCommand(Packet.ReadFlash(0x0010, 64, true), token);

            // The reply needs the five skipped bytes plus a 32-byte bitmap; a shorter reply leaves
            // the device list empty, so no zone or door gets linked.
            if (p.Data.Count < 37)
                return;

            //0x79 0x01 0x22 0x3A 0x00 0x80 0x00 0x00 <- response example
            BitArray bits = new BitArray(p.Data.Skip(5).Take(32).ToArray());

            // BitArray numbers bits from the low bit of each byte, so device 9 is bit 1 of the
            // bitmap's second byte; only set bits in positions 1 to 254 are queried.
            foreach (int devNum in Enumerable.Range(1, 254).Where(bits.Get))
            {
                // Pauses up to 200 ms between queries and returns early once cancellation is
                // requested; the pause itself does not throw.
                SpinWait.SpinUntil(() => token.IsCancellationRequested, 200); //waits 200ms
                // Failures are swallowed only while the transport reports a connection, so an
                // unanswered device is skipped but a lost link aborts the whole read.
                try
                {//get device serial number
                    var r = _comm.DoCommand(Packet.ReadFlash((byte)devNum, 1, 10), token);
                    //Response: STX 0x52 area length(BYTE) device-address, serial number(4bytes), hw type(2bytes), crc ETX
                    if (r.Command == 0x52)
                    {
                        // Payload bytes 0 to 3 are the big-endian serial and bytes 8 and 9 the
                        // hardware type; a reply with any other command byte adds nothing.
                        byte[] sn = r.Data.Skip(5).ToArray();
                        _cfg.Devices.Add(new ParadoxConfig.DeviceInfo()
                        {
                            Number = devNum,
                            Serial = sn[0] << 24 | sn[1] << 16 | sn[2] << 8 | sn[3],
                            HardwareType = (ushort)(sn[8] << 8 | sn[9])
                        });
                    }
                }
                catch when (_comm.IsConnected) { } //device not present or sleeping
            }
        }

        private void readDoors(CancellationToken token)
        {
            List<byte> rawIds = new List<byte>();
            List<byte> rawDef = new List<byte>();
            ushort ofs = CfgConsts.DOOR_INFO_OFFSET;

            for (int i = 0; i < 3; i++)
            {
                // Reads of 64, 64 and 32 bytes; the parse below takes four serial bytes for each
                // of 32 doors, so rawIds needs 128 bytes.
                Packet p = _comm.DoCommand(Packet.ReadFlash(ofs, (byte)(i < 2 ? 64 : 32), false), token);
                rawIds.AddRange(p.Data.Skip(5));
                ofs += CfgConsts.MAX_FLASH_READ_SIZE;
            }

            ofs = CfgConsts.DOOR_LABELS_OFFSET;

            for (int i = 0; i < 8; i++)
            {
                Packet p = _comm.DoCommand(Packet.ReadFlash(ofs, CfgConsts.MAX_FLASH_READ_SIZE, false), token);
                rawDef.AddRange(p.Data.Skip(5));
                ofs += CfgConsts.MAX_FLASH_READ_SIZE;
            }

            for (int dn = 0; dn < 32; dn++)
            {
                // Door dn's serial is the four big-endian bytes at dn × 4, so door 3 (dn = 2) uses
                // bytes 8 to 11, and its label starts at dn × LABEL_SIZE in rawDef.
                var serialBytes = rawIds.GetRange(dn << 2, 4);
                int serial = serialBytes[0] << 24 | serialBytes[1] << 16 | serialBytes[2] << 8 | serialBytes[3];
                if (serial == 0)
                    continue;

                var device = _cfg.Devices.FirstOrDefault(d => d.Serial == serial);
                // A door whose serial matches no device is dropped, and a device matched by two
                // doors keeps the later one.
                if (device == null)
                    continue;

                device.DoorRef = new ParadoxConfig.DoorInfo
                {
                    Number = dn + 1,
                    Name = System.Text.Encoding.ASCII.GetString(rawDef.GetRange(dn * CfgConsts.LABEL_SIZE, CfgConsts.LABEL_SIZE).ToArray()).TrimEnd()
                };
            }
        }
    }
}
