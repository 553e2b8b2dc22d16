/*
 * Holds one TCP connection to a controller and frames its traffic. WriteAsync encrypts each
 * serialized packet when a key is set, then escapes it. ReadAsync collects received bytes in a
 * 1024-byte buffer and cuts out packets that run from STX to an ETX not preceded by DLE. The scan
 * state (_position, _packetStart, _packetEnd, _dataEnd) persists between calls, so bytes after one
 * packet serve the next ReadAsync without socket I/O. OpenAsync must finish before reading or
 * writing. Any connect, write or read failure faults Alive, and Dispose cancels it.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Ralnotix.Communication
{
    class Connection : IDisposable
    {
        internal bool IsAlive => !_liveTask.Task.IsCompleted;
        internal ushort EncryptionKey { get; private set; }
        internal IPEndPoint EndPoint { get; private set; }
        internal Task Alive => _liveTask.Task;

        internal Connection(IPEndPoint endPoint)
        {
            if (null == endPoint)
            {
                throw new ArgumentNullException("endPoint");
            }
            _client = new TcpClient();
            _liveTask = new TaskCompletionSource<int>();

            _buffer = new byte[1024];
            EndPoint = endPoint;
            reset();
        }

        internal void EncryptPacketsWith(ushort encryptionKey)
        {
            // A key of 0 turns encryption off in both directions, since WriteAsync and
            // tryExtractPacket both test EncryptionKey > 0.
            EncryptionKey = encryptionKey;
        }



        internal async Task OpenAsync()
        {
            try
            {
                await _client.ConnectAsync(EndPoint.Address, EndPoint.Port);
            }
            catch (Exception ex)
            {
                _liveTask.TrySetException(ex);
                throw;
            }
        }

        internal async Task WriteAsync(Packet packet)
        {
            // The flag is set before CalculateCRC and Serialize run.
            packet.Encoded = EncryptionKey > 0;
            packet.CalculateCRC();
            var text = packet.Serialize();
            var data = TextEncoding.GetBytes(text);
            if (packet.Encoded)
            {
                PacketEncryptor.Encode(EncryptionKey, data);
            }
            // Escaping runs after encryption, so encrypted bytes that match framing values are
            // escaped too.
            data = PacketEncryptor.EscapeSpecial(data, 0, data.Length);

            try
            {
                await _client.GetStream().WriteAsync(data, 0, data.Length);
            }
            catch (Exception ex)
            {
                _liveTask.TrySetException(ex);
                throw;
            }
        }

        internal async Task<Packet> ReadAsync()
        {
            string text;
            if (!tryExtractPacket(out text))
            {
                // Moves any partly received packet to offset 0, which leaves the most free space
                // at the end of the buffer.
                reset();
                do
                {
                    try
                    {
                        // A full buffer with no complete packet is an error, and it faults Alive.
                        if (_dataEnd == _buffer.Length)
                        {
                            throw new InternalBufferOverflowException();
                        }
                        var length = await _client.GetStream().ReadAsync(_buffer, _dataEnd,
                                                                         _buffer.Length - _dataEnd);
                        if (0 == length)
                        {
                            // A zero-length read means the peer closed the stream.
                            throw new EndOfStreamException();
                        }
                        _dataEnd += length;
                    }
                    catch (Exception ex)
                    {
                        _liveTask.TrySetException(ex);
                        throw;
                    }
                } while (!tryExtractPacket(out text));
            }
            var p = Packet.Deserialize(text);
            p.CheckCRC();
            return p;
        }



        private const int UNKNOWN = -1;

        private static readonly System.Text.Encoding TextEncoding = System.Text.Encoding.UTF8;

        private readonly TcpClient _client;

        private readonly TaskCompletionSource<int> _liveTask;

        private bool _isDisposed;

        private byte[] _buffer;
        private int _dataEnd;
        private int _position;

        private int _packetStart = UNKNOWN;
        private int _packetEnd = UNKNOWN;

        /// <summary>
        /// On success, returns the unescaped and possibly decrypted bytes from STX through ETX, and
        /// clears the markers. On failure, keeps the markers and _position so the next call resumes
        /// where this one stopped.
        /// </summary>
        private bool tryExtractPacket(out string packetText)
        {
            packetText = null;
            // Пропуск вперёд до начала пакета данных
            while (UNKNOWN == _packetStart)
            {
                if (PacketEncryptor.STX == _buffer[_position])
                {
                    _packetStart = _position++;
                    break;
                }
                // Stops on the last received byte without advancing past it. With _dataEnd 5, the
                // scan halts at index 4 and checks it again after more data arrives.
                if (_position >= _dataEnd - 1)
                {
                    return false;
                }
                ++_position;
            }
            // Пропуск вперёд до завершения пакета данных
            while (UNKNOWN == _packetEnd)
            {
                if (PacketEncryptor.ETX == _buffer[_position]
                        && PacketEncryptor.DLE != _buffer[_position - 1])
                {
                    _packetEnd = ++_position;
                    break;
                }
                if (_position >= _dataEnd - 1)
                {
                    return false;
                }
                ++_position;
            }
            // И наконец-то, извлечение, дешифрация и декодирование данных
            try
            {
                var data = PacketEncryptor.UnescapeSpecial(_buffer, _packetStart, _packetEnd - _packetStart);
                // Decryption applies only when the second byte is 17 and a key is set. Any other
                // packet is decoded as plain UTF-8.
                if (17 == data[1] && EncryptionKey > 0)
                {
                    PacketEncryptor.Decode(EncryptionKey, data);
                }
                packetText = TextEncoding.GetString(data);
            }
            finally
            {
                // The markers are cleared even if unescaping or decoding throws, and _position is
                // already past ETX, so the next scan starts after the bad packet.
                _packetEnd = _packetStart = UNKNOWN;
            }
            return true;
        }

        /// <summary>
        /// Example: _packetStart 10, _position 15 and _dataEnd 20 copy 10 bytes, giving _dataEnd
        /// 10, _position 5 and _packetStart 0.
        /// </summary>
        private void reset()
        {
            // Сдвиг данных в начало буфера
            int start = UNKNOWN == _packetStart ? _position : _packetStart;
            int k = 0;
            int i = start;
            while (i < _dataEnd)
            {
                _buffer[k++] = _buffer[i++];
            }
            _dataEnd = k;
            _position -= start;
            _packetStart = UNKNOWN == _packetStart ? UNKNOWN : 0;
            _packetEnd = UNKNOWN;
        }

        /// <summary>
        /// Runs once; later calls return at once. Only a disposing call cancels Alive and closes
        /// the client.
        /// </summary>
        private void dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            _isDisposed = true;
            if (disposing)
            {
                _liveTask.TrySetCanceled();
                _client.Close();
            }
        }

        #region Члены интерфейса IDisposable

        /// <summary>
        /// Освобождение управляемых и неуправляемых ресурсов, связанных с этим соединением
        /// </summary>
        public void Dispose()
        {
            dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
