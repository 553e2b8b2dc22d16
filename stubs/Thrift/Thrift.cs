// Stand-in for the old synchronous Apache Thrift C# runtime (Thrift.dll before 0.13) that the
// generated bindings of part 076 and the driver 015 are written against; the served ApacheThrift
// 0.25.0 is async-only (no TProtocol.ReadMessageBegin, TBase.Read(TProtocol), THashSet). Only the
// members those parts call: binary protocol (strict), socket/stream transports, Skip, exceptions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Thrift.Protocol;
using Thrift.Transport;

namespace Thrift
{
    public class TException : Exception
    {
        public TException() { }
        public TException(string message) : base(message) { }
    }

    public interface TProcessor
    {
        bool Process(TProtocol iprot, TProtocol oprot);
    }

    public class TApplicationException : TException
    {
        public enum ExceptionType { Unknown, UnknownMethod, InvalidMessageType, WrongMethodName, BadSequenceID, MissingResult, InternalError, ProtocolError }

        public ExceptionType Type { get; private set; }

        public TApplicationException() { }
        public TApplicationException(ExceptionType type, string message) : base(message) { Type = type; }

        public static TApplicationException Read(TProtocol iprot)
        {
            string message = null;
            ExceptionType type = ExceptionType.Unknown;
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop) break;
                if (field.ID == 1 && field.Type == TType.String) message = iprot.ReadString();
                else if (field.ID == 2 && field.Type == TType.I32) type = (ExceptionType)iprot.ReadI32();
                else TProtocolUtil.Skip(iprot, field.Type);
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
            return new TApplicationException(type, message);
        }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("TApplicationException"));
            if (!string.IsNullOrEmpty(Message))
            {
                oprot.WriteFieldBegin(new TField("message", TType.String, 1));
                oprot.WriteString(Message);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldBegin(new TField("type", TType.I32, 2));
            oprot.WriteI32((int)Type);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
    }
}

namespace Thrift.Collections
{
    public class THashSet<T> : HashSet<T>
    {
    }
}

namespace Thrift.Transport
{
    public class TTransportException : TException
    {
        public TTransportException(string message) : base(message) { }
    }

    public abstract class TTransport : IDisposable
    {
        public abstract bool IsOpen { get; }
        public abstract void Open();
        public abstract void Close();
        public abstract int Read(byte[] buf, int off, int len);
        public abstract void Write(byte[] buf, int off, int len);
        public abstract void Flush();

        public void ReadAll(byte[] buf, int off, int len)
        {
            for (int got = 0; got < len; )
            {
                int n = Read(buf, off + got, len - got);
                if (n <= 0) throw new TTransportException("Cannot read, remote side has closed");
                got += n;
            }
        }

        public void Dispose() { Close(); }
    }

    /// <summary>Transport over a TCP client; Open connects with the given timeout (ms) for connect and I/O.</summary>
    public class TSocket : TTransport
    {
        private readonly string _host;
        private readonly int _port, _timeout;
        private TcpClient _client;
        private Stream _in, _out;

        public TSocket(string host, int port, int timeout) { _host = host; _port = port; _timeout = timeout; }

        public TSocket(TcpClient client)
        {
            _client = client;
            _in = client.GetStream();
            _out = new BufferedStream(_in);
        }

        public override bool IsOpen { get { return _client != null && _client.Connected; } }

        public override void Open()
        {
            if (IsOpen) throw new TTransportException("Socket already connected");
            var client = new TcpClient { ReceiveTimeout = _timeout, SendTimeout = _timeout };
            try
            {
                if (!client.ConnectAsync(_host, _port).Wait(_timeout) || !client.Connected)
                    throw new TTransportException("Connect timed out");
            }
            catch (AggregateException ex)
            {
                client.Close();
                throw new TTransportException(ex.InnerException.Message);
            }
            _client = client;
            _in = client.GetStream();
            _out = new BufferedStream(_in);
        }

        public override void Close()
        {
            if (_client != null) _client.Close();
            _client = null;
            _in = _out = null;
        }

        public override int Read(byte[] buf, int off, int len)
        {
            if (_in == null) throw new TTransportException("Socket not open");
            return _in.Read(buf, off, len);
        }

        public override void Write(byte[] buf, int off, int len)
        {
            if (_out == null) throw new TTransportException("Socket not open");
            _out.Write(buf, off, len);
        }

        public override void Flush()
        {
            if (_out == null) throw new TTransportException("Socket not open");
            _out.Flush();
        }
    }
}

namespace Thrift.Protocol
{
    public enum TType : byte { Stop = 0, Void = 1, Bool = 2, Byte = 3, Double = 4, I16 = 6, I32 = 8, I64 = 10, String = 11, Struct = 12, Map = 13, Set = 14, List = 15 }

    public enum TMessageType { Call = 1, Reply = 2, Exception = 3, Oneway = 4 }

    public interface TAbstractBase
    {
        void Write(TProtocol oprot);
    }

    public interface TBase : TAbstractBase
    {
        void Read(TProtocol iprot);
    }

    public struct TStruct
    {
        public TStruct(string name) : this() { Name = name; }
        public string Name { get; set; }
    }

    public struct TField
    {
        public TField(string name, TType type, short id) : this() { Name = name; Type = type; ID = id; }
        public string Name { get; set; }
        public TType Type { get; set; }
        public short ID { get; set; }
    }

    public struct TMessage
    {
        public TMessage(string name, TMessageType type, int seqid) : this() { Name = name; Type = type; SeqID = seqid; }
        public string Name { get; set; }
        public TMessageType Type { get; set; }
        public int SeqID { get; set; }
    }

    public struct TList
    {
        public TList(TType elementType, int count) : this() { ElementType = elementType; Count = count; }
        public TType ElementType { get; set; }
        public int Count { get; set; }
    }

    public struct TSet
    {
        public TSet(TType elementType, int count) : this() { ElementType = elementType; Count = count; }
        public TType ElementType { get; set; }
        public int Count { get; set; }
    }

    public struct TMap
    {
        public TMap(TType keyType, TType valueType, int count) : this() { KeyType = keyType; ValueType = valueType; Count = count; }
        public TType KeyType { get; set; }
        public TType ValueType { get; set; }
        public int Count { get; set; }
    }

    public class TProtocolException : TException
    {
        public const int UNKNOWN = 0, INVALID_DATA = 1, NEGATIVE_SIZE = 2, SIZE_LIMIT = 3, BAD_VERSION = 4, NOT_IMPLEMENTED = 5, DEPTH_LIMIT = 6;

        public TProtocolException(string message) : base(message) { }
        public TProtocolException(int type, string message) : base(message) { Type = type; }

        public int Type { get; private set; }
    }

    public abstract class TProtocol
    {
        private const int RecursionLimit = 64;
        private int _depth;

        protected TProtocol(TTransport trans) { Transport = trans; }

        public TTransport Transport { get; private set; }

        public void IncrementRecursionDepth()
        {
            if (++_depth > RecursionLimit) throw new TProtocolException("Depth limit exceeded");
        }

        public void DecrementRecursionDepth() { --_depth; }

        public abstract void WriteMessageBegin(TMessage message);
        public abstract void WriteMessageEnd();
        public abstract void WriteStructBegin(TStruct struc);
        public abstract void WriteStructEnd();
        public abstract void WriteFieldBegin(TField field);
        public abstract void WriteFieldEnd();
        public abstract void WriteFieldStop();
        public abstract void WriteMapBegin(TMap map);
        public abstract void WriteMapEnd();
        public abstract void WriteListBegin(TList list);
        public abstract void WriteListEnd();
        public abstract void WriteSetBegin(TSet set);
        public abstract void WriteSetEnd();
        public abstract void WriteBool(bool b);
        public abstract void WriteByte(sbyte b);
        public abstract void WriteI16(short i16);
        public abstract void WriteI32(int i32);
        public abstract void WriteI64(long i64);
        public abstract void WriteDouble(double d);
        public abstract void WriteBinary(byte[] b);
        public void WriteString(string s) { WriteBinary(Encoding.UTF8.GetBytes(s)); }

        public abstract TMessage ReadMessageBegin();
        public abstract void ReadMessageEnd();
        public abstract TStruct ReadStructBegin();
        public abstract void ReadStructEnd();
        public abstract TField ReadFieldBegin();
        public abstract void ReadFieldEnd();
        public abstract TMap ReadMapBegin();
        public abstract void ReadMapEnd();
        public abstract TList ReadListBegin();
        public abstract void ReadListEnd();
        public abstract TSet ReadSetBegin();
        public abstract void ReadSetEnd();
        public abstract bool ReadBool();
        public abstract sbyte ReadByte();
        public abstract short ReadI16();
        public abstract int ReadI32();
        public abstract long ReadI64();
        public abstract double ReadDouble();
        public abstract byte[] ReadBinary();
        public string ReadString() { return Encoding.UTF8.GetString(ReadBinary()); }
    }

    /// <summary>Thrift binary protocol, strict form: big-endian, message header 0x8001 version word.</summary>
    public class TBinaryProtocol : TProtocol
    {
        private const uint Version1 = 0x80010000;
        private readonly byte[] _buf = new byte[8];

        public TBinaryProtocol(TTransport trans) : base(trans) { }

        private void writeBE(long v, int n)
        {
            for (int i = 0; i < n; i++) _buf[i] = (byte)(v >> (8 * (n - 1 - i)));
            Transport.Write(_buf, 0, n);
        }

        private long readBE(int n)
        {
            Transport.ReadAll(_buf, 0, n);
            long v = 0;
            for (int i = 0; i < n; i++) v = (v << 8) | _buf[i];
            return v;
        }

        public override void WriteMessageBegin(TMessage message)
        {
            WriteI32((int)(Version1 | (uint)message.Type));
            WriteString(message.Name);
            WriteI32(message.SeqID);
        }

        public override void WriteMessageEnd() { }
        public override void WriteStructBegin(TStruct struc) { }
        public override void WriteStructEnd() { }
        public override void WriteFieldBegin(TField field) { WriteByte((sbyte)field.Type); WriteI16(field.ID); }
        public override void WriteFieldEnd() { }
        public override void WriteFieldStop() { WriteByte((sbyte)TType.Stop); }
        public override void WriteMapBegin(TMap map) { WriteByte((sbyte)map.KeyType); WriteByte((sbyte)map.ValueType); WriteI32(map.Count); }
        public override void WriteMapEnd() { }
        public override void WriteListBegin(TList list) { WriteByte((sbyte)list.ElementType); WriteI32(list.Count); }
        public override void WriteListEnd() { }
        public override void WriteSetBegin(TSet set) { WriteByte((sbyte)set.ElementType); WriteI32(set.Count); }
        public override void WriteSetEnd() { }
        public override void WriteBool(bool b) { WriteByte(b ? (sbyte)1 : (sbyte)0); }
        public override void WriteByte(sbyte b) { writeBE(b, 1); }
        public override void WriteI16(short i16) { writeBE(i16, 2); }
        public override void WriteI32(int i32) { writeBE(i32, 4); }
        public override void WriteI64(long i64) { writeBE(i64, 8); }
        public override void WriteDouble(double d) { WriteI64(BitConverter.DoubleToInt64Bits(d)); }
        public override void WriteBinary(byte[] b) { WriteI32(b.Length); Transport.Write(b, 0, b.Length); }

        public override TMessage ReadMessageBegin()
        {
            uint word = (uint)ReadI32();
            if ((word & 0xffff0000) != Version1) throw new TProtocolException("Bad version in ReadMessageBegin");
            string name = ReadString();
            return new TMessage(name, (TMessageType)(word & 0xff), ReadI32());
        }

        public override void ReadMessageEnd() { }
        public override TStruct ReadStructBegin() { return new TStruct(); }
        public override void ReadStructEnd() { }

        public override TField ReadFieldBegin()
        {
            var type = (TType)ReadByte();
            return new TField(null, type, type == TType.Stop ? (short)0 : ReadI16());
        }

        public override void ReadFieldEnd() { }
        public override TMap ReadMapBegin() { var k = (TType)ReadByte(); var v = (TType)ReadByte(); return new TMap(k, v, ReadI32()); }
        public override void ReadMapEnd() { }
        public override TList ReadListBegin() { var t = (TType)ReadByte(); return new TList(t, ReadI32()); }
        public override void ReadListEnd() { }
        public override TSet ReadSetBegin() { var t = (TType)ReadByte(); return new TSet(t, ReadI32()); }
        public override void ReadSetEnd() { }
        public override bool ReadBool() { return ReadByte() == 1; }
        public override sbyte ReadByte() { return (sbyte)readBE(1); }
        public override short ReadI16() { return (short)readBE(2); }
        public override int ReadI32() { return (int)readBE(4); }
        public override long ReadI64() { return readBE(8); }
        public override double ReadDouble() { return BitConverter.Int64BitsToDouble(ReadI64()); }

        public override byte[] ReadBinary()
        {
            int size = ReadI32();
            if (size < 0) throw new TProtocolException("Negative length");
            var b = new byte[size];
            Transport.ReadAll(b, 0, size);
            return b;
        }
    }

    public static class TProtocolUtil
    {
        /// <summary>Reads and drops one value of the given type (nested containers and structs included).</summary>
        public static void Skip(TProtocol prot, TType type)
        {
            prot.IncrementRecursionDepth();
            try
            {
                switch (type)
                {
                    case TType.Bool: prot.ReadBool(); break;
                    case TType.Byte: prot.ReadByte(); break;
                    case TType.I16: prot.ReadI16(); break;
                    case TType.I32: prot.ReadI32(); break;
                    case TType.I64: prot.ReadI64(); break;
                    case TType.Double: prot.ReadDouble(); break;
                    case TType.String: prot.ReadBinary(); break;
                    case TType.Struct:
                        prot.ReadStructBegin();
                        for (TField f = prot.ReadFieldBegin(); f.Type != TType.Stop; f = prot.ReadFieldBegin())
                        {
                            Skip(prot, f.Type);
                            prot.ReadFieldEnd();
                        }
                        prot.ReadStructEnd();
                        break;
                    case TType.Map:
                        TMap map = prot.ReadMapBegin();
                        for (int i = 0; i < map.Count; i++) { Skip(prot, map.KeyType); Skip(prot, map.ValueType); }
                        prot.ReadMapEnd();
                        break;
                    case TType.Set:
                        TSet set = prot.ReadSetBegin();
                        for (int i = 0; i < set.Count; i++) Skip(prot, set.ElementType);
                        prot.ReadSetEnd();
                        break;
                    case TType.List:
                        TList list = prot.ReadListBegin();
                        for (int i = 0; i < list.Count; i++) Skip(prot, list.ElementType);
                        prot.ReadListEnd();
                        break;
                    default:
                        throw new TProtocolException("Unknown type " + type);
                }
            }
            finally
            {
                prot.DecrementRecursionDepth();
            }
        }
    }
}
