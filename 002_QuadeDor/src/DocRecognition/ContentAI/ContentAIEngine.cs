/*
 * Follows the same flow as the other SDK-backed engine, built on the PassportReader.SDK types.
 * Init creates, initializes and warms up one static engine, resetting it on failure, and returns
 * license details. Recognize maps each non-null field to a list item and keeps the non-image ones
 * as text items. This engine field is separate from the other engine's, and it reads SDK data from
 * its own subfolder.
 */
using PassportReader.SDK;
using QuadeDor;
using QuadeDor.GUI;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DocRecognition.ContentAI
{
    sealed class ContentAIEngine : Abbyy.CommonEngine
    {
        /// <summary>
        /// Null until Init succeeds. Recognize dereferences it without a check, so Init must run
        /// first.
        /// </summary>
        static RecognitionEngine _engine;
        public override string Init()
        {
            if (_engine == null)
            {
                try
                {
                    _engine = new RecognitionEngine();
                    _engine.EnablePreprocessedImageCoordinatesMode();
                    if (!_engine.IsInitialized())
                    {
                        var initParams = new InitParams() 
                        { 
                            AppDataPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\ContentAIAPI", 
                            CustomerProjectId = RegistryGUIHelper.GetRecognitionCustomerProjectId(@"Software\Content AI\PassportReader SDK\1.5\")
                        };
                        _engine.Init(initParams);
                    }
                    _engine.WarmUp();
                }
                catch (Exception e)
                {
                    // Reset so that the next Init attempt builds a fresh engine.
                    _engine = null;
                    throw e;
                }
            }
            return string.Format("ContentAI. Serial: {0}, activated: {1}, remain: {2}", 
                _engine.CurrentLicense.SerialNumber, _engine.CurrentLicense.IsActivated, _engine.CurrentLicense.RemainingUnits);
        }
        public override DocumentDetails Recognize(string imagePath, string template, out List<RecognizedListViewItem> textListItems)
        {
            textListItems = new List<RecognizedListViewItem>();
            var data = _engine.Recognize(imagePath, template);
            if (data == null) return null;
            var list = new List<RecognizedListViewItem>();
            for (int i = 0; i < data.Count; i++)
            {
                var v = data.Item(i);
                if (v != null)
                {
                    var item = new PassportFieldContentAIListItem(data, v);
                    list.Add(item);
                    if (!v.IsImage)
                        textListItems.Add(item);
                }
            }
            // The template must be a key of the shared table; otherwise the result is null, even
            // though the out list was already filled.
            if (!_localizedSchemes.ContainsKey(template)) return null;
            return new UniversalDetails(list);
        }
    }
}
