/*
 * Context that holds the current state of type T and lets it be replaced.
 */
namespace Zenbebex.SPC.run.Contracts.States
{
    internal interface IStateContext<T> where T : IState
    {
        T State { get; set; }
    }
}
