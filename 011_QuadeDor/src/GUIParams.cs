/*
 * Stores the manager window's layout (sizes, splitter distances, property-grid sort and list
 * column widths) as one JSON string in the current user's registry, under a key built from the
 * manager id. GetGUIParams reads and deserializes that value and returns null on any failure.
 * SetGUIParams serializes the value and writes it, creating the key if it is absent. Both methods
 * format the same key path, so a change to one format string must be made in the other.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Diagnostics;
using Microsoft.Win32;

namespace QuadeDor
{
    /// <summary>
    /// Plain data holder. The JsonProperty attributes make Newtonsoft.Json include these internal
    /// fields, which it skips by default because it only serializes public members.
    /// </summary>
    sealed class GUIParams
    {
        [JsonProperty]
        internal Size ClientSize;
        [JsonProperty]
        internal Size PropSplitSize;
        [JsonProperty]
        internal int GridSplitterDistance;
        [JsonProperty]
        internal PropertySort PropSort;
        [JsonProperty]
        internal int MainSplitterDistance;
        [JsonProperty]
        internal int InternalSplitterDistance;
        [JsonProperty]
        internal int PropSplitterSplitterDistance;
        [JsonProperty]
        internal int ListTypeColumnWidth;
        [JsonProperty]
        internal int ListObjectColumnWidth;
        [JsonProperty]
        internal int ListActionColumnWidth;
        [JsonProperty]
        internal int ListUserColumnWidth;
        [JsonProperty]
        internal int ListDateTimeColumnWidth;
    }

    static class RegistryGUIHelper
    {
        private static bool tryParseIntList( string source, int expectedCount, out System.Collections.Generic.List<int> destination )
        {
            var splitted = source.Split( new char[] { ',' } );
            if( splitted.Length != expectedCount )
            {
                destination = null;
                return false;
            }

            destination = new System.Collections.Generic.List<int>();
            foreach( var item in splitted )
            {
                int parsed;
                if( !int.TryParse( item, out parsed ) )
                {
                    destination = null;
                    return false;
                }
                destination.Add( parsed );
            }

            return destination.Count == expectedCount;
        }

        /// <summary>
        /// To not clean GUI params on reinstall
        /// </summary>
        internal static GUIParams GetGUIParams( string managerId )
        {
            // With no manager id there is no key to read, so the caller gets null, the same result
            // as for missing or unreadable data.
            if( string.IsNullOrEmpty( managerId ) )
            {
                return null;
            }

            try
            {
                RegistryKey uiKey = Registry.CurrentUser.OpenSubKey( string.Format( @"Software\{0}\Event Manager ({1})\", "ExampleVendor\\ExampleSuite", managerId ), true );
                // A missing key makes OpenSubKey return null, and a missing value yields a null
                // string. Both throw here and, like malformed JSON, land in the catch below, which
                // logs the error and returns null.
                return JsonSerializer.Create().Deserialize( new StringReader( uiKey.GetValue( "UIData" ) as string ), typeof( GUIParams ) ) as GUIParams;
            }
            catch( System.Exception ex )
            {
                Trace.WriteLine( string.Format( "em: bad UI reg data format. {0}", ex.Message ) );
                return null;
            }
        }

        /// <summary>
        /// To not clean GUI params on reinstall
        /// </summary>
        internal static bool SetGUIParams( string managerId, GUIParams prms )
        {
            if( string.IsNullOrEmpty( managerId ) || null == prms )
            {
                return false;
            }
            string keyPath = string.Format( @"Software\{0}\Event Manager ({1})\", "ExampleVendor\\ExampleSuite", managerId );
            RegistryKey uiKey = Registry.CurrentUser.OpenSubKey( keyPath, true );
            if( null == uiKey )
            {
                // CreateSubKey returns the new key already writable, so the SetValue below works
                // on either branch.
                uiKey = Registry.CurrentUser.CreateSubKey( keyPath );
            }

            using( TextWriter tw = new StringWriter() )
            {
                var serializer = JsonSerializer.Create( new JsonSerializerSettings() );
                serializer.Serialize( tw, prms );
                uiKey.SetValue( "UIData", tw.ToString() );
            }

            // Reaching this line means the value was written. Registry or serialization errors are
            // not caught here, so they reach the caller instead of producing a false result.
            return true;
        }
    }
}
