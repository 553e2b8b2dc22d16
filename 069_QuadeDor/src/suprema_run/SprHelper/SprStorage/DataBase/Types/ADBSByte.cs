/*
 * Stores an sbyte in a smallint column because tinyint cannot hold negative values; each value is
 * widened to short when written and cast back to sbyte when read.
 */
using System.Data.SqlServerCe;

namespace QuadeDor.suprema_run.SprHelper.SprStorage.DataBase.Types
{
    internal class ADBSByte : IADBType<sbyte>
    {
        public string SqlType
        {
            get { return "smallint"; }
        }

        public sbyte GetValue(SqlCeResultSet resultSet, int index)
        {
            return (sbyte)resultSet.GetInt16(index);
        }

        public void SetValue(SqlCeUpdatableRecord record, int index, sbyte value)
        {
            record.SetInt16(index, (short)value);
        }
    }
}
