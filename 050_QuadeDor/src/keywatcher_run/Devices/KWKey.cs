/*
 * Models one key as a device whose shown state is BLOCKED, INVENTORY or USE, chosen from two flags
 * where blocked takes priority over inventory. OnInit reads the number, the blocked flag and the
 * user from the message, then asks the KWRoot found in storage whether the key is in inventory.
 * BLOCK and UNBLOCK messages go to Block and UnBlock, which write is_blocked back with
 * UpdateObject. Remove and Return change only the in-memory inventory flag and user, then
 * republish the user as one analog value. Each of these four methods returns early when its flag
 * already has the target value.
 */
using System.Collections.Generic;
using DRAREREX.Misc;
using QuadeDor.Base;
using QuadeDor.Base.Storage;

namespace QuadeDor.keywatcher_run.Devices
{
    internal class KWKey : BaseDevice
    {
        #region -- Поля --

        /// <summary>
        /// While true this wins over the inventory flag: Remove and Return still update _inventory
        /// but leave the BLOCKED state in place.
        /// </summary>
        private bool _block;        // ключ заблокирован
        private bool _inventory;    // ключ в инвентаре
        private string _user;       // пользователь взявший ключ
        /// <summary>
        /// Looked up once in the constructor; if it is null, OnInit sets no state and _inventory
        /// stays false.
        /// </summary>
        private KWRoot _root;

        #endregion

        #region -- Свойства --

        /// <summary>
        /// Taken from the "_number" parameter through a ushort cast, so the value wraps if it is
        /// above 65535.
        /// </summary>
        internal ushort Number { get; private set; }    // номер ключа
        internal bool IsBlock { get { return _block; } }
        internal bool IsInventory { get { return _inventory; } }

        #endregion

        #region -- Конструктор / Деструктор --

        public KWKey()
        {
            Number = 0;
            _block = false;
            _inventory = false;
            _user = string.Empty;
            _root = App.Inst.Storage.FindFirst<KWRoot>();
        }

        #endregion

        #region -- Public --

        /// <summary>
        /// Инициализация объекта
        /// </summary>
        public override void OnInit(Msg msg)
        {
            base.OnInit(msg);
            // Parameters are applied first so that _block and Number come from this message before
            // the state is chosen.
            OnSetParams(msg);
            if (_root != null)
            {
                if (_block)                             // если заблокирован
                {
                    // Inventory is still recorded while blocked so that a later UnBlock can choose
                    // between INVENTORY and USE.
                    _inventory = _root.IsInventory(Number);
                    SetState(new DeviceState("BLOCKED"), false);
                }
                else if (_root.IsInventory(Number))     // если в инвентаре
                {
                    _inventory = true;
                    SetState(new DeviceState("INVENTORY"), false);
                }
                else
                {                                       // если в работе 
                    _inventory = false;
                    SetState(new DeviceState("USE"), false);
                }
            }
            // The user value is published even when no root was found.
            updateAnalog();
        }

        /// <summary>
        /// Установка данных в объект
        /// </summary>
        public override void OnSetParams(Msg msg)
        {
            base.OnSetParams(msg);
            Number = (ushort)msg.GetParamAsInt32("_number");
            // Only the exact string "1" marks the key blocked; any other value means unblocked.
            _block = msg.GetParam("is_blocked") == "1";
            _user = msg.GetParam("user");
        }

        /// <summary>
        /// Событие получения сообщения для устройства
        /// </summary>
        public override void OnMessage(Msg msg)
        {
            base.OnMessage(msg);
            switch (msg.Action)
            {
                case "BLOCK":
                    Block();
                    break;
                case "UNBLOCK":
                    UnBlock();
                    break;
            }
        }

        /// <summary>
        /// Блокировать ключ
        /// </summary>
        public void Block()
        {
            if (_block)
                return;
            _block = true;
            // The flag is written to storage before the state changes, so the stored value and the
            // shown state agree after the call.
            UpdateObject(new Dictionary<string, object> { { "is_blocked", 1 } });
            SetState(new DeviceState("BLOCKED"), false);
        }

        /// <summary>
        /// Разблокировать ключ
        /// </summary>
        public void UnBlock()
        {
            if (!_block)
                return;
            _block = false;
            UpdateObject(new Dictionary<string, object> { { "is_blocked", 0 } });
            // The unblocked state depends on the inventory flag, which was kept up to date while
            // the key was blocked.
            if (_inventory)                                 // если ключ в инвентаре
                SetState(new DeviceState("INVENTORY"), false);
            else                                            // если ключ в работе
                SetState(new DeviceState("USE"), false);
        }

        /// <summary>
        /// Взять ключ
        /// </summary>
        public void Remove(string user)
        {
            // A key that is already out cannot be taken again; in that case the user is not
            // changed and no analog update is sent.
            if (!_inventory)
                return;
            _inventory = false;
            _user = user;
            if (!_block)    // если ключ не заблокирован
                SetState(new DeviceState("USE"), false);
            updateAnalog();
        }
        
        /// <summary>
        /// Вернуть ключ
        /// </summary>
        public void Return()
        {
            if (_inventory)
                return;
            _inventory = true;
            // While the key is in inventory, the user field holds a localized "not removed" text
            // rather than being empty.
            _user = LocalResources.GetString<string>(() => Properties.Resources.NotRemove);
            if (!_block)    // если ключ не заблокирован
                SetState(new DeviceState("INVENTORY"), false);
            updateAnalog();
        }

        #endregion

        #region -- Private --

        /// <summary>
        /// Sends ANALOG_PARAMS to this device's own type and id, replacing earlier values
        /// (delete_previous=1) with exactly one pair: the localized "User" label as name 0 and the
        /// current _user as value 0.
        /// </summary>
        private void updateAnalog()
        {
            var msg = new Msg(IntellectType, IntellectId, "ANALOG_PARAMS", string.Empty);
            msg.SetParam("delete_previous", "1");
            msg.SetParam("ANALOG.count", "1");
            msg.SetParam(string.Format("ANALOG.name.{0}", 0), LocalResources.GetString<string>(() => Properties.Resources.User));
            msg.SetParam(string.Format("ANALOG.value.{0}", 0), _user);
            App.Inst.SendMessage(ref msg);
        }

        #endregion
    }
}
