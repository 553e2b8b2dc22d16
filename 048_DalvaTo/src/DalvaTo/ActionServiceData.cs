/*
 * Carries an action's echo string, which is empty when built with the parameterless constructor.
 */
namespace DalvaTo
{
    internal class ActionServiceData
    {
        internal string Echo { get; private set; }

        internal ActionServiceData()
        {
            Echo = string.Empty;
        }

        internal ActionServiceData(string echo)
        {
            Echo = echo;
        }
    }
}
