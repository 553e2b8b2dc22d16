using JalmeMex.run.Utils;
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace JalmeMex.run.Transport
{
    /// <summary>
    /// The system's text command socket: a command is a line ("getDevices();\n",
    /// "execute(lock, \"KEY\");\n"), and each command is answered by one line, in order. A command
    /// sent without waiting, or whose answer came too late, has its answer skipped, so each
    /// request reads its own. The connection is opened on first use and again after it drops.
    /// </summary>
    internal class SocketConnection : IDisposable
    {
        readonly string _host;
        readonly int _port;
        readonly SemaphoreSlim _turn = new SemaphoreSlim(1, 1);
        TcpClient _client;
        StreamWriter _writer;
        BlockingCollection<string> _lines;
        int _unread;

        internal SocketConnection(string host, int port)
        {
            _host = host;
            _port = port;
        }

        /// <summary>Sends a command and does not wait for its answer.</summary>
        internal void Send(string command, string tag)
        {
            _turn.Wait();
            try
            {
                write(command);
                _unread++;
            }
            catch (Exception ex)
            {
                Logging.Error(string.Format("{0}: {1}", tag, ex.Message));
                close();
            }
            finally
            {
                _turn.Release();
            }
        }

        /// <summary>Sends a command and returns its answer, or an empty string when none came within timeout ms.</summary>
        internal async Task<string> SendRequest(string command, string tag, int timeout)
        {
            await _turn.WaitAsync();
            try
            {
                write(command);
                var lines = _lines;
                return await Task.Run(() =>
                {
                    var deadline = DateTime.UtcNow.AddMilliseconds(timeout);
                    string line;
                    while (true)
                    {
                        var left = (int)Math.Max(0, (deadline - DateTime.UtcNow).TotalMilliseconds);
                        if (!lines.TryTake(out line, left))
                        {
                            Logging.Error(string.Format("{0}: no answer to {1} within {2} ms", tag, command.Trim(), timeout));
                            _unread++;
                            return string.Empty;
                        }
                        if (_unread == 0)
                        {
                            return line;
                        }
                        _unread--;
                    }
                });
            }
            catch (Exception ex)
            {
                Logging.Error(string.Format("{0}: {1}", tag, ex.Message));
                close();
                return string.Empty;
            }
            finally
            {
                _turn.Release();
            }
        }

        void write(string command)
        {
            if (_client == null)
            {
                open();
            }
            _writer.Write(command);
            _writer.Flush();
        }

        void open()
        {
            var client = new TcpClient();
            client.Connect(_host, _port);
            var stream = client.GetStream();
            var lines = new BlockingCollection<string>();
            _client = client;
            _writer = new StreamWriter(stream, new UTF8Encoding(false));
            _lines = lines;
            _unread = 0;
            new Thread(() =>
            {
                try
                {
                    var reader = new StreamReader(stream, Encoding.UTF8);
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        lines.Add(line);
                    }
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
                Logging.Error(string.Format("command socket {0}:{1} closed", _host, _port));
                if (_client == client)
                {
                    _client = null;
                }
            }) { IsBackground = true }.Start();
        }

        void close()
        {
            var client = _client;
            _client = null;
            if (client != null)
            {
                client.Close();
            }
        }

        public void Dispose()
        {
            close();
        }
    }
}
