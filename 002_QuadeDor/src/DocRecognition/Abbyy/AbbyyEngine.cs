/*
 * Wraps the passport reader SDK's RecognitionEngine behind the shared engine contract. Init
 * creates, configures, initializes and warms up one engine kept in a static field, then reports
 * its license. Recognize runs a template over an image file and turns each returned field into a
 * list item. Init must succeed before Recognize, which uses the static engine with no null check.
 */
using ABBYY.PassportReaderSdk;
using QuadeDor;
using QuadeDor.GUI;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DocRecognition.Abbyy
{
    sealed class AbbyyEngine : CommonEngine
    {
        /// <summary>
        /// Static, so every instance of this class shares one engine. It stays null until Init
        /// builds it and goes back to null if Init fails.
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
                    // The SDK's own Init runs only when the engine says it is not yet initialized.
                    // Its data path is a subfolder beside the running assembly.
                    if (!_engine.IsInitialized())
                    {
                        var initParams = new InitParams() 
                        { 
                            AppDataPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\AbbyAPI",
                            CustomerProjectId = RegistryGUIHelper.GetRecognitionCustomerProjectId(@"Software\Content AI\PassportReader SDK\1.5\")
                        };
                        _engine.Init(initParams);
                    }
                    _engine.WarmUp();
                }
                catch(Exception e) 
                {
                    // Clearing the field lets the next Init call start over rather than reuse a
                    // half-prepared engine.
                    _engine = null;
                    throw e;
                }
            }
            return string.Format("Abbyy. Serial: {0}, activated: {1}, remain: {2}", 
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
                    var item = new PassportFieldAbbyyListItem(data, v);
                    list.Add(item);
                    // Image fields stay in the full list passed to the details but are left out of
                    // the text items returned through the out parameter.
                    if (!v.IsImage)
                        textListItems.Add(item);
                }
            }
            // A template that is not a key of the shared table yields null, even though
            // textListItems is already filled by this point.
            if (!_localizedSchemes.ContainsKey(template)) return null;
            return new UniversalDetails(list);
        }
    }
}
