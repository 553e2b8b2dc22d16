/*
 * Sends request packets to a device over TCP and waits for one reply frame per request. Connect
 * opens the socket and starts a background reader loop. DoCommandAsync writes a request and
 * releases _readSemaphore so the reader collects one framed reply into _receiveBuffer. It then
 * waits on _replySemaphore and parses the first _bytesInBuffer bytes. The buffer and its length
 * are shared by both sides, so one command is handled at a time, and the authentication mode flag
 * affects both encoding and decoding.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
namespace ZKTransport
{
    class Transport : IDisposable
    {
        internal Transport(string coreId)
        {
            _coreId = coreId;
            _bytesInBuffer = 0;
            _tcpStream = null;
            _isAthenticationMode = false;
            _receiveBuffer = new byte[BUFFER_SIZE];
            // Both semaphores start at zero. The reader blocks until a command asks for a reply,
            // and the command blocks until the reader signals that a frame or a failure is ready.
            _readSemaphore = new SemaphoreSlim(0);
            _replySemaphore = new SemaphoreSlim(0);
        }

        private readonly string _coreId;
        private NetworkStream _tcpStream;
        private CancellationToken _token;
        private int _bytesInBuffer;
        private byte[] _receiveBuffer;
        private bool _isAthenticationMode;
        private SemaphoreSlim _readSemaphore;
        private SemaphoreSlim _replySemaphore;

        private static readonly int BUFFER_SIZE = 8 * 1024;

        internal void SetAuthenticationMode(bool enabled)
        {
            _isAthenticationMode = enabled;
        }

        /// <summary>
        /// The loop repeats only when the one-second timer finishes before the connect does. Socket
        /// errors, cancellation and any other failure report through feedback and return false.
        /// Binding the local address with port 0 lets the OS choose the source port.
        /// </summary>
        internal async Task<bool> Connect(IPAddress ip, IPAddress localIp, ushort port, CancellationToken token, Action<string> feedback)
        {
            var info = string.Format("{0}:{1}", ip, port);
            _token = token;
            while (true)
            {
                try
                {
                    var tcpClient = new TcpClient(new IPEndPoint(localIp, 0));
                    tcpClient.Client.UseOnlyOverlappedIO = true;
                    // Cancelling the token closes the client, so a pending connect fails and the
                    // loop ends through one of the catch blocks.
                    _token.Register(() => tcpClient.Close());
                    var timeoutTask = Task.Delay(1000, _token);
                    // The outer await rethrows the failure of whichever task finished first, so a
                    // cancelled timer surfaces as OperationCanceledException.
                    await await Task.WhenAny(tcpClient.ConnectAsync(ip, port), timeoutTask);
                    if (timeoutTask.IsCompleted)
                    {
                        feedback(string.Format("Device ({0}) is not answered", info));
                        tcpClient.Close();
                        continue;
                    }
                    _tcpStream = tcpClient.GetStream();
                    _tcpStream.ReadTimeout = 5000;
                    // The reader task is not awaited; it runs for the life of the connection,
                    // driven by the semaphores.
                    var readerTask = readStreamContinousely(_tcpStream);
                    return true;
                }
                catch (SocketException exs)
                {
                    feedback(string.Format("{0} ({1})", info, exs.Message));
                    return false;
                }
                catch (OperationCanceledException)
                {
                    feedback(string.Format("Canceled for ({0})", info));
                    return false;
                }
                catch (ObjectDisposedException)
                {
                    feedback(string.Format("Canceled 2 for ({0})", info));
                    return false;
                }
                catch (Exception)
                {
                    feedback(string.Format("Unexpected for ({0})", info));
                    return false;
                }
            }
        }

        /// <summary>
        /// Optionally sends a last request without waiting for a reply, ignoring any write error,
        /// then closes the stream. With no open stream it does nothing.
        /// </summary>
        internal async void Finalize(Packet request)
        {
            if (_tcpStream == null) return;
            if (request != null)
            {
                try
                {
                    var tmp = request.GetRawData(_isAthenticationMode).ToArray();
                    await _tcpStream.WriteAsync(tmp, 0, tmp.Length);
                }
                catch { }
            }
            _tcpStream.Close();
            _tcpStream = null;
        }

        /// <summary>
        /// Each release of _readSemaphore lets this loop read one reply frame, which it publishes
        /// in _bytesInBuffer. A read error or end of stream publishes zero, signals the waiting
        /// command and ends the loop for good.
        /// </summary>
        private async Task readStreamContinousely(NetworkStream stream)
        {
            while (!_token.IsCancellationRequested)
            {
                await _readSemaphore.WaitAsync();
                var offset = 0;
                while (!_token.IsCancellationRequested)
                {
                    int read;
                    try
                    {
                        read = await stream.ReadAsync(_receiveBuffer, offset, _receiveBuffer.Length - offset);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(string.Format("zk at {0} fatal readStreamContinousely! {1}", _coreId, ex));
                        read = -1;
                    }
                    if (read > 0)
                    {
                        // Data that does not begin with a start byte is dropped, and reading
                        // restarts at the front of the buffer.
                        if (_receiveBuffer[0] != Packet.START_BYTE)
                        {
                            offset = 0;
                            continue;
                        }
                        // A frame split across reads is completed by appending the next read after
                        // it. If the 8 KB buffer fills without an end byte, accumulation restarts
                        // at offset zero.
                        if (_receiveBuffer[offset + read - 1] != Packet.END_BYTE)
                        {
                            offset += read;
                            if (offset >= _receiveBuffer.Length) offset = 0;
                            continue;
                        }
                        _bytesInBuffer = offset + read;
                        _replySemaphore.Release();
                        break;
                    }
                    else
                    {
                        if (read == 0)
                        {
                            Trace.WriteLine(string.Format("zk at {0} zero on readStreamContinousely!", _coreId));
                        }
                        _bytesInBuffer = 0;
                        _replySemaphore.Release();
                        return;
                    }
                }
            }
            Trace.WriteLine(string.Format("zk at {0} exit from readStreamContinousely! ", _coreId));
        }

        /// <summary>
        /// Each attempt resends the same encoded bytes. A wait timeout, a socket read timeout or an
        /// unparsable reply moves on to the next attempt. The method returns null when the reader
        /// reports a closed or failed stream, and throws SocketException(TimedOut) after all
        /// attempts fail.
        /// </summary>
        internal async Task<Packet> DoCommandAsync(Packet request, int attempts = 3)
        {
            var rawData = request.GetRawData(_isAthenticationMode).ToArray();
            for (uint atmpt = 0; atmpt < attempts; atmpt++)
            {
                try
                {
                    // Reply wait in milliseconds: 60000 for GetStates, 30000 for EndHugeData,
                    // 16000 for WriteTable and 5000 for every other command.
                    var expectedTimeOut = 0;
                    switch (request.Command)
                    {
                        case Commands.ReadTable:
                        case Commands.ReadDataPart:
                            expectedTimeOut = 5000;
                            break;
                        case Commands.EndHugeData:
                            expectedTimeOut = 30000;
                            break;
                        case Commands.WriteTable:
                            expectedTimeOut = 16000;
                            break;
                        case Commands.GetStates:
                            expectedTimeOut = 60000;
                            break;
                        default:
                            expectedTimeOut = 5000;
                            break;
                    }
                    await _tcpStream.WriteAsync(rawData, 0, rawData.Length);
                    _readSemaphore.Release();
                    var b = await _replySemaphore.WaitAsync(expectedTimeOut);
                    if (!b) continue;
                    if (_bytesInBuffer == 0) return null;
                    Packet answer = null;
                    // Only the current frame is copied out, because bytes past _bytesInBuffer may
                    // be left over from an older reply.
                    var answerParsed = Packet.TryParse(_receiveBuffer.Take(_bytesInBuffer).ToArray(), _isAthenticationMode, out answer);
                    if (answerParsed) return answer;
                    answer = null;
                }
                catch (System.IO.IOException ex)
                {
                    // A read timeout arrives as an IOException wrapping a TimedOut socket error
                    // and is retried. Any other IO error is logged and rethrown.
                    var sEx = ex.InnerException as SocketException;
                    if ((sEx != null) && (sEx.SocketErrorCode == SocketError.TimedOut))
                        continue;
                    Trace.WriteLine(string.Format("zk at {0} fatal DoCommand with IO! {1}", _coreId, ex));
                    throw ex;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(string.Format("zk at {0} fatal DoCommand! {1}", _coreId, ex));
                    // Any other failure, such as writing to a closed stream, reaches callers as
                    // cancellation.
                    throw new OperationCanceledException();
                }
            }
            Trace.WriteLine(string.Format("zk at {0} fatal timeout!", _coreId));
            throw new SocketException((int)SocketError.TimedOut);
        }


        public void Dispose()
        {
            if (_tcpStream != null)
            {
                _tcpStream.Close();
                _tcpStream.Dispose();
            }
        }
    }
}
