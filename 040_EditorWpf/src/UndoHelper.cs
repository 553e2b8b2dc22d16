/*
 * Keeps a linear undo history of string snapshots. _initial is the base state, _versionsList holds
 * up to 20 later states, and _currentPosition indexes the current one, with -1 meaning the base
 * state. Push drops any redo tail and, when the list is full, shifts the oldest snapshot into
 * _initial. Undo and Redo move the index and return the snapshot at the new position; they throw
 * InvalidOperationException when not possible, so callers check UndoPossible and RedoPossible
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EditorWpf
{
    class UndoHelper
    {
        /// <summary>
        /// Limits the history to 20 snapshots after _initial, which allows at most 20 consecutive
        /// undos.
        /// </summary>
        private static readonly int MAX_UNDO_REDO_DEPT = 20;

        private string _initial;

        private int _currentPosition;

        private List<string> _versionsList;

        internal bool UndoPossible
        {
            get
            {
                // True at position 0 or above, because undoing from position 0 returns _initial.
                return _currentPosition >= 0;
            }
        }

        internal bool RedoPossible
        {
            get
            {
                return _currentPosition < _versionsList.Count - 1;
            }
        }


        internal UndoHelper(string initial)
        {
            _initial = initial;
            _currentPosition = -1;
            _versionsList = new List<string>();
        }


        /// <summary>
        /// Discards the whole history and starts again from the given base state, then forces a
        /// full collection.
        /// </summary>
        internal void Reset(string initial)
        {
            _initial = initial;
            _currentPosition = -1;
            _versionsList = new List<string>();
            GC.Collect();
        }


        internal string GetActual()
        {
            if (_currentPosition > -1)
            {
                return _versionsList[_currentPosition];
            }
            else
            {
                return _initial;
            }
        }


        /// <summary>
        /// Adds a new current snapshot. For example, with 5 entries at position 2, entries 3 and 4
        /// are removed and the new one becomes index 3.
        /// </summary>
        internal void Push(string data)
        {
            // At -1 everything was undone, so the whole list is redo history and is discarded.
            if (_currentPosition == -1)
            {
                if (_versionsList.Count > 0)
                {
                    _versionsList.Clear();
                    GC.Collect();
                }
            }
            else if (_currentPosition < _versionsList.Count - 1)
            {
                _versionsList.RemoveRange(_currentPosition + 1, _versionsList.Count - _currentPosition - 1);
                GC.Collect();
            }
            // When full, the oldest snapshot becomes the new base. With 20 entries at position 19,
            // Push leaves 20 entries at position 19, and _initial becomes the old entry 0.
            if (_versionsList.Count >= MAX_UNDO_REDO_DEPT)
            {
                _initial = _versionsList.First();
                _versionsList.RemoveAt(0);
                GC.Collect();
            }
            _versionsList.Add(data);
            _currentPosition = _versionsList.Count - 1;
        }

        internal string Undo()
        {
            if (!UndoPossible)
            {
                throw new InvalidOperationException("Now undo not possible!");
            }
            // Stepping from 0 to -1 returns the base state instead of a list entry.
            _currentPosition--;
            if (_currentPosition == -1)
            {
                return _initial;
            }
            else
            {
                return _versionsList[_currentPosition];
            }
        }

        internal string Redo()
        {
            if (!RedoPossible)
            {
                throw new InvalidOperationException("Now redo not possible!");
            }
            // Pre-increment: the index moves first and the snapshot at the new position is
            // returned.
            return _versionsList[++_currentPosition];
        }
    }
}
