/*
 * Wraps Connection so that each device command is one call that returns a ConnectionError instead
 * of throwing. User commands run through doAction, which logs on with user and pin, runs the
 * command and then logs off, whether it failed or not. Back-door commands run through doBDAction
 * in the same way, using BackDoorLogon and BackDoorLogoff. A SendPacketException becomes a
 * Protocol error carrying its code, and any other exception becomes a Connection error with code
 * 0. Every returned result is created by getError, which remembers the last code for each command
 * and marks a repeat.
 */
using System;
using System.Collections.Generic;
using QuadeDor.keywatcher_run.Protocol.Data;

namespace QuadeDor.keywatcher_run.Protocol
{
    internal class SimpleConnection
    {
        private enum CommandAction
        {
            Connect, SetDateTime, RemoveKey, ReturnKeyAutoMode, GetHasAlarm, GetAlarms, ResetAlarms,
            GetTransactions, Identify, GetInventoryKeys, GetListKeys
        }

        private Connection _connection;
        /// <summary>
        /// Last reported code for each command, with 0 stored for both success and Connection-level
        /// failures; it is used to set IsRepeat.
        /// </summary>
        private Dictionary<CommandAction, ushort> _lastErrors;

        internal float Revision { get { return _connection.Revision; } set { _connection.Revision = value; } }

        #region -- Конструктор / Деструктор --

        public SimpleConnection()
        {
            _connection = new Connection();
            _lastErrors = new Dictionary<CommandAction, ushort>();
        }

        #endregion

        #region -- Команды --

        public ConnectionError Connect(int port)
        {
            try
            {
                _connection.Connect(port);
            }
            catch (Exception exc)
            {
                // Connection failures always record code 0, so two failed connects in a row come
                // back as a repeat even if their messages differ.
                return getError(CommandAction.Connect, ConnectionError.LevelError.Connection, 0, exc.Message);
            }
            return getError(CommandAction.Connect, ConnectionError.LevelError.NoError, 0, string.Empty);
        }

        public void Disconnect()
        {
            _connection.Disconnect();
        }

        public ConnectionError SetDateTime(ushort user, ushort pin, DateTime time)
        {
            return doAction(user, pin, CommandAction.SetDateTime, () =>
            {
                _connection.SetDateTime(time);
            });
        }

        public ConnectionError RemoveKey(ushort user, ushort pin, IList<ushort> keys, out List<ushort> removedKeys,
            out List<ushort> returnedKeys)
        {
            // On any early error return both outputs stay null, so callers must check Level before
            // using them.
            removedKeys = null;
            returnedKeys = null;
            List<ushort> keysBefore;
            // The inventory is read before and after the removal, and the removal runs in between.
            // Each of these three steps opens its own session.
            var error = GetInventoryKeys(out keysBefore);
            if (error.Level != ConnectionError.LevelError.NoError)
                return error;
            error = doAction(user, pin, CommandAction.RemoveKey, () =>
            {
                _connection.RemoveKey(keys);
            });
            if (error.Level != ConnectionError.LevelError.NoError)
                return error;
            List<ushort> keysAfter;
            error = GetInventoryKeys(out keysAfter);
            if (error.Level != ConnectionError.LevelError.NoError)
                return error;
            // Removed holds keys present before but not after, and returned holds keys present
            // after but not before; for before {1,2,3} and after {2,3,7}, removed is {1} and
            // returned is {7}.
            compareKeys(keysBefore, keysAfter, out removedKeys, out returnedKeys);
            return getError(CommandAction.RemoveKey, ConnectionError.LevelError.NoError, 0, string.Empty);
        }

        public ConnectionError ReturnKeyAutoMode(ushort user, ushort pin, byte count, out List<ushort> removedKeys,
            out List<ushort> returnedKeys)
        {
            removedKeys = null;
            returnedKeys = null;
            List<ushort> keysBefore;
            var error = GetInventoryKeys(out keysBefore);
            if (error.Level != ConnectionError.LevelError.NoError)
                return error;
            // Uses the same before/after inventory scheme as RemoveKey; only the action in the
            // middle differs.
            error = doAction(user, pin, CommandAction.ReturnKeyAutoMode, () =>
            {
                _connection.ReturnKeyAutoMode(count);
            });
            if (error.Level != ConnectionError.LevelError.NoError)
                return error;
            List<ushort> keysAfter;
            error = GetInventoryKeys(out keysAfter);
            if (error.Level != ConnectionError.LevelError.NoError)
                return error;
            compareKeys(keysBefore, keysAfter, out removedKeys, out returnedKeys);
            return getError(CommandAction.ReturnKeyAutoMode, ConnectionError.LevelError.NoError, 0, string.Empty);
        }

        public ConnectionError GetHasAlarm(ushort user, ushort pin, out bool result)
        {
            // A local is needed because a lambda cannot assign an out parameter; the result stays
            // false if logon or the action fails.
            var res = false;
            var error = doAction(user, pin, CommandAction.GetHasAlarm, () =>
            {
                res = _connection.GetHasAlarm();
            });
            result = res;
            return error;
        }

        public ConnectionError GetAlarms(ushort user, ushort pin, out List<AlarmData> result)
        {
            List<AlarmData> res = null;
            var error = doAction(user, pin, CommandAction.GetAlarms, () =>
            {
                res = _connection.GetAlarms();
            });
            result = res;
            return error;
        }

        public ConnectionError ResetAlarms(ushort user, ushort pin)
        {
            List<AlarmData> alarms;
            // The alarms are read in one logon session and cancelled in a second one. The read is
            // recorded under GetAlarms and the cancel under ResetAlarms.
            var error = GetAlarms(user, pin, out alarms);
            if (error.Level != ConnectionError.LevelError.NoError)
                return error;
            return doAction(user, pin, CommandAction.ResetAlarms, () =>
            {
                _connection.ResetAlarms(alarms);
            });
        }

        public ConnectionError GetTransactions(uint serial, out List<TransactionData> transactions)
        {
            List<TransactionData> res = null;
            var error = doBDAction(CommandAction.GetTransactions, () =>
            {
                res = _connection.BackDoorGetTransactions(serial);
            });
            transactions = res;
            return error;
        }

        public ConnectionError Identify(out IdentifyData data)
        {
            IdentifyData res = null;
            var error = doBDAction(CommandAction.Identify, () =>
            {
                res = _connection.BackDoorIdentify();
            });
            data = res;
            return error;
        }

        public ConnectionError GetInventoryKeys(out List<ushort> keys)
        {
            List<ushort> res = null;
            var error = doBDAction(CommandAction.GetInventoryKeys, () =>
            {
                res = _connection.BackDoorGetInventoryKeys();
            });
            keys = res;
            return error;
        }

        public ConnectionError GetListKeys(ushort user, ushort pin, uint serial, out List<DBKeyRecord> keys)
        {
            List<DBKeyRecord> res = null;
            var error = doAction(user, pin, CommandAction.GetListKeys, () =>
            {
                res = _connection.GetListKeys(serial);
            });
            keys = res;
            return error;
        }

        #endregion

        #region -- Private --

        private void compareKeys(List<ushort> keysBefore, List<ushort> keysAfter, out List<ushort> removedKeys,
            out List<ushort> returnedKeys)
        {
            removedKeys = new List<ushort>();
            returnedKeys = new List<ushort>();
            // These lists replace the empty ones created above. A value that appears twice in the
            // before list and is absent from the after list shows up twice in the removed list.
            removedKeys = keysBefore.FindAll(x => !keysAfter.Contains(x));
            returnedKeys = keysAfter.FindAll(x => !keysBefore.Contains(x));
        }

        private ConnectionError getError(CommandAction action, ConnectionError.LevelError level, ushort error,
            string message)
        {
            ushort k;
            // A result counts as a repeat when its code equals the stored one; for example, a
            // success after a Connection failure (both code 0) has IsRepeat true. On a repeat the
            // stored code stays as it is.
            if (_lastErrors.TryGetValue(action, out k) && k == error)
                return new ConnectionError(level, message, true);
            _lastErrors[action] = error;
            return new ConnectionError(level, message, false);
        }

        private ConnectionError doAction(ushort user, ushort pin, CommandAction command, Action action)
        {
            try
            {
                // If logon fails the action never runs and no Logoff is sent.
                _connection.Logon(user, pin);
            }
            catch (SendPacketException exc)
            {                
                return getError(command, ConnectionError.LevelError.Protocol, exc.Code, exc.Message);
            }
            catch (Exception exc)
            {                
                return getError(command, ConnectionError.LevelError.Connection, 0, exc.Message);
            }
            try
            {
                action();                
            }
            catch (SendPacketException exc)
            {
                // Logoff is sent before the error is returned, so a failed command still ends the
                // session.
                _connection.Logoff();
                return getError(command, ConnectionError.LevelError.Protocol, exc.Code, exc.Message);
            }
            catch (Exception exc)
            {
                _connection.Logoff();
                return getError(command, ConnectionError.LevelError.Connection, 0, exc.Message);
            }
            _connection.Logoff();
            return getError(command, ConnectionError.LevelError.NoError, 0, string.Empty);
        }

        private ConnectionError doBDAction(CommandAction command, Action action)
        {
            try
            {
                // Follows the same pattern as doAction, but with the back-door logon and logoff
                // pair.
                _connection.BackDoorLogon();
            }
            catch (SendPacketException exc)
            {                
                return getError(command, ConnectionError.LevelError.Protocol, exc.Code, exc.Message);
            }
            catch (Exception exc)
            {                
                return getError(command, ConnectionError.LevelError.Connection, 0, exc.Message);
            }
            try
            {
                action();                
            }
            catch (SendPacketException exc)
            {
                _connection.BackDoorLogoff();
                return getError(command, ConnectionError.LevelError.Protocol, exc.Code, exc.Message);
            }
            catch (Exception exc)
            {
                _connection.BackDoorLogoff();
                return getError(command, ConnectionError.LevelError.Connection, 0, exc.Message);
            }
            _connection.BackDoorLogoff();
            return getError(command, ConnectionError.LevelError.NoError, 0, string.Empty);
        }

        #endregion
    }
}
