/*
 * Describes a bounded Unicode string column whose SQL type text is built once, from the length
 * given to the constructor, and then returned unchanged.
 */
using System.Text;
using System.Data.SqlServerCe;

namespace QuadeDor.suprema_run.SprHelper.SprStorage.DataBase.Types
{
    internal class ADBString : IADBType<string>
    {
        private string _text;

        public ADBString(int length)
        {
            // A length of 50 yields nvarchar(50); the number is not checked here.
            _text = string.Format("nvarchar({0})", length);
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
