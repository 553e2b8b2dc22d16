using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using DRAREREX.Misc;
using QuadeDor.modbuswrapper_run;
using QuadeDor.Transport;
using System.Diagnostics;
using JaldeRen;
using System.Net;
using System.IO;
using QuadeDor.modbuswrapper_run.Protocol;
using Newtonsoft.Json;

namespace QuadeDor
{
  internal class ModbusDevice : ModbusTreeBase
  {
    internal bool Connected { get; private set; }
    internal ChannelOptions ChannelOptions { get; private set; }
    internal byte? Address { get; private set; }
    private List<byte> _devSpecInfo;
    /// <summary>
    /// Valid unit addresses are 1..247 (0x01..0xF7); anything else leaves Address null.
    /// </summary>
    private static readonly byte ADDRESS_MIN = 0x1;
    private static readonly byte ADDRESS_MAX = 0xF7;

    internal ModbusDevice(Msg prms) : base(prms)
    {
      Address = null;
      ChannelOptions = null;

      _devSpecInfo = null;
      Connected = false;
    }
    protected override void onInit(Msg message)
    {
      base.onInit(message);
      SetupAddressAndOptions();
    }
    /// <summary>
    /// Reapplies parameters, then tells every child register that inits have passed so each
    /// re-registers its polling.
    /// </summary>
    internal void Reinit()
    {
      SetupAddressAndOptions();
      FindAllChildren<RegisterBase>(false).ForEach(reg => reg.onInistPassed());
    }

    /// <summary>
    /// Info bytes are dropped so the next successful read re-requests the server id.
    /// </summary>
    internal void ProcessLinkLost()
    {
      SendMessage("DISCONNECTED", "");
      _devSpecInfo = null;
      Connected = false;
    }
    /// <summary>
    /// Only the first successful read after a disconnect sends the server-id request and CONNECTED.
    /// </summary>
    internal async Task ProcessRegisterValueRead(ITransport transport)
    {
      if(!Connected)
      {
        // Set before the await so overlapping reads do not issue a second server-id request.
        Connected = true;

        ModbusRequest request = new ModbusRequest(Protocol.Commands.READ_SERVER_ID);
        ModbusResponse response =
          await transport.Execute<ModbusResponse>(request,
            ModbusResponse.Convert);

        // A failed or unanswered id request still counts as connected; the info list is just left
        // empty.
        if (response == null || response.Error.HasValue)
        {
          Trace.WriteLine("modbus trace. Dev " + CoreId + " info request failed: " +
            (response == null ? "not answer" : ((Protocol.Errors)response.Error.Value).ToString()));
          _devSpecInfo = new List<byte>();
        }
        else
        {
          _devSpecInfo = response.Data.ToList();
        }
        SendMessage("CONNECTED", "");
      }
    }
    /// <summary>
    /// Only TCP options depend on the local address; a new options object is built so equality with
    /// the registered channel changes.
    /// </summary>
    internal void ProcessChangeLocalIp(IPAddress actualIp)
    {
      if (Address.HasValue && ChannelOptions != null &&
        (ChannelOptions is TcpChannelOptions))
      {
        TcpChannelOptions prevOptions = ChannelOptions as TcpChannelOptions;
        ChannelOptions = new TcpChannelOptions(actualIp,
          prevOptions.Hub.Address, (UInt16)prevOptions.Hub.Port,
          prevOptions.Period, prevOptions.Timeout);
      }
    }
    
    internal bool SetupAddressAndOptions()
    {
      Int32 _address = DrarerexParams.GetParamAsInt32("address");
      // Example: address 300 or 0 gives null and triggers INCORRECT_DEVICE_ID below.
      byte? newAddress = (_address < ADDRESS_MIN || _address > ADDRESS_MAX) ?
        (byte?)null : (byte)_address;

      Int32 period = DrarerexParams.GetParamAsInt32("period");
      Int32 responseTimeout = DrarerexParams.GetParamAsInt32("timeout");

      ChannelOptions newOptions = null;
      IPAddress deviceAddress;
      UInt16 devicePort;

      // Protocol 0 means TCP; any other value takes the serial settings from the root.
      if (DrarerexParams.GetParamAsInt32("protocol") == 0)
      {
        // Port 0 and the any, loopback and broadcast addresses are rejected, leaving the options
        // null.
        if (IPAddress.TryParse(DrarerexParams.GetParam("ip_addr"), out deviceAddress) &&
          UInt16.TryParse(DrarerexParams.GetParam("port"), out devicePort) && devicePort != 0 &&
          !deviceAddress.Equals(IPAddress.Any) && !deviceAddress.Equals(IPAddress.Loopback) &&
          !deviceAddress.Equals(IPAddress.Broadcast))
        {
          newOptions = new TcpChannelOptions(GetParent<ModbusRoot>().LocalIp,
            deviceAddress, devicePort, period, responseTimeout);
        }
      }
      else
      {
        newOptions = GetParent<ModbusRoot>().
          CreateSerialChannelOptions(period, responseTimeout);
      }

      // Uses the overridden Equals on options, so rebuilt but equal settings count as unchanged
      // and return false.
      if (Address == newAddress && Equals(ChannelOptions, newOptions)) return false;
      Address = newAddress;
      ChannelOptions = newOptions;

      if (!newAddress.HasValue)
        SendSystemMessage(modbuswrapper_run.Properties.Resources.INCORRECT_DEVICE_ID);
      if (newOptions == null)
        SendSystemMessage(modbuswrapper_run.Properties.Resources.INVALID_CONNECTION_SETTINGS);
      return true;
    }
    /// <summary>
    /// Any parameter change rebuilds every channel of the whole tree, not just this device.
    /// </summary>
    protected override void onSetParams(Msg oldParams)
    {
      base.onSetParams(oldParams);
      GetParent<ModbusRoot>().ReInit();
    }
    
    protected override void onMessage(Msg message)
    {
      base.onMessage(message);
      switch (message.Action)
      {
        case "READ_CONFIG":
          ReadConfig(message.GetParam("file_name"));
          break;
      }
    }
    private void createObjs<T>(IEnumerable<modbuswrapper_run.Configuration.Register> regs, string type) where T : RegisterBase
    {
      foreach(modbuswrapper_run.Configuration.Register reg in regs)
        createObj<T>(reg, type);
    }
    private void createObj<T>(modbuswrapper_run.Configuration.Register reg, string type) where T : RegisterBase
    {
      // A register whose address already exists under this device is skipped, so reloading the
      // same map adds no duplicates.
      if (!FindAllChildren<T>(check => check.Address == reg.address, false).Any())
      {
        Dictionary<string, object> parameters = new Dictionary<string, object>()
        {
          {"name", reg.name },
          {"objname",reg.name },
          {"enable_up", reg.update },
          {"register_address", reg.address }
        };
        TreeBase.CreateObject(type, CoreId, parameters);
      }
    }
    /// <summary>
    /// Any read, parse or creation failure, including a missing list in the map, is reported only
    /// as CONFIG_ERROR; objects created before the failure stay.
    /// </summary>
    public void ReadConfig(string fileName)
    {
      try
      {
        modbuswrapper_run.Configuration.RegMap regmap = JsonConvert.DeserializeObject<modbuswrapper_run.Configuration.RegMap>(File.ReadAllText(fileName));
        createObjs<HoldingRegister>(regmap.holdings, "MODBUS_WRAPPER_HOLDING");
        createObjs<InputRegister>(regmap.inputs, "MODBUS_WRAPPER_INPUT");
        createObjs<CoilRegister>(regmap.coils, "MODBUS_WRAPPER_COIL");
        createObjs<DiscreteRegister>(regmap.discrets, "MODBUS_WRAPPER_DESCRETE");
        SendMessage("SYSTEM_MESSAGE", modbuswrapper_run.Properties.Resources.CONFIG_LOADED);
      }
      catch
      {
        SendMessage("SYSTEM_MESSAGE", modbuswrapper_run.Properties.Resources.CONFIG_ERROR);
      }
    }
  }
}
