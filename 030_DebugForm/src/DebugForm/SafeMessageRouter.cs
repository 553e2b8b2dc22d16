using System;
using System.Collections.Concurrent;
using System.Threading;

namespace DebugForm
{
    //Прокси оболочка над отправкой и получением сообщений, необходимая для того чтобы
    //предотвратить пересечение получения и отправки сообщений (проблема рекурсивного вызова)
    public class SafeMessageRouter
    {
        public delegate int OnSendAction(string msg);
        public delegate void OnMessageAction(ref DRAREREX.Misc.Msg msg);

        /// <summary>
        /// Volatile so both worker threads see Release clear the flag without caching a stale
        /// value.
        /// </summary>
        private volatile bool _isAlive;
        private Action<bool, DRAREREX.Misc.Msg, DateTime> _loggerDelegate;

        #region Sending functionality
        // отдельный поток для отправки
        private Thread _sendThread;
        // очередь сообщений для отправки
        private ConcurrentQueue<DRAREREX.Misc.Msg> _outQueue;
        // колбэк на Send формы
        private OnSendAction _sendDelegate;

        //Поток-обработчик очереди отправляемых сообщений
        private void sendProc()
        {
            DRAREREX.Misc.Msg msg;
            // The loop ends only after Release clears the flag. Messages still queued at that
            // point are never sent.
            while (_isAlive)
            {
                // пытаемся взять сообщение из очереди
                if (_outQueue.TryDequeue(out msg))
                {
                    // если удалось взять - вызываем колбэк на исходящее сообщение
                    // (то есть сначала мы хотим получить результат работы форматирования данных для отправки)
                    if (null != _loggerDelegate)
                        _loggerDelegate(false, msg, DateTime.Now);
                    // The send callback runs on this sender thread, so OnOutgoingMessage has
                    // already returned to its caller by the time the message goes out.
                    _sendDelegate(msg.ToString());
                }
                else
                    // уснем, чтоб не грузить процессор
                    Thread.Sleep(10);
            }
        }
        #endregion

        #region Receiving functionality
        // отдельный поток для разбора входящих сообщений
        private Thread _receiveThread;
        // очередь для получаемых сообщений
        private ConcurrentQueue<string> _inQueue;
        // колбэк на прием сообщения формы
        private OnMessageAction _receiveDelegate;

        // Поток-обработчик очереди входящих сообщений
        private void receiveProc()
        {
            string msgString;
            while (_isAlive)
            {
                if (_inQueue.TryDequeue(out msgString))
                {
                    // Parsing happens here on the receiver thread, so OnIncomingMessage only
                    // enqueues the raw string.
                    var msg = new DRAREREX.Misc.Msg(msgString);
                    if (null != _loggerDelegate)
                        _loggerDelegate(true, msg, DateTime.Now);
                    _receiveDelegate(ref msg);
                }
                else
                    Thread.Sleep(10);
            }
        }
        #endregion

        /// <summary>
        /// The logger may be null. The send and receive callbacks are required.
        /// </summary>
        public SafeMessageRouter(OnSendAction sendDelegate, OnMessageAction receiveDelegate, Action<bool, DRAREREX.Misc.Msg, DateTime> loggerDelegate)
        {
            _sendDelegate = sendDelegate;
            _receiveDelegate = receiveDelegate;
            _loggerDelegate = loggerDelegate;

            // Checked before any thread starts, so a failed construction leaves no threads
            // running.
            if ((null == _sendDelegate) || (null == _receiveDelegate))
            {
                throw new InvalidOperationException("Safe message router initialization failed");
            }

            _isAlive = true;
            _inQueue = new ConcurrentQueue<string>();
            _outQueue = new ConcurrentQueue<DRAREREX.Misc.Msg>();
            _sendThread = new Thread(sendProc) { IsBackground = true, Name = "DBGForm msg router sender thread" };
            _sendThread.Start();
            _receiveThread = new Thread(receiveProc) { IsBackground = true, Name = "DBGForm msg router receiver thread" };
            _receiveThread.Start();
        }

        /// <summary>
        /// Always returns 0, whatever the later send callback returns.
        /// </summary>
        public int OnOutgoingMessage(ref DRAREREX.Misc.Msg msg)
        {
            // просто добавляем сообщение в очередь, то что мы вернем - никого уже не касается...
            _outQueue.Enqueue(msg);
            return 0;
        }

        public void OnIncomingMessage(string msgString)
        {
            _inQueue.Enqueue(msgString);
        }

        /// <summary>
        /// Waits up to 1 s per thread, one after the other, so about 2 s at worst. An idle thread
        /// notices the flag within about 10 ms. There is no restart after this.
        /// </summary>
        public void Release()
        {
            _isAlive = false;
            if (null != _sendThread)
            {
                if (_sendThread.IsAlive)
                {
                    if (!_sendThread.Join(1000))
                        _sendThread.Abort();
                }
            }
            if (null != _receiveThread)
            {
                if (_receiveThread.IsAlive)
                {
                    if (!_receiveThread.Join(1000))
                        _receiveThread.Abort();
                }
            }
        }
    }
}
