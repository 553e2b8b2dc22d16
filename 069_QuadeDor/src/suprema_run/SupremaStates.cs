/*
 * State names NORMAL and NO_LINK; each value equals its constant name.
 */
namespace QuadeDor.suprema_run {
    static class SupremaStates {
        internal const string NORMAL = "NORMAL";
        internal const string NO_LINK = "NO_LINK";
    }
}
