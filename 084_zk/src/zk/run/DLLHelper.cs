using System;
using System.IO;

namespace zk.run
{
    internal static class DLLHelper
    {
        /// <summary>
        /// Puts the folder beside the program first on the native library search path (PATH);
        /// false when it does not exist.
        /// </summary>
        internal static bool AddDllRelativeDirectory(string folder)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder);
            if (!Directory.Exists(path))
                return false;
            Environment.SetEnvironmentVariable("PATH", path + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            return true;
        }
    }
}
