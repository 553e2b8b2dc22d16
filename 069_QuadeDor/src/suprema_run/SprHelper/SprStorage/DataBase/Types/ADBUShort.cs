/*
 * Stores a ushort in an integer column because smallint stops at 32767; 65535 is written as the
 * int 65535 and narrowed back to ushort on read.
 */
using System.Data.SqlServerCe;

namespace QuadeDor.suprema_run.SprHelper.SprStorage.DataBase.Types
{
    internal class ADBUShort : IADBType<ushort>
    {
        public string SqlType
        {
            get { return "integer"; }
        }

        public ushort GetValue(SqlCeResultSet resultSet, int index)
        {
            return (ushort)resultSet.GetInt32(index);
        }

        public void SetValue(SqlCeUpdatableRecord record, int index, ushort value)
        {
            record.SetInt32(index, (int)value);
        }
    }
}
