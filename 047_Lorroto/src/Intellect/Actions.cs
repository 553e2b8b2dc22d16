namespace Lorroto.Intellect
{
    /// <summary>Core actions an object of this part receives (each constant is its own name).</summary>
    internal class Actions
    {
        internal const string INIT = "INIT";
        internal const string SET_PARAMS = "SET_PARAMS";
        internal const string ENABLE_OBJ = "ENABLE_OBJ";
        internal const string DISABLE_OBJ = "DISABLE_OBJ";
        internal const string DELETE = "DELETE";
        internal const string ENABLE_HA = "ENABLE_HA";
        internal const string DISABLE_HA = "DISABLE_HA";
    }

}

namespace Lorroto
{
    /// <summary>Line tags of the controller's card file (IdentDB): "n" card, "o" PIN only.</summary>
    internal class TAGs
    {
        internal const string CARD_ONLY = "n";
        internal const string PIN_ONLY = "o";
    }
}
