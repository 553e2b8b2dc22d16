/*
 * Pairs a value with display text; ToString returns the text, so list controls that show the item
 * display that text.
 */
using System;

namespace SolveTra.Params.Base
{
    class BoxItem<T>
    {
        internal T Value { get; private set; }
        internal String Text { get; private set; }

        public BoxItem(T value, String text)
        {
            Value = value;
            Text = text;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
