/*
 * Adds nothing to its base, which rejects a null column name.
 */
namespace JaldeRen.Storage.Database
{
    public class DatabaseIndexingColumnAttribute : IndexingColumnAttribute
    {
        public DatabaseIndexingColumnAttribute(string name) : base(name)
        {
            
        }
    }
}
