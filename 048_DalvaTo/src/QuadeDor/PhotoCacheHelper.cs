/*
 * Keeps an index of person photo bitmaps in a folder under the application root, keyed by file
 * name without extension, and loads bytes only on demand. The static constructor fills the index
 * with unloaded entries and starts a FileSystemWatcher. The watcher replaces or removes entries as
 * files change and re-raises each change as OnPhotoFsEvent. GetPersonPhotoData loads the bytes and
 * an MD5 hash for the first taker and counts every taker. Dispose releases one count and drops the
 * bytes when the count reaches zero, so each successful GetPersonPhotoData call is meant to be
 * paired with one Dispose.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Linq;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Collections.Generic;
using DRAREREX;
using System.Threading;

namespace QuadeDor
{
    internal class PhotoEventArgs : EventArgs
    {
        /// <summary>
        /// The photo's file name without extension, for example "1234" for 1234.bmp.
        /// </summary>
        internal readonly string PersonId;
        internal readonly WatcherChangeTypes EventType;

        internal PhotoEventArgs(string personId,
            WatcherChangeTypes eventType)
        {
            PersonId = personId;
            EventType = eventType;
        }
    }

    internal static class PhotoCacheHelper
    {
        /// <summary>
        /// Raised on the watcher's callback after the cache is updated; a rename arrives as Deleted
        /// and then Created.
        /// </summary>
        internal static event EventHandler<PhotoEventArgs> OnPhotoFsEvent;

        private static readonly string _personPhotoFolder;
        /// <summary>
        /// Changed files get a fresh entry instead of an update, so a holder of the old entry keeps
        /// the old bytes until it disposes.
        /// </summary>
        private static ConcurrentDictionary<string, PersonPhotoData> _cache;
        /// <summary>
        /// Stays null when the folder is missing at startup; in that case no change events are ever
        /// raised.
        /// </summary>
        private static FileSystemWatcher _fWatcher;

        internal static int Capacity
        {
            // Counts indexed photo files, not loaded ones.
            get { return _cache.Count; }
        }
        
        private class PersonPhotoData : IPersonPhotoData, IDisposable
        {
            private readonly string _photoFilePath;
            private object _locker;
            /// <summary>
            /// Number of current holders of the loaded bytes; all changes happen under _locker, and
            /// 0 means nothing is loaded.
            /// </summary>
            private int _interlock;

            /// <summary>
            /// Set from GetLastWriteTimeUtc when the entry is created, and from GetLastWriteTime,
            /// which is local time, after each load.
            /// </summary>
            internal DateTime LastWriteTime { get; private set; }

            private byte[] _hash;
            public IEnumerable<byte> Hash
            {
                get { return _hash; }
            }

            private byte[] _dataRaw;
            public byte[] DataRaw
            {
                get { return _dataRaw; }
            }

            internal PersonPhotoData(string photoFilePath, DateTime lastWriteTIme)
            {
                LastWriteTime = lastWriteTIme;
                _interlock = 0;
                _locker = new object();
                _photoFilePath = photoFilePath;
                _dataRaw = null;
            }

            ~PersonPhotoData()
            {
                Dispose();
            }

            private static bool tryGetFileBytes(string filePath, out byte[] fileData, out DateTime lastWriteTime)
            {
                int repeats;
                // Up to 5 attempts 100 ms apart, so about half a second of waiting in total for a
                // file that is still being written.
                for (repeats = 0; repeats < 5; repeats++)
                {
                    try
                    {
                        // Opening with FileShare.None fails while any other handle is open on the
                        // file, so the read below waits until the writer has finished.
                        using (var filestream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.None)) { filestream.Close(); }
                        lastWriteTime = File.GetLastWriteTime(filePath);
                        fileData = File.ReadAllBytes(filePath);
                        return true;
                    }
                    // Access denied while the file is being replaced is waited out the same way.
                    catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                    {
                        Thread.Sleep(100);
                    }
                }
                // After five failures, the outputs are MinValue and null.
                lastWriteTime = DateTime.MinValue;
                fileData = null;
                return false;
            }

            internal bool TryAllocateData()
            {
                lock (_locker)
                {
                    // Only the caller that raises the count from 0 to 1 reads the file. For
                    // example, a second concurrent caller raises it to 2 and shares the same
                    // bytes.
                    if (1 == Interlocked.Increment(ref _interlock))
                    {
                        if (_dataRaw != null)
                        {
                            Trace.WriteLine(string.Format("PCH: warning at allocation of {0}. Leaked pointer!", _photoFilePath));
                            _dataRaw = null;
                            GC.Collect();
                        }
                        DateTime lastWriteTime;
                        // On failure the count is undone, so the next caller retries the load from
                        // zero.
                        if(!File.Exists(_photoFilePath) || !tryGetFileBytes(_photoFilePath, out _dataRaw, out lastWriteTime))
                        {
                            Trace.WriteLine(string.Format("PCH: failed to allocate of {0}. Some happened with file", _photoFilePath));
                            Interlocked.Decrement(ref _interlock);
                            return false;
                        }

                        LastWriteTime = lastWriteTime;
                        // compute hash for image file
                        using (MD5 md5Hasher = MD5.Create())
                        {
                            // The hash is recomputed on each load, so it always matches the bytes
                            // now held.
                            _hash = md5Hasher.ComputeHash(_dataRaw);
                        }
                        Trace.WriteLine(string.Format("PCH: success allocate of {0}", _photoFilePath));
                    }
                    return true;
                }
            }

            public void Dispose()
            {
                lock (_locker)
                {
                    // For example, a count of 2 drops to 1 and only a partial release is logged; 1
                    // drops to 0 and the bytes are released.
                    int result = Interlocked.Decrement(ref _interlock);
                    if (0 == result)
                    {
                        if (_dataRaw != null)
                        {
                            _dataRaw = null;
                            Trace.WriteLine(string.Format("PCH: final disposing of {0}", _photoFilePath));
                            GC.Collect();
                        }
                        else
                        {
                            Trace.WriteLine(string.Format("PCH: final disposing of {0} failed because pointer left", _photoFilePath));
                        }
                    }
                    else
                    {
                        Trace.WriteLine(string.Format("PCH: partial disposing of {0} counter is  {1}", _photoFilePath, result));
                    }
                }
            }
        }

        static PhotoCacheHelper()
        {
            // The folder is the IntellectRoot path plus \Bmp\Person, fixed once at type
            // initialization.
            _personPhotoFolder = DRAREREX.AppSetting.IntellectRoot.Root + @"\Bmp\Person";
            if (!Directory.Exists(_personPhotoFolder))
            {
                Trace.WriteLine(string.Format("hik image helper: can`t continue. Folder '{0}' not exists!", _personPhotoFolder));
                // A missing folder leaves an empty cache and no watcher, so every lookup misses
                // for the life of the process.
                _cache = new ConcurrentDictionary<string, PersonPhotoData>();
                return;
            }

            // Only .bmp files are watched and indexed.
            _fWatcher = new FileSystemWatcher(_personPhotoFolder, "*.bmp");
            _fWatcher.Changed += onFsPhotoEvent;
            _fWatcher.Created += onFsPhotoEvent;
            _fWatcher.Deleted += onFsPhotoEvent;
            _fWatcher.Renamed += onFsPhotoEvent;
            _fWatcher.EnableRaisingEvents = true;

            // yes we must to init dict on start otherwise we will get one EventVwr and one Debug view the simultaniosly constructed PCHObject. That doesn`t good.
            _cache = new ConcurrentDictionary<string, PersonPhotoData>();
            Stopwatch sw = new Stopwatch();
            sw.Start();
            // The startup scan only creates entries; no file contents are read here.
            foreach (var photoFilePath in Directory.EnumerateFiles(_personPhotoFolder, "*.bmp"))
            {
                var id = Path.GetFileNameWithoutExtension(photoFilePath);
                _cache[id] = new PersonPhotoData(photoFilePath, File.GetLastWriteTimeUtc(photoFilePath));
            }
            sw.Stop();
            Trace.WriteLine(string.Format("hik image helper: Inited for {0}ms ({1} ticks). Added {2}", sw.ElapsedMilliseconds, sw.ElapsedTicks, _cache.Count));
            GC.Collect();
        }

        private static void onFsPhotoEvent(object sender, FileSystemEventArgs e)
        {
            // e.Name is relative to the watched folder, so "1234.bmp" gives the key "1234".
            var personId = Path.GetFileNameWithoutExtension(e.Name);
            PersonPhotoData data;
            _cache.TryGetValue(personId, out data);

            switch (e.ChangeType)
            {
                case WatcherChangeTypes.Created:
                case WatcherChangeTypes.Changed:
                    // Created and Changed both install a new unloaded entry; the next
                    // GetPersonPhotoData reads the new file.
                    _cache[personId] = new PersonPhotoData(e.FullPath, File.GetLastWriteTimeUtc(e.FullPath));
                    break;
                case WatcherChangeTypes.Deleted:
                    // The removed entry is not disposed here; existing holders keep their bytes.
                    _cache.TryRemove(personId, out data);
                    break;
                // A rename is the file under the old name deleted and one under the new name
                // created, each reported as such.
                case WatcherChangeTypes.Renamed:
                    onFsPhotoEvent(sender, new FileSystemEventArgs(WatcherChangeTypes.Deleted, _personPhotoFolder, ((RenamedEventArgs)e).OldName));
                    onFsPhotoEvent(sender, new FileSystemEventArgs(WatcherChangeTypes.Created, _personPhotoFolder, e.Name));
                    // Returning here means subscribers never see a Renamed event, only the Deleted
                    // and Created events raised by the two calls above.
                    return;
                default:
                    // Any other change type neither updates the cache nor raises an event.
                    return;
            }

            // RAISE INNER PCH EVENT
            if (OnPhotoFsEvent != null)
            {
                // Raised after the cache change, so a handler that calls GetPersonPhotoData
                // already sees the new state.
                OnPhotoFsEvent(sender, new PhotoEventArgs(personId, e.ChangeType));
            }
        }

        internal static IPersonPhotoData GetPersonPhotoData(string personId)
        {
            PersonPhotoData result;
            // Returns null for an unknown id or a failed load; a non-null result has already been
            // counted.
            return _cache.TryGetValue(personId, out result) && result.TryAllocateData() ? result : null;
        }

        internal static bool IsPersonPhotoExists(string personId)
        {
            // Checks the index only; no file is touched or loaded.
            return _cache.ContainsKey(personId);
        }
    }
}
