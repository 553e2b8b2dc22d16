// Stands in for the COM runtime calls of System.Runtime.InteropServices.Marshal that part 083
// makes; Mono has no COM (GetTypeFromCLSID throws, ReleaseComObject refuses managed objects).
// Declared in the driver's namespace so its calls find it first: GetTypeFromCLSID gives the loaded
// class whose [Guid] is the CLSID, so the in-memory servers of this folder plug in, and
// ReleaseComObject lets such an object go.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace WinPak.WinPakRun.Objects
{
    public static class Marshal
    {
        static readonly ConcurrentDictionary<Guid, Type> _registered = new ConcurrentDictionary<Guid, Type>();

        public static Type GetTypeFromCLSID(Guid clsid)
        {
            Type known;
            if (_registered.TryGetValue(clsid, out known)) return known;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                var type = types.FirstOrDefault(t => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(GuidAttribute), false) && t.GUID == clsid);
                if (type != null) return _registered[clsid] = type;
            }
            throw new COMException("Class not registered " + clsid.ToString("B"), unchecked((int)0x80040154));
        }

        /// <summary>No reference counts are kept for managed objects: the last reference is gone.</summary>
        public static int ReleaseComObject(object o)
        {
            if (o == null) throw new ArgumentNullException("o");
            return 0;
        }
    }
}
