/*
 * Acts as the root node of the device tree: it owns the identification server, feeds user and
 * biometric data into the template cache, answers face-identity requests from extension sessions,
 * and discovers new devices on the network. Configuration flows in through onInit and onSetParams,
 * both ending in setupIdentServerParameters, which restarts the server and reapplies match
 * settings only for what changed. A SEARCH message starts a background thread that finds devices,
 * skips serials already owned by child controllers, reads each new device's parameters and sends a
 * create-object message per recognised type. InitSDK must run in onInit before any search, since
 * the search appends to the list it creates, and onSearchCompleted disposes and clears that list
 * after each run.
 */
namespace QuadeDor
{
  using TorlaRel;
  using TorlaRel.DeviceSDK;
  using ExtensionLib;
  using DRAREREX.Misc;
  using QuadeDor.bsveins_run.Properties;
  using SharpHandlers;
  using JaldeRen;
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Linq;
  using System.Net;
  using System.Net.NetworkInformation;
  using System.Net.Sockets;
  using System.Threading;

  internal class Root : BsTreeBase
  {
    /// <summary>
    /// Created in the constructor and set to null by Release, so AddIdentController and
    /// RemoveIdentController are only usable between the two.
    /// </summary>
    private IdentificationServer _identServer;
    private DeviceManager _rootDeviceManager;
    private List<AbstractDevice> _newDevices;
    private Thread _searchThread;
    /// <summary>
    /// Counts every PERSON_PALMS and PERSON_FACES message received, including those for unknown
    /// person ids; they are only reported in the PERSON_PALMS_SENT summary and never reset.
    /// </summary>
    private int _reactsWithPalmsCount;
    private int _reactsWithFacesCount;

    protected override void onExtentionSessionStarted(ISession session, Msg message)
    {
    }

    /// <summary>
    /// Only CHECK_FACE_IDENTITY is answered; every other action returns without a reply.
    /// </summary>
    protected override void onExtentionSessionMessage(ISession session, Msg message)
    {
      if (!(message.Action == "CHECK_FACE_IDENTITY"))
        return;
      int faceUser;
      try
      {
        // Any exception from identification is mapped to -2, so the session always receives a
        // SESSION_FACE_DATA reply carrying some face_user value.
        faceUser = Utils.IdentifyByFace(message.GetParam("face_template"));
      }
      catch
      {
        faceUser = -2;
      }
      this.sendExtentionMessage(session, "SESSION_FACE_DATA", new Dictionary<string, object>()
      {
        ["face_user"] = faceUser
      });
    }

    /// <summary>
    /// Each access returns SprParser.Get(), the same instance used directly at the end of
    /// onMessage.
    /// </summary>
    internal SprParser SPR => SprParser.Get();

    public Root(string id, CreateChildDelegate creator)
      : base(id, creator)
    {
      this._identServer = new IdentificationServer();
      // Server messages are forwarded as system messages formatted through IdentifyServerFmt.
      this._identServer.OnServerMessage += new EventHandler<MessageArgs>(this._identServer_OnServerMessage);
      this.initExtentionManager();
    }

    private void _identServer_OnServerMessage(object sender, MessageArgs e)
    {
      this.SendSysMessage(string.Format(Resources.IdentifyServerFmt, e.Message));
    }

    /// <summary>
    /// Child controllers are released first, then the template cache, then the identification
    /// server, device manager and face SDK. After this, _identServer is null.
    /// </summary>
    public override void Release()
    {
      this.FindAllChildren<Controller>(c => true).ForEach(c => ((IntellectMessageHandler) c).Release());
      TemplatesCacheHelper.Get().Shutdown();
      this._identServer.Stop();
      this._identServer = null;
      if (this._rootDeviceManager != null)
        this._rootDeviceManager.Dispose();
      this._newDevices = null;
      Utils.UninitFaceMathSDK();
    }

    /// <summary>
    /// Server options and match options are handled independently, so a change to one does not
    /// restart or reconfigure the other.
    /// </summary>
    private void setupIdentServerParameters(bool serverOptionsChanged, bool matchOptionsChanged)
    {
      if (serverOptionsChanged)
      {
        // The server is stopped before validation, so invalid or disabled settings leave it
        // stopped rather than running with the old values.
        this._identServer.Stop();
        // Returning here also skips the match-level setup below, even when matchOptionsChanged is
        // true.
        if (this.DrarerexParams.GetParam("ident_use") != "1")
          return;
        IPAddress identIp;
        ushort identPort;
        // Settings are accepted only if ident_ip parses, ident_port parses as a nonzero ushort,
        // and the address equals an IPv4 unicast address of a network interface that is up. For
        // example, a port of 0 or 70000 fails, the latter because it exceeds 65535.
        if (!IPAddress.TryParse(this.DrarerexParams.GetParam("ident_ip"), out identIp) || !ushort.TryParse(this.DrarerexParams.GetParam("ident_port"), out identPort) || (identPort == 0 || !NetworkInterface.GetAllNetworkInterfaces().Where<NetworkInterface>(ni => ni.OperationalStatus == OperationalStatus.Up).SelectMany<NetworkInterface, IPAddress>(ni => ni.GetIPProperties().UnicastAddresses.Where<UnicastIPAddressInformation>(ua => ua.Address.AddressFamily == AddressFamily.InterNetwork).Select<UnicastIPAddressInformation, IPAddress>(ai => ai.Address)).ToList<IPAddress>().Any<IPAddress>(a => a.Equals(identIp))))
        {
          this.SendSysMessage(Resources.InvalidIdentifyServerSettings);
          return;
        }
        this._identServer.Work(identIp, identPort);
      }
      if (!matchOptionsChanged)
        return;
      // HIGHEST is the fallback: a non-numeric level, or a number outside the enum's defined
      // values, keeps it. Antifake is enabled only for the exact string "1".
      PVSWrapper.MatchLevel matchLevel = PVSWrapper.MatchLevel.HIGHEST;
      int matchLevelValue;
      if (int.TryParse(this.DrarerexParams.GetParam("ident_match_level"), out matchLevelValue) && Enum.IsDefined(typeof (PVSWrapper.MatchLevel), matchLevelValue))
        matchLevel = (PVSWrapper.MatchLevel) matchLevelValue;
      TemplatesCacheHelper.Get().SetupParameters(matchLevel, this.DrarerexParams.GetParam("ident_antifake") == "1");
    }

    internal void AddIdentController(Controller controller)
    {
      this._identServer.AddController(controller);
    }

    internal void RemoveIdentController(Controller controller)
    {
      this._identServer.RemoveController(controller);
    }

    protected override void onInit(Msg message)
    {
      // Parses the listed configuration sections, subscribes to user changes, and logs how many
      // users have a non-empty fingerprint parameter. It then creates the SDK objects and applies
      // both server and match settings unconditionally.
      this.SPR.ParseSPRConfig(message, "time_zones", "access_levels", "accounts", "departments", "holidays");
      this.SPR.OnUserDynamic += new EventHandler<DynamicArgs<User>>(this.onUserDynamic);
      int fingerprintUsers = this.SPR.IntellectUsers.Count<KeyValuePair<string, User>>(u => u.Value.ExtendedParams["torlarel2_fingerprint"].Length != 0);
      Trace.WriteLine(string.Format("bsveins: Number of users with fingerprints: {0}", fingerprintUsers));
      this.InitSDK();
      this.setupIdentServerParameters(true, true);
    }

    private void onUserDynamic(object sender, DynamicArgs<User> e)
    {
      try
      {
        // Receives both old and new objects, so additions, edits and removals all pass through the
        // cache here.
        TemplatesCacheHelper.Get().UpdateUser(e.ObjOld, e.ObjNew);
      }
      catch (Exception ex)
      {
        // The old object's id is preferred for reporting; the new one is used when the old is
        // null.
        string userId = e.ObjOld != null ? e.ObjOld.Id : e.ObjNew?.Id;
        Trace.WriteLine("bsveins ERROR: user (id = " + userId + ") has invalid biometric data.\n Error message: " + ex.Message);
        this.SendSysMessage(string.Format(Resources.InvalidBiometricDataFmt, userId));
      }
      // A removal (new object null) stops here. Otherwise templates are added to the collection
      // even if the cache update above failed.
      if (e.ObjNew == null)
        return;
      Utils.AddUserTemplatesToCollection(e.ObjNew);
    }

    protected override void onSetParams(Msg oldParams)
    {
      // The base call runs first so DrarerexParams already holds the new values when compared
      // against oldParams.
      base.onSetParams(oldParams);
      bool serverOptionsChanged = !Utils.IsAllParamEqual(oldParams, this.DrarerexParams, "ident_use", "ident_ip", "ident_port");
      bool matchOptionsChanged = !Utils.IsAllParamEqual(oldParams, this.DrarerexParams, "ident_antifake", "ident_match_level");
      this.setupIdentServerParameters(serverOptionsChanged, matchOptionsChanged);
    }

    protected override void onMessage(Msg message)
    {
      string action = message.Action;
      switch (action)
      {
        case "PERSON_PALMS":
          // Incremented before the user lookup, so reactions for unknown person ids are counted
          // too.
          ++this._reactsWithPalmsCount;
          User user;
          if (!this.SPR.IntellectUsers.TryGetValue(message.GetParam("person_id"), out user))
            break;
          try
          {
            TemplatesCacheHelper.Get().SetupUser(user, message.GetParam("palm_veins"));
          }
          catch (Exception ex)
          {
            Trace.WriteLine("bsveins ERROR: user (id = " + user.Id + ") has invalid biometric data.\n Error message: " + ex.Message);
            this.SendSysMessage(string.Format(Resources.InvalidBiometricDataFmt, user.Id));
          }
          break;
        case "PERSON_FACES":
          ++this._reactsWithFacesCount;
          User user2;
          if (!this.SPR.IntellectUsers.TryGetValue(message.GetParam("person_id"), out user2))
            break;
          // Overwrites the user's stored face parameter with the received value before its
          // templates are added.
          user2.ExtendedParams["torlarel_face"] = message.GetParam("torlarel_face");
          Utils.AddUserTemplatesToCollection(user2);
          break;
        case "PERSON_PALMS_SENT":
          this.SendSysMessage(Resources.SyncBiometricsAreSynced);
          Trace.WriteLine(string.Format("bsveins: Total users: {0}", message.GetParamAsInt32("TotalPersonsCount")));
          Trace.WriteLine(string.Format("bsveins: Number of users with palm templates: {0}", message.GetParamAsInt32("PersonsWithPalms")));
          Trace.WriteLine(string.Format("bsveins: Number of users with face templates: {0}", message.GetParamAsInt32("PersonsWithFace")));
          Trace.WriteLine(string.Format("bsveins: Received {0} reactions with palm templates", this._reactsWithPalmsCount));
          Trace.WriteLine(string.Format("bsveins: Real number of users with palms in cache: {0}", TemplatesCacheHelper.Get().GetUsersCount()));
          Trace.WriteLine(string.Format("bsveins: Received {0} reactions with face templates", this._reactsWithFacesCount));
          // Explicit collection after the bulk template transfer has finished.
          GC.Collect();
          break;
        case "SEARCH":
          // Only one search runs at a time; a second SEARCH while the thread is alive just reports
          // that a search is in progress.
          if (this._searchThread == null || !this._searchThread.IsAlive)
          {
            this._searchThread = new Thread(new ThreadStart(this.SearchDevicesSDK));
            this._searchThread.Start();
            this.SendSysMessage(Resources.SearchBegun);
          }
          else
            this.SendSysMessage(Resources.SearchAlreadyInProgress);
          break;
      }
      // Every message reaches this call, including unhandled actions and the early breaks for
      // unknown person ids.
      SprParser.Get().OnDynamic(message, this.MessageSender);
    }

    /// <summary>
    /// Runs on the search thread. Each device is connected with its stored address and port and a
    /// third argument of 15, and its parameters are read if supported. If the connection fails,
    /// currentParams stays empty but the device is still processed by type.
    /// </summary>
    private void onSearchCompleted()
    {
      int createdCount = 0;
      foreach (AbstractDevice newDevice in this._newDevices)
      {
        string controllerType;
        List<DSDK_SYS_PARAMETER> currentParams = new List<DSDK_SYS_PARAMETER>();
        Dictionary<string, object> sysParamList = new Dictionary<string, object>();
        if (newDevice.Connect(newDevice.Address, new ushort?(newDevice.Port), (ushort) 15))
        {
          Trace.WriteLine(string.Format("Connection to {0} is established!", newDevice.ToString()));
          if (newDevice.HasFeature(Features.GetSysParams))
            newDevice.GetSystemParameters(ref currentParams);
          newDevice.Disconnect();
        }
        else
          Trace.WriteLine(string.Format("bsveins root: Connection to {0} is failed with error: {1}", newDevice.Address, newDevice.LastError));
        // Maps device type to controller type and parameter dictionary. Quasar_7 and KeyPass keep
        // an empty dictionary, and both UniPass Pro types reuse the Quasar mapping.
        switch (newDevice.Type)
        {
          case DSDKTypes.DSDK_Type_Torlarel_UniPass2:
            sysParamList = UniPass.GetUpdateParamsDictionary(currentParams);
            controllerType = "BSVEINS_UNIPASS";
            break;
          case DSDKTypes.DSDK_Type_Torlarel_PVWTC2:
            sysParamList = WTC.GetUpdateParamsDictionary(currentParams);
            controllerType = "BSVEINS_WTC";
            break;
          case DSDKTypes.DSDK_Type_Torlarel_4:
            sysParamList = BS4.GetUpdateParamsDictionary(currentParams);
            controllerType = "BSVEINS_BS4";
            break;
          case DSDKTypes.DSDK_Type_Torlarel_5M:
            sysParamList = BS5M.GetUpdateParamsDictionary(currentParams);
            controllerType = "BSVEINS_BS5M";
            break;
          case DSDKTypes.DSDK_Type_Torlarel_ProxE:
            sysParamList = ProxE.GetUpdateParamsDictionary(currentParams);
            controllerType = "BSVEINS_PROXE";
            break;
          case DSDKTypes.DSDK_Type_Torlarel_Quasar:
            sysParamList = Quasar.GetUpdateParamsDictionary(currentParams);
            controllerType = "BSVEINS_QUASAR";
            break;
          case DSDKTypes.DSDK_Type_Torlarel_Quasar_7:
            controllerType = "BSVEINS_QUASAR_7";
            break;
          case DSDKTypes.DSDK_Type_Torlarel_UniPass_Pro:
            sysParamList = Quasar.GetUpdateParamsDictionary(currentParams);
            controllerType = "BSVEINS_UNIPASS_PRO";
            break;
          case DSDKTypes.DSDK_Type_Torlarel_UniPass_Pro_2:
            sysParamList = Quasar.GetUpdateParamsDictionary(currentParams);
            controllerType = "BSVEINS_UNIPASS_PRO_2";
            break;
          case DSDKTypes.DSDK_Type_Torlarel_KeyPass:
            controllerType = "BSVEINS_KEYPASS";
            break;
          default:
            string firmware;
            newDevice.GetFirmware(out firmware);
            Trace.WriteLine(string.Format("bsveins Found unknown device: \r\n\t Serial {0} \r\n\t Firmware {1}", newDevice.Serial, firmware));
            // Unknown types are logged with serial and firmware and skipped, so they are neither
            // created nor counted. For example, three found devices with one unknown type report a
            // result of 2.
            continue;
        }
        // Serial, address and port are added after the mapping, so a mapping that already contains
        // one of these keys would make Add throw.
        sysParamList.Add("serial", newDevice.Serial);
        sysParamList.Add("ip", newDevice.Address);
        sysParamList.Add("ip_port", newDevice.Port);
        TreeBase.SendMessage(CoreMessageHelper.GetCreateObjectMessage(controllerType, base.CoreId, sysParamList));
        ++createdCount;
      }
      this.SendSysMessage(string.Format(Resources.SearchResultFmt, createdCount));
      // Devices are disposed and the list emptied so the next search starts with none pending.
      this._newDevices.ForEach(d => d.Dispose());
      this._newDevices.Clear();
    }

    private void InitSDK()
    {
      this._rootDeviceManager = new DeviceManager();
      // The list is kept for the node's lifetime and reused by each search.
      this._newDevices = new List<AbstractDevice>();
    }

    private void SearchDevicesSDK()
    {
      // A new manager replaces the field on each search and is disposed at the end of this method,
      // after onSearchCompleted has finished using the devices created with its HLib.
      this._rootDeviceManager = new DeviceManager();
      // Collects serials from child controllers (the false argument is passed to FindAllChildren),
      // casting each serial setting to uint for comparison with found serials.
      List<uint> knownSerials = this.FindAllChildren<Controller>(c => true, false).Select<Controller, uint>(x => (uint) x.DrarerexParams.GetParamAsInt32("serial")).ToList<uint>();
      List<DeviceInfo> foundDevices = new List<DeviceInfo>();
      this._rootDeviceManager.Search(ref foundDevices);
      foreach (DeviceInfo deviceInfo in foundDevices)
      {
        // Found devices whose serial already belongs to a controller are only logged, so a
        // repeated search creates objects only for devices not yet known.
        if (!knownSerials.Contains(deviceInfo.Device.serial))
        {
          uint deviceId = this._rootDeviceManager.AddDevice(deviceInfo.Device.type, 0U);
          AbstractDevice device = DeviceFactory.CreateDevice(deviceInfo.Device.type, this._rootDeviceManager.HLib, deviceId);
          device.Address = deviceInfo.Device.addr;
          device.Port = deviceInfo.Device.port;
          device.Serial = deviceInfo.Device.serial;
          this._newDevices.Add(device);
        }
        else
          Trace.WriteLine(string.Format("bsveins: Device with serial {0} already exist", deviceInfo.Device.serial));
      }
      this.onSearchCompleted();
      this._rootDeviceManager.Dispose();
    }
  }
}
