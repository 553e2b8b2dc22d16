/*
 * Turns typed requests into bytes through a packet converter, sends them on an underlying
 * connection and assembles typed answers from bytes polled off it. Received bytes collect in a
 * buffer that the converter parses. The converter reports how many leading bytes it consumed, and
 * those are then dropped. The buffer is emptied on connect, on disconnect and before each
 * SendAndReceive. Logging happens only when a logger was supplied.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace abc_2_run.Communication
{
    /// <summary> Подключение для передачи пакетов</summary>
    /// <typeparam name="Request">Запрос</typeparam>
    /// <typeparam name="Answer">Ответ</typeparam>
    internal class PacketConnection<Request, Answer> where Request : class where Answer : class
    {
        public IConnection Connection;

        private IPacketConverter<Request, Answer> _packetConverter;
        private ILogger _logger;

        /// <summary>
        /// Bytes received but not yet consumed by the converter; a partial packet stays here across
        /// polls until the rest arrives.
        /// </summary>
        private List<Byte> _receiveBuffer;

        /// <summary>Создание объекта</summary>
        /// <param name="connection">Подключение</param>
        /// <param name="packetConverter">Конвертер пакетов</param>
        /// <param name="logger">Логгер</param>
        public PacketConnection(IConnection connection, IPacketConverter<Request, Answer> packetConverter, ILogger logger = null)
        {
            if (connection == null) { throw new ArgumentNullException("abcConnection"); }
            if (packetConverter == null) { throw new ArgumentNullException("packetConverter"); }

            Connection = connection;
            _packetConverter = packetConverter;

            _logger = logger;

            _receiveBuffer = new List<Byte>();
        }

        /// <summary>Подключиться</summary>
        public void Connect()
        {
            logDebug(() => String.Format("PACKET CONNECT"));

            Connection.Connect();
            _receiveBuffer.Clear();
            // The converter is told of the new connection only after the transport is up and the
            // buffer is empty.
            _packetConverter.Connect();
        }

        /// <summary>Отсоединиться</summary>
        public void Disconnect()
        {
            logDebug(() => String.Format("PACKET DISCONNECT"));

            Connection.Disconnect();
            _receiveBuffer.Clear();
        }

        /// <summary>Отправить запрос</summary>
        /// <param name="request">Запрос</param>
        public void Send(Request request)
        {
            if (request == null) { logDebug(() => String.Format("PACKET SEND: ArgumentNullException \"request\"")); throw new ArgumentNullException("request"); }

            logDebug(() => String.Format("PACKET SEND {0}", request));

            List<Byte> bytes = _packetConverter.Send(request);

            // A null byte list means the converter could not encode the request, so nothing is
            // sent.
            if (bytes == null) { logError(() => String.Format("InvalidPacketFormatException")); throw new InvalidPacketFormatException(); }

            Connection.Send(bytes);
        }

        /// <summary>Принять ответ</summary>
        /// <param name="timeReceive">Ожидаемое время приема</param>
        public Answer Receive(int timeReceive)
        {
            // Polls until more than timeReceive milliseconds have passed. A negative value throws
            // at once without polling, while 0 still polls once. TickCount subtraction stays
            // correct across the counter's wrap in unchecked arithmetic.
            int tickStart = Environment.TickCount;
            int diffTick = 0;
            while (diffTick <= timeReceive)
            {
                List<Byte> receiveBufferPart = Connection.Receive();

                if (receiveBufferPart.Count > 0)
                {
                    _receiveBuffer.AddRange(receiveBufferPart);

                    Int32 sequenceCount;
                    Answer answer = _packetConverter.Receive(_receiveBuffer, out sequenceCount);

                    // Consumed bytes are dropped even when no answer was produced, so the
                    // converter can discard unusable bytes without returning a packet.
                    _receiveBuffer.RemoveRange(0, sequenceCount);

                    if (answer != null)
                    {
                        logDebug(() => String.Format("PACKET RECEIVE {0}", answer));

                        return answer;
                    }
                }
                else
                {
                    // Nothing arrived, so the loop waits 10 ms before polling again instead of
                    // spinning.
                    Thread.Sleep(10);
                }

                    diffTick = Environment.TickCount - tickStart;
            }

            logError(() => String.Format("PACKET RECEIVE PacketReciveTimeoutException"));
            throw new PacketReciveTimeoutException();
        }

        /// <summary>Отправить запрос и принять ответ</summary>
        /// <param name="request">Запрос</param>
        /// <param name="timeReceive">Ожидаемое время приема</param>
        /// <returns>Ответ</returns>
        public Answer SendAndReceive(Request request, int timeReceive)
        {
            // Stale bytes from an earlier exchange are dropped so they cannot be taken as the answer.
            _receiveBuffer.Clear();
            Send(request);

            return Receive(timeReceive);
        }

        /// <summary>
        /// Messages are passed as delegates, so the string is not built here when there is no
        /// logger.
        /// </summary>
        private void logDebug(Func<string> func)
        {
            if (_logger != null) { _logger.Debug(func); }
        }

        private void logError(Func<string> func)
        {
            if (_logger != null) { _logger.Error(func); }
        }
    }
}
