/*
 * Declares an empty public class whose only member is a default constructor.
 */
using System.Net.Sockets;

namespace AldaTor
{
    public class Class1
    {
        public Class1()
        {
        }
    }
}
