/*
 * Writes one CSV record to a TextWriter, separating fields with commas and ending it with a single
 * newline.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Rennovio.Cams.Core
{
    public class CsvWriter
    {
        public static void WriteLine(TextWriter stream, List<object> headers, bool quoteall)
        {
            int i = 0;
            foreach (Object item in headers)
            {
                WriteItem(stream, item, quoteall);
                // The last item gets the newline instead of a comma; an empty list writes nothing
                // at all.
                if (i < headers.Count - 1)
                    stream.Write(',');
                else
                    stream.Write('\n');
                i++;
            }
        }

        private static void WriteItem(TextWriter stream, object item, bool quoteall)
        {
            if (item == null)
                return;
            string text = item.ToString();
            // Quotes when forced or when the text holds a quote, comma, CR or LF, doubling inner
            // quotes: He said "hi" becomes "He said ""hi""". A null item leaves an empty field.
            if (quoteall || text.IndexOfAny("\",\n\r".ToCharArray()) > -1)
                stream.Write("\"" + text.Replace("\"", "\"\"") + "\"");
            else
                stream.Write(text);
        }

    }
}
