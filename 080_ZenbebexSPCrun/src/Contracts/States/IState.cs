/*
 * Base contract for a state object that can notify about itself.
 */
namespace Zenbebex.SPC.run.Contracts.States
{
    internal interface IState
    {
        void Notify();
    }
}
