using System;
using System.Linq;
using System.Threading;

namespace QuadeDor.zalrifen_run.Utils {
    /// <summary>
    /// Represents progress as a percentage value and can report changes via the <c>Report</c> event.
    /// </summary>
    public class ProgressReport : IDisposable {
        /// <summary>
        /// Occurs when the reported percentage changes.
        /// </summary>
        public event Action<int> Report;

        private bool _disposed;
        private int _total;
        private int _current;
        private int _lastReported;
        private TimeSpan _interval;
        private Timer _timer;

        public ProgressReport(int total, TimeSpan interval) {
            // A negative total is clamped to zero. With a zero total there is no meaningful
            // percentage, so nothing is reported.
            _total = total < 0 ? 0 : total;
            _interval = interval;
            // do not start by itself, use 'Start' and 'Stop'
            _timer = new Timer(new TimerCallback(timerCallback));
        }

        private void timerCallback(Object state) {
            if (_total == 0) {
                return;
            }
            // This runs on a thread-pool thread, and _current is read without locking, e.g. 3 of 8
            // rounds to 38.
            OnProgress((int)Math.Round(_current * 100d / _total));
        }

        protected virtual void OnProgress(int progress) {
            var temp = Report;
            // A value is raised only when it differs from the last one. Since _lastReported starts
            // at 0, the first 0% is never reported.
            if (temp != null && _lastReported != progress) {
                _lastReported = progress;
                temp(progress);
            }
        }

        internal void Start() {
            // The first tick fires at once, then every interval.
            _timer.Change(TimeSpan.Zero, _interval);
        }

        internal void Stop() {
            // "Timeout.InfiniteTimeSpan", which I think is perfect for a TimerCallback. All we need is to stop it from calling repetatively, so it seems OnTimer is still running. We just need to wait a bit and it can be finished itself.
            _timer.Change(TimeSpan.Zero, System.Threading.Timeout.InfiniteTimeSpan);
            // After stopping, a callback already in flight gets a short window to finish before
            // the caller continues.
            Thread.Sleep(100);
        }

        public void Increment(int count = 1) {
            if (count > 0) {
                // The count is capped at the total so progress never goes above 100%. Zero or
                // negative counts are ignored.
                _current = _current + count > _total ? _total : _current + count;
            }
        }
        protected virtual void Dispose(bool disposing) {
            if (!_disposed) {
                _disposed = true;
                if (disposing) {
                    _timer.Dispose();
                }
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
