using System;

namespace QuadeDor.Base
{
    /// <summary>
    /// Reads a localized resource through its strongly typed property.
    /// </summary>
    internal static class LocalResources
    {
        public static T GetString<T>(Func<T> resource)
        {
            return resource();
        }
    }
}
