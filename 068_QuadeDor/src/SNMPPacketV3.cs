/*
 * Builds and parses SNMPv3 messages. SNMPGlobalData and SNMPAuthenticationData hold the message
 * header and the user security parameters, and convert between fields and encoded frames. When
 * parsing, TryParseHeaderData reads both, checks the hash if the Authenticated flag is set,
 * decrypts the scoped data if the Encrypted flag is set, and then reads the context engine ID and
 * name. When building, AddHeaderDataBytes wraps and possibly encrypts the scoped data and stores
 * it in _encryptedData. Finalize then hashes the message and rebuilds the header around that
 * stored data, so Finalize depends on AddHeaderDataBytes having run first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace QuadeDor
{
    /// <summary>
    /// Security parameters of a message: engine ID, boots, time, user name, authentication and
    /// privacy parameters.
    /// </summary>
    internal class SNMPAuthenticationData
    {
        internal string MsgAutoritativeEngineID { get; private set; }
        internal uint MsgAutoritativeEngineBoots { get; set; }
        internal uint MsgAutoritativeEngineTime { get; set; }
        internal string MsgUserName { get; private set; }
        internal List<byte> MsgAutenticationParameters { get; set; }
        internal List<byte> MsgPrivacyParameters { get; set; }
        
        private SNMPAuthenticationData() { }
        internal SNMPAuthenticationData(string engineId, string userName, uint time)
        {
            MsgAutoritativeEngineID = engineId;
            MsgUserName = userName;
            MsgAutoritativeEngineTime = time;
            MsgAutenticationParameters = new List<byte>();
            MsgPrivacyParameters = new List<byte>();
        }

        /// <summary>
        /// raw is the content of the security-parameters string and must hold one sequence. The out
        /// offset is the sum of the offsets reported by two CheckFrame calls, and
        /// TryParseHeaderData adds it to its own offset to locate the authentication parameters in
        /// the whole message.
        /// </summary>
        internal static SNMPAuthenticationData Parse(List<byte> raw, out int internalIndexOfAuthParameters)
        {
            int index = 0;
            if (!Utils.CheckFrame(raw, SNMPFrame.Sequence, ref index, out var frame, out var list, out internalIndexOfAuthParameters)) return null;

            // The inner fields are read from the extracted sequence content, so the index starts
            // again at zero.
            index = 0;
            if (!Utils.CheckFrame(list, SNMPFrame.String, ref index, out frame, out var data)) return null;
            var result = new SNMPAuthenticationData();
            // The engine ID is decoded with EngineIdEncoding and the user name with ASCII;
            // GetBytes uses the same pair so that values round-trip.
            result.MsgAutoritativeEngineID = Utils.EngineIdEncoding.GetString(data.ToArray());

            if (!Utils.CheckFrame(list, SNMPFrame.Integer, ref index, out frame, out data)) return null;
            result.MsgAutoritativeEngineBoots = Utils.GetReversedUInt(data);

            if (!Utils.CheckFrame(list, SNMPFrame.Integer, ref index, out frame, out data)) return null;
            result.MsgAutoritativeEngineTime = Utils.GetReversedUInt(data);

            if (!Utils.CheckFrame(list, SNMPFrame.String, ref index, out frame, out data)) return null;
            result.MsgUserName = Encoding.ASCII.GetString(data.ToArray());

            if (!Utils.CheckFrame(list, SNMPFrame.String, ref index, out frame, out data, out var newInternalIndexOfAuthParameters)) return null;
            // Both offsets are relative: the first locates the sequence content and the second
            // locates the authentication parameters within that content.
            internalIndexOfAuthParameters = internalIndexOfAuthParameters + newInternalIndexOfAuthParameters;
            result.MsgAutenticationParameters = data;

            if (!Utils.CheckFrame(list, SNMPFrame.String, ref index, out frame, out data)) return null;
            result.MsgPrivacyParameters = data;

            return result;
        }

        /// <summary>
        /// Writes the fields in the same order Parse reads them and wraps them in a sequence. The
        /// caller still has to put the result inside a string frame.
        /// </summary>
        internal List<byte> GetBytes()
        {
            var raw = new List<byte>();
            raw.AddRange(Utils.CreateFrame(SNMPFrame.String, Utils.EngineIdEncoding.GetBytes(MsgAutoritativeEngineID)));
            raw.AddRange(Utils.CreateFrame(SNMPFrame.Integer, Utils.SetReversedUInt64(MsgAutoritativeEngineBoots)));
            raw.AddRange(Utils.CreateFrame(SNMPFrame.Integer, Utils.SetReversedUInt64(MsgAutoritativeEngineTime)));
            raw.AddRange(Utils.CreateFrame(SNMPFrame.String, Encoding.ASCII.GetBytes(MsgUserName)));
            raw.AddRange(Utils.CreateFrame(SNMPFrame.String, MsgAutenticationParameters.ToList()));
            raw.AddRange(Utils.CreateFrame(SNMPFrame.String, MsgPrivacyParameters.ToList()));
            return Utils.CreateFrame(SNMPFrame.Sequence, raw);
        }
    }
}

namespace QuadeDor
{
    /// <summary>
    /// Message header values: message ID, maximum size, flags and security model.
    /// </summary>
    internal class SNMPGlobalData
    {
        internal uint MsgID { get; private set; }
        internal uint MaxSize { get; private set; }
        internal SNMPMsgFlags MsgFlags { get; set; }
        internal SNMPSecurityModes MsgSecurityMode { get; private set; }

        private SNMPGlobalData() { }
        internal SNMPGlobalData(uint id, uint size, SNMPMsgFlags flags, SNMPSecurityModes mode)
        {
            MsgID = id;
            MaxSize = size;
            MsgFlags = flags;
            MsgSecurityMode = mode;
        }

        /// <summary>
        /// raw is the header sequence's content, and four frames are read from it on one running
        /// index. Flags and security mode each take only the first content byte, and an empty frame
        /// for either returns null.
        /// </summary>
        internal static SNMPGlobalData Parse(List<byte> raw)
        {
            int index = 0;
            if (!Utils.CheckFrame(raw, SNMPFrame.Integer, ref index, out var frame, out var list)) return null;
            var result = new SNMPGlobalData();
            result.MsgID = Utils.GetReversedUInt(list);

            if (!Utils.CheckFrame(raw, SNMPFrame.Integer, ref index, out frame, out list)) return null;
            result.MaxSize = Utils.GetReversedUInt(list);

            if (!Utils.CheckFrame(raw, SNMPFrame.String, ref index, out frame, out list)) return null;
            if (list.Count == 0) return null;
            result.MsgFlags = (SNMPMsgFlags)list[0];

            if (!Utils.CheckFrame(raw, SNMPFrame.Integer, ref index, out frame, out list)) return null;
            if (list.Count == 0) return null;
            result.MsgSecurityMode = (SNMPSecurityModes)list[0];

            return result;
        }
        /// <summary>
        /// Returns the four frames without an enclosing sequence; getGlobalAuthenticationData adds
        /// that wrapper.
        /// </summary>
        internal List<byte> GetBytes()
        {
            var frame = new List<byte>();
            frame.AddRange(Utils.CreateFrame(SNMPFrame.Integer, Utils.SetReversedUInt64(MsgID)));
            frame.AddRange(Utils.CreateFrame(SNMPFrame.Integer, Utils.SetReversedUInt64(MaxSize)));
            // Flags are sent as a one-byte string and the security mode as a one-byte integer,
            // matching the single bytes Parse reads back.
            frame.AddRange(Utils.CreateFrame(SNMPFrame.String, (byte)MsgFlags));
            frame.AddRange(Utils.CreateFrame(SNMPFrame.Integer, (byte)MsgSecurityMode));
            return frame;
        }
    }
}

namespace QuadeDor
{
    /// <summary>
    /// Takes care of packets for SNMPv3 protocol
    /// </summary>
    internal class SNMPPacketV3 : SNMPPacketGetV1AndV2V3
    {
        /// <summary>
        /// WithoutAuthentication is the default value and stays in place when the Authenticated
        /// flag is absent.
        /// </summary>
        internal enum AuthenticationResult
        {
            WithoutAuthentication,
            NoPairUserPlusEngineID,
            UnexpectedEmptyMsgAuthData,
            WrongMsgAuthData,
            Success,
            Failed
        }
        /// <summary>
        /// WithoutEncryption is the default value and stays in place when the Encrypted flag is
        /// absent.
        /// </summary>
        internal enum DecriptionResult
        {
            WithoutEncryption,
            EncryptedDataMissed,
            PreAuthenticationFailed,
            WrongMsgPrivData,
            NoPairUserPlusEngineID,
            Success,
            Failed
        }

        /// <summary>
        /// The scoped data as it will be sent, either a plain sequence or an encrypted string
        /// frame. AddHeaderDataBytes saves it so Finalize can rebuild the message around it.
        /// </summary>
        private List<byte> _encryptedData;
        private ICryptOptionsProvider _cryptOptionsProvider;

        internal SNMPGlobalData GData { get; private set; }
        internal DecriptionResult Decrypted { get; private set; }
        internal SNMPAuthenticationData AData { get; private set; }
        internal AuthenticationResult Authenticated { get; private set; }
        internal string ContextEngineID { get; private set; }
        internal string ContextName { get; private set; }

        /// <summary>
        /// Used only by TryParse, which fills every other property from bytes.
        /// </summary>
        private SNMPPacketV3(ICryptOptionsProvider cryptOptionsProvider) : base(SNMPVersion.SNMPv3)
        {
            this._cryptOptionsProvider = cryptOptionsProvider;
        }
        internal SNMPPacketV3(SNMPFrame type, ICryptOptionsProvider cryptOptionsProvider, uint requestId, SNMPAuthenticationData aData, SNMPVariable variable) : base(SNMPVersion.SNMPv3, type, requestId, String.Empty, variable)
        {
            this._cryptOptionsProvider = cryptOptionsProvider;
            // The message ID reuses requestId, and the maximum size is UInt16.MaxValue/2 = 32767.
            // Only Reportable is set here; AddHeaderDataBytes adds Authenticated and Encrypted
            // when options exist.
            this.GData = new SNMPGlobalData(requestId, UInt16.MaxValue/2, SNMPMsgFlags.Reportable, SNMPSecurityModes.UserSecurityModel);
            this.AData = aData;
            // The context engine ID and context name copy AData's engine ID and user name, and a
            // null AData leaves both null.
            this.ContextEngineID = AData != null ? this.AData.MsgAutoritativeEngineID : null;
            this.ContextName = AData != null ? this.AData.MsgUserName : null;
        }

        /// <summary>
        /// Authentication and decryption failures are recorded in Authenticated and Decrypted
        /// instead of failing the parse. On a full success, data is replaced by the scoped data
        /// content and index points just past the context name.
        /// </summary>
        protected override bool TryParseHeaderData(ref List<byte> data, ref int index)
        {
            if (!Utils.CheckFrame(data, SNMPFrame.Sequence, ref index, out var sframe, out var frame)) return false;
            this.GData = SNMPGlobalData.Parse(frame);
            if (GData == null) return false;

            // internalIndex is the offset of the security-parameters content within data and is
            // the base for the authentication parameters' absolute offset.
            if (!Utils.CheckFrame(data, SNMPFrame.String, ref index, out sframe, out frame, out var internalIndex)) return false;
            this.AData = SNMPAuthenticationData.Parse(frame, out var internalIndexOfAuthParameters);
            if (AData == null) return false;

            CryptOptions cryptOptions = null;
            // The checks run in order, each needing the previous one to pass: non-empty
            // parameters, options known for user plus engine, then a length equal to
            // AuthParamsLength. cryptOptions stays null unless the lookup succeeds.
            if (GData.MsgFlags.HasFlag(SNMPMsgFlags.Authenticated))
            {
                if (AData.MsgAutenticationParameters.Count == 0) { Authenticated = AuthenticationResult.UnexpectedEmptyMsgAuthData; }
                else if (!_cryptOptionsProvider.TryGetDecryptOptions(AData.MsgUserName, AData.MsgAutoritativeEngineID, out cryptOptions)) { Authenticated = AuthenticationResult.NoPairUserPlusEngineID; }
                else if (AData.MsgAutenticationParameters.Count != cryptOptions.AuthParamsLength) { Authenticated = AuthenticationResult.WrongMsgAuthData; }
                else
                {
                    // Adding the two relative offsets gives the position of the authentication
                    // parameters in the full message that CheckHash receives.
                    internalIndex += internalIndexOfAuthParameters;
                    var hashIsCorrect = HashHelper.CheckHash(cryptOptions, AData.MsgAutoritativeEngineID, new ReadOnlyCollection<byte>(data), internalIndex);
                    Authenticated = hashIsCorrect ? AuthenticationResult.Success : AuthenticationResult.Failed;
                }
            }

            if (GData.MsgFlags.HasFlag(SNMPMsgFlags.Encrypted))
            {
                // Returning true without reading the context leaves ContextEngineID and
                // ContextName null. The status lets TryParse keep the packet.
                if (Authenticated != AuthenticationResult.Success) { Decrypted = DecriptionResult.PreAuthenticationFailed; return true; }
                // Eight bytes is the only privacy-parameter length accepted for decryption.
                if (AData.MsgPrivacyParameters.Count != 8) { Decrypted = DecriptionResult.WrongMsgPrivData; return true; }

                if (!Utils.CheckFrame(data, SNMPFrame.String, ref index, out sframe, out frame)) { Decrypted = DecriptionResult.EncryptedDataMissed; return true; }
                // tryDecrypt has already recorded why it failed in Decrypted, so the header is
                // reported as read.
                if (!tryDecrypt(cryptOptions, new ReadOnlyCollection<byte>(frame), out frame)) return true;

                int offset = 0;
                // The decrypted bytes must start with a sequence. If they don't, Decrypted is
                // already Success, so TryParse returns false.
                if (!Utils.CheckFrame(frame, SNMPFrame.Sequence, ref offset, out sframe, out var scopedPDUData)) return false;
                frame = scopedPDUData;
            }
            else
            {
                if (!Utils.CheckFrame(data, SNMPFrame.Sequence, ref index, out sframe, out frame)) return false;
            }

            // Later reads work on the scoped data content alone, so the buffer is swapped and the
            // index reset.
            index = 0;
            data = frame;
            if (!Utils.CheckFrame(data, SNMPFrame.String, ref index, out sframe, out var sendedData)) return false;
            this.ContextEngineID = Utils.EngineIdEncoding.GetString(sendedData.ToArray());

            if (!Utils.CheckFrame(data, SNMPFrame.String, ref index, out sframe, out sendedData)) return false;
            this.ContextName = System.Text.Encoding.ASCII.GetString(sendedData.ToArray());

            return true;
        }

        internal static bool TryParse(List<byte> data, ICryptOptionsProvider decryptProvider, out SNMPPacketV3 packet)
        {
            packet = new SNMPPacketV3(decryptProvider);
            // A packet whose decryption did not succeed has no scoped data to read; it is kept for
            // the caller to see its Decrypted status.
            return packet.TryParse(data) || (packet.Decrypted != DecriptionResult.WithoutEncryption && packet.Decrypted != DecriptionResult.Success);
        }

        /// <summary>
        /// InsertRange at position zero is applied name first, then engine ID, so the result is
        /// engine ID, name, then the existing PDU bytes, all wrapped in one sequence.
        /// </summary>
        protected override void AddHeaderDataBytes(ref List<byte> data)
        {
            data.InsertRange(0, Utils.CreateFrame(SNMPFrame.String, Encoding.ASCII.GetBytes(ContextName)));
            data.InsertRange(0, Utils.CreateFrame(SNMPFrame.String, Utils.EngineIdEncoding.GetBytes(ContextEngineID)));
            data = Utils.CreateFrame(SNMPFrame.Sequence, data);


            // Only a user plus engine pair known to the provider gets authentication. The
            // zero-filled authentication parameters give the message its final length before
            // Finalize hashes it.
            if (_cryptOptionsProvider.TryGetDecryptOptions(AData.MsgUserName, AData.MsgAutoritativeEngineID, out var cryptOptions))
            {
                GData.MsgFlags |= SNMPMsgFlags.Authenticated;
                
                AData.MsgAutenticationParameters = Enumerable.Repeat((byte)0, cryptOptions.AuthParamsLength).ToList();
                AData.MsgPrivacyParameters = Enumerable.Repeat((byte)0, 8).ToList();

                // If encryption fails, or the provider is neither Rijndael nor DES, the plain
                // sequence is sent with only the Authenticated flag set.
                if (tryEncrypt(data, cryptOptions, out var encrypted))
                {
                    GData.MsgFlags |= SNMPMsgFlags.Encrypted;
                    data = encrypted;

                    // The ciphertext is carried as a string frame, which is the frame type
                    // TryParseHeaderData reads when Encrypted is set.
                    data = Utils.CreateFrame(SNMPFrame.String, data);
                }
            }
            // Saved before the header is prepended, because Finalize rebuilds the header with the
            // real hash.
            _encryptedData = data;

            // Without options for the pair, the flags stay Reportable and the parameters keep
            // whatever AData holds, which is empty lists when AData came from the public
            // constructor.
            data = getGlobalAuthenticationData(data);
        }

        /// <summary>
        /// Order on the wire: header sequence, then security parameters as a string holding a
        /// sequence, then the scoped or encrypted data.
        /// </summary>
        private List<byte> getGlobalAuthenticationData(List<byte> data)
        {
            var globalData = Utils.CreateFrame(SNMPFrame.Sequence, GData.GetBytes());
            globalData.AddRange(Utils.CreateFrame(SNMPFrame.String, AData.GetBytes()));
            globalData.AddRange(data);
            return globalData;
        }

        /// <summary>
        /// data is hashed as given, still holding the zero placeholders. The message is then
        /// rebuilt from _encryptedData with the new parameters, and AddVersionBytes and
        /// AddPacketFrameBytes are applied in that order.
        /// </summary>
        protected override void Finalize(ref List<byte> data)
        {
            if (_cryptOptionsProvider.TryGetDecryptOptions(AData.MsgUserName, AData.MsgAutoritativeEngineID, out var cryptOptions))
            {
                AData.MsgAutenticationParameters = HashHelper.ComputeHash(cryptOptions, AData.MsgAutoritativeEngineID, data);
            }
            
            data = getGlobalAuthenticationData(_encryptedData);

            AddVersionBytes(ref data);
            AddPacketFrameBytes(ref data);
        }

        /// <summary>
        /// Only the Rijndael and DES helpers are tried. Any other provider type, or a helper
        /// returning false, sets Decrypted to Failed. An empty privacy-parameter list throws
        /// instead of returning a status.
        /// </summary>
        private bool tryDecrypt(CryptOptions cryptOptions, ReadOnlyCollection<byte> encryptedData, out List<byte> decryptedData)
        {
            decryptedData = null;
            if (AData.MsgPrivacyParameters.Count == 0) throw new InvalidOperationException("decrpting on empty MsgPrivacyParameters");
            if (AData.MsgPrivacyParameters.Count != 8) { Decrypted = DecriptionResult.WrongMsgPrivData; return false; }
            if (cryptOptions == null) { Decrypted = DecriptionResult.NoPairUserPlusEngineID; return false; }

            var success = false;
            if (cryptOptions.SymmetricProvider is Rijndael) success = HashHelper.TryDecryptAES(cryptOptions, encryptedData, AData, out decryptedData);
            else if (cryptOptions.SymmetricProvider is DES) success = HashHelper.TryDecryptDES(cryptOptions, encryptedData, AData, out decryptedData);
            if (!success) { Decrypted = DecriptionResult.Failed; return false; }

            Decrypted = DecriptionResult.Success;
            return true;
        }
        /// <summary>
        /// Returns false for any provider type other than Rijndael or DES, with encryptedData left
        /// as an empty list.
        /// </summary>
        private bool tryEncrypt(List<byte> decryptedData, CryptOptions cryptOptions, out List<byte> encryptedData)
        {
            encryptedData = new List<byte>();
            if (cryptOptions.SymmetricProvider is Rijndael) return HashHelper.TryEncryptAES(cryptOptions, decryptedData, AData, out encryptedData);
            return (cryptOptions.SymmetricProvider is DES) && HashHelper.TryEncryptDES(cryptOptions, decryptedData, AData, out encryptedData);
        }
    }
}
