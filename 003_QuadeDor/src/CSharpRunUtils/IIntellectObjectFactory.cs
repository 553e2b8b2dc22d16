namespace CSharpRunUtils
{
    /// <summary>
    /// Интерфейс, предоставляющий функциональные возможности для создания объектов интеллекта по типу.
    /// </summary>
    internal interface IIntellectObjectFactory
    {
        /// <summary>
        /// Выполняет создание объекта интеллекта.
        /// </summary>
        /// <param name="type">Тип объекта интеллекта.</param>
        /// <returns>Экземпляр класса, реализующего тип объекта интеллекта.</returns>
        IntellectTree.IntellectObject Create(string type);
    }
}
