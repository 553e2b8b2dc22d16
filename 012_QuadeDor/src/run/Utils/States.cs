/*
 * Keeps the set of active state keys for one device or channel and sends the whole set as a state
 * message after every change. An empty set is filled with CONTROL, and CONTROL is removed once any
 * other key is present.
 */
using JaldeRen;
using JaldeRen.Extensions;
using System.Collections;
using System.Collections.Concurrent;
using System.Linq;

namespace QuadeDor.run.Utils
{
    /// <summary>
    /// Состояния модуля
    /// </summary>
    internal class States : IEnumerable
    {
        #region Поля
        private string typeDevice;
        private string idDevice;

        private ConcurrentDictionary<string, bool> states = new ConcurrentDictionary<string, bool>();
        #endregion

        #region Конструктор
        internal States(string typeDevice, string idDevice)
        {
            this.typeDevice = typeDevice;
            // This call removes nothing; it only seeds CONTROL and sends the first state set.
            this.idDevice = idDevice; RebuildStates(string.Empty, false);
        }
        #endregion

        #region Методы
        internal void RebuildStates(string typeEvent, bool status)
        {
            // false removes the key and true adds it. Adding a present key or removing a missing
            // one changes nothing but still resends the set.
            if (!status) states.TryRemove(typeEvent, out status);
            else states.TryAdd(typeEvent, status);

            SwitchControlMode(true);

            SendStates();
        }

        /// <summary>
        /// Корректировка состояния Control
        /// </summary>
        private void SwitchControlMode(bool status)
        {
            // For example, an empty set becomes {CONTROL}, while {ALARM, CONTROL} becomes {ALARM}.
            if (states.Keys.All(x => x.Equals("CONTROL"))) { states.TryAdd("CONTROL", status); return; }
            states.Keys.Where(x => x.Equals("CONTROL")).ForEach(x => states.TryRemove(x, out bool y));
        }

        /// <summary>
        /// Отправка состояния
        /// </summary>
        private void SendStates() => TreeBase.SendMessage(CoreMessageHelper.GetSetStateMessage(typeDevice, idDevice, states.Keys.ToArray()));

        #endregion

        #region IEnumerable
        public IEnumerator GetEnumerator() => states.GetEnumerator();
        #endregion
    }
}
