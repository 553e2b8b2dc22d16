using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;
namespace QuadeDor
{
    /// <summary>
    /// Транспортное средство
    /// </summary>
    abstract class Transport
    {
        internal event EventHandler OnChannelOpened;
        internal event EventHandler OnChannelFailed;
        /// <summary>
        /// Unknown counts as not ready, so commands are refused until the first connect succeeds.
        /// </summary>
        internal bool IsReady { get { return _ready == TransportStates.Ready; } }
        /// <summary>
        /// Состояние транспорта
        /// </summary>
        protected enum TransportStates { Unknown, Ready, NotReady };
        /// <summary>
        /// Таймаут на ответ
        /// </summary>
        protected volatile int _timeout;
        /// <summary>
        /// Состояние транспортного средства
        /// </summary>
        private volatile TransportStates _ready;
        /// <summary>
        /// Событие перезагрузки связи с транспортным средством
        /// </summary>
        private ManualResetEvent _reset;
        /// <summary>
        /// Данные для связи с системой
        /// </summary>
        protected object _connectData;
        /// <summary>
        /// Таймер для переустановки связи с системой
        /// </summary>
        private Timer _timer;

        #region Методы, которые реализуются расширениями
        /// <summary>
        /// Остановка работы
        /// </summary>
        protected abstract void doStop();
        /// <summary>
        /// Начало работы
        /// </summary>
        protected abstract void doBegin();
        /// <summary>
        /// Признак наличия пришедших данных
        /// </summary>
        /// <returns></returns>
        protected abstract bool isLowLevelDataPresent();
        /// <summary>
        /// Запись данных в транспортную систему
        /// </summary>
        /// <param name="rawData">Данные</param>
        /// <returns>Признак успешной записи</returns>
        protected abstract bool doLowLevelWrite(byte[] rawData);
        /// <summary>
        /// Чтение данных из транспортного средства
        /// </summary>
        /// <param name="buffer">Буфер прочитанных данных</param>
        /// <returns>Признак успешности чтения</returns>
        protected abstract bool doLowLevelRead(out byte[] buffer);
        #endregion

        /// <summary>
        /// Конструктор
        /// </summary>
        protected Transport()
        {
            _ready = TransportStates.Unknown;
            _connectData = null;
            // Reply timeout is 50 ms until Begin sets one within the allowed range.
            _timeout = 50;
            _reset = new ManualResetEvent(false);
            // Reconnect tries run at most once per second and only after something starts the
            // timer.
            _timer = new Timer(1000.0);
            _timer.Elapsed += onChannelReconnect;
        }
        /// <summary>
        /// Оповещение о перезагрузке связи с транспортным средством
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="e">Данные операции</param>
        private void onChannelReconnect(object sender, ElapsedEventArgs e)
        {
            // The timer is stopped first, so a retry is armed again only if this attempt fails.
            _timer.Stop();
            doStop();
            doBegin();
        }
        /// <summary>
        /// Изменение состояния канала
        /// </summary>
        /// <param name="isOpened">Признак успешного открытия канала</param>
        /// <param name="needReconnect">Признак необходимости переустановки связи с транспортной системой</param>
        protected void changeChannelState(bool isOpened, bool needReconnect = false)
        {
            // Events fire only on a real change of state, so repeated failures raise
            // OnChannelFailed once.
            if (isOpened && _ready != TransportStates.Ready)
            {
                // Ready before the event: its handler starts the poll thread, which checks IsReady.
                _ready = TransportStates.Ready;
                if (OnChannelOpened != null)
                    OnChannelOpened(this, new EventArgs());
            }
            else if (!isOpened && _ready != TransportStates.NotReady)
            {
                if (OnChannelFailed != null)
                    OnChannelFailed(this, new EventArgs());
                _ready = TransportStates.NotReady;
            }
            // Reconnect can be requested even when the state is unchanged; a disposed timer is
            // skipped.
            if (needReconnect && (_timer != null))
                _timer.Start();
        }

        /// <summary>
        /// Изменение таймаута ожидания ответа
        /// </summary>
        /// <param name="delay">Таймаут</param>
        internal void ChangeTimeout(int delay)
        {
            // Values outside 10 to 10000 ms are ignored and the previous timeout is kept.
            if ((delay >= 10) && (delay <= 10000))
                _timeout = delay;
        }
        /// <summary>
        /// Остановка транспортного средства
        /// </summary>
        internal void Stop()
        {
            if (_timer != null)
            {
                _timer.Stop();
                // Unhooking and disposing the timer ensures a pending tick cannot reopen the
                // channel after the stop.
                _timer.Elapsed -= onChannelReconnect;
                _timer.Dispose();
                _timer = null;
            }

            doStop();
        }
        /// <summary>
        /// Запуск транспортного средства
        /// </summary>
        /// <param name="connectData">Данные для подключения</param>
        /// <param name="timeout">Таймаут ожидания ответа</param>
        internal void Begin(object connectData, int timeout)
        {
            // The state is reset so the next successful connect raises OnChannelOpened again.
            _ready = TransportStates.Unknown;
            _connectData = connectData;
            ChangeTimeout(timeout);
            // Stop disposes the timer, so Begin recreates it for a restart.
            if (_timer == null)
            {
                _timer = new Timer(1000.0);
                _timer.Elapsed += onChannelReconnect;
            }

            doBegin();
        }

        protected virtual void onTransportNotReadyForExecution()
        {
        }
        /// <summary>
        /// Отправка запроса к транспортному средству
        /// </summary>
        /// <param name="packet">Пакет данных</param>
        /// <param name="answer">Пакет с ответом</param>
        /// <returns>Результат выполнения</returns>
        private TransportResults tryDoCommand(GatePacket packet, out GatePacket answer)
        {
            answer = null;
            // The frame is built before the try block, so errors from GetRawData are not caught
            // here.
            byte[] data = packet.GetRawData();

            try
            {
                var result = doLowLevelWrite(data);
                if (!result)
                    return TransportResults.Exception;

                int startTime = Utils.SystemTicks;
                List<byte> resultStorage = new List<byte>();
                // Reading stops once the buffer ends in F5 or the timeout passes, polling every 10
                // ms.
                while (((resultStorage.Count <= 0) || (resultStorage.Last() != 0xF5)) && (Utils.SystemTicks - startTime < _timeout))
                {
                    byte[] tempStorage;
                    if (isLowLevelDataPresent() && doLowLevelRead(out tempStorage))
                        resultStorage.AddRange(tempStorage);
                    
                    Thread.Sleep(10);
                }

                // Data without a closing F5 is NoEnd; an empty buffer falls through to the parser,
                // which returns NoAnswer.
                if (resultStorage.Count > 0 && resultStorage.Last() != 0xF5)
                    return TransportResults.NoEnd;

                TransportResults res = GatePacket.TryParse(resultStorage.ToArray(), out answer);

                if (res == TransportResults.Ok)
                {
                    // A reply from a different controller is treated as no reply.
                    if (packet.AddressTo != answer.AddressFrom)
                    {
                        answer = null;
                        return TransportResults.NoAnswer;
                    }
                    // Command 0x55 is accepted as a reply to any request; otherwise the command
                    // must match the one sent.
                    if (answer.Command != 0x55 && answer.Command != packet.Command)
                    {
                        answer = null;
                        return TransportResults.NotThisAnswer;
                    }
                }
                
                return res;
            }
            catch (Exception)
            {
                return TransportResults.Exception;
            }
        }
        internal GatePacket DoCommandSync(GatePacket packet, int tryCount)
        {
            if (!IsReady)
            {
                onTransportNotReadyForExecution();
                return null;
            }

            GatePacket answer;
            // Retries stop early if the channel drops while looping.
            for (int i = 0; (i < tryCount) && IsReady; i++)
            {
				var result = tryDoCommand(packet, out answer);
                if (result == TransportResults.Ok)
                    return answer;
				Utils.WriteDiagInfo(result.ToString(), string.Empty, "transport");
                // A transport exception aborts all retries and starts a reconnect instead of
                // trying again.
                if (result == TransportResults.Exception)
				{
					changeChannelState(false, true);
                    return null;
				}
            }
            return null;
        }
    }
}
