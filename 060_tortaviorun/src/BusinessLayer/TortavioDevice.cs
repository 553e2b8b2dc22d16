// The connection worker TCPServer makes for each accepted controller socket, declared nowhere in
// the part and written from its callers (TCPServer, IServerProcessor): reads the controller's frames,
// answers its heartbeat and record uploads, learns its MAC and version, sends the commands pushed to
// it and hands every event and answer to the server.
using tortavio.run.BusinessLayer.Protocol;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace tortavio.run.BusinessLayer
{
    internal sealed class TortavioDevice
    {
        // MAC of the controller, known after its first heartbeat
        internal PhysicalAddress MAC { get; private set; }
        // hardware version, known after the answer to ReadHardwareVersion
        internal string Version { get; private set; }

        internal TortavioDevice(IServerProcessor server)
        {
            _server = server;
            MAC = PhysicalAddress.None;
            Version = string.Empty;
        }

        // read loop of the connection; ends on the controller's close, an error or cancellation
        internal Task Work(NetworkStream stream, CancellationToken token)
        {
            _stream = stream;
            return Task.Run(() =>
            {
                Exception error = null;
                try
                {
                    var buffer = new List<byte>();
                    var chunk = new byte[1024];
                    while (!token.IsCancellationRequested)
                    {
                        int read;
                        try
                        {
                            read = stream.Read(chunk, 0, chunk.Length);
                        }
                        catch (IOException ex) when (ex.InnerException is SocketException se
                            && (se.SocketErrorCode == SocketError.TimedOut || se.SocketErrorCode == SocketError.WouldBlock))
                        {
                            // the 3 s read timeout only gives the loop a look at the token
                            continue;
                        }
                        if (read == 0) break;
                        buffer.AddRange(chunk.Take(read));
                        RawPackage package;
                        while ((package = nextFrame(buffer)) != null)
                            process(package);
                    }
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                _server.ProcessDisconnection(this, error);
            });
        }

        // sends a command to the controller; its answer comes back as ProcessReactResult
        internal void Push(RawPackage react)
        {
            _pending[react.Command] = react;
            send(react);
        }

        // cuts the next whole frame off the buffer: 0x02, length (= frame size - 4, big-endian), ...
        static RawPackage nextFrame(List<byte> buffer)
        {
            while (true)
            {
                int start = buffer.IndexOf(0x02);
                if (start < 0) { buffer.Clear(); return null; }
                if (start > 0) buffer.RemoveRange(0, start);
                if (buffer.Count < 3) return null;
                int size = ((buffer[1] << 8) | buffer[2]) + 4;
                if (buffer.Count < size) return null;
                var frame = buffer.GetRange(0, size).ToArray();
                if (RawPackage.TryParse(frame, out var package))
                {
                    buffer.RemoveRange(0, size);
                    return package;
                }
                // no frame starts here: look for the next start byte
                buffer.RemoveAt(0);
            }
        }

        void process(RawPackage package)
        {
            switch (package.Command)
            {
                case Command.HeartBeepCodeFromDevice:
                    if (PhysicalAddress.None.Equals(MAC))
                    {
                        MAC = package.Mac;
                        send(new RawPackage(Command.ReadHardwareVersion));
                    }
                    send(new RawPackage(Command.HeartBeepCodeFromServer));
                    break;
                case Command.ReadHardwareVersion:
                    bool first = Version.Length == 0;
                    Version = System.Text.Encoding.ASCII.GetString(package.Data.ToArray()).TrimEnd('\0');
                    if (first)
                        _server.ProcessMacAssigned(this, Version);
                    break;
                case Command.RecordActiveUploads:
                    if (RecordInfo.TryParse(package.Data.ToArray(), out var records))
                    {
                        send(new RawPackage(Command.RecordUploadResponse, new[] { (byte)records.Count }));
                        _server.ProcessRecords(this, records);
                    }
                    break;
                case Command.QRCodeUpload:
                    if (QrCodeInfo.TryParse(package.Data, out var qr))
                        _server.ProcessQrCode(this, qr);
                    break;
                case Command.RealTimeCardUpload:
                    if (CardInfo.TryParse(package.Data.ToArray(), (byte)package.ReturnValue, out var card))
                        _server.ProcessCard(this, card);
                    break;
                default:
                    if (_pending.TryRemove(package.Command, out var react))
                        _server.ProcessReactResult(this, react, package);
                    break;
            }
        }

        void send(RawPackage package)
        {
            var bytes = package.ToBytes(PhysicalAddress.None.Equals(MAC) ? null : MAC).ToArray();
            lock (_writeLock)
                _stream.Write(bytes, 0, bytes.Length);
        }

        private readonly IServerProcessor _server;
        private readonly ConcurrentDictionary<Command, RawPackage> _pending = new ConcurrentDictionary<Command, RawPackage>();
        private readonly object _writeLock = new object();
        private NetworkStream _stream;
    }
}
