using System;
using System.Threading;
using System.Threading.Tasks;

namespace RalroFen.Utils
{
    /// <summary>
    /// Асинхронная версия класса System.Threading.Barrier.
    /// Использует System.Threading.Barrier как основу.
    /// Реализует дополнительные возможности:
    /// 1) Асинхронное ожидание. При этом поток не блокируется.
    /// 2) Отметка участника фазы вместе c ожиданием. Экономит одну операцию по сравнению с System.Threading.Barrier.
    /// </summary>
    public class AsyncBarrier : IDisposable
    {
        private const int CURRENT_MASK = 0x7FFF0000;
        private const int TOTAL_MASK = 0x00007FFF;
        private const int SENSE_MASK = unchecked((int)0x80000000);
        /// <summary>
        /// 15 bits per counter, so at most 32767 participants.
        /// </summary>
        private const int MAX_PARTICIPANTS = 0x7FFF;

        private readonly CancellationTokenSource _disposeCts;
        private readonly Action<AsyncBarrier> _postPhaseAction;
        private long _currentPhase;

        /// <summary>
        /// Each phase owns one Completion; endPhase swaps in a fresh one before completing the old,
        /// so waiters captured earlier finish only for their own phase.
        /// </summary>
        private volatile Completion _completion;
        private volatile int _currentTotalCount;
        private Thread _postPhaseThread;

        /// <summary>
        /// Оставшееся количетсво участников, использующих барьер.
        /// </summary>
        public int ParticipantsRemaining
        {
            get
            {
                int currentTotal = _currentTotalCount; // volatile read
                int total = currentTotal & TOTAL_MASK;
                int current = (currentTotal & CURRENT_MASK) >> 16;
                return total - current;
            }
        }

        /// <summary>
        /// Общее количетсво участников, использующих барьер.
        /// </summary>
        public int ParticipantCount { get { return _currentTotalCount & TOTAL_MASK; } }

        /// <summary>
        /// Номер текущей фазы в барьере. Номер фазы начинается с 0.
        /// </summary>
        public long CurrentPhaseNumber
        {
            get { return Volatile.Read(ref _currentPhase); }
            private set { Volatile.Write(ref _currentPhase, value); }
        }

        /// <summary>
        /// Инициализирует состояние AsyncBarrier. Параметр определяет количество участников, вызывающих барьер.
        /// </summary>
        /// <param name="participantCount">Количество участников. Не должно быть отрицательным и быть больше 32767.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="participantCount"/> меньше 0 или больше 32767.</exception>
        public AsyncBarrier(int participantCount)
            : this(participantCount, null)
        {
        }

        public AsyncBarrier(int participantCount, Action<AsyncBarrier> postPhaseAction)
        {
            if (participantCount < 0 || participantCount > MAX_PARTICIPANTS) { throw new ArgumentOutOfRangeException("participantCount"); }

            _disposeCts = new CancellationTokenSource();
            _currentTotalCount = participantCount;
            _postPhaseAction = postPhaseAction;
            _completion = new Completion(typeof(AsyncBarrier).Name, _disposeCts.Token);
        }

        private void getCurrentTotal(int currentTotal, out int current, out int total, out bool sense)
        {
            total = currentTotal & TOTAL_MASK;
            current = (currentTotal & CURRENT_MASK) >> 16;
            // A clear bit 31 is sense true; each endPhase flips it.
            sense = (currentTotal & SENSE_MASK) == 0 ? true : false;
        }

        private bool setCurrentTotal(int currentTotal, int current, int total, bool sense)
        {
            // The CAS fails if any other thread changed the packed state since it was read, and
            // callers spin and retry from a fresh read.
            int newTotal = (current << 16) | total | (sense ? 0 : unchecked((int)SENSE_MASK));
            return (Interlocked.CompareExchange(ref _currentTotalCount, newTotal, currentTotal) == currentTotal);
        }

        public long AddParticipant()
        {
            return AddParticipants(1);
        }

        public long AddParticipants(int participantCount)
        {
            throwIfDisposed();

            if (participantCount < 0) { throw new ArgumentOutOfRangeException("participantCount"); }
            throwIfPostPhase();

            SpinWait spin = new SpinWait();

            int current;
            int total;
            bool sense;
            int currentTotal;

            while (true)
            {
                currentTotal = _currentTotalCount;

                getCurrentTotal(currentTotal, out current, out total, out sense);

                // Checked before adding so the total never overflows into the current-count bits.
                if (total + participantCount > MAX_PARTICIPANTS) { throw new ArgumentOutOfRangeException("participantCount"); }
                total += participantCount;

                if (setCurrentTotal(currentTotal, current, total, sense)) { break; }

                spin.SpinOnce();
            }

            Completion completion = _completion;

            // If the current thread is joining the barrier in the middle of a phase the new phase number is the current phase number + 1.           
            long currentPhase = CurrentPhaseNumber;

            // If the sense no longer matches the parity of the phase number, a phase switch is in
            // progress: the state has flipped but the number is not yet incremented. The joiner
            // belongs to the next phase, so it waits for that switch to finish.
            long newPhase = (sense != ((currentPhase % 2) == 0)) ? (currentPhase + 1) : currentPhase;

            if (newPhase != currentPhase)
            {
                completion.Task.GetAwaiter().GetResult();
            }

            return newPhase;
        }

        public void RemoveParticipant()
        {
            RemoveParticipants(1);
        }

        public void RemoveParticipants(int participantCount)
        {
            throwIfDisposed();

            if (participantCount < 1) { throw new ArgumentOutOfRangeException("participantCount"); }
            throwIfPostPhase();

            SpinWait spin = new SpinWait();

            while (true)
            {
                int currentTotal = _currentTotalCount;

                int current;
                int total;
                bool sense;

                getCurrentTotal(currentTotal, out current, out total, out sense);

                if (total < participantCount) { throw new ArgumentOutOfRangeException("participantCount"); }
                // Removing participants who have already signalled would leave current greater
                // than total, so this is refused.
                if ((total == 0) || (total - participantCount < current)) { throw new InvalidOperationException(); }
                total -= participantCount;

                if (setCurrentTotal(currentTotal, current, total, sense)) { break; }

                spin.SpinOnce();
            }

            // Fewer participants can make the ones already waiting a full set, so the phase may
            // end here.
            endPhase();
        }

        public Task SignalAndWaitAsync()
        {
            return SignalAndWaitAsync(Timeout.Infinite, CancellationToken.None);
        }

        public Task SignalAndWaitAsync(CancellationToken cancellationToken)
        {
            return SignalAndWaitAsync(Timeout.Infinite, cancellationToken);
        }

        public Task<bool> SignalAndWaitAsync(TimeSpan timeout, CancellationToken cancellationToken)
        {
            return SignalAndWaitAsync((int)timeout.TotalMilliseconds, cancellationToken);
        }

        public Task<bool> SignalAndWaitAsync(int millisecondsTimeout)
        {
            return SignalAndWaitAsync(millisecondsTimeout, CancellationToken.None);
        }

        public async Task<bool> SignalAndWaitAsync(int millisecondsTimeout, CancellationToken cancellationToken)
        {
            throwIfDisposed();

            // The upper bound can never be true for an int; only values below -1 are rejected, and
            // -1 means infinite.
            if (millisecondsTimeout < Timeout.Infinite || millisecondsTimeout > int.MaxValue)
            {
                throw new ArgumentOutOfRangeException("millisecondsTimeout");
            }

            throwIfPostPhase();

            SpinWait spin = new SpinWait();

            using (var timeoutCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
            using (Completion timeout = new Completion(GetType().Name, timeoutCts.Token))
            {
                // Infinite (-1) is accepted by CancelAfter and never fires, so only the caller
                // token can end the wait early.
                timeoutCts.CancelAfter(millisecondsTimeout);

                // Захват Completion текущей фазы до вызова endPhase(), 
                // которая обновит фазу и создаст новый Completion
                Completion completion = _completion;

                // Register as a waiter in this phase. Account for the possibility that the current phase has changed after we captured it.
                int current;
                int total;
                bool sense;
                int currentTotal;

                while (true)
                {
                    currentTotal = _currentTotalCount;

                    getCurrentTotal(currentTotal, out current, out total, out sense);

                    // More signals than registered participants in one phase are rejected before
                    // the state is changed.
                    if (current + 1 > total)
                    {
                        throw new InvalidOperationException("Количество участников, использующих барьер, превышает допустимое");
                    }

                    current++;

                    if (setCurrentTotal(currentTotal, current, total, sense))
                    {
                        break;
                    }

                    spin.SpinOnce();
                }

                // The last arriving participant runs the post-phase action and completes the phase
                // on its own thread, synchronously.
                if (endPhase())
                {
                    // Если участник был последним, то фаза была уже завершена. Выходим.
                    return true;
                }

                bool newSense;

                // Ожидание окончания локального таймера или окончания фазы
                Task winner = await Task.WhenAny(completion.Task, timeout.Task);

                // Если победил таймаут
                if (winner == timeout.Task)
                {
                    // Запрещаем ожидание выполнения фазы, слегка "отменяем" действия текущего участника
                    while (true)
                    {
                        // On timeout the signal is taken back by CAS; if the phase flipped in the
                        // meantime, the signal already counted, so success is reported.
                        currentTotal = _currentTotalCount;

                        getCurrentTotal(currentTotal, out current, out total, out newSense);

                        // Проверить, что барьер не переключился на следующую фазу
                        if (sense != newSense)
                        {
                            // Если переключился, то ждать выполнения фазы окончательно (т.к. она уже выполнена, но с опозданием)
                            await completion.Task;
                            return true;
                        }

                        // Уменьшить количество участников фазы
                        if (setCurrentTotal(currentTotal, --current, total, sense))
                        {
                            break;
                        }

                        spin.SpinOnce();
                    }
                }

                // Cancelling through the caller token also fires the timeout completion; this
                // distinguishes it by throwing OperationCanceledException.
                cancellationToken.ThrowIfCancellationRequested();

                // Флаг, что победила фаза барьера, а не таймаут
                return ((winner != timeout.Task) && (!completion.Task.IsFaulted));
            }
        }

        public Task<bool> SignalAndWaitAsync(TimeSpan timeout)
        {
            return SignalAndWaitAsync(timeout, CancellationToken.None);
        }

        /// <summary>
        /// Returns true only for the call that flips the phase; the CAS makes sure exactly one
        /// thread does so.
        /// </summary>
        private bool endPhase()
        {
            int current;
            int total;
            bool sense;
            int currentTotal;

            SpinWait spin = new SpinWait();

            // Основной spin-цикл, обрабатывающий возможные запросы об изменении фазовых теккущих счётчиков барьера
            while (true)
            {
                currentTotal = _currentTotalCount;

                getCurrentTotal(currentTotal, out current, out total, out sense);

                // Проверка, все ли участники ожидают окончания текущей фазы
                if (current != total)
                {
                    return false;
                }

                // Resets current to 0 and flips the sense in one atomic step, so new signals count
                // toward the next phase.
                if (setCurrentTotal(currentTotal, 0, total, !sense)) { break; }

                spin.SpinOnce();
            }

            // Оповещение подписчиков о переходе на следующую фазу
            if (_postPhaseAction != null)
            {
                // Marks this thread so barrier calls made from inside the callback fail instead of
                // deadlocking or corrupting the count.
                _postPhaseThread = Thread.CurrentThread;
                try
                {
                    _postPhaseAction(this);
                }
                catch (Exception ex)
                {
                    // Exceptions from the callback are only traced; the phase still advances and
                    // the waiters are released.
                    System.Diagnostics.Trace.TraceError("AsyncBarrier:postPhaseAction:{0}", ex.Message);
                }
                finally
                {
                    _postPhaseThread = null;
                }
            }

            // Обновление номера текущей фазы
            CurrentPhaseNumber++;

            // Подготовка к следующей фазе: сначала подменяется Completion, 
            // затем завершается Completion текущей фазы.
            Completion completion = _completion;
            // Disposal cancels every Completion made from this token, so pending waiters fault
            // with ObjectDisposedException.
            _completion = new Completion(typeof(AsyncBarrier).Name, _disposeCts.Token);

            // Уведомление всех ожидающих участников об окончании фазы
            completion.Complete();

            return true;
        }

        private void throwIfPostPhase()
        {
            if (Thread.CurrentThread.Equals(_postPhaseThread))
            {
                throw new InvalidOperationException("Operation is not allowed to be called from post phase callback");
            }
        }

        private void throwIfDisposed()
        {
            if (_disposeCts == null || _disposeCts.IsCancellationRequested) { throw new ObjectDisposedException(GetType().Name); }
        }

        #region IDisposable Members

        /// <summary>
        /// Waiters wake with a fault; a call made from within the post-phase callback is refused.
        /// </summary>
        public void Dispose()
        {
            throwIfPostPhase();
            if (_disposeCts != null) { _disposeCts.Cancel(); }
        }

        #endregion

    }
}
