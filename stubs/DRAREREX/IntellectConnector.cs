// Stand-in for the core SDK's connector (the original can't be had): a TCP client to the core
// (or the core stand-in, stubs/Core) that carries one message text a line, UTF-8.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DRAREREX.IIDK
{
    public class DrarerexMessageEventArgs : EventArgs
    {
        public string Message { get; private set; }

        public DrarerexMessageEventArgs(string message) { Message = message; }
    }

    public interface IIntellectConnector
    {
        event EventHandler<DrarerexMessageEventArgs> OnMessage;
        int Connect(string coreIp, ushort port, string sourceId);
        int Send(string msgText);
    }

    public class IntellectConnector : IIntellectConnector
    {
        TcpClient _client;
        StreamWriter _writer;
        readonly object _sendLock = new object();

        public event EventHandler<DrarerexMessageEventArgs> OnMessage;

        /// <summary>0 once connected; -1 when nothing listens at coreIp:port.</summary>
        public int Connect(string coreIp, ushort port, string sourceId)
        {
            try
            {
                var client = new TcpClient();
                client.Connect(coreIp, port);
                var stream = client.GetStream();
                _writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
                _client = client;
                new Thread(() => receive(new StreamReader(stream, Encoding.UTF8)))
                { IsBackground = true, Name = "Core connector " + sourceId }.Start();
                return 0;
            }
            catch (SocketException) { return -1; }
        }

        void receive(StreamReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length == 0) continue;
                    var handler = OnMessage;
                    if (handler != null) handler(this, new DrarerexMessageEventArgs(line));
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }

        /// <summary>0 when the text went out; -1 when not connected or the link broke.</summary>
        public int Send(string msgText)
        {
            lock (_sendLock)
            {
                if (_writer == null) return -1;
                try { _writer.WriteLine(msgText); return 0; }
                catch (IOException) { return -1; }
                catch (ObjectDisposedException) { return -1; }
            }
        }
    }
}
