/*
 * Scans a text trace log for write/read exchanges and turns each into a command label plus a
 * parsed request and response packet. ParseTextFile walks the non-blank lines looking for "Written
 * data" headers. It hands each data block to collectDataBytes, which decodes the leading hex
 * column of one or more lines into bytes and advances the shared line index. An exchange is kept
 * only if its write block is followed by a "Read data" block and both parse as GatePacket objects.
 * Bad blocks are traced and skipped, and parsing continues.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace QuadeDor
{
    static class DumpParser
    {
        /// <summary>
        /// Reads the data block that starts on the line after lineIndex and appends its bytes. It
        /// returns true only when the block is non-empty and the line after it starts with "[". On
        /// any false return, lineIndex stays on the last line consumed.
        /// </summary>
        static bool collectDataBytes(List<string> lines, ref int lineIndex, List<byte> dataBytes, bool isFirstPart)
        {
            if (lineIndex + 1 >= lines.Count)
            {
                Trace.WriteLine("DumpParser: EOF...");
                return false;
            }

            var line = lines[++lineIndex];

            // The first data line must start with lowercase "fa". The test is case-sensitive, so a
            // line starting "FA" is rejected.
            if (isFirstPart && !line.StartsWith("fa"))
            {
                Trace.WriteLine("DumpParser: Line data not starts with FA. Skip");
                return false;
            }

            // 4Fh 00000093h 01h 000000E8h
            // FA00 27 FE FF070C11 0E22 01 07 000000E8 00000093
            // 16 byte + data
            // 48 символов + данные

            if (line.Length <= 48)
            {
                Trace.WriteLine("DumpParser: Line data less 48. Skip");
                return false;
            }


            // Only the first 48 characters form the hex column, and anything after them is
            // ignored. With spaces removed, each pair is one byte; for example "fa 00 27" becomes
            // 0xFA, 0x00, 0x27.
            var dataBytesLine = line.Substring(0, 48).Replace(" ", "");

            if (dataBytesLine.Length % 2 != 0)
            {
                Trace.WriteLine("DumpParser: Data in line odd. Skip");
                return false;
            }

            // This flag is set as soon as a pair is not valid hex. Bytes decoded before that pair
            // have already been added to dataBytes.
            var isParsed = false;
            for (int i = 0; i < dataBytesLine.Length; i += 2)
            {
                byte b;
                if (!byte.TryParse(dataBytesLine.Substring(i, 2), NumberStyles.HexNumber, null, out b))
                {
                    isParsed = true;
                    break;
                }

                dataBytes.Add(b);
            }

            if (isParsed)
            {
                Trace.WriteLine("DumpParser: Data in line is not hex digit. Skip");
                return false;
            }

            // 2013-12-14 17:16:30.576 | ZKGate | 28 | OPR_ADD        (START: 17:15:56.555, NETTIME: 0.575 sec)
            // [FF550015001E]

            if (lineIndex + 1 >= lines.Count)
            {
                Trace.WriteLine("DumpParser: EOF...");
                return false;
            }

            // A following line that does not start with "[" counts as a continuation of the block.
            // The recursive call skips the "fa" check and appends that line's bytes too, so a
            // block of N lines recurses N-1 times.
            if (!lines[lineIndex + 1].StartsWith("["))
            {
                return collectDataBytes(lines, ref lineIndex, dataBytes, false);
            }

            // This is reached when the 48-character column held only spaces, so no pairs were
            // decoded.
            if (dataBytes.Count == 0)
            {
                Trace.WriteLine("DumpParser: Data in line is empty. Skip");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns one tuple per complete exchange, in file order. A file with no matching headers
        /// gives an empty list.
        /// </summary>
        internal static List<Tuple<string, GatePacket, GatePacket>> ParseTextFile(string filePath)
        {
            var findPackets = new List<Tuple<string, GatePacket, GatePacket>>();

            var lines = File.ReadAllLines(filePath).ToList();
            // Blank lines are removed first, so a blank line between a header and its data does
            // not break the adjacency checks below.
            lines.RemoveAll(l => string.IsNullOrWhiteSpace(l));

            for (var i = 0; i < lines.Count; i++)
            {
                var line = lines[i];
                if (!line.EndsWith("Written data"))
                {
                    Trace.WriteLine("DumpParser: Write data not found. Skip line");
                    continue;
                }

                // The header ends with the 12-character "Written data", so it is at least 12 long
                // and taking 11 characters cannot throw.
                var commandStr = line.Substring(0, 11); // eg: 28#0001

                var writeBytes = new List<byte>();

                if (!collectDataBytes(lines, ref i, writeBytes, true))
                {
                    Trace.WriteLine("DumpParser: Write data bad. Skip");
                    continue;
                }

                // collectDataBytes returned true only if a next line exists and starts with "[".
                // So ++i stays in range and lands on that line, which must also end with "Read
                // data".
                line = lines[++i];
                if (!line.EndsWith("Read data"))
                {
                    Trace.WriteLine("DumpParser: Read data not found. Skip line");
                    // Stepping back lets the loop's increment revisit this same line as a possible
                    // new "Written data" header.
                    i--;
                    continue;
                }

                var readBytes = new List<byte>();

                // After this call, i sits on the last read-data line, and the next iteration
                // starts at the line after it.
                if (!collectDataBytes(lines, ref i, readBytes, true))
                {
                    Trace.WriteLine("DumpParser: Read data bad. Skip");
                    continue;
                }

                GatePacket request;
                var requestResult = GatePacket.TryParseRequest(writeBytes.ToArray(), out request);
                if (requestResult != TransportResults.Ok)
                {
                    Trace.WriteLine(string.Format("DumpParser: Request not parsed! {0}. Skip", requestResult));
                    continue;
                }

                GatePacket responce;
                var responceResult = GatePacket.TryParse(readBytes.ToArray(), out responce);

                // A Nack response is accepted as well as Ok, so the list can include exchanges
                // where the device rejected the command.
                if (!(responceResult == TransportResults.Ok || responceResult == TransportResults.Nack))
                {
                    Trace.WriteLine(string.Format("DumpParser: Responce not parsed! {0}. Skip", responceResult));
                    continue;
                }

                findPackets.Add(Tuple.Create(commandStr, request, responce));

            }

            return findPackets;

        }
    }



}
