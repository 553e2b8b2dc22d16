using DRAREREX.Misc;

namespace QuadeDor
{
    /// <summary>
    /// Фабрика интерфейса APIInterface 2 уровня.
    /// </summary>
    static class ParadoxAPIFactory
    {
        /// <summary>
        /// Создает интерфейс 2 уровня.
        /// </summary>
        /// <param name="parms">содержимое файла ParadoxSettings.xml</param>
        /// <returns>возвращает созданный интерфейс</returns>
        internal static IParadoxAPI Create(Msg parms)
        {
            // The "interface" value from the settings chooses the implementation.
            switch (parms.GetParamAsInt32("interface"))
            {
                case (int)APIInterfaceTypes.LowLevel:
                    // This branch is taken only when the value equals LowLevel exactly.
                    return new LowLevelAPI(parms);
                case (int)APIInterfaceTypes.HighLevel:
                // Any unknown or other value falls through to the high-level SDK, so an unexpected
                // setting never leaves the module without an interface.
                default:
                    return new ParadoxSDK(parms);
            }
        }
    }
}
