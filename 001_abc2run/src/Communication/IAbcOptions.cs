/*
 * Exposes feature flags for a controller and maps a RAM map byte to a number of card banks.
 */
namespace abc_2_run.Communication
{
    /// <summary>
    /// Интерфейс для опции контроллера.
    /// </summary>
    internal interface IAbcOptions
    {
        bool SupportTimeZones { get; }

        bool SupportUsartLine { get; }

        bool SupportGrc { get; }

        bool SupportGip { get; }

        bool SupportGuardLevelList { get; }
        
        int GetNumberOfBanksCards(byte ramMap);
    }
}
