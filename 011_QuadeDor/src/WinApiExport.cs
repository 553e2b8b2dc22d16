/*
 * Exposes two kernel32 functions through P/Invoke for loading and unloading a native module, and
 * gives the LoadLibraryEx options as a Flags enum. The enum values mirror the Win32 flag bits, so
 * several can be OR-ed together and passed straight through as dwFlags.
 */
using System;
using System.Runtime.InteropServices;


namespace QuadeDor
{
    [Flags]
    internal enum LOAD_LIBRARY_FLAGS : uint
    {
        DONT_RESOLVE_DLL_REFERENCES = 0x00000001,
        LOAD_LIBRARY_AS_DATAFILE = 0x00000002,
        LOAD_WITH_ALTERED_SEARCH_PATH = 0x00000008,
        LOAD_IGNORE_CODE_AUTHZ_LEVEL = 0x00000010,
        LOAD_LIBRARY_AS_IMAGE_RESOURCE = 0x00000020,
        LOAD_LIBRARY_AS_DATAFILE_EXCLUSIVE = 0x00000040,
        LOAD_LIBRARY_REQUIRE_SIGNED_TARGET = 0x00000080,
        LOAD_LIBRARY_SEARCH_DLL_LOAD_DIR = 0x00000100,
        LOAD_LIBRARY_SEARCH_APPLICATION_DIR = 0x00000200,
        LOAD_LIBRARY_SEARCH_USER_DIRS = 0x00000400,
        LOAD_LIBRARY_SEARCH_SYSTEM32 = 0x00000800,
        LOAD_LIBRARY_SEARCH_DEFAULT_DIRS = 0x00001000,
        LOAD_LIBRARY_SAFE_CURRENT_DIRS = 0x00002000,
        LOAD_LIBRARY_SEARCH_SYSTEM32_NO_FORWARDER = 0x00004000,
    }

    /// <summary>
    /// Both imports set SetLastError, so after a zero handle or a false result the Win32 error code
    /// can be read with Marshal.GetLastWin32Error.
    /// </summary>
    internal static class WinAPI
    {
        internal const string KERNEL32 = "kernel32.dll";

        /// <summary>
        /// Загружает в память модуль
        /// </summary>
        [DllImport(KERNEL32, SetLastError = true)]
        public static extern IntPtr LoadLibraryEx(string lpLibFileName, IntPtr hFile, LOAD_LIBRARY_FLAGS dwFlags);

        /// <summary>
        /// Выгружает модуль
        /// </summary>
        [DllImport(KERNEL32, SetLastError = true)]
        public static extern bool FreeLibrary(IntPtr hLibModule);
    }
}
