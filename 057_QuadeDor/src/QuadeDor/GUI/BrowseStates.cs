/*
 * Enum with three browse results: not browsed, browsed, failed.
 */
namespace QuadeDor.GUI
{
    internal enum BrowseStates
    {
        NotBrowsed,
        Browsed,
        Failed
    }
}
