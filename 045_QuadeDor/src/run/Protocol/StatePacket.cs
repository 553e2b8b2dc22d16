/*
 * Shared parsing for replies that list a fixed number of states. On a match, packet type K is
 * created with stateCount entries, filled by getState for indexes 0 to stateCount-1. No match, or
 * any exception while filling (such as a short split), gives false and a null result.
 */
using System.Text.RegularExpressions;

namespace QuadeDor.run.Protocol
{
    class StatePacket<T> : Packet where T : class, new()
    {
        protected internal T[] States { get; protected set; }
        
        protected delegate T GetState(Match parts, int index);

        protected static bool TryParse<K>(string data, Regex regex, int stateCount, GetState getState, out Packet result) where K : StatePacket<T>, new()
        {
            try 
            {
                Match parts;
                if ((parts = regex.Match(data)).Success)
                {
                    K res = new K {States = new T[stateCount]};
                    for (int i = 0; i < res.States.Length; i++) 
                        res.States[i] = getState(parts, i);
                    
                    result = res;
                    return true;
                }
            }
            catch
            {
                //Ignore match exception
            }

            result = null;
            return false;
        }
    }
}
