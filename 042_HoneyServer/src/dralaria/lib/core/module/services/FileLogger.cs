/*
 * Logger that queues formatted lines in memory and appends them to files on a background task,
 * optionally splitting output across numbered parts by size. Log formats and enqueues without
 * touching disk. The constructor starts flush, which drains the channel and picks each target file
 * through rotate, getNextPart and getPath. After construction, the part index _part is changed
 * only by that reader.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Channels;
using System.IO;
using System.Threading.Tasks;
using System.Text;

namespace dralaria.lib.core.module.services
{
    public sealed class FileLogger : ILogger
    {
        /// <summary>
        /// Holds at most 1024 pending lines, and when it is full the oldest queued line is
        /// discarded so that Log never blocks.
        /// </summary>
        private readonly Channel<string> _channel = System.Threading.Channels.Channel.CreateBounded<string>(new BoundedChannelOptions(1024)
        {
            FullMode = BoundedChannelFullMode.DropOldest,
            SingleReader = true,
            SingleWriter = true
        });

        private readonly LogLevel _level;
        private readonly string _path;
        private readonly string _name;
        private readonly long _size;
        private readonly int _maxParts;
        private int _part;

        public FileLogger(string fileName, LogLevel level, long size, int maxParts)
        {
            this._level = level;
            this._name = fileName;
            this._size = size;
            this._maxParts = maxParts;
            this._path = ".";

            // Files go to the working directory unless ACFA_LOG_PATH is set, in which case that
            // directory is created if it does not exist.
            var path = Environment.GetEnvironmentVariable("ACFA_LOG_PATH");
            if (path != null)
            {
                this._path = path;
                if (!Directory.Exists(this._path))
                {
                    Directory.CreateDirectory(this._path);
                }
            }
            // Logging resumes at the last part by counting existing files whose names start with
            // the logger name and a dot, so three such files give part 2 and none gives part 0.
            var patterns = Directory.GetFiles(this._path, $"{this._name}.*")?.Length ?? 0;
            this._part = patterns == 0 ? 0 : patterns - 1;

            Task.Run(() =>
            {
                this.flush();
            });
        }

        public IDisposable BeginScope<TState>(TState state)
        {
            return new Disp();
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            return this._level <= logLevel;
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
            if (!this.IsEnabled(logLevel))
            {
                return;
            }

            // The formatter is given a null exception, and any exception is appended on its own
            // line after the message.
            this._channel.Writer.TryWrite($"{DateTime.Now:yyyy-MM-dd-HH:mm:ss:ffff}::{logLevel.ToString().ToUpper()}::ThreadId:{Environment.CurrentManagedThreadId}::{eventId.Name}:{eventId.Id}::{formatter(state, null)}{(exception == null ? string.Empty : $"{Environment.NewLine}{exception}")}{Environment.NewLine}");
        }

        private async ValueTask flush()
        {
            await foreach (var message in this._channel.Reader.ReadAllAsync())
            {
                try
                {
                    // A positive size turns on numbered parts, while zero or less writes
                    // everything to one unsplit .log file.
                    var filename = this._size > 0 ? this.rotate() : Path.Combine(this._path, $"{this._name}.log");
                    using (var stream = new FileStream(filename, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read | FileShare.Write | FileShare.Delete, 4096, true))
                    {
                        stream.Position = stream.Length;
                        var data = Encoding.UTF8.GetBytes(message);
                        stream.Write(data);
                        stream.Flush();
                    }
                }
                catch { }
            }
        }

        private string rotate()
        {
            var filename = this.getPath();

            // While the current part is over the limit, rotation moves to the next part and
            // deletes that file so it starts empty. With maxParts 5, parts run from 0 to 5 and
            // then wrap back to 0.
            while (File.Exists(filename) && new FileInfo(filename).Length > this._size)
            {
                this.getNextPart();
                filename = this.getPath();

                if (File.Exists(filename))
                {
                    File.Delete(filename);
                }
            }

            return filename;
        }

        private bool getNextPart()
        {
            if (this._part < this._maxParts)
            {
                this._part++;
                return false;
            }
            else
            {
                this._part = 0;
                return true;
            }
        }

        private string getPath()
        {
            return Path.Combine(this._path, $"{this._name}.{this._part}.log");
        }

        private class Disp : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }
}
