using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using DRAREREX.Misc;
using QuadeDor.Transport;
using QuadeDor.modbuswrapper_run;
using JaldeRen;
using System.Net;
using System.IO.Ports;

namespace QuadeDor
{
  internal class ModbusRoot : ModbusTreeBase
  {
    internal IPAddress LocalIp { get; private set; }
    internal static bool InitsPassed { get; private set; }
    /// <summary>
    /// Static, so it is raised once per process on the first INITS_PASSED for any root.
    /// </summary>
    internal static event Action OnInistPassed;

    internal ModbusRoot(string sId, CreateChildDelegate createDelegate) :
      base(sId, createDelegate)
    {

      _channels = new ConcurrentDictionary<ChannelOptions, ModbusChannel>();
      _registers = new ConcurrentDictionary<RegisterBase, ModbusChannel>();
    }

    private ModbusChannel createChannel(ChannelOptions options)
    {
      ModbusChannel channel = (options is TcpChannelOptions) ?
        (ModbusChannel)new ModbusTcpChannel(options as TcpChannelOptions) :
        (ModbusChannel)new ModbusSerialChannel(options as SerialChannelOptions);

      channel.OnChannelOpened += (ep) =>
        SendSystemMessage(string.Format(modbuswrapper_run.Properties.Resources.CHANNEL_OPENED_FMT, ep));
      // A channel failure marks every device using those options as disconnected.
      channel.OnChannelFailed += (ep, e) =>
      {
        SendSystemMessage(string.Format(modbuswrapper_run.Properties.Resources.CHANNEL_ERROR_FMT, ep, e.Message));
        FindAllChildren<ModbusDevice>(
          (ModbusDevice d) => Equals(d.ChannelOptions, channel.Options), false)
        .ForEach(d => d.ProcessLinkLost());
      };
      channel.OnChannelClosed += (ep) =>
        SendSystemMessage(string.Format(modbuswrapper_run.Properties.Resources.CHANNEL_CLOSED_FMT, ep));

      return channel;
    }

    /// <summary>
    /// Returns null on any unusable setting: an unparseable or zero com_port, undefined parity,
    /// fewer than 8 data bits or a baudrate of 1200 or less.
    /// </summary>
    internal SerialChannelOptions CreateSerialChannelOptions(Int32 period, Int32 timeout)
    {
      byte portN = 0;
      Int32 parityN = DrarerexParams.GetParamAsInt32("parity");
      Int32 baudrate = DrarerexParams.GetParamAsInt32("baudrate");
      Int32 stopBitsN = DrarerexParams.GetParamAsInt32("stop_bits");
      Int32 dataBits = DrarerexParams.GetParamAsInt32("data_bits");

      if (byte.TryParse(DrarerexParams.GetParam("com_port"), out portN))
      {

        if (!Enum.IsDefined(typeof(Parity), parityN))
          return null;

        if (dataBits < 8)
          return null;

        if (baudrate <= 1200)
          return null;

        if (portN == 0)
          return null;

        StopBits stopBits;
        // Stop bits are given in tenths: 10 means one, 15 means one and a half, 20 means two.
        switch (stopBitsN)
        {
          case 0:
            stopBits = StopBits.None;
            break;
          case 10:
            stopBits = StopBits.One;
            break;
          case 15:
            stopBits = StopBits.OnePointFive;
            break;
          case 20:
            stopBits = StopBits.Two;
            break;
          default:
            return null;
        }

        return new SerialChannelOptions(string.Format("COM{0}", portN),
          baudrate, stopBits, (Parity)parityN, dataBits, period, timeout);
      }

      return null;
    }
    
    /// <summary>
    /// Channels are shared by equal options; a register with no valid options is recorded with a
    /// null channel so turning polling off later stays consistent.
    /// </summary>
    internal void ChangeRegisterPoll(RegisterBase register, bool isPoll)
    {
      ModbusChannel chanelToOpenClose;
      bool channelExists = _registers.TryGetValue(register, out chanelToOpenClose);

      if (isPoll && !channelExists)
      {
        ChannelOptions options = register.GetChannelOptions();
        if (options == null)
        {
          _registers[register] = null;
          return;
        }

        if (!_channels.TryGetValue(options, out chanelToOpenClose) || chanelToOpenClose == null)
        {
          chanelToOpenClose = createChannel(options);
          _channels[options] = chanelToOpenClose;
        }

        chanelToOpenClose.ChangeRegisterPoll(register, true);
        _registers[register] = chanelToOpenClose;
      }
      else
      {
        if (!isPoll && channelExists)
        {
          if (!_registers.TryRemove(register, out chanelToOpenClose))
            return;

          if (chanelToOpenClose == null)
            return;

          chanelToOpenClose.ChangeRegisterPoll(register, false);

          // A channel is disposed once its last register leaves.
          if (chanelToOpenClose.IsFree && _channels.TryRemove(chanelToOpenClose.Options, out chanelToOpenClose))
            chanelToOpenClose.Dispose();
        }
      }
    }
    /// <summary>
    /// Moves registers whose options changed to the matching channel, creating it when needed, then
    /// disposes channels left without registers.
    /// </summary>
    internal void RecheckChannels()
    {
      foreach (KeyValuePair<RegisterBase, ModbusChannel> pair in _registers)
      {
        ChannelOptions options = pair.Key.GetChannelOptions();
        if (options == null)
        {
          if (pair.Value != null)
            pair.Value.ChangeRegisterPoll(pair.Key, false);
        }
        else
        {
          ModbusChannel existingChannel;
          // A register already on the channel for its options is left where it is.
          if (!_channels.TryGetValue(options, out existingChannel))
          {
            existingChannel = createChannel(options);
            _channels[options] = existingChannel;
          }
          if (existingChannel != pair.Value)
          {
            if (pair.Value != null)
              pair.Value.ChangeRegisterPoll(pair.Key, false);
            existingChannel.ChangeRegisterPoll(pair.Key, true);

            _registers[pair.Key] = existingChannel;
          }
        }
      }
      foreach(KeyValuePair<ChannelOptions, ModbusChannel> cPair in _channels)
      {
        ModbusChannel channelToRemove;
        if(cPair.Value.IsFree && _channels.TryRemove(cPair.Key, out channelToRemove))
        {
          channelToRemove.Dispose();
        }
      }
    }

    protected override void onInit(Msg message)
    {
      base.onInit(message);

      IPAddress myIpAddr;
      // Without a valid ip_addr the loopback address is used as local IP.
      LocalIp = IPAddress.TryParse(message.GetParam("ip_addr"), out myIpAddr) ?
        myIpAddr : IPAddress.Loopback;

      SendMessage("CHECK_INITS", "");
    }

    internal void ReInit()
    {
      _registers.Clear();
      // Repeats because the concurrent dictionary's enumeration may miss entries added or removed
      // meanwhile.
      while (_channels.Count > 0)
        foreach (KeyValuePair<ChannelOptions, ModbusChannel> pair in _channels)
        {
          ModbusChannel channelToRemove;
          if (_channels.TryRemove(pair.Key, out channelToRemove))
            channelToRemove.Dispose();
        }

      FindAllChildren<ModbusDevice>(false).ForEach(dev => dev.Reinit());
    }

    protected override void onSetParams(Msg oldParams)
    {
      ReInit();
    }

    protected override void onMessage(Msg message)
    {
      switch(message.Action)
      {
        case "INITS_PASSED":
          if(!InitsPassed)
          {
            InitsPassed = true;
            if (OnInistPassed != null)
              OnInistPassed();
          }
          break;
      }
    }

    public override void Release()
    {
      _registers.Clear();
      while (_channels.Count > 0)
        foreach (KeyValuePair<ChannelOptions, ModbusChannel> pair in _channels)
        {
          ModbusChannel channelToRemove;
          if (_channels.TryRemove(pair.Key, out channelToRemove))
            channelToRemove.Dispose();
        }
    }

    ConcurrentDictionary<ChannelOptions, ModbusChannel> _channels;
    ConcurrentDictionary<RegisterBase, ModbusChannel> _registers;
  }
}
