/*
 * Date format choice: Default is 0 and YYYYMMDD is implicitly 1.
 */
namespace zk.run
{
    internal enum UserDatesType
    {
        Default = 0,
        YYYYMMDD
    }
}
