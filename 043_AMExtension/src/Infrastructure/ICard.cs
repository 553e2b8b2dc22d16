/*
 * Read-only view of one card: facility, card code and its CardState.
 */
using AM.Extension.Model;

namespace AM.Extension.Infrastructure
{
    public interface ICard
    {
        string Facility { get; }
        string CardCode { get; }
        CardState State { get; }
    }
}
