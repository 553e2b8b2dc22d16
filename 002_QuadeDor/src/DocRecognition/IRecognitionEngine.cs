/*
 * The contract every recognition engine meets: initialize, recognize an image with a named
 * template, and expose the template table.
 */
using System.Collections.Generic;
using QuadeDor.GUI;

namespace DocRecognition
{
    internal interface IRecognitionEngine
    {
        string Init();
        DocumentDetails Recognize(string imagePath, string template, out List<RecognizedListViewItem> textListItems);
        IReadOnlyDictionary<string, string> Templates { get; }
    }
}
