/*
 * Maps DateTime properties to the SQL "datetime" type. It translates DateTime.MinValue to and from
 * 1753-01-01, because that is the earliest date the SQL datetime type accepts; every other value
 * passes through unchanged.
 */
using System;

namespace JaldeRen.Storage.Database.SqlCe.Info.ValueConverters
{
    internal class DateTimeSqlCeValueConverter : IDatabaseValueConverter
    {
        /// <summary>
        /// マッピングタイプ用の文字列。
        /// </summary>
        private readonly string _text = null;

        public DateTimeSqlCeValueConverter(int length)
        {
            _text = string.Format("datetime");
        }

        public string SqlType
        {
            get
            {
                return _text;
            }
        }

        public object SqlToClr(object value)
        {
            var dateTime = (DateTime)value;

            // A stored 1753-01-01 00:00:00 always reads back as DateTime.MinValue, so a record
            // that really holds that instant does not round-trip.
            if (dateTime == _minValue)
            {
                dateTime = DateTime.MinValue;
            }

            return dateTime;
        }

        public object ClrToSql(object value)
        {
            var dateTime = (DateTime)value;

            if (dateTime == DateTime.MinValue)
            {
                dateTime = _minValue;
            }

            return dateTime;
        }

        /// <summary>
        /// 最少値。
        /// </summary>
        private static readonly DateTime _minValue = new DateTime(1753, 1, 1);
    }
}
