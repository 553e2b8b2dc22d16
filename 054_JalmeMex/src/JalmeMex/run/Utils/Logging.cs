using System;

namespace JalmeMex.run.Utils
{
    /// <summary>
    /// The driver's log: each entry a line on the standard error output, stamped with its time.
    /// </summary>
    internal static class Logging
    {
        internal static void Error(string text)
        {
            Console.Error.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} ERROR {1}", DateTime.Now, text);
        }
    }
}
