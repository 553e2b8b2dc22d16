// Base service of MA5G_generic_commands, named by the pieces of this part but held by none of them:
// the client/processor plumbing its subclasses use and its one command terminal_set_configuration.
using System;
using System.Collections.Generic;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;

public partial class Common_generic_commands
{
  public interface ISync
  {
    void terminal_set_configuration(Terminal_configuration terminal_settings);
  }

  public class Client : ISync
  {
    protected TProtocol iprot_;
    protected TProtocol oprot_;
    protected int seqid_;

    public Client(TProtocol prot) : this(prot, prot)
    {
    }

    public Client(TProtocol iprot, TProtocol oprot)
    {
      iprot_ = iprot;
      oprot_ = oprot;
    }

    public TProtocol InputProtocol { get { return iprot_; } }
    public TProtocol OutputProtocol { get { return oprot_; } }

    public void terminal_set_configuration(Terminal_configuration terminal_settings)
    {
      send_terminal_set_configuration(terminal_settings);
      recv_terminal_set_configuration();
    }

    public void send_terminal_set_configuration(Terminal_configuration terminal_settings)
    {
      oprot_.WriteMessageBegin(new TMessage("terminal_set_configuration", TMessageType.Call, seqid_));
      terminal_set_configuration_args args = new terminal_set_configuration_args();
      args.Terminal_settings = terminal_settings;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public void recv_terminal_set_configuration()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception)
      {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      terminal_set_configuration_result result = new terminal_set_configuration_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.invalid_argument_xcept)
        throw result.Invalid_argument_xcept;
      if (result.__isset.generic_xcept)
        throw result.Generic_xcept;
    }
  }

  public class Processor : TProcessor
  {
    public delegate void ProcessFunction(int seqid, TProtocol iprot, TProtocol oprot);
    private ISync iface_;
    protected Dictionary<string, ProcessFunction> processMap_ = new Dictionary<string, ProcessFunction>();

    public Processor(ISync iface)
    {
      iface_ = iface;
      processMap_["terminal_set_configuration"] = terminal_set_configuration_Process;
    }

    public bool Process(TProtocol iprot, TProtocol oprot)
    {
      try
      {
        TMessage msg = iprot.ReadMessageBegin();
        ProcessFunction fn;
        processMap_.TryGetValue(msg.Name, out fn);
        if (fn == null)
        {
          TProtocolUtil.Skip(iprot, TType.Struct);
          iprot.ReadMessageEnd();
          TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.UnknownMethod, "Invalid method name: '" + msg.Name + "'");
          oprot.WriteMessageBegin(new TMessage(msg.Name, TMessageType.Exception, msg.SeqID));
          x.Write(oprot);
          oprot.WriteMessageEnd();
          oprot.Transport.Flush();
          return true;
        }
        fn(msg.SeqID, iprot, oprot);
      }
      catch (System.IO.IOException)
      {
        return false;
      }
      return true;
    }

    public void terminal_set_configuration_Process(int seqid, TProtocol iprot, TProtocol oprot)
    {
      terminal_set_configuration_args args = new terminal_set_configuration_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      terminal_set_configuration_result result = new terminal_set_configuration_result();
      try
      {
        try
        {
          iface_.terminal_set_configuration(args.Terminal_settings);
        }
        catch (Invalid_argument_error invalid_argument_xcept)
        {
          result.Invalid_argument_xcept = invalid_argument_xcept;
        }
        catch (Generic_error generic_xcept)
        {
          result.Generic_xcept = generic_xcept;
        }
        oprot.WriteMessageBegin(new TMessage("terminal_set_configuration", TMessageType.Reply, seqid));
        result.Write(oprot);
      }
      catch (TTransportException)
      {
        throw;
      }
      catch (Exception ex)
      {
        Console.Error.WriteLine(ex.ToString());
        TApplicationException x = new TApplicationException(TApplicationException.ExceptionType.InternalError, " Internal error.");
        oprot.WriteMessageBegin(new TMessage("terminal_set_configuration", TMessageType.Exception, seqid));
        x.Write(oprot);
      }
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }
  }

  public partial class terminal_set_configuration_args : TBase
  {
    private Terminal_configuration _terminal_settings;

    public Terminal_configuration Terminal_settings
    {
      get { return _terminal_settings; }
      set { __isset.terminal_settings = true; this._terminal_settings = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool terminal_settings;
    }

    public void Read(TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) break;
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.Struct)
              {
                Terminal_settings = new Terminal_configuration();
                Terminal_settings.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            default:
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot)
    {
      oprot.IncrementRecursionDepth();
      try
      {
        oprot.WriteStructBegin(new TStruct("terminal_set_configuration_args"));
        if (Terminal_settings != null && __isset.terminal_settings)
        {
          oprot.WriteFieldBegin(new TField("Terminal_settings", TType.Struct, 1));
          Terminal_settings.Write(oprot);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

  }

  public partial class terminal_set_configuration_result : TBase
  {
    private Invalid_argument_error _invalid_argument_xcept;

    public Invalid_argument_error Invalid_argument_xcept
    {
      get { return _invalid_argument_xcept; }
      set { __isset.invalid_argument_xcept = true; this._invalid_argument_xcept = value; }
    }

    private Generic_error _generic_xcept;

    public Generic_error Generic_xcept
    {
      get { return _generic_xcept; }
      set { __isset.generic_xcept = true; this._generic_xcept = value; }
    }

    public Isset __isset;
    [Serializable]
    public struct Isset
    {
      public bool invalid_argument_xcept;
      public bool generic_xcept;
    }

    public void Read(TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) break;
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.Struct)
              {
                Invalid_argument_xcept = new Invalid_argument_error();
                Invalid_argument_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            case 2:
              if (field.Type == TType.Struct)
              {
                Generic_xcept = new Generic_error();
                Generic_xcept.Read(iprot);
              }
              else
                TProtocolUtil.Skip(iprot, field.Type);
              break;
            default:
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }
      finally
      {
        iprot.DecrementRecursionDepth();
      }
    }

    public void Write(TProtocol oprot)
    {
      oprot.IncrementRecursionDepth();
      try
      {
        oprot.WriteStructBegin(new TStruct("terminal_set_configuration_result"));
        if (__isset.invalid_argument_xcept)
        {
          if (Invalid_argument_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Invalid_argument_xcept", TType.Struct, 1));
            Invalid_argument_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        else if (__isset.generic_xcept)
        {
          if (Generic_xcept != null)
          {
            oprot.WriteFieldBegin(new TField("Generic_xcept", TType.Struct, 2));
            Generic_xcept.Write(oprot);
            oprot.WriteFieldEnd();
          }
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

  }

}
