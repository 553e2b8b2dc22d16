/*
 * Maps a value type T to an SQL type name and reads or writes it by column index.
 */
using System.Data.SqlServerCe;

namespace QuadeDor.suprema_run.SprHelper.SprStorage.DataBase.Types {
    interface IADBType<T> {
        string SqlType { get; }

        T GetValue(SqlCeResultSet record, int index);
        void SetValue(SqlCeUpdatableRecord record, int index, T value);
    }
}
