// Stands in for _ScProxyImpl, the native Scanify document-recognition engine behind 066's ScProxy
// factory, and for its passport-reader device type. The engine is licensed native code that this
// machine lacks; this one reads what it "recognizes" from a field file instead of an OCR model.
// The engine is installed when the environment variable SCANIFY_FIELDS names that file; otherwise
// creating an instance fails as on a machine without the engine. The field file holds one field a
// line, "FORM|FIELD_ID|TITLE|ok|reject|TEXT" (# starts a comment); FORM is the form (template) name a
// scan device's ConfigName picks. A package scans a file reader's image (it must be a readable
// image), and recognition gives one document of the device's form with the fields listed for that
// form, none when the form has no fields. Linked into 066_ScAPI (ScProxy news it up directly).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ScAPI;

namespace ScAPI
{
    /// <summary>A passport reader opened through the engine (OpenClrPassportReader).</summary>
    public interface IClrPassportReader : IScanDevice, System.IDisposable, IInstanced
    {
    }
}

namespace _ScProxyImpl
{
    public class CInstance : IInstance
    {
        readonly string _fieldFile;

        public CInstance() : this(null) { }

        public CInstance(ScInitializeOptions initops)
        {
            _fieldFile = Environment.GetEnvironmentVariable("SCANIFY_FIELDS");
            if (string.IsNullOrEmpty(_fieldFile) || !File.Exists(_fieldFile))
                throw new FileNotFoundException("Scanify engine is not installed on this machine");
        }

        public IInstance Instance => this;
        public string ContextFile { get; set; }
        public string GetScanifyAPIVersion() => typeof(CInstance).Assembly.GetName().Version + " (field file " + Path.GetFileName(_fieldFile) + ")";

        /// <summary>The fields the file lists for a form, in file order.</summary>
        internal List<string[]> FieldsOf(string form)
        {
            return File.ReadAllLines(_fieldFile)
                .Where(l => l.Trim().Length > 0 && !l.TrimStart().StartsWith("#"))
                .Select(l => l.Split(new[] { '|' }, 5))
                .Where(p => p.Length == 5 && p[0] == form)
                .ToList();
        }

        public IPackage CreatePackage() => new ScanPackage(this);
        public IFileReader OpenFileReader(string path) => new FileReader(this, path);

        public int GetLastErrorCode() => throw new NotSupportedException();
        public string GetLastErrorText() => throw new NotSupportedException();
        public void SetOption(string key, string value) => throw new NotSupportedException();
        public string GetOption(string key) => throw new NotSupportedException();
        public IPackage CreatePackage(string packageDir) => throw new NotSupportedException();
        public IPackage OpenPackage(string packageDir, bool openReadOnly) => throw new NotSupportedException();
        public void GetTwainDeviceNames(out string[] deviceNames) => throw new NotSupportedException();
        public string GetDefaultTwainDeviceName() => throw new NotSupportedException();
        public bool AskUserForTwainDevice(IWin32Window wndApp) => throw new NotSupportedException();
        public bool AskUserForClrPassportReader(IWin32Window wndApp) => throw new NotSupportedException();
        public ITwainDevice OpenTwainDevice() => throw new NotSupportedException();
        public ITwainDevice OpenTwainDevice(string deviceName) => throw new NotSupportedException();
        public IClrPassportReader OpenClrPassportReader() => throw new NotSupportedException();
        public IClrPassportReader OpenClrPassportReader(string deviceName) => throw new NotSupportedException();
        public void Dispose() { }
    }

    /// <summary>A device that "scans" an image file.</summary>
    class FileReader : IFileReader
    {
        internal FileReader(CInstance instance, string path) { Instance = instance; Path = path; }
        public IInstance Instance { get; }
        public string Path { get; }
        public string ConfigName { get; set; }
        public int ImageSavingQuality { get; set; }
        public void Dispose() { }
    }

    /// <summary>A package in a temporary folder: the scanned pages, then the recognized documents.</summary>
    class ScanPackage : IPackage
    {
        readonly CInstance _instance;
        readonly List<Image> _images = new List<Image>();
        readonly List<Document> _documents = new List<Document>();
        string _dir;

        internal ScanPackage(CInstance instance)
        {
            _instance = instance;
            _dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "scanify-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
        }

        public IInstance Instance => _instance;
        public IPackage Package => this;
        public string DirectoryPath => _dir;
        public IImage[] Images => _images.ToArray();
        public IDocument[] Documents => _documents.ToArray();
        public IForm[] Forms => _documents.Select(d => d.Form).ToArray();

        /// <summary>Copies the reader's image into the package; it must be a readable image.</summary>
        public IImage Scan(IScanDevice scanDevice, int pagesRequested)
        {
            var reader = (FileReader)scanDevice;
            var page = System.IO.Path.Combine(_dir, (_images.Count + 1) + System.IO.Path.GetExtension(reader.Path));
            File.Copy(reader.Path, page);
            int w, h, dx, dy;
            using (var bmp = System.Drawing.Image.FromFile(page))
            {
                w = bmp.Width; h = bmp.Height; dx = (int)bmp.HorizontalResolution; dy = (int)bmp.VerticalResolution;
            }
            var image = new Image(this, page, w, h, dx, dy, reader.ConfigName);
            _images.Add(image);
            return image;
        }

        public IImage Scan(IScanDevice scanDevice, int pagesRequested, out int pagesAcquired)
        {
            var image = Scan(scanDevice, pagesRequested);
            pagesAcquired = 1;
            return image;
        }

        /// <summary>One document a scanned page whose form has fields in the field file.</summary>
        public void Recog()
        {
            foreach (var image in _images.Where(i => i.Document == null))
            {
                var fields = _instance.FieldsOf(image.FormName);
                if (fields.Count == 0)
                    continue;
                var doc = new Document(this, image, fields);
                image.Document = doc;
                _documents.Add(doc);
            }
        }

        public void Close() { _images.Clear(); _documents.Clear(); }

        public void Destroy()
        {
            if (_dir != null && Directory.Exists(_dir))
                Directory.Delete(_dir, true);
            _dir = null;
        }

        public void Convert(string[] exportLibs, string exportDirectory) => throw new NotSupportedException();
        public void Convert(string exportLib, string exportDirectory) => throw new NotSupportedException();
        public void Move(string packagesDir) => throw new NotSupportedException();
        public void Dispose() { }
    }

    class Image : IImage
    {
        internal Image(ScanPackage package, string file, int w, int h, int dx, int dy, string formName)
        {
            Package = package; FileName = file; Width = w; Height = h; DpiX = dx; DpiY = dy; FormName = formName;
        }
        internal string FormName { get; }
        public IPackage Package { get; }
        public IInstance Instance => Package.Instance;
        public string FileName { get; }
        public int FilePage => 0;
        public int DpiX { get; }
        public int DpiY { get; }
        public int Width { get; }
        public int Height { get; }
        public string ZoneType => string.Empty;
        public IDocument Document { get; internal set; }
        public string ImprintedString => string.Empty;
        public void Resample(int dpiX, int dpiY) => throw new NotSupportedException();
        public IImage ProcessEx(string DLLPathName, string FunctionName, string Param, bool bInplace) => throw new NotSupportedException();
        public IImage ReSave(ImageType type, int jpegQuality) => throw new NotSupportedException();
        public void SaveAs(string savingPath, ImageType type, int jpegQuality) => throw new NotSupportedException();
        public void SaveAsJpeg(string savingPath, int jpegQuality) => throw new NotSupportedException();
        public void Draw(System.Drawing.Graphics dc, System.Drawing.Rectangle rcDC, System.Drawing.Rectangle rcImage) => throw new NotSupportedException();
        public void Dispose() { }
    }

    class Document : IDocument
    {
        readonly Dictionary<string, FieldValue> _values = new Dictionary<string, FieldValue>();

        internal Document(ScanPackage package, Image image, List<string[]> lines)
        {
            Package = package;
            Images = new IImage[] { image };
            var fields = new List<IField>();
            foreach (var l in lines)
            {
                var field = new Field(package, l[1], l[2]);
                fields.Add(field);
                _values[field.Id] = new FieldValue(field, l[3] == "reject" ? FieldRecogStatus.frsReject : FieldRecogStatus.frsOK, l[4]);
            }
            Form = new Form(package, image.FormName, fields.ToArray());
        }

        public IPackage Package { get; }
        public IInstance Instance => Package.Instance;
        public IForm Form { get; }
        public IImage[] Images { get; }
        public IFieldValue GetFieldValue(IField field) => GetFieldValue(field.Id);
        public IFieldValue GetFieldValue(string fieldId) { FieldValue v; return _values.TryGetValue(fieldId, out v) ? v : null; }
        public void Dispose() { }
    }

    class Form : IForm
    {
        internal Form(ScanPackage package, string id, IField[] fields) { Package = package; Id = id; Fields = fields; }
        public IPackage Package { get; }
        public IInstance Instance => Package.Instance;
        public string Id { get; }
        public string Path => Id;
        public IField[] Fields { get; }
        public IField GetField(string fieldId) => Fields.FirstOrDefault(f => f.Id == fieldId);
        public void Dispose() { }
    }

    class Field : IField
    {
        internal Field(ScanPackage package, string id, string title) { Package = package; Id = id; Title = title; }
        public IPackage Package { get; }
        public IInstance Instance => Package.Instance;
        public string Id { get; }
        public string Title { get; }
        public FieldDataType DataType => FieldDataType.String;
        public bool IsVisible => true;
        public void Dispose() { }
    }

    class FieldValue : IFieldValue
    {
        internal FieldValue(Field field, FieldRecogStatus status, string text) { Field = field; RecogStatus = status; Text = text; }
        public IPackage Package => ((Field)Field).Package;
        public IInstance Instance => Package.Instance;
        public IField Field { get; }
        public FieldRecogStatus RecogStatus { get; }
        public Frame[] Frames => new Frame[0];
        public string Text { get; set; }
        public IImage Image => null;
        public void Dispose() { }
    }
}
