/*
 * Raised by MemoryTable when two records would share a key in the named index type.
 */
using System;

namespace JaldeRen.Storage.Memory
{
    public class IndexValueDuplicateException : Exception
    {
        public IndexValueDuplicateException(Type type) : base($"Duplication of the value in the index \"{type.FullName}\"")
        {
            
        }
    }
}
