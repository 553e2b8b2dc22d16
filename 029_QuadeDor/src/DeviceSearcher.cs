/*
 * Scans bus addresses 0 to 0x1F and turns what answers into core messages. A five-byte identity
 * answer selects the device type, type-specific settings are read with further parameter reads,
 * and the result is matched against objects already in the core to give create, update or delete
 * messages plus child zone or relay messages. A failure at one address becomes a system message
 * and the scan goes on. A closing message reports the counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DRAREREX.Misc;
using JaldeRen;

namespace QuadeDor
{
    /// <summary>
    /// Класс поиска устройств Melronor
    /// </summary>
    internal class DeviceSearcher
    {
        private readonly Transport _transport;
        /// <summary>
        /// Objects already in the core. They are matched by LogicAddress, and also by type plus
        /// expected id.
        /// </summary>
        private readonly List<TreeBase> _existed;
        /// <summary>
        /// Parent of every created device and prefix of its id. For example, root "7" gives ids
        /// "7.1" to "7.32".
        /// </summary>
        private readonly string _rootId;

        internal DeviceSearcher(Transport transport, List<TreeBase> existed, string rootId)
        {
            if (transport == null)
            {
                throw new ArgumentNullException("transport");
            }
            if (existed == null)
            {
                throw new ArgumentNullException("existed");
            }
            if (rootId == null)
            {
                throw new ArgumentNullException("rootId");
            }

            _transport = transport;
            _existed = existed;
            _rootId = rootId;
        }

        /// <summary>
        /// Always yields two relays, addresses 1 and 2, with ids "&lt;device&gt;.1" and
        /// "&lt;device&gt;.2". On create the device is also passed as parent; on update only the id
        /// and parameters are sent.
        /// </summary>
        private List<Msg> getFortKRelaysUpdateMessages(string deviceId, bool isCreate)
        {
            var messages = new List<Msg>();

            for (byte i = 1; i <= 2; ++i)
            {
                var relayId = string.Format("{0}.{1}", deviceId, i);
                var relayParams = new Dictionary<string, object>()
                {
                    {"address", i},
                    {"parent_id", deviceId},
                    {"init_mode", 0}
                };

                var name = string.Format("{0}{1} {2}",
                    melronor_run.Properties.Resources.DSRelayDefName, i, relayId);
                relayParams.Add("name", name);
                relayParams.Add("objname", name);

                if (isCreate)
                {
                    messages.Add(CoreMessageHelper.GetCreateObjectMessage("MELRONOR_FORT_K_RELAY", relayId, deviceId, relayParams));
                }
                else
                {
                    messages.Add(CoreMessageHelper.GetUpdateObjectMessage("MELRONOR_FORT_K_RELAY", relayId, relayParams));
                }
            }

            return messages;
        }

        /// <summary>
        /// zonesCfg is indexed 0 to 11 for zones 1 to 12, so it needs at least twelve entries, as
        /// tryFillSingleCustomParams produces. Item1 to Item4 become active_auto, active_pc,
        /// treshold and gain.
        /// </summary>
        private List<Msg> getSingleZonesUpdateMessages(List<Tuple<bool, bool, byte, byte>> zonesCfg, string deviceId, bool isCreate)
        {
            var messages = new List<Msg>();

            for (byte i = 1; i <= 12; ++i)
            {
                var cfg = zonesCfg[i - 1];
                var zoneId = string.Format("{0}.{1}", deviceId, i);
                var zoneParams = new Dictionary<string, object>
                {
                    {"address", i},
                    {"parent_id", deviceId},
                    {"active_auto", cfg.Item1},
                    {"active_pc", cfg.Item2},
                    {"treshold", cfg.Item3},
                    {"gain", cfg.Item4},
                };

                var name = string.Format("{0}{1} {2}",
                    melronor_run.Properties.Resources.DSZoneDefName, i, zoneId);
                zoneParams.Add("name", name);
                zoneParams.Add("objname", name);

                if (isCreate)
                {
                    messages.Add(CoreMessageHelper.GetCreateObjectMessage("MELRONOR_SINGLE_ZONE", zoneId, deviceId, zoneParams));
                }
                else
                {
                    messages.Add(CoreMessageHelper.GetUpdateObjectMessage("MELRONOR_SINGLE_ZONE", zoneId, zoneParams));
                }
            }

            return messages;
        }

        private bool tryFillSingleCustomParams(byte addr, Dictionary<string, object> prms, out List<Tuple<bool, bool, byte, byte>> zonesCfg)
        {
            // The read order is fixed because the indexing below relies on it. Packets 0 and 1
            // give the zone masks, packet 2 the mode byte, packets 3 to 5 the thresholds and
            // packets 6 to 8 the gains. Any bad answer returns false before prms is touched.
            var neededParams = new List<byte>();
            neededParams.Add(0x20);
            neededParams.Add(0x21);
            neededParams.Add(0x22);
            neededParams.Add(0x15);
            neededParams.Add(0x16);
            neededParams.Add(0x17);
            neededParams.Add(0x1A);
            neededParams.Add(0x1B);
            neededParams.Add(0x1C);

            var pkts = new List<MelronorPacket>();
            foreach (var paramNum in neededParams)
            {
                var ans = _transport.DoCommandSync(new MelronorPacket(addr, Proto.Commands.CF_PARREAD,
                    new List<byte>() { paramNum, 0, 0, 0, 0 }), 3);
                if (ans == null || ans.Data.Count != 5)
                {
                    zonesCfg = null;
                    return false;
                }

                pkts.Add(ans);
            }

            // ctrl_mode keeps the masked value itself, 0 or 0x80, which Single later ORs straight
            // into its mode byte. antimask is stored as the string "1" or "0".
            prms.Add("ctrl_mode", pkts[2].Data[2] & 0x80);
            prms.Add("antimask", ((pkts[2].Data[2] & 0x40) > 0? "1" : "0"));

            // This is a twelve-bit mask: the low nibble of byte 3 gives bits 8 to 11 and byte 4
            // gives bits 0 to 7. For example, 0x0A and 0x05 give 0x0A05. Bit i set means zone i+1
            // is active.
            var activeAuto = (ushort)(pkts[0].Data[4] | (((pkts[0].Data[3] & 0xF) << 8) & 0xFF00));
            var activePC = (ushort)(pkts[1].Data[4] | (((pkts[1].Data[3] & 0xF) << 8) & 0xFF00));

            // Bytes 1 to 4 of three answers give twelve values in zone order: the first answer
            // covers zones 1 to 4, then 5 to 8, then 9 to 12.
            var tresholds = pkts.GetRange(3, 3).SelectMany(a => a.Data.GetRange(1, 4)).ToList();
            var gains = pkts.GetRange(6, 3).SelectMany(a => a.Data.GetRange(1, 4)).ToList();

            zonesCfg = Enumerable.Range(0, 12).Select((i) =>
                new Tuple<bool, bool, byte, byte>(((activeAuto & (1 << i)) != 0), ((activePC & (1 << i)) != 0),
                    tresholds[i], gains[i])).ToList();

            return true;
        }

        private bool tryFillDoubleCustomParams(byte addr, Dictionary<string, object> prms)
        {
            List<byte> data;
            if (tryParRead(addr, 0x23, 0, 0, 0, 0, out data))
            {
                // The letter is the low three bits of byte 3, from 0 to 7, with no offset.
                prms.Add("letter", data[3] & 0x7);
                return true;
            }
            
            return false;
        }

        private bool tryFillMelronorMCustomParams(byte addr, Dictionary<string, object> prms)
        {
            List<byte> data1, data2;
            if (!tryParRead(addr, 0x2, 0, 0, 0, 0, out data1)
                || !tryParRead(addr, 0x3, 0, 0, 0, 0, out data2))
            {
                return false;
            }

            // Bytes 1 and 2 are written in decimal, so 3 and 12 give "3.12".
            prms.Add("sw_version", string.Format("{0}.{1}", data1[1], data1[2]));

            // Unlike the double device, one is added to the three bits, giving 1 to 8.
            prms.Add("letter", (data2[2] & 0x7) + 1);
            return true;
        }

        private bool tryFillFortKCustomParams(byte addr, Dictionary<string, object> prms)
        {
            List<byte> data;
            if (tryParRead(addr, 0x2, 0x2, 0, 0, 0, out data))
            {
                // Bytes 3 and 4 are written in decimal, so 1 and 5 give "1.5".
                prms.Add("h_version", string.Format("{0:D}.{1:D}", data[3], data[4]));
                return true;
            }

            return false;
        }

        private bool tryFillSensorCustomParams(byte addr, Dictionary<string, object> prms)
        {
            List<byte> data1, data2, data4;
            if (!tryParRead(addr, 0x0, 0, 0, 0, 0, out data1)
                || !tryParRead(addr, 0x2, 0, 0, 0, 0, out data2)
                || !tryParRead(addr, 0x4, 0, 0, 0, 0, out data4))
            {
                return false;
            }

            // Bytes 1 to 4 are reversed before BitConverter, so on a little-endian host they read
            // most significant first: 00 00 01 2C gives 300. A first byte of 255 stores 0 instead.
            var dataTmp = data1.GetRange(1, 4);
            dataTmp.Reverse();
            prms.Add("sensivity", data1[0] == 255 ? 0 : BitConverter.ToInt32(dataTmp.ToArray(), 0));

            prms.Add("h_version", string.Format("{0:D}.{1:D}", data2[3], data2[4]));

            // This reads bytes 3 and 4 in host order without reversal, so on a little-endian host
            // 0x10, 0x00 gives 16. A first byte of 255 stores 0.
            prms.Add("pulse_period", data4[0] != 255 ?
                BitConverter.ToInt16(data4.ToArray(), 3) : 0);

            return true;
        }

        /// <summary>
        /// Succeeds only on an answer with exactly five data bytes, so callers can index 0 to 4
        /// freely.
        /// </summary>
        private bool tryParRead(byte addr, byte p0, byte p1, byte p2, byte p3, byte p4, out List<byte> data)
        {
            var ans = _transport.DoCommandSync(new MelronorPacket(addr, Proto.Commands.CF_PARREAD,
                new List<byte>() { p0, p1, p2, p3, p4 }), 3);

            if (ans == null || ans.Data.Count != 5)
            {
                data = null;
                return false;
            }
            data = ans.Data;
            return true;
        }

        /// <summary>
        /// The name becomes Item3, " #" and the id. Only the create path calls this, so updates
        /// leave an existing object's name and marker unchanged.
        /// </summary>
        private void fillNameAndMarker(Dictionary<string, object> prms, Tuple<string, string, string> info, string expectedId)
        {
            var name = string.Format("{0} #{1}", info.Item3, expectedId);
            prms.Add("objname", name);
            prms.Add("name", name);
            prms.Add("_marker", info.Item2);
        }

        /// <summary>
        /// This is reached only when the address lookup and the type-plus-id lookup found the same
        /// object, so its CoreType equals info.Item1.
        /// </summary>
        private List<Msg> getUpdateDeviceMessages(TreeBase existedDevice, Tuple<string, string, string> info, 
            List<Tuple<bool,bool,byte,byte>> zonesCfg, Dictionary<string, object> commonParams)
        {
            var messages = new List<Msg>(){ CoreMessageHelper.GetUpdateObjectMessage(existedDevice.CoreType,
                existedDevice.CoreId, commonParams) };

            if (info.Item1 == "MELRONOR_SINGLE")
            {
                messages.AddRange(getSingleZonesUpdateMessages(zonesCfg, existedDevice.CoreId, false));
            }
            else if (info.Item1 == "MELRONOR_FORT_K")
            {
                messages.AddRange(getFortKRelaysUpdateMessages(existedDevice.CoreId, false));
            }

            return messages;
        }

        /// <summary>
        /// Adds name, objname and _marker to commonParams in place, so the dictionary must not
        /// already hold those keys. The device is created under _rootId and its children under the
        /// new id.
        /// </summary>
        private List<Msg> getCreateDeviceMessages(byte addr, Tuple<string, string, string> info, 
            List<Tuple<bool,bool,byte,byte>> zonesCfg, Dictionary<string, object> commonParams, string expectedDeviceId)
        {
            fillNameAndMarker(commonParams, info, expectedDeviceId);
            var messages = new List<Msg>() { CoreMessageHelper.GetCreateObjectMessage(info.Item1, expectedDeviceId,
                _rootId, commonParams) };

            if (info.Item1 == "MELRONOR_SINGLE")
            {
                messages.AddRange(getSingleZonesUpdateMessages(zonesCfg, expectedDeviceId, true));
            }
            else if (info.Item1 == "MELRONOR_FORT_K")
            {
                messages.AddRange(getFortKRelaysUpdateMessages(expectedDeviceId, true));
            }

            return messages;
        }

        internal async Task<List<Msg>> SearchAsync(CancellationToken token)
        {
            await Task.Yield();

            try
            {
                var result = new List<Msg>();
                int updated = 0;
                int created = 0;
                int deleted = 0;
                // addr is a byte and stops after 0x1F, so 32 addresses are tried. Cancellation is
                // checked before each one and still yields the summary with the counts so far.
                for (byte addr = 0; (addr <= 0x1F) && (!token.IsCancellationRequested); ++addr)
                {
                    var ansDev = _transport.DoCommandSync(new MelronorPacket(addr, Proto.Commands.CF_REQID), 1);

                    // An address with no answer, or with an answer of another length, is skipped
                    // without any message.
                    if (ansDev != null && ansDev.Data.Count == 5)
                    {
                        Tuple<string, string, string> info;
                        if (!Proto.TryGetMarkerByType(ansDev.Data[1], out info))
                        {
                            var mDev = new Msg("MELRONOR", _rootId, "SYSTEM_MESSAGE");
                            mDev.SetParam("param0", string.Format(melronor_run.Properties.Resources.DSUnkDevTypeFmt, addr, ansDev.Data[1]));
                            result.Add(mDev);

                            continue;
                        }

                        var commonParams = new Dictionary<string, object>
                        {
                            {"address", addr},
                            {"prod_code", ansDev.Data[0]},
                            {"type", ansDev.Data[1]}
                        };

                        if (info.Item1 != "MELRONOR_MELRONOR_M")
                        {
                            // Data[2] is the high byte and Data[3] the low byte, written as four
                            // hex digits: 0x12 and 0xAB give "12AB".
                            commonParams.Add("serial", (((uint)(ansDev.Data[2] << 8)
                                | ansDev.Data[3]).ToString("X4")));
                        }

                        bool succ = true;

                        // Only MELRONOR_SINGLE fills zonesCfg. A known type with no case keeps
                        // succ true and sends only the common parameters.
                        List<Tuple<bool, bool, byte, byte>> zonesCfg = null;
                        switch (info.Item1)
                        {
                            case "MELRONOR_SENSOR":
                                //Датчик "Melronor"
                                succ = tryFillSensorCustomParams(addr, commonParams);
                                break;
                            case "MELRONOR_SINGLE":
                                //Датчик "Melronor-одинарный (ДУ)"
                                succ = tryFillSingleCustomParams(addr, commonParams, out zonesCfg);
                                break;
                            case "MELRONOR_DOUBLE":
                                //Датчик "Melronor-двойной (ДУ)"
                                succ = tryFillDoubleCustomParams(addr, commonParams);
                                break;
                            case "MELRONOR_MELRONOR_M":
                                //Блок "Melronor-М"
                                succ = tryFillMelronorMCustomParams(addr, commonParams);
                                break;
                            case "MELRONOR_FORT_K":
                                //Блок "Melronor-K"
                                succ = tryFillFortKCustomParams(addr, commonParams);
                                break;
                            default:
                                break;
                        }

                        // A failed settings read leaves this address without any create, update or
                        // delete.
                        if (!succ)
                        {
                            var mDev = new Msg("MELRONOR", _rootId, "SYSTEM_MESSAGE");
                            mDev.SetParam("param0", string.Format(melronor_run.Properties.Resources.DSReadCfgFailFmt, addr));
                            result.Add(mDev);

                            continue;
                        }

                        //ищем есть ли в ядре устройство с таким адресом
                        var existedDevById = _existed.FirstOrDefault(c => ((c as MelronorTreeBase).LogicAddress == addr));
                        //ищем есть ли уже в ядре устройство с найденным типом и ожидаемым идентификатором
                        var expectedDevId = string.Format("{0}.{1}", _rootId, addr + 1);
                        // The expected id counts the address from one, so root "7" and address 0
                        // give "7.1".
                        var existedDev = _existed.FirstOrDefault(c => c.CoreType == info.Item1
                            && c.CoreId == expectedDevId);

                        //в ядре нет ни одного из искомых устройств - создаем
                        if (existedDevById == null && existedDev == null)
                        {
                            created++;
                            result.AddRange(getCreateDeviceMessages(addr, info, zonesCfg, commonParams, expectedDevId));
                        }
                        //в ядре уже существует устройство с искомым адресом - обновляем
                        else if (existedDevById == existedDev)
                        {
                            // Both-null was taken above, so equality here means one object was
                            // found both ways.
                            updated++;
                            result.AddRange(getUpdateDeviceMessages(existedDevById, info, zonesCfg, commonParams));
                        }
                        else
                        {
                            //в ядре есть устройство с искомым адресом, но другим типом - удаляем
                            if (existedDevById != null)
                            {
                                // Otherwise every object found is deleted, which can be two
                                // deletes for one address, and a new object is created. Deletes
                                // come before the create in the list, which matters when a deleted
                                // object already has the expected id.
                                result.Add(CoreMessageHelper.GetDeleteObjectMessage(existedDevById.CoreType, existedDevById.CoreId));
                                deleted++;
                            }

                            //есть устройство с найденным типом и ожидаемым идентификатором, но другим адресом - тоже удаляем
                            if (existedDev != null)
                            {
                                result.Add(CoreMessageHelper.GetDeleteObjectMessage(existedDev.CoreType, existedDev.CoreId));
                                deleted++;
                            }

                            created++;
                            result.AddRange(getCreateDeviceMessages(addr, info, zonesCfg, commonParams, expectedDevId));
                        }
                    }
                }

                // The counts are of devices, not messages; child zone and relay messages are not
                // counted.
                var mSucc = new Msg("MELRONOR", _rootId, "SYSTEM_MESSAGE");
                mSucc.SetParam("param0", string.Format(melronor_run.Properties.Resources.DSReadResultFmt, updated, created, deleted));
                result.Add(mSucc);

                return result;
            }
            catch (Exception ex)
            {
                var mEx = new Msg("MELRONOR", _rootId, "SYSTEM_MESSAGE");
                mEx.SetParam("param0", ex.ToString());

                return new List<Msg>() { mEx };
            }
        }
    }
}
