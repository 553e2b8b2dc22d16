/*
 * Joins appended values with a fixed separator and caps the finished text at 255 characters; with
 * separator "," appending "a" then 5 gives "a,5".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace QuadeDor.zalrifen_run.Utils
{
    internal class ParamStringBuilder
    {
        private const Int32 MAX_LENGTH = 255;

        private String _splitString;
        private StringBuilder _data;

        public ParamStringBuilder(String splitString)
        {
            _splitString = splitString;
            _data = new StringBuilder();
        }

        public void Append(String value)
        {
            // The separator goes in only when the buffer already has text, so an empty first value
            // means the next one gets no separator.
            if (_data.Length != 0)
                _data.Append(_splitString);
            _data.Append(value);
        }

        public void Append(UInt32 value)
        {
            if (_data.Length != 0)
                _data.Append(_splitString);
            _data.Append(value);
        }

        public void AppendFormat(String format, params Object[] args)
        {
            if (_data.Length != 0)
                _data.Append(_splitString);
            _data.AppendFormat(format, args);
        }

        public override String ToString()
        {
            var value = _data.ToString();
            // Truncation can cut a value midway, while the buffer itself keeps the full text.
            if (value.Length > MAX_LENGTH)
                value = value.Remove(MAX_LENGTH);
            return value;
        }
    }
}
