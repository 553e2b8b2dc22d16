/*
 * Stores a uint in a bigint column because int cannot hold values above 2147483647; 4000000000 is
 * written as the long 4000000000 and cast back to uint on read.
 */
using System.Data.SqlServerCe;

namespace QuadeDor.suprema_run.SprHelper.SprStorage.DataBase.Types
{
    internal class ADBUInt : IADBType<uint>
    {
        public string SqlType
        {
            get { return "bigint"; }
        }

        public uint GetValue(SqlCeResultSet resultSet, int index)
        {
            return (uint)resultSet.GetInt64(index);
        }

        public void SetValue(SqlCeUpdatableRecord record, int index, uint value)
        {
            record.SetInt64(index, (long)value);
        }
    }
}
