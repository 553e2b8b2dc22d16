/*
 * Root tree node that owns an SNMP worker and a request manager built on that worker, and routes
 * received packets to child devices. onInit creates the worker, hooks its three packet events,
 * wraps it in the manager and starts both. A change to local_ip or trap_port restarts them, and
 * onDisable or Release unhook and stop them. Version 3 packets must pass their flagged security
 * checks before routing. The node also builds decryption options from its SNMPUser children.
 */
using System;
using System.Security.Cryptography;
using JaldeRen;
using DRAREREX.Misc;
using System.Threading;
using QuadeDor.snmpwrapper_run.Properties;

namespace QuadeDor
{
  internal class SNMPRoot : SNMPTreeBase, ICryptOptionsProvider, IRequestRegistrator
  {
    /// <summary>
    /// Codes read from a user's auth_model parameter: 0 selects MD5 and 1 selects SHA1.
    /// </summary>
    private enum AuthModels : byte
    {
      MD5 = 0,
      SHA1
    }

    /// <summary>
    /// Codes read from a user's priv_proto parameter, 0 to 3; the AES entries differ only in key
    /// size.
    /// </summary>
    private enum PrivProtos : byte
    {
      DES = 0,
      AES,
      AES192,
      AES256
    }

    /// <summary>
    /// Both stay null until onInit; the helpers check for null, so they can run earlier.
    /// </summary>
    private SNMPWorker _snmpWorker = null;
    private SNMPRequestManager _snmpRequestManager = null;

    public SNMPRoot(string sId, CreateChildDelegate createDelegate)
      : base(sId, createDelegate)
    { }

    #region ICryptOptionsProvider Members

    /// <summary>
    /// Takes the first SNMPUser child whose user_name and engine_id equal the arguments and maps
    /// its codes to new algorithm objects. For example, auth_model 1 and priv_proto 2 give SHA1,
    /// HMACSHA1, auth key length 12 and 192-bit Rijndael in CFB mode without padding.
    /// </summary>
    public bool TryGetDecryptOptions(string userName, string engineId, out CryptOptions options)
    {
      options = null;

      SNMPUser user = FindFirstChild<SNMPUser>(u => 
        u.DrarerexParams.GetParam("user_name") == userName && 
        u.DrarerexParams.GetParam("engine_id") == engineId);
      if (user == null)
        return false;

      byte authModelCode = user.DrarerexParams.GetParamAsByte("auth_model");
      // Enum.IsDefined accepts this byte because it matches the enums' underlying type; another
      // integer type would throw.
      if (!Enum.IsDefined(typeof(AuthModels), authModelCode)) return false;

      byte privProto = user.DrarerexParams.GetParamAsByte("priv_proto");
      if (!Enum.IsDefined(typeof(PrivProtos), privProto)) return false;

      HashAlgorithm hashAlg;
      HMAC hmac;
      int authKeyLength;

      switch ((AuthModels)authModelCode)
      {
        case AuthModels.MD5:
          hashAlg = MD5.Create();
          hmac = new HMACMD5();
          authKeyLength = 12;
          break;
        case AuthModels.SHA1:
          hashAlg = SHA1.Create();
          hmac = new HMACSHA1();
          authKeyLength = 12;
          break;
        default:
          return false;
      }

      SymmetricAlgorithm symmetricAlg;

      switch ((PrivProtos)privProto)
      {
        case PrivProtos.DES:
          symmetricAlg = DES.Create();
          break;
        case PrivProtos.AES:
            symmetricAlg = Rijndael.Create();
            symmetricAlg.KeySize = 128;
            symmetricAlg.Mode = CipherMode.CFB;
            symmetricAlg.Padding = PaddingMode.None;
            break;
        case PrivProtos.AES192:
          symmetricAlg = Rijndael.Create();
          symmetricAlg.KeySize = 192;
          symmetricAlg.Mode = CipherMode.CFB;
          symmetricAlg.Padding = PaddingMode.None;
          break;
        case PrivProtos.AES256:
          symmetricAlg = Rijndael.Create();
          symmetricAlg.KeySize = 256;
          symmetricAlg.Mode = CipherMode.CFB;
          symmetricAlg.Padding = PaddingMode.None;
          break;
        default:
          return false;
      }

      options = new CryptOptions(hashAlg, hmac, authKeyLength, symmetricAlg,
        user.DrarerexParams.GetParam("auth_pass"),
        user.DrarerexParams.GetParam("priv_pass"));

      return true;
    }

    #endregion

    private void initWorker()
    {
      // Both parts are stopped first, because this also runs on parameter changes while they are
      // running.
      deinitWorker();

      Thread.Sleep(1000);

      string info = string.Empty;

      // Start writes failure text into info; on failure the request manager stays stopped and the
      // message carries that text.
      if (_snmpWorker.Start(DrarerexParams.GetParam("local_ip"), ref info,
        DrarerexParams.GetParamAsInt32("trap_port")))
      {
        _snmpRequestManager.Start();

        sendSystemMessage(Resources.INIT_COMPLETED);
      }
      else
      {
        Msg systMessage = new Msg(CoreType, CoreId, "SYSTEM_MESSAGE");

        systMessage.SetParam("param0", Resources.INIT_FAILED);
        systMessage.SetParam("info", info);

        SendMessage(systMessage);
      }
    }

    private void deinitWorker()
    {
      if (_snmpWorker != null)
        _snmpWorker.Stop();

      if (_snmpRequestManager != null)
        _snmpRequestManager.Stop();
    }

    private void subscribeWorker()
    {
      if (_snmpWorker != null)
      {
        _snmpWorker.OnPacketTrapV1Received += onPacketReceived;
        _snmpWorker.OnPacketGetV1AndV2Received += onPacketReceived;
        _snmpWorker.OnPacketV3Received += onPacketReceived;
      }
    }

    private void unsubscribeWorker()
    {
      if (_snmpWorker != null)
      {
        _snmpWorker.OnPacketTrapV1Received -= onPacketReceived;
        _snmpWorker.OnPacketGetV1AndV2Received -= onPacketReceived;
        _snmpWorker.OnPacketV3Received -= onPacketReceived;
      }
    }

    protected override void onInit(Msg message)
    {
      // The worker must exist before subscribing, because subscribeWorker skips a null worker, and
      // the manager is built on it before initWorker starts both.
      base.onInit(message);

      _snmpWorker = new SNMPWorker(this);

      subscribeWorker();

      _snmpRequestManager = new SNMPRequestManager(_snmpWorker);

      initWorker();
    }

    protected override void onSetParams(Msg oldParams)
    {
      // Parameters are compared as strings, and only an address or port change restarts the
      // worker.
      if (oldParams.GetParam("local_ip") != DrarerexParams.GetParam("local_ip") ||
          oldParams.GetParam("trap_port") != DrarerexParams.GetParam("trap_port"))
      {
        initWorker();
      }
    }

    protected override void onDisable()
    {
      base.onDisable();

      // Handlers are unhooked before the worker stops, so no packet reaches the devices during
      // shutdown.
      unsubscribeWorker();
      deinitWorker();
    }

    /// <summary>
    /// Non-trap packets always pass; a trap whose enterprise OID is null or has an empty digest is
    /// reported with its version and rejected.
    /// </summary>
    private bool checkTrapPacket(SNMPPacket packet)
    {
      // An absent enterprise OID is parsed as an empty one.
      if (packet.IsTrap && string.IsNullOrEmpty(packet.Enterprise?.GetDigestString()))
      {
        sendSystemMessage(string.Format(Resources.OID_NOT_PRESENT_FORMAT, packet.Version));
        return false;
      }

      return true;
    }

    /// <summary>
    /// Each check runs only when the message flags request it. Authentication is checked before
    /// decryption, and either failure reports the result text under two keys and drops the packet.
    /// </summary>
    private void onPacketReceived(object sender, PacketEventArgs<SNMPPacketV3> e)
    {
      if (e.Packet.GData.MsgFlags.HasFlag(SNMPMsgFlags.Authenticated) && e.Packet.Authenticated != SNMPPacketV3.AuthenticationResult.Success)
      {
        Msg systMessage = new Msg(CoreType, CoreId, "SYSTEM_MESSAGE");

        systMessage.SetParam("param0", Resources.AUTHENTIFICATION_FAILED);
        systMessage.SetParam("auth_error", e.Packet.Authenticated.ToString());
        systMessage.SetParam("param2", e.Packet.Authenticated.ToString());

        SendMessage(systMessage);

        return;
      }

      if (e.Packet.GData.MsgFlags.HasFlag(SNMPMsgFlags.Encrypted) && e.Packet.Decrypted != SNMPPacketV3.DecriptionResult.Success)
      {
        Msg systMessage = new Msg(CoreType, CoreId, "SYSTEM_MESSAGE");

        systMessage.SetParam("param0", Resources.DECRYPTION_FAILED);
        systMessage.SetParam("decr_error", e.Packet.Decrypted.ToString());
        systMessage.SetParam("param2", e.Packet.Decrypted.ToString());

        SendMessage(systMessage);

        return;
      }

      // Routes to the first device whose IsNeedProcess accepts the sender address and enterprise
      // OID; with no match, the packet is dropped silently.
      SNMPDevice current = FindFirstChild<SNMPDevice>(dev => dev.IsNeedProcess(e.AgentAddress, e.Packet.Enterprise));

      if (current != null)
      {
        // Non-traps go to ProcessPacket; traps must pass checkTrapPacket and are passed on with
        // the sender address.
        if (!e.Packet.IsTrap)
          current.ProcessPacket(e.Packet);
        else if (checkTrapPacket(e.Packet))
          current.ProcessTrapPacket(e.Packet, e.AgentAddress);
      }
    }

    private void onPacketReceived(object sender, PacketEventArgs<SNMPPacketGetV1AndV2V3> e)
    {
      SNMPDevice current = FindFirstChild<SNMPDevice>(dev => dev.IsNeedProcess(e.AgentAddress, e.Packet.Enterprise));

      if (current != null)
      {
        if (!e.Packet.IsTrap)
          current.ProcessPacket(e.Packet);
        else if (checkTrapPacket(e.Packet))
          current.ProcessTrapPacket(e.Packet, e.AgentAddress);
      }
    }

    private void onPacketReceived(object sender, PacketEventArgs<SNMPPacketTrapV1> e)
    {
      e.Packet.Enterprise?.GetDigestString();

      // Version 1 traps are matched by the agent address inside the packet, not the sender address
      // from the event.
      SNMPDevice current = FindFirstChild<SNMPDevice>(dev => dev.IsNeedProcess(e.Packet.AgentAddress, e.Packet.Enterprise));

      if (current != null)
      {
        if (checkTrapPacket(e.Packet))
          current.ProcessTrapPacket(e.Packet);
      }
    }

    #region IRequestRegistrator Members

    public void Register(IRequestable item, bool isAdding)
    {
      // Throws if called before onInit, because the manager is created there.
      _snmpRequestManager.Register(item, isAdding);
    }

    #endregion

    public override void Release()
    {
      unsubscribeWorker();
      deinitWorker();
    }
  }
}
