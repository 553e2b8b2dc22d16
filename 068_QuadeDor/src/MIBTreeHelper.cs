using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using System.Text;

namespace QuadeDor
{
    /*
     * Class containing logic for building virtual MIB tree
     */
    internal static class MIBTreeHelper
    {

        /*
         * Class for representing nodes in MIB tree
         */
        private class RFCItem
        {
            internal string DocName { get; private set; }
            internal string ParentName { get; private set; }
            internal string ItemName { get; private set; }
            internal uint ItemIndex { get; private set; }
            internal uint[] DigitMidIndexes { get; private set; }
            internal RFCItem(string docName, string parentName, string itemName, uint itemIndex)
            {
                DocName = docName;
                ParentName = parentName;
                ItemName = itemName;
                ItemIndex = itemIndex;
                DigitMidIndexes = new uint[0];
            }
            /// <summary>
            /// Takes a chain of bare numeric indexes: the last is this item's own index and the
            /// earlier ones are resolved later as a path of child indexes under the named parent.
            /// </summary>
            internal RFCItem(string docName, string parentName, string itemName, uint[] indexes)
            {
                DocName = docName;
                ParentName = parentName;
                ItemName = itemName;
                // Last() throws on an empty array before the length check below runs; for { 4, 1,
                // 9 } the item index is 9 and DigitMidIndexes is { 4, 1 }.
                ItemIndex = indexes.Last();
                if (indexes.Length < 2)
                    throw new System.InvalidOperationException("Whole index list is invalid");
                DigitMidIndexes = indexes.Take(indexes.Length - 1).ToArray();
            }
            /// <summary>
            /// Called once the numeric path has been resolved to a real node, so the mid indexes
            /// are cleared and never walked again.
            /// </summary>
            internal void UpdateParent(string actualParent)
            {
                ParentName = actualParent;
                DigitMidIndexes = new uint[0];
            }
            public override string ToString()
            {
                return string.Format("({0}) {1}.{2} [{3}]", this.DocName, this.ParentName, this.ItemName, this.ItemIndex);
            }
        }

        /*
         * Known RFC parsing exceptions during preparing step.
         * This dictionary is used when RFC file is parsed.
         * RFC document text is cut to specified range between indexes in pair,
         * evaluating any character line in line.
         */
        private static Dictionary<string, Tuple<int, int>> _rfcFileDataSectorExceptions;

        private static string[] prepareRFCDocument(string rfcDocName, string[] lines)
        {
            bool parserStarted = false;

            if (_rfcFileDataSectorExceptions.ContainsKey(rfcDocName))
            {
                var docException = _rfcFileDataSectorExceptions[rfcDocName];
                // -1 on either side means open-ended; the start defaults to the first line and the
                // end to the last line.
                var startIndex = docException.Item1 == -1 ? 0 : docException.Item1;
                var endIndex = docException.Item2 == -1 ? lines.Length - 1 : docException.Item2;
                // GetRange excludes endIndex itself, so with an open end the last line of the file
                // is dropped; throws when the range runs past the file length.
                lines = lines.ToList().GetRange(startIndex, endIndex - startIndex).ToArray();

                //when using known exceptions workaround all treat data are located 
                //below document name declaration and stop key; 
                //it can be any number of rows in sector until DEFINITIONS keyword
                parserStarted = true;
            }

            //prepare data for parser
            List<string> lineStore = new List<string>();
            for (int i = 0; i < lines.Length; i++)
            {
                if (!parserStarted)
                {
                    // Until a "<name> DEFINITIONS ::= BEGIN" line is found, every line is skipped,
                    // including that line itself.
                    Regex regex = new Regex(@"^\s*(?<defName>\S+)\s+DEFINITIONS\s+::=\s+BEGIN$"); //look for specific rule on top of rfc file
                    if (regex.Match(lines[i]).Success)
                    {
                        parserStarted = true;
                    }
                    continue;
                }

                if (lines[i].Length == 0)
                {
                    continue;
                }

                else if (lines[i].Length > 0 && lines[i][0] == (char)12)
                {
                    //there are 0x0C (char 12) data in row with MIB tree content
                    if (lineStore.Count > 0)
                        lineStore.RemoveAt(lineStore.Count - 1); //remove previous row
                    i++; //skip current row
                }
                else if (!string.IsNullOrWhiteSpace(lines[i]))
                {
                    // Everything after "--" is discarded, and a line that holds only a comment is
                    // not stored.
                    int commentIndex = lines[i].IndexOf("--");
                    if (commentIndex != -1)
                    {
                        string comment = lines[i].Substring(0, commentIndex).Trim(new char[] { ' ', ((char)12) });
                        if (!string.IsNullOrWhiteSpace(comment))
                            lineStore.Add(comment);
                    }
                    else
                    {
                        //there are no comments; read as it is
                        lineStore.Add(lines[i]);
                    }
                }
            }
            return lineStore.ToArray();
        }

        /*
         * Procedure for parsing RFC document.
         * Document content is divided into list of objects.
         * Each object grabbing indexes of parent and item
         * identified by first token after keyword DEFINITIONS.
         */
        private static List<RFCItem> parseRFC(string fileName)
        {
            string rfcDocName = System.IO.Path.GetFileName(fileName);
            string[] lines = prepareRFCDocument(rfcDocName,
                System.IO.File.ReadAllLines(fileName));

            List<RFCItem> rfcObjects = new List<RFCItem>();

            for (int i = 0; i < lines.Length; i++)
            {
                string objectType = string.Empty;
                // Only lines ending exactly in one of these keywords start a definition; trailing
                // text after the keyword means no match.
                if (lines[i].EndsWith(" OBJECT-TYPE"))
                    objectType = "OBJECT-TYPE";
                else if (lines[i].EndsWith(" OBJECT-IDENTITY"))
                    objectType = "OBJECT-IDENTITY";
                else if (lines[i].EndsWith(" MODULE-IDENTITY"))
                    objectType = "MODULE-IDENTITY";
                else if (lines[i].EndsWith(" MODULE-COMPLIANCE"))
                    objectType = "MODULE-COMPLIANCE";
                else if (lines[i].EndsWith(" OBJECT-GROUP"))
                    objectType = "OBJECT-GROUP";

                if (!string.IsNullOrWhiteSpace(objectType))
                {
                    // The name may not end with a comma or space, which keeps entries from
                    // comma-separated lists out.
                    Regex objectTypeRegEx = new Regex(string.Format(@"^\s*(?<objName>\S+[^, ])\s+{0}$", objectType));
                    Match objectTypeMatch = objectTypeRegEx.Match(lines[i]);

                    if (objectTypeMatch.Success)
                    {
                        // The search for "::=" begins on the line after the header, so a
                        // single-line "name OBJECT-TYPE ::= {...}" is not picked up here.
                        i++;
                        //try to look for parent index
                        //there are to possible formats - in one row or two rows of source file
                        //Variant 1...
                        //<object name> OBJECT-TYPE
                        //                        ::= { <parent name> <index> }
                        //Variant 2...
                        //<object name> OBJECT-TYPE ::= { <parent name> <index> }
                        bool parentFound = false;
                        // Looks ahead at most 600 lines; if no assignment line matches, nothing is
                        // recorded for this object.
                        for (int j = 0; j < 600 && i + j < lines.Length; j++)
                        {
                            if (lines[i + j].Contains("::="))
                            {
                                Regex parentIndexRegEx =
                                    new Regex(@"^\s*::=\s*\{\s*(?<parentName>\S+)\s+(?<objIndex>\d+)\s*\}$");
                                Match parentIndexMatch = parentIndexRegEx.Match(lines[i + j]);
                                if (parentIndexMatch.Success)
                                {
                                    rfcObjects.Add(new RFCItem(rfcDocName,
                                        parentIndexMatch.Groups["parentName"].Value, objectTypeMatch.Groups["objName"].Value,
                                        uint.Parse(parentIndexMatch.Groups["objIndex"].Value)));
                                    // Moves the cursor to the matched line; the outer loop's
                                    // increment then continues after it.
                                    i += j; //shift position reader in RFC document text
                                    parentFound = true;
                                    break;
                                }

                                //alternative syntax ::= { parentname 1 parentname2 2 parentname3(3) parentname4(4) ...n(n) }
                                //expecting index in row: ::= { firstParent objname(idx) objname(idx) objname(idx) ...n(n) }
                                Regex multiIndexSampleRegEx =
                                        new Regex(@"^\s*::=\s+\{\s*(?<firstParent>\S+)" +
                                        @"(\s+(?<objName>\S+)\((?<objIndex>\d+)\))+" +
                                        @"\s*\}$");
                                Match multIndexSampleMatch = multiIndexSampleRegEx.Match(lines[i + j]);
                                if (multIndexSampleMatch.Success)
                                {
                                    var matchIndexes = multIndexSampleMatch.Groups["objIndex"].Captures;
                                    var matchNames = multIndexSampleMatch.Groups["objName"].Captures;
                                    //cache object indexes to objectTypeObject  
                                    for (int ji = 0; ji < matchIndexes.Count; ji++)
                                    {
                                        if (ji == matchIndexes.Count - 1)
                                            rfcObjects.Add(new RFCItem(rfcDocName,
                                            ji == 0 ? multIndexSampleMatch.Groups["firstParent"].Value : matchNames[ji - 1].Value,
                                            objectTypeMatch.Groups["objName"].Value,
                                                uint.Parse(matchIndexes[ji].Value)));
                                        else if (ji == 0)
                                            rfcObjects.Add(new RFCItem(rfcDocName,
                                            multIndexSampleMatch.Groups["firstParent"].Value,
                                            matchNames[ji].Value,
                                                uint.Parse(matchIndexes[ji].Value)));
                                        else
                                            rfcObjects.Add(new RFCItem(rfcDocName,
                                            matchNames[ji - 1].Value,
                                            matchNames[ji].Value,
                                                uint.Parse(matchIndexes[ji].Value)));
                                    }
                                    i += j;
                                    parentFound = true;
                                    break;
                                }

                                //another alternative syntax ::= { parentname 1 2 3 4 ...n }
                                //expecting index in row: ::= { firstParent objname(idx) objname(idx) objname(idx) ...n(n) }
                                Regex multiIndexUndescribedSampleRegEx =
                                        new Regex(@"^\s*::=\s+\{\s*(?<firstParent>\S+)" +
                                        @"(\s+(?<objIndex>\d+))+" +
                                        @"\s*\}$");
                                Match multIndexUndescribedSampleMatch = multiIndexUndescribedSampleRegEx.Match(lines[i + j]);
                                if (multIndexUndescribedSampleMatch.Success)
                                {
                                    // For "::= { p 4 1 9 }" this gives one item with parent p,
                                    // index 9 and mid path { 4, 1 }; a single number matches the
                                    // earlier one-index pattern first.
                                    var undescribedIndexes = new List<uint>();
                                    foreach (var undescribedIndex in multIndexUndescribedSampleMatch.Groups["objIndex"].Captures)
                                    {
                                        undescribedIndexes.Add(uint.Parse(((Capture)undescribedIndex).Value));
                                    }

                                    rfcObjects.Add(new RFCItem(rfcDocName,
                                        multIndexUndescribedSampleMatch.Groups["firstParent"].Value, objectTypeMatch.Groups["objName"].Value,
                                        undescribedIndexes.ToArray()));
                                    i += j;
                                    parentFound = true;
                                    break;
                                }
                                //the first assignment line belongs to this object; stop looking ahead
                                break;
                            }
                        }
                    }
                }
                
                else if (lines[i].Contains(" OBJECT IDENTIFIER"))
                {
                    //every single object identified by this way can be in several rows (while parsing it is 3)
                    //Variant 1...
                    //<object name> OBJECT IDENTIFIER
                    //::= { <parent name> <index> }
                    //Variant 2...
                    //<object name> OBJECT IDENTIFIER ::= { <parent name> <index> }
                    StringBuilder aggregatedOidRow = new StringBuilder(lines[i]);
                    bool isOID_Row2_Empty = false;
                    // A declaration without "::=" or ending in "::=" is continued on the next
                    // line; that throws past the end of the array.
                    if (!lines[i].Contains("::=") || lines[i].EndsWith("::="))
                    {
                        isOID_Row2_Empty = true;
                        aggregatedOidRow.Append(" " + lines[i + 1].Trim(new char[] { ' ', ((char)12) }));
                    }

                    // When the line starts with the keyword, the name is taken from the line
                    // before it, joined directly with no separator.
                    if (lines[i].Trim(new char[] { ' ', ((char)12) }).StartsWith("OBJECT IDENTIFIER"))
                    {
                        aggregatedOidRow.Insert(0, lines[i - 1]);
                    }

                    //try to parse final string
                    if (aggregatedOidRow.ToString().Contains("::="))
                    {
                        //there are some variants of nested objects with parent name and index
                        //e.g. instead of EXTREME-PRODUCTS use pure index ::= { 1 3 6 1 4 1 1916 3 }
                        Regex oidRegEx_V1 =
                            new Regex(@"^\s*(?<objName>\S+)\s+OBJECT IDENTIFIER\s+::=" +
                            @"\s*\{\s*(?<parentName>\S+)\s+(?<objIndex>\d+)\s*\};*$");
                        Match oidMatch_V1 = oidRegEx_V1.Match(aggregatedOidRow.ToString());
                        if (oidMatch_V1.Success)
                        {
                            rfcObjects.Add(new RFCItem(rfcDocName,
                                oidMatch_V1.Groups["parentName"].Value,
                                oidMatch_V1.Groups["objName"].Value,
                                uint.Parse(oidMatch_V1.Groups["objIndex"].Value)));
                            // The continuation line was consumed, so it is skipped.
                            if (isOID_Row2_Empty)
                                i++; //correction of line counter
                        }
                        //syntax which includes index of separate object defined and properly described
                        else
                        {
                            // For "{ p a(1) b(2) 7 }" the object gets parent b and index 7; the
                            // mid names are not recorded as items themselves.
                            Regex oidRegEx_V2 =
                                new Regex(@"^\s*(?<objName>\S+)\s+OBJECT IDENTIFIER\s+::=" +
                                @"\s*\{\s*(?<firstParent>\S+)" +
                                @"(\s+(?<objMidName>\S+)\((?<objIndex>\d+)\))+" +
                                @"(\s+(?<objLastIndex>\d+))" +
                                @"\s*\}$");
                            Match oidMatch_V2 = oidRegEx_V2.Match(aggregatedOidRow.ToString());
                            if (oidMatch_V2.Success)
                            {
                                var matchedObjects = oidMatch_V2.Groups["objMidName"].Captures;
                                var parentObj = matchedObjects[matchedObjects.Count - 1];
                                //the last parent is new parent for current object
                                rfcObjects.Add(new RFCItem(rfcDocName,
                                    parentObj.Value,
                                    oidMatch_V2.Groups["objName"].Value,
                                    uint.Parse(oidMatch_V2.Groups["objLastIndex"].Value)));
                                if (isOID_Row2_Empty)
                                    i++; //correction of line counter
                            }
                            else
                            {
                                //syntax which can include unclear semi-automatic tree referencing
                                Regex oidRegEx_V3 =
                                    new Regex(@"^\s*(?<objName>\S+)\s+OBJECT IDENTIFIER\s+::=" +
                                    @"\s*\{\s*(?<firstParent>\S+)" +
                                    @"(\s+(?<objMidName>\S+)\((?<objIndex>\d+)\))" +
                                    @"\s*\}$");
                                var oidMatch_V3 = oidRegEx_V3.Match(aggregatedOidRow.ToString());
                                if (oidMatch_V3.Success)
                                {
                                    var matchedIndexes = oidMatch_V3.Groups["objIndex"].Captures;
                                    var matchedObjNames = oidMatch_V3.Groups["objMidName"].Captures;
                                    //cache object indexes to objectTypeObject  
                                    for (int ji = 0; ji < matchedIndexes.Count; ji++)
                                    {
                                        if (ji == matchedIndexes.Count - 1)
                                        {
                                            var parentObjName = ji == 0 ? oidMatch_V3.Groups["firstParent"].Value : matchedObjNames[ji - 1].Value;
                                            rfcObjects.Add(
                                                new RFCItem(rfcDocName,
                                                    parentObjName,
                                                    oidMatch_V3.Groups["objName"].Value,
                                                    uint.Parse(matchedIndexes[ji].Value)));
                                        }
                                        else if (ji == 0)
                                            rfcObjects.Add(new RFCItem(rfcDocName,
                                            oidMatch_V3.Groups["firstParent"].Value,
                                            matchedObjNames[ji].Value,
                                                uint.Parse(matchedIndexes[ji].Value)));
                                        else
                                            rfcObjects.Add(new RFCItem(rfcDocName,
                                            matchedObjNames[ji - 1].Value,
                                            matchedObjNames[ji].Value,
                                                uint.Parse(matchedIndexes[ji].Value)));
                                    }
                                    if (isOID_Row2_Empty)
                                        i++; //correction of line counter
                                }
                            }
                        }
                    }
                }
            }

            // Drops self-parented entries and those with parent "0" and index 0.
            rfcObjects.RemoveAll((oi) => oi.ItemName == oi.ParentName || (oi.ItemIndex == 0 && oi.ParentName == "0"));
            return rfcObjects;
        }

        /*
         * Performable function for iterative parsing data in RFC documents.
         * Each of RFC documents is usually contains child items for
         * parent items declared in previous documents.
         * To evaluate correct tree structure, iterative method is used
         * with break if at least first pass will failed.
         */
        private static void parseRFCFolder(string folderPath, List<MIBTreeItem> currentFlatTree)
        {
            //parse all RFC documents located in given directory
            string[] allRfcFilesInFolder = Directory.GetFiles(folderPath, "rfc*.txt");
            List<RFCItem> decodedRFCs = new List<RFCItem>();
            foreach (string rfcFile in allRfcFilesInFolder)
            {
                decodedRFCs.AddRange(parseRFC(rfcFile));
            }

            //prepare documents to process
            decodedRFCs = decodedRFCs.Distinct().ToList();
            // Added by hand so that a node named InMonFlow4300 with index 4300 is placed under
            // enterprises once that node exists.
            decodedRFCs.Add(new RFCItem("rfc3176.txt", "enterprises", "InMonFlow4300", 4300));

            //continuously iterate while all RFC file content parsed
            List<MIBTreeItem> mibKeeper = new List<MIBTreeItem>(currentFlatTree);
            // Each pass attaches every item whose parent is already in the tree; parents found in
            // a later pass let further items attach in the pass after.
            while (decodedRFCs.Count > 0)
            {
                List<RFCItem> handledItems = new List<RFCItem>();

                foreach (var rfcObject in decodedRFCs)
                {
                    List<MIBTreeItem> parentItem = mibKeeper.FindAll(t => t.Name == rfcObject.ParentName).ToList();
                    if (parentItem.Count == 0)
                    {
                        // A case-insensitive search is used only when no exact name matches.
                        parentItem = mibKeeper.FindAll(t => t.Name.CompareNoCase(rfcObject.ParentName)).ToList();
                    }
                    if (parentItem.Count == 0)
                    {
                        continue;
                    }

                    // With several nodes of the same name, the one from the same document wins;
                    // without one the item is left for later passes and may never be attached.
                    if (parentItem.Count > 1)
                    {
                        var nearestParent = parentItem.FirstOrDefault(p => p.DocName == rfcObject.DocName);
                        if (nearestParent != null)
                        {
                            Trace.WriteLine(string.Format("Nearest parent used for {0}, {1}, {2}, {3}",
                                rfcObject.DocName,
                                rfcObject.ParentName,
                                rfcObject.ItemName,
                                rfcObject.ItemIndex));
                            parentItem = new List<MIBTreeItem>() { nearestParent };
                        }
                        else
                        {
                            Trace.WriteLine(string.Format("MultiParent detected. {0}, {1}, {2}, {3}",
                                rfcObject.DocName,
                                rfcObject.ParentName,
                                rfcObject.ItemName,
                                rfcObject.ItemIndex));
                            continue;
                        }
                    }


                    MIBTreeItem currentParent = parentItem.First();
                    // Bare numeric paths are walked by child index; if a step is still missing the
                    // item waits for a later pass.
                    if (rfcObject.DigitMidIndexes.Length > 0)
                    {
                        var dynamicParent = currentParent.Children.FirstOrDefault(c => c.Index == rfcObject.DigitMidIndexes.First());

                        for (int i = 1; dynamicParent != null && i < rfcObject.DigitMidIndexes.Length; i++)
                        {
                            dynamicParent = dynamicParent.Children.FirstOrDefault(c => c.Index == rfcObject.DigitMidIndexes[i]);
                            if (dynamicParent == null)
                                break;
                        }

                        if (dynamicParent == null)
                            continue;

                        // Rewrites the item in place, so a later pass looks it up directly by the
                        // resolved node's name.
                        rfcObject.UpdateParent(dynamicParent.Name);
                        currentParent = dynamicParent;
                    }
                    var currentNodeExist = currentParent.Children.FirstOrDefault(c => c.Name == rfcObject.ItemName);
                    // A child with the same name is treated as already present, even if its index
                    // differs.
                    if (currentNodeExist != null)
                    {
                        handledItems.Add(rfcObject);
                    }
                    else
                    {
                        var tableNode = new MIBTreeItem(currentParent, rfcObject.DocName, rfcObject.ItemName, rfcObject.ItemIndex);
                        currentParent.Children.Add(tableNode);

                        mibKeeper.Add(tableNode);
                        handledItems.Add(rfcObject);
                    }

                }

                //filter object for next parser step
                var nextStepObjects = decodedRFCs.Except(handledItems).ToList();
                // Stops as soon as a pass attaches nothing; items still left are discarded without
                // notice.
                if (nextStepObjects.Count == decodedRFCs.Count)
                {
                    break;
                }
                decodedRFCs = nextStepObjects; //use new list for one interation
            }
        }

        /*
         * Procedure for creating MIB tree
         * by parsing RFC file content.
         */
        internal static MIBTreeItem Parse(string rfcFileFolder)
        {
            // Fixed root chain iso(1).org(3).dod(6).internet(1); parsed documents attach below
            // these names.
            MIBTreeItem iso = new MIBTreeItem(null, "rfc1155.txt", "iso", 1);
            MIBTreeItem org = new MIBTreeItem(iso, "rfc1155.txt", "org", 3);
            MIBTreeItem dod = new MIBTreeItem(org, "rfc1155.txt", "dod", 6);
            MIBTreeItem internet = new MIBTreeItem(dod, "rfc1155.txt", "internet", 1);
            dod.Children.Add(internet);
            org.Children.Add(dod);
            iso.Children.Add(org);

            parseRFCFolder(rfcFileFolder, new List<MIBTreeItem>() { iso, org, dod, internet });

            return iso; //return iso with embedded tree
        }

        #region Xml serialisation

        /*
         * For single applied MIB tree item create 
         * distinct XML subtree
         */
        private static void appendRecource(XElement node, MIBTreeItem item)
        {
            // Node names become element names, so a name that is not a valid XML name throws here.
            XElement newResNode = new XElement(item.Name);
            newResNode.Add(new XAttribute("RFCDoc", item.DocName));
            newResNode.Add(new XAttribute("Index", item.Index));
            foreach (var child in item.Children)
            {
                appendRecource(newResNode, child);
            }
            node.Add(newResNode);
        }

        /*
         * recurrent procedure (over heritance branch)
         * procedure is applying single node of MIB tree,
         * grabbing attributes by xml path
         */
        private static MIBTreeItem extractRecource(XElement node, MIBTreeItem parent)
        {
            // Throws if either the RFCDoc or the Index attribute is missing, or if Index is not an
            // unsigned integer.
            MIBTreeItem result = new MIBTreeItem(parent, node.Attribute("RFCDoc").Value, node.Name.LocalName, uint.Parse(node.Attribute("Index").Value));
            foreach (var element in node.Elements())
            {
                result.Children.Add(extractRecource(element, result));
            }
            return result;
        }


        /*
         * For each of MIB item from structure
         * generates xml artifact
         */
        internal static string ItemToXml(MIBTreeItem item)
        {
            XElement resBase = new XElement("MIBStorage");
            appendRecource(resBase, item);

            return resBase.ToString();
        }

        /*
         * recurrent procedure for parsing xml artifact
         */
        internal static MIBTreeItem XmlToItem(string xml)
        {
            //read xml from root node recursively
            var xElem = XElement.Parse(xml);
            // Only the first child of the wrapper element is read, matching the single item that
            // ItemToXml writes.
            var x = xElem.Elements().First();
            var item = extractRecource(x, null);

            return item;
        }

        #endregion
        static MIBTreeHelper()
        {
            //RFC file parsing exceptions
            _rfcFileDataSectorExceptions = new Dictionary<string, Tuple<int, int>>();
            // Line ranges into each named file, applied before the DEFINITIONS search, which is
            // then skipped for these files.
            _rfcFileDataSectorExceptions.Add("rfc1215.txt", Tuple.Create<int, int>(265, -1)); //Convention for defining traps for use with the SNMPv2
            _rfcFileDataSectorExceptions.Add("rfc1442.txt", Tuple.Create<int, int>(300, 330)); //Structure of management information for version 2 of the SNMP
            _rfcFileDataSectorExceptions.Add("rfc2156.txt", Tuple.Create<int, int>(6600, 6650)); //MIXER MIB
            _rfcFileDataSectorExceptions.Add("rfc2157.txt", Tuple.Create<int, int>(2400, 2500)); //MIXER MIB
            _rfcFileDataSectorExceptions.Add("rfc2851.txt", Tuple.Create<int, int>(180, 390)); //Textual conventions for Internet network addresses
        }
    }
}
