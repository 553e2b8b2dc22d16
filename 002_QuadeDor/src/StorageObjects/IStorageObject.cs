/*
 * Read-only view of a stored core object: its name, core id, owner id and extra parameters.
 */
using System.Collections.Generic;

namespace QuadeDor.StorageObjects
{
    public interface IStorageObject
    {
        string Name { get; }

        string CoreId { get; }

        string OwnerId { get; }

        IReadOnlyDictionary<string, string> ExtendedParams { get; }
    }
}
