/*
 * Represents one SNMP agent. It keeps the agent's endpoint, community, request version, finding
 * algorithm and optional v3 user, all read from its parameters. It builds request packets for its
 * channels and dispatches received packets. IsNeedProcess tells a caller whether a packet from a
 * given address and enterprise OID belongs to this device. The trap overloads first report the
 * trap header as a message and then, like ordinary responses, pass through ProcessPacket.
 * ProcessPacket gives each variable to the child channel with the same OID, or requests a new
 * channel when auto-creation is on. updateParams, run by onInit, must precede any use of IpAddress
 * or CreateRequest, because both read the endpoint it sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using DRAREREX.Misc;
using JaldeRen;

namespace QuadeDor
{
    internal class SNMPDevice: SNMPTreeBase
    {
        private string _enterpriseOID = null;
        /// <summary>
        /// Source of request ids; each built packet takes the current value and increments it, and
        /// CreateRequest wraps it.
        /// </summary>
        private uint _requestCounter = 0;
        private string _community = null;
        private SNMPVersion _requestVersion;
        private SNMPFindingAlgoritm _algorithm;
        private IPEndPoint _endPoint = null;
        /// <summary>
        /// SNMPv3 user found under the root by request_user_id; when none matches it stays null,
        /// and v3 requests then come out empty.
        /// </summary>
        private SNMPUser _user = null;

        internal System.Net.IPAddress IpAddress { get { return _endPoint.Address; } }

        internal string EnterpriseOID { get { return _enterpriseOID; } }

        internal SNMPDevice(Msg prms) : base(prms) { }

        protected override void onInit(Msg message)
        {
            base.onInit(message);
            updateParams();
        }

        protected override void onMessage(Msg message)
        {
            if(message.Action == "GET_MIB_INFO")
            {
                Msg sendMessage = new Msg(CoreType, CoreId, "MIB_INFO");
                // Uses the configured enterprise OID, whereas a channel answers with its own OID.
                sendMessage.SetParam("mib", Utils.GetMIBFromOID(_enterpriseOID));
                TreeBase.SendMessage(sendMessage);
            }
        }

        protected override void onSetParams(Msg oldParams)
        {
            base.onSetParams(oldParams);
            updateParams();
        }

        private void updateParams()
        {
            IPAddress ip;
            // A missing or unparsable address falls back to IPAddress.Any, so address matching in
            // IsNeedProcess compares against 0.0.0.0.
            bool isIP = IPAddress.TryParse(DrarerexParams.GetParam("ip_addr"), out ip);
            _endPoint = new IPEndPoint(isIP ? ip : IPAddress.Any, DrarerexParams.GetParamAsInt32("port"));
            _community = DrarerexParams.GetParam("community");
            _enterpriseOID = DrarerexParams.GetParam("enterprise_oid");
            SNMPVersion version;
            // Parsing ignores case, e.g. "v2" gives V2; anything unrecognized becomes Bad, for
            // which CreateRequest returns an empty byte list.
            _requestVersion = Enum.TryParse(DrarerexParams.GetParam("request_version"), true, out version) ? version : SNMPVersion.Bad;
            SNMPFindingAlgoritm algorithm;
            // An unrecognized algorithm falls back to the enum's zero value.
            _algorithm = Enum.TryParse(DrarerexParams.GetParam("finding_algorithm"), true, out algorithm) ? algorithm : default(SNMPFindingAlgoritm);
            string userId = DrarerexParams.GetParam("request_user_id");
            // The user is looked up again on each parameter change, so a user added later is found
            // only at the next update.
            _user = GetParent<SNMPRoot>().FindFirstChild<SNMPUser>(c => c.SourceId == userId, false);
        }

        /// <summary>
        /// Each variable goes to at most one channel, the first child whose OID equals it; when
        /// packet.IsTrap is true, needCheck is false, so the channel processes even an unchanged
        /// value.
        /// </summary>
        internal void ProcessPacket(SNMPPacket packet)
        {
            foreach (var variable in packet.Variables)
            {
                string oidStr = variable.OID.GetDigestString();
                // Matches on OID only, so a channel whose type differs from the packet still
                // receives the value; a channel whose OID did not parse has no OID and matches nothing.
                var channel = FindFirstChild<SNMPChannel>(c => variable.OID.Equals(c.OID), false);
                if (channel != null)
                {
                    channel.ProcessVariable(variable, !packet.IsTrap);
                }
                else if (GetParent<SNMPRoot>().DrarerexParams.GetParam("channels_auto") == "1")
                {
                    //create
                    string fullChannelName = variable.OID.ToString();
                    // Names are capped at 60 characters: an OID string longer than 57 keeps its
                    // last 57 characters behind three dots, so a 70-character OID loses its first
                    // 13.
                    string expectedChannelName = fullChannelName.Length > 57 ? "..." + fullChannelName.Substring(fullChannelName.Length - 57) : fullChannelName;
                    // If a channel with that name already exists anywhere under the root, the new
                    // channel is created without a name parameter.
                    SNMPChannel existChannel = GetParent<SNMPRoot>().FindFirstChild<SNMPChannel>(c => c.DrarerexParams.GetParam("name") == expectedChannelName, true);
                    // Auto-created channels start with requests disabled and analog parameters
                    // skipped, while value-change and custom-event messages stay on; the type
                    // comes from the received variable.
                    Msg createChannelMessage = JaldeRen.CoreMessageHelper.GetCreateObjectMessage("SNMP_WRAPPER_CHANNEL", CoreId, new Dictionary<string, object>() { { "channel_oid", oidStr }, { "skip_ap", 1 }, { "skip_ce", 0 }, { "skip_vc", 0 }, { "request_enabled", 0 }, { "channel_type", (byte)variable.Type } });
                    if (existChannel == null) createChannelMessage.SetParam("name", expectedChannelName);
                    TreeBase.SendMessage(createChannelMessage);
                    // A creation notice is sent for every unmatched variable in every packet that
                    // arrives while auto-creation is on.
                    sendSystemMessage(string.Format(snmpwrapper_run.Properties.Resources.CHANNEL_CREATED_FORMAT, oidStr));
                }
            }
        }

        internal void ProcessTrapPacket(SNMPPacketTrapV1 trapPacket)
        {
            // Reports the v1 trap's fields, including the agent address carried inside the packet,
            // and then feeds its variables to the channels.
            Msg sendMsg = new Msg(CoreType, CoreId, "TRAPV1_RECEIVED");
            sendMsg.SetParam("param0", string.Format("{0} ({1})", trapPacket.Generic, trapPacket.Enterprise.GetDigestString()));
            sendMsg.SetParam("community", trapPacket.Community);
            sendMsg.SetParam("generic_str", trapPacket.Generic);
            sendMsg.SetParam("enterprise_oid", trapPacket.Enterprise.GetDigestString());
            sendMsg.SetParam("enterprise_mib", trapPacket.Enterprise.ToString());
            sendMsg.SetParam("agent_address", trapPacket.AgentAddress.ToString());
            sendMsg.SetParamInt("generic_dec", (byte)trapPacket.Generic);
            sendMsg.SetParamInt("enterprise_specific", (int)trapPacket.Specific);
            sendMsg.SetParamInt("time_stamp", (int)trapPacket.TimeStamp);
            sendMsg.SetParamInt("variables_count", trapPacket.Variables.Count);
            TreeBase.SendMessage(sendMsg);
            ProcessPacket(trapPacket);
        }

        internal void ProcessTrapPacket(SNMPPacketGetV1AndV2V3 trapPacket, IPAddress agentAddress)
        {
            // The agent address comes from the caller rather than the packet, and time_stamp is
            // sent as text, unlike the integer in the v1 message.
            Msg sendMsg = new Msg(CoreType, CoreId, "TRAPV2_RECEIVED");
            sendMsg.SetParam("param0", trapPacket.Enterprise.GetDigestString());
            sendMsg.SetParam("community", trapPacket.Community);
            sendMsg.SetParamInt("error_status", (int)trapPacket.ErrorStatus);
            sendMsg.SetParamInt("error_index", (int)trapPacket.ErrorIndex);
            sendMsg.SetParamInt("request_id", (int)trapPacket.RequestID);
            sendMsg.SetParam("agent_address", agentAddress.ToString());
            sendMsg.SetParamInt("variables_count", trapPacket.Variables.Count);
            sendMsg.SetParam("time_stamp", trapPacket.TimeStamp.ToString());
            TreeBase.SendMessage(sendMsg);
            ProcessPacket(trapPacket);
        }

        internal void ProcessTrapPacket(SNMPPacketV3 trapPacket, IPAddress agentAddress)
        {
            // param0 combines the enterprise OID with whether the packet was authenticated and
            // decrypted, formatted through a resource string.
            string authStr = string.Format(snmpwrapper_run.Properties.Resources.AUTHENTICATION_DECRYPTED_FORMAT, trapPacket.Enterprise.GetDigestString(), trapPacket.Authenticated.ToString(), trapPacket.Decrypted.ToString());
            Msg sendMsg = new Msg(CoreType, CoreId, "TRAPV3_RECEIVED");
            sendMsg.SetParam("param0", authStr);
            sendMsg.SetParamInt("error_status", (int)trapPacket.ErrorStatus);
            sendMsg.SetParamInt("error_index", (int)trapPacket.ErrorIndex);
            sendMsg.SetParamInt("request_id", (int)trapPacket.RequestID);
            sendMsg.SetParam("agent_address", agentAddress.ToString());
            sendMsg.SetParamInt("auth_engine_boots", (int)trapPacket.AData.MsgAutoritativeEngineBoots);
            sendMsg.SetParam("auth_engine_id", trapPacket.AData.MsgAutoritativeEngineID);
            sendMsg.SetParamInt("auth_engine_time", (int)trapPacket.AData.MsgAutoritativeEngineTime);
            sendMsg.SetParam("auth_user_name", trapPacket.AData.MsgUserName);
            sendMsg.SetParamInt("global_msg_max_size", (int)trapPacket.GData.MaxSize);
            sendMsg.SetParam("global_msg_flags", trapPacket.GData.MsgFlags.ToString());
            sendMsg.SetParamInt("global_msg_id", (int)trapPacket.GData.MsgID);
            sendMsg.SetParam("auth_msg_security_mode", trapPacket.GData.MsgSecurityMode.ToString());
            sendMsg.SetParamInt("variables_count", trapPacket.Variables.Count);
            sendMsg.SetParam("time_stamp", trapPacket.TimeStamp.ToString());
            TreeBase.SendMessage(sendMsg);
            ProcessPacket(trapPacket);
        }

        /// <summary>
        /// Returns the device endpoint together with the bytes of one request for the configured
        /// version. V1 and V2 use the community string. V3 needs a user; without one, or with
        /// version Bad, the byte list is empty but the endpoint is still set.
        /// </summary>
        internal Tuple<IPEndPoint, List<byte>> CreateRequest(SNMPFrame type, SNMPVariable variable)
        {
            // Resets the id to 0 once it reaches UInt32.MaxValue, so that id is never used:
            // 4294967295 becomes 0 and the counter moves on to 1.
            _requestCounter %= UInt32.MaxValue;
            switch (_requestVersion)
            {
                case SNMPVersion.V1:
                    {
                        var pkt = new SNMPPacketGetV1(type, _requestCounter++, _community, variable);
                        return Tuple.Create(_endPoint, pkt.GetBytes());
                    }
                case SNMPVersion.V2:
                    {
                        var pkt = new SNMPPacketV2(type, _requestCounter++, _community, variable);
                        return Tuple.Create(_endPoint, pkt.GetBytes());
                    }
                case SNMPVersion.V3:
                    {
                        if (_user != null)
                        {
                            // Engine time is the tick count in milliseconds cast to unsigned and
                            // divided into seconds, e.g. 12,345,678 gives 12345; the cast keeps
                            // the value positive after TickCount wraps negative.
                            SNMPAuthenticationData data = new SNMPAuthenticationData(_user.EngineId, _user.Name, unchecked((uint)Environment.TickCount) / 1000);
                            var pkt = new SNMPPacketV3(type, GetParent<ICryptOptionsProvider>(), _requestCounter++, data, variable);
                            return Tuple.Create(_endPoint, pkt.GetBytes());
                        }
                        break;
                    }
            }
            return Tuple.Create(_endPoint, new List<byte>());
        }

        internal bool IsNeedProcess(IPAddress ip, SNMPOID oid)
        {
            // OnlyIP skips the enterprise check, OnlyEnterpriseOid skips the address check, and
            // any other algorithm requires both. Addresses are compared byte for byte, so an IPv4
            // address does not equal its IPv6-mapped form.
            return (_algorithm == SNMPFindingAlgoritm.OnlyIP || oid.GetDigestString() == EnterpriseOID) && (_algorithm == SNMPFindingAlgoritm.OnlyEnterpriseOid || IpAddress.GetAddressBytes().SequenceEqual(ip.GetAddressBytes()));
        }
    }
}
