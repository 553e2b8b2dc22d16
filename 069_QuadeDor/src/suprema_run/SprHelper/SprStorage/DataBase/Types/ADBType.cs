/*
 * Hands out column type descriptors. Each fixed type has one shared instance, created with the
 * class, and every call returns that same object, so repeated calls never allocate.
 */
using System;

namespace QuadeDor.suprema_run.SprHelper.SprStorage.DataBase.Types
{
    internal static class ADBType
    {
        private static ADBSByte _sbyte = new ADBSByte();
        private static ADBByte _byte = new ADBByte();
        private static ADBShort _short = new ADBShort();
        private static ADBUShort _ushort = new ADBUShort();
        private static ADBInt _int = new ADBInt();
        private static ADBUInt _uint = new ADBUInt();
        private static ADBText _text = new ADBText();

        public static ADBSByte SByte()
        {
            return _sbyte;
        }
        public static ADBByte Byte()
        {
            return _byte;
        }
        public static ADBShort Short()
        {
            return _short;
        }
        public static ADBUShort UShort()
        {
            return _ushort;
        }
        public static ADBInt Int()
        {
            return _int;
        }
        public static ADBUInt UInt()
        {
            return _uint;
        }
        public static ADBText Text()
        {
            return _text;
        }
        /// <summary>
        /// Returns a new instance on each call because the SQL type depends on the requested
        /// length; for example, String(32) reports nvarchar(32).
        /// </summary>
        public static ADBString String(int length)
        {
            return new ADBString(length);
        }
    }
}
