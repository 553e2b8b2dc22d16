/*
 * Describes an unbounded Unicode ntext column for strings. It is read and written the same way as
 * the nvarchar type, and only the reported SQL type differs.
 */
using System.Text;
using System.Data.SqlServerCe;

namespace QuadeDor.suprema_run.SprHelper.SprStorage.DataBase.Types
{
    internal class ADBText : IADBType<string>
    {
        private string _text;

        public ADBText()
        {
            _text = "ntext";
        }

        public string SqlType
        {
            get { return _text; }
        }

        public string GetValue(SqlCeResultSet resultSet, int index)
        {
            return resultSet.GetString(index);
        }

        public void SetValue(SqlCeUpdatableRecord record, int index, string value)
        {
            record.SetString(index, value);
        }
    }
}
