/*
 * Maps a short to a smallint column; both are 16-bit signed, so values pass through unchanged by
 * column index in either direction.
 */
using System.Data.SqlServerCe;

namespace QuadeDor.suprema_run.SprHelper.SprStorage.DataBase.Types
{
    internal class ADBShort : IADBType<short>
    {
        public string SqlType
        {
            get { return "smallint"; }
        }

        public short GetValue(SqlCeResultSet resultSet, int index)
        {
            return resultSet.GetInt16(index);
        }

        public void SetValue(SqlCeUpdatableRecord record, int index, short value)
        {
            record.SetInt16(index, value);
        }
    }
}
