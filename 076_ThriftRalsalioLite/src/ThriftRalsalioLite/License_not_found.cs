/*
 * Carries one required error code as a Thrift exception struct. Read accepts field 1 only as an
 * i32, skips every other field, and throws a TProtocolException after the struct ends if field 1
 * never arrived. Write always emits field 1 and then the stop marker.
 */
using System;
using System.Text;
using System.Linq;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;
#pragma warning disable 1591

namespace ThriftRalsalioLite
{
  /// <summary>
  ///* returned in exception if license not found
  /// </summary>
  [Serializable]
  public class License_not_found : TException, TBase
  {
    /// <summary>
    /// With no isset flag, a default-constructed instance writes Genericerr_no_error, whose value
    /// is 0.
    /// </summary>
    public ThriftRalsalioLite.Generic_error_code Err_code { get; set; }

    public License_not_found() {
    }

    public License_not_found(ThriftRalsalioLite.Generic_error_code err_code) : this() {
      this.Err_code = err_code;
    }

    public void Read (TProtocol iprot)
    {
      iprot.IncrementRecursionDepth();
      try
      {
        bool isset_err_code = false;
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
                // The cast does no range check, so a received 7 is kept even though
                // Generic_error_code declares only 0 and 1.
                Err_code = (ThriftRalsalioLite.Generic_error_code)iprot.ReadI32();
                isset_err_code = true;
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
        if (!isset_err_code)
          throw new TProtocolException(TProtocolException.INVALID_DATA, "required field Err_code not set");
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
        TStruct struc = new TStruct("License_not_found");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        field.Name = "err_code";
        field.Type = TType.I32;
        field.ID = 1;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32((int)Err_code);
        oprot.WriteFieldEnd();
        // The stop marker is what ends the field loop when Read consumes this struct.
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }
      finally
      {
        oprot.DecrementRecursionDepth();
      }
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("License_not_found(");
      __sb.Append(", Err_code: ");
      __sb.Append(Err_code);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
