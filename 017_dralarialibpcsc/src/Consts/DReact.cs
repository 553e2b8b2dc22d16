/*
 * Action names for UID, ATR and reinit requests; each value matches its identifier.
 */
namespace dralaria.lib.pcsc.Consts
{
    internal static class DReact
    {
        internal const string GET_UID = nameof(GET_UID);
        internal const string GET_ATR = nameof(GET_ATR);
        internal const string REINIT = nameof(REINIT);
    }
}
