// JaldeRen.Extensions of the host SDK (the other half is linked from 012): NotNull, which 069's
// root calls on a child it may not find.
using System;

namespace JaldeRen.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>Calls action with source unless source is null.</summary>
        public static void NotNull<T>(this T source, Action<T> action)
        {
            if (source != null)
                action(source);
        }
    }
}
