/*
 * Shared separator and file-prefix strings for raw data; they are public static fields, so any
 * code can reassign them.
 */
namespace Rennovio.Cams.Core
{
    public class RawConstants
    {
        public static string RawTableSeparator = "++++++++++";
        public static string RawColumnSeparator = ",";
        public static string RawCompressedServerSideDatafilePrefix = "Temp-Server-RawDataCompressed";
    }
}
