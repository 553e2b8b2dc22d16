/*
 * Maps an int to an int column of the same 32-bit signed range, reading it from the result set and
 * writing it to the updatable record by column index.
 */
using System.Data.SqlServerCe;

namespace QuadeDor.suprema_run.SprHelper.SprStorage.DataBase.Types
{
    internal class ADBInt : IADBType<int>
    {
        public string SqlType
        {
            get { return "int"; }
        }

        public int GetValue(SqlCeResultSet resultSet, int index)
        {
            return resultSet.GetInt32(index);
        }

        public void SetValue(SqlCeUpdatableRecord record, int index, int value)
        {
            record.SetInt32(index, value);
        }
    }
}
