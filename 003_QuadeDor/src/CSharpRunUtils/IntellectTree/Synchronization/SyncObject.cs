using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CSharpRunUtils.IntellectTree.Synchronization
{
    /// <summary>
    /// Предоставляет инструмент синхронизации дерева объектов Интеллекта с устройством.
    /// </summary>
    /// <remarks>
    /// Сам объект устойство или интеллекта представляет как SyncObject. 
    /// Параметры объекта устройства или интелекта хранится в полях Address, Options, Tables в виде SyncParam.
    /// Дочерние объекты в виде SyncObject хранятся во внутреннем списке.
    /// </remarks>
    internal class SyncObject
    {
        /// <summary>
        /// Список всех дочерних объектов.
        /// </summary>
        private List<SyncObject> _children;

        /// <summary>
        /// Устанавливает и возвращает тип объекта.
        /// </summary>
        internal string Type { get; set; }

        /// <summary>
        /// Устанавливает и возвращает идентификатор объекта.
        /// </summary>
        internal string Id { get; set; }

        /// <summary>
        /// Устанавливает и возвращает название объекта.
        /// </summary>
        internal string Name { get; set; }

        /// <summary>
        /// Устанавливает и возвращает правило синхронизации.
        /// </summary>
        internal SyncOptions SyncOptions { get; set; }

        /// <summary>
        /// Родительский объект.
        /// </summary>
        internal SyncObject Parent { get; private set; }

        /// <summary>
        /// Адрес объекта.
        /// </summary>
        internal Dictionary<string, SyncParam> Address { get; private set; }

        /// <summary>
        /// Опции объекта.
        /// </summary>
        internal Dictionary<string, SyncParam> Options { get; private set; }

        /// <summary>
        /// Таблицы объекта.
        /// </summary>
        internal Dictionary<string, SyncTable> Tables { get; private set; }

        /// <summary>
        /// Количество доченрих объектов.
        /// </summary>
        internal int CountChildren
        {
            get { return _children.Count; }
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса SyncObject.
        /// </summary>
        /// <param name="type">Тип объекта.</param>
        /// <param name="id">Идентификатор объекта.</param>
        /// <param name="name">Название объекта.</param>
        public SyncObject(string type, string id = null, string name = null)
        {
            Type = type;
            Id = id;
            Name = name;
            SyncOptions = SyncOptions.All;
            Parent = null;
            Address = new Dictionary<string, SyncParam>();
            Options = new Dictionary<string, SyncParam>();
            Tables = new Dictionary<string, SyncTable>();
            _children = new List<SyncObject>();
        }

        /// <summary>
        /// Возвращает список дочерних объектов.
        /// </summary>
        /// <returns>Список дочерних объектов.</returns>
        public List<SyncObject> GetChildren()
        {
            // A copy is returned, so the synchronizer can set entries to null while it matches
            // without harming the tree.
            return _children.ToList();
        }

        /// <summary>
        /// Добавляет указанный объект во внутренний список дочерних объектов.
        /// </summary>
        /// <param name="syncObject">Указанный объект.</param>
        public void AddChild(SyncObject syncObject)
        {
            if (syncObject == null)
                return;
            // Parent is set on add, and generateId and create messages rely on it.
            syncObject.Parent = this;
            _children.Add(syncObject);
        }

        /// <summary>
        /// Добавляет указаную коллекцию объектов во внутренний список дочерних объектов.
        /// </summary>
        /// <param name="treeObjectList">Указанная коллекция.</param>
        public void AddChildren(IEnumerable<SyncObject> treeObjectList)
        {
            foreach (var child in treeObjectList)
                AddChild(child);
        }

        /// <summary>
        /// Удаляет указанный объект из внутренего списка дочерних объектов.
        /// </summary>
        /// <param name="syncObject">Указанный объект.</param>
        public void RemoveChild(SyncObject syncObject)
        {
            if (syncObject == null)
                throw new ArgumentNullException("syncObject");
            // An object owned by another parent is ignored rather than detached.
            if (!ReferenceEquals(syncObject.Parent, this))
                return;
            if (_children.Remove(syncObject))
                syncObject.Parent = null;
        }

        /// <summary>
        /// Удаляет указанные объекты из внутренего списка дочерних объектов.
        /// </summary>
        /// <param name="treeObjectList">Указанные объекты.</param>
        public void RemoveChildren(IEnumerable<SyncObject> treeObjectList)
        {
            foreach (var child in treeObjectList)
                RemoveChild(child);
        }

        /// <summary>
        /// Ищет дочерний объект по указанному типу и идентификатору.
        /// </summary>
        /// <param name="type">Указанный тип.</param>
        /// <param name="id">Указанный идентификатор объекта.</param>
        /// <param name="recurse">true, для поиска объекта во всем обереве; иначе false, - для поиска объекта только на одной ветке.</param>
        /// <returns>Первый объект, удовлетворяющий указанному типу и идентификатору; иначе null.</returns>
        public SyncObject FindFirstChild(string type, string id, bool recurse = false)
        {
            return FindFirstChild(x => x.Type == type && x.Id == id, recurse);
        }

        /// <summary>
        /// Ищет дочерний объект в соответствии указанному условию.
        /// </summary>
        /// <param name="match">Указанное условие.</param>
        /// <param name="recurse">true, для поиска объекта во всем обереве; иначе false, - для поиска объекта только на одной ветке.</param>
        /// <returns>Первый объект, удовлетворяющий указанному условию; иначе null.</returns>
        public SyncObject FindFirstChild(Predicate<SyncObject> match, bool recurse = false)
        {
            // The direct children are checked before any subtree, so a shallow match wins over a
            // deeper one.
            var result = _children.Find(x => match(x));
            // The non-short-circuit & is harmless here because both sides are plain bools.
            if (result == null & recurse)
            {
                foreach (var child in _children)
                {
                    result = child.FindFirstChild(match, recurse);
                    if (result != null) return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Ищет все дочерние объекты в соответствии указанному условию.
        /// </summary>
        /// <param name="match">Указанное условие.</param>
        /// <param name="recurse">true, для поиска объекта во всем обереве; иначе false, - для поиска объекта только на одной ветке.</param>
        /// <returns>Список объектов, удовлетворяющих указанному условию.</returns>
        public List<SyncObject> FindAllChildren(Predicate<SyncObject> match, bool recurse = false)
        {
            // Results list all direct matches first, then matches from each subtree in turn.
            return recurse
                ? _children.Where(x => match(x)).Concat(_children.SelectMany(x => x.FindAllChildren(match, recurse))).ToList()
                : _children.Where(x => match(x)).ToList();
        }

        /// <summary>
        /// Определяет, содержит ли список объект, который соответствует указанному условию.
        /// </summary>
        /// <param name="predicate">Указанное условие.</param>
        /// <returns>true, если список содержит объект, удовлетворяющий указанному условию; иначе false.</returns>
        public bool Contains(Predicate<SyncObject> predicate)
        {
            return _children.Exists(predicate);
        }

        /// <summary>
        /// Определяет, равен ли текущий объект указанному.
        /// </summary>
        /// <param name="other">Указанный объект.</param>
        /// <returns>true, если Address обоих объектов равены; иначе false.</returns>
        public bool EqualsAddress(SyncObject other)
        {
            // Type must match too; objects of different types never pair.
            if (other == null) return false;
            if (Type != other.Type) return false;
            // The check runs one way only: every key here must exist and be equal in other, while
            // extra keys in other are ignored, so an object with an empty Address matches any
            // object of its type.
            foreach (var pair in Address)
            {
                SyncParam address = null;
                if (!other.Address.TryGetValue(pair.Key, out address) || !pair.Value.Equals(address))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Возвращает строку, представляющую текущий объект.
        /// </summary>
        /// <returns>Строка, представляющая текущий объект.</returns>
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendFormat("{0}|{1}|", Type, Id);
            foreach (var pair in Address)
                sb.AppendFormat("{0}<{1}>,", pair.Key, pair.Value);
            foreach (var pair in Options)
                sb.AppendFormat("{0}<{1}>,", pair.Key, pair.Value);
            // This removes the trailing comma; with no address or options it drops the final "|"
            // instead.
            sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }
    }
}
