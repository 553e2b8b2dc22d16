/*
 * Moves bytes to and from a device over TCP. Settings must be given a TcpSettings with address and
 * port before Open, which connects within a timeout and takes the client's network stream. Write,
 * Read, ReadByte and SomethingToRead all work on that stream. These members, Open and Close catch
 * any exception and rethrow it as a ChannelException with the original inside, so callers need to
 * catch only that one type. Close shuts the stream first and then the client, and Dispose just
 * calls Close.
 */
using System;
using System.Net.Sockets;

namespace MelsaNia.MelsaNiaRun.Channel
{
    internal class TcpChannel : BaseChannel, IDisposable
    {
        internal class TcpSettings : ChannelSettings
        {
            internal string Ip { get; set; }
            internal int Port { get; set; }
        }

        private NetworkStream _stream;
        private TcpSettings _settings;
        /// <summary>
        /// Each channel has one client, created at construction; Open connects it and Close closes
        /// it.
        /// </summary>
        private TcpClient _client = new TcpClient();

        internal TcpChannel()
        {
        }

        internal override ChannelSettings Settings
        {
            get { return _settings; }
            set
            {
                // Any other settings type is rejected here, and so is null, because the is test is
                // false for null.
                if (!(value is TcpSettings))
                {
                    throw new ChannelException("Bad settings.");
                }
                _settings = (TcpSettings)value;
            }
        }

        internal override bool SomethingToRead
        {
            get
            {
                try
                {
                    // Before a successful Open, _stream is null, and the NullReferenceException
                    // that results comes out as a ChannelException.
                    return _stream.DataAvailable;
                }
                catch (Exception ex)
                {
                    throw new ChannelException("Error occurs during reading property.", ex);
                }
            }
        }

        internal override bool Connected
        {
            get
            {
                return _client.Connected;
            }
        }

        internal override void Open(int connectionTimeout)
        {
            try
            {
                // Starts the connect and waits on its handle for connectionTimeout seconds; for
                // example, 5 gives a five-second wait. WaitOne returns false when the time runs
                // out.
                IAsyncResult ar = _client.BeginConnect(_settings.Ip, _settings.Port, null, null);
                System.Threading.WaitHandle wh = ar.AsyncWaitHandle;
                if (!ar.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(connectionTimeout), false))
                {
                    Program.Log.Debug("Timeout");
                    _client.Close();
                    // The catch below catches this, so the caller sees a ChannelException whose
                    // inner exception is this TimeoutException.
                    throw new TimeoutException();
                }
                // EndConnect rethrows any connect error, such as a refused connection, and the
                // catch below wraps that error too.
                _client.EndConnect(ar);
                Program.Log.Debug("TcpChannel Client was connected");
                _stream = _client.GetStream();
                Program.Log.Debug("TcpChannel Stream was received");
            }
            catch (Exception ex)
            {
                throw new ChannelException("Failed to open transport", ex);
            }
        }

        internal override void Close()
        {
            try
            {
                // The null checks let Close run before Open. The stream is closed before its
                // client.
                if (_stream != null)
                {
                    _stream.Close();
                    Program.Log.Debug("TcpChannel Stream was closed");
                }
                if (_client != null)
                {
                    _client.Close();
                    Program.Log.Debug("TcpChannel Client was closed");
                }
            }
            catch (Exception ex)
            {
                throw new ChannelException("Failed to close transport.", ex);
            }
        }

        internal override void Write(byte[] buffer, int start, int count)
        {
            try
            {
                _stream.Write(buffer, start, count);
            }
            catch (Exception ex)
            {
                throw new ChannelException("Failed to write data.", ex);
            }
        }

        /// <summary>
        /// NetworkStream.Read may return fewer bytes than size, so reading repeats until size bytes arrive.
        /// </summary>
        internal override void Read(byte[] buffer, int offset, int size)
        {
            try
            {
                int total = 0;
                while (total < size)
                {
                    // Each read asks only for the bytes still missing and writes them at the next
                    // free position. Example: with size 10, a first read of 4 makes total 4, so
                    // the next read asks for 6 bytes at offset + 4.
                    int n = _stream.Read(buffer, offset + total, size - total);
                    if (n == 0)
                    {
                        // A zero-byte read means the peer ended the stream. The catch below
                        // catches this exception too and wraps it again, so the outer message is
                        // Failed to read data.
                        throw new ChannelException("Connection closed by remote side.");
                    }
                    total += n;
                }
            }
            catch (Exception ex)
            {
                throw new ChannelException("Failed to read data.", ex);
            }
        }

        internal override int ReadByte()
        {
            try
            {
                // NetworkStream returns -1 here once the stream has ended.
                return _stream.ReadByte();
            }
            catch (Exception ex)
            {
                throw new ChannelException("Failed to read byte.", ex);
            }
        }



        public void Dispose()
        {
            // Close can throw ChannelException, so Dispose can throw it as well.
            Close();
        }
    }
}
