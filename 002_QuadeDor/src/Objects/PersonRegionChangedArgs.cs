/*
 * Event data for a person moving between regions: Whence is fixed at construction, while Where
 * reads Person.Location on each access.
 */
using QuadeDor.StorageObjects;
using System;

namespace QuadeDor.Objects
{
    // Для события - изменения региона человека
    internal class PersonRegionChangedArgs : EventArgs
    {
        internal Person Person { get; private set; }
        internal CoreRegion Whence { get; private set; }
        internal CoreRegion Where { get { return Person.Location; } }

        internal PersonRegionChangedArgs(Person person, CoreRegion whence)
        {
            Person = person;
            Whence = whence;
        }
    }
}
