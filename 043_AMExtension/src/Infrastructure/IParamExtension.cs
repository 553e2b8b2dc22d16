using System.Collections.Generic;

namespace AM.Extension.Infrastructure
{
    /// <summary>
    /// Общий интерфейс для расширений параметров
    /// </summary>
    public interface IParamExtension
    {
        /// <summary>
        /// Имя расширения
        /// </summary>
        string ExtensionName { get; }

        /// <summary>
        /// перечень имен параметров, для которых срабатывает расширение
        /// </summary>
        HashSet<string> SuitableParamNames { get; }

        /// <summary>
        /// Генерация краткого вида значения параметра
        /// </summary>
        /// <param name="paramName"></param>
        /// <param name="paramCurrentValue"></param>
        /// <returns></returns>
        string CreateShortStringValue(string paramName, object paramCurrentValue);
    }
}
