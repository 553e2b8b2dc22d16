using System.Collections.Generic;

namespace AM.Extension.Infrastructure
{
    /// <summary>
    /// Интерфейс для генерации перечня расширений
    /// </summary>
    public interface IExtensionFactory
    {
        /// <summary>
        /// Все Параметры по кнопке и сложные параметры пакета
        /// </summary>
        /// <returns></returns>
        IEnumerable<IParamExtension> CreateParamExtensions();

        /// <summary>
        /// Person-form add-ons in the package; param add-ons come from CreateParamExtensions.
        /// </summary>
        IEnumerable<IPersonExtension> CreatePersonExtensions();
    }
}
