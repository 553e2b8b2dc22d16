/*
 * Maps a byte to a SQL Server Compact tinyint column, whose 0 to 255 range matches byte exactly,
 * reading and writing the value by column index.
 */
using System.Data.SqlServerCe;

namespace QuadeDor.suprema_run.SprHelper.SprStorage.DataBase.Types
{
    internal class ADBByte : IADBType<byte>
    {
        public string SqlType
        {
            get { return "tinyint"; }
        }

        public byte GetValue(SqlCeResultSet resultSet, int index)
        {
            return resultSet.GetByte(index);
        }

        public void SetValue(SqlCeUpdatableRecord record, int index, byte value)
        {
            record.SetByte(index, value);
        }
    }
}
