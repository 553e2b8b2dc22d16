/*
 * Pairs a Biofinger_command value with an optional list of Bio_event_type values and moves them to
 * and from a Thrift protocol. Setters raise __isset flags; Write sends field 1 as an I32 and field
 * 2 as a list of I32 only when flagged, and the list only when non-null. Read fills both back by
 * id and skips anything else.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

[Serializable]
public class Bio_event : TBase
{
  private Biofinger_command _command;
  private List<Bio_event_type> _events;

  public Biofinger_command Command
  {
    get
    {
      return _command;
    }
    set
    {
      __isset.command = true;
      this._command = value;
    }
  }

  public List<Bio_event_type> Events
  {
    get
    {
      return _events;
    }
    set
    {
      __isset.events = true;
      this._events = value;
    }
  }


  public Isset __isset;
  [Serializable]
  public struct Isset 
  {
    public bool command;
    public bool events;
  }

  /// <summary>
  /// Reads until Stop; a repeated id 2 builds a new list that replaces the earlier one, and other
  /// ids or a wrong wire type are skipped. Enum casts keep any int, even one with no named member.
  /// </summary>
  public void Read (TProtocol iprot)
  {
    iprot.IncrementRecursionDepth();
    try
    {
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.I32) {
              Command = (Biofinger_command)iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.List) {
              {
                Events = new List<Bio_event_type>();
                TList _list0 = iprot.ReadListBegin();
                for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                {
                  Bio_event_type _elem2;
                  _elem2 = (Bio_event_type)iprot.ReadI32();
                  Events.Add(_elem2);
                }
                iprot.ReadListEnd();
              }
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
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

  public void Write(TProtocol oprot) {
    oprot.IncrementRecursionDepth();
    try
    {
      TStruct struc = new TStruct("Bio_event");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      // Command is a value type, so it is written whenever its flag is set, including the enum's
      // zero value.
      if (__isset.command) {
        field.Name = "command";
        field.Type = TType.I32;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)Command);
        oprot.WriteFieldEnd();
      }
      if (Events != null && __isset.events) {
        field.Name = "events";
        field.Type = TType.List;
        field.ID = 2;
        oprot.WriteFieldBegin(field);
        {
          // The count goes into the list header before the loop writes one I32 per element, so the
          // list must stay unchanged while Write runs.
          oprot.WriteListBegin(new TList(TType.I32, Events.Count));
          foreach (Bio_event_type _iter3 in Events)
          {
            oprot.WriteI32((int)_iter3);
          }
          oprot.WriteListEnd();
        }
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

  public override string ToString() {
    StringBuilder __sb = new StringBuilder("Bio_event(");
    bool __first = true;
    if (__isset.command) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Command: ");
      __sb.Append(Command);
    }
    if (Events != null && __isset.events) {
      if(!__first) { __sb.Append(", "); }
      __first = false;
      __sb.Append("Events: ");
      __sb.Append(Events);
    }
    __sb.Append(")");
    return __sb.ToString();
  }

}
