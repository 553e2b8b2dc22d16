/*
 * Declares the contract of a scanning and recognition API as interfaces and enums only. An
 * IInstance creates or opens IPackage objects and opens scan devices: a TWAIN device, a file
 * reader or a passport reader. IPackage.Scan takes any IScanDevice and returns an IImage. A
 * package also exposes its forms, images and documents and declares Recog and Convert. Forms list
 * IField definitions, and documents return IFieldValue results with a recognition status, frames,
 * text and image. Every interface is disposable and reaches its IInstance through IInstanced.
 */
namespace ScAPI
{

    /// <summary>
    /// Each member's value is its bit count per pixel, 1, 8 or 24, and ITwainDevice.BitsPerPixel is
    /// typed with this enum.
    /// </summary>
    public enum ColorDepth : int
    {
        Mono = 1,
        Gray = 8,
        Color = 24,
    }

    public enum FieldDataType : int
    {
        String = 0,
        Int = 1,
        Date = 2,
        Double = 3,
    }

    /// <summary>
    /// Warning and frsOK are both 4, and Error and frsReject are both 8. So a switch can hold only
    /// one case label per pair, and Enum.ToString on either value may return either name.
    /// </summary>
    public enum FieldRecogStatus : int
    {
        Warning = 4,
        Error = 8,
        // the names 002 (PassportFieldScanifyListItem) reads for the same two states
        frsOK = Warning,
        frsReject = Error,
    }

    /// <summary>
    /// GetFieldValue looks a value up in two ways: by an IField object, or by a string id of the
    /// kind IForm.GetField also takes.
    /// </summary>
    public interface IDocument : IPackaged, IInstanced, System.IDisposable
    {

        IForm Form { get; }

        IImage[] Images { get; }

        IFieldValue GetFieldValue(IField field);

        IFieldValue GetFieldValue(string fieldId);
    }

    public interface IField : IPackaged, IInstanced, System.IDisposable
    {

        string Id { get; }

        string Title { get; }

        FieldDataType DataType { get; }

        bool IsVisible { get; }
    }

    public interface IFieldValue : IPackaged, IInstanced, System.IDisposable
    {

        IField Field { get; }

        FieldRecogStatus RecogStatus { get; }

        Frame[] Frames { get; }

        string Text { set; get; }

        IImage Image { get; }
    }

    public interface IFileReader : IScanDevice, System.IDisposable, IInstanced
    {

        string Path { get; }
    }

    public interface IForm : IPackaged, IInstanced, System.IDisposable
    {

        string Id { get; }

        string Path { get; }

        IField[] Fields { get; }

        IField GetField(string fieldId);
    }

    /// <summary>
    /// Jpeg is the only member, so every SaveAs or ReSave call passes it together with a
    /// jpegQuality; SaveAsJpeg needs only the quality.
    /// </summary>
    public enum ImageType : int
    {
        Jpeg = 16,
    }

    public interface IImage : IPackaged, IInstanced, System.IDisposable
    {

        string FileName { get; }

        int FilePage { get; }

        int DpiX { get; }

        int DpiY { get; }

        int Width { get; }

        int Height { get; }

        string ZoneType { get; }

        IDocument Document { get; }

        string ImprintedString { get; }

        void Resample(int dpiX, int dpiY);

        IImage ProcessEx(string DLLPathName, string FunctionName, string Param, bool bInplace);

        IImage ReSave(ImageType type, int jpegQuality);

        void SaveAs(string savingPath, ImageType type, int jpegQuality);

        void SaveAsJpeg(string savingPath, int jpegQuality);

        void Draw(System.Drawing.Graphics dc, System.Drawing.Rectangle rcDC, System.Drawing.Rectangle rcImage);
    }

    public interface IInstance : IInstanced, System.IDisposable
    {

        string GetScanifyAPIVersion();

        /// <summary>
        /// The instance reports failures as a numeric code and a text, each read through its own
        /// call.
        /// </summary>
        int GetLastErrorCode();

        string GetLastErrorText();

        void SetOption(string key, string value);

        string GetOption(string key);

        string ContextFile { set; get; }

        /// <summary>
        /// The two CreatePackage overloads differ only in whether a directory is given; OpenPackage
        /// takes an existing directory and a read-only flag.
        /// </summary>
        IPackage CreatePackage();

        IPackage CreatePackage(string packageDir);

        IPackage OpenPackage(string packageDir, bool openReadOnly);

        void GetTwainDeviceNames(out string[] deviceNames);

        string GetDefaultTwainDeviceName();

        bool AskUserForTwainDevice(System.Windows.Forms.IWin32Window wndApp);

        bool AskUserForClrPassportReader(System.Windows.Forms.IWin32Window wndApp);

        ITwainDevice OpenTwainDevice();

        ITwainDevice OpenTwainDevice(string deviceName);

        IFileReader OpenFileReader(string path);

        IClrPassportReader OpenClrPassportReader();

        IClrPassportReader OpenClrPassportReader(string deviceName);
    }

    /// <summary>
    /// Every other interface declared here extends this one, IInstance included, so any object can
    /// reach its owning instance.
    /// </summary>
    public interface IInstanced
    {

        IInstance Instance { get; }
    }

    public interface IPackage : IPackaged, IInstanced, System.IDisposable
    {

        string DirectoryPath { get; }

        IForm[] Forms { get; }

        IImage[] Images { get; }

        IDocument[] Documents { get; }

        /// <summary>
        /// The second overload also reports, in pagesAcquired, how many pages the device actually
        /// delivered.
        /// </summary>
        IImage Scan(IScanDevice scanDevice, int pagesRequested);

        IImage Scan(IScanDevice scanDevice, int pagesRequested, out int pagesAcquired);

        void Recog();

        /// <summary>
        /// The overloads take either a list of export libraries or a single one, writing into one
        /// export directory in both cases.
        /// </summary>
        void Convert(string[] exportLibs, string exportDirectory);

        void Convert(string exportLib, string exportDirectory);

        void Move(string packagesDir);

        void Close();

        void Destroy();
    }

    /// <summary>
    /// Types extending this also expose their owning package; IPackage itself extends it as well.
    /// </summary>
    public interface IPackaged : IInstanced, System.IDisposable
    {

        IPackage Package { get; }
    }

    public interface IScanDevice : System.IDisposable, IInstanced
    {

        string ConfigName { set; get; }

        int ImageSavingQuality { set; get; }
    }

    /// <summary>
    /// The values run 0 to 6 and are not bit flags: WhiteRed is 3, not White|Red, which would be 1.
    /// So pick a combined mode by its named member.
    /// </summary>
    public enum SpectrumMode : int
    {
        White = 0,
        Red = 1,
        Uv = 2,
        WhiteRed = 3,
        WhiteUv = 4,
        RedUv = 5,
        All = 6,
    }

    public interface ITwainDevice : IScanDevice, System.IDisposable, IInstanced
    {

        int ResolutionX { set; get; }

        int ResolutionY { set; get; }

        ColorDepth BitsPerPixel { set; get; }

        System.Drawing.Rectangle PageRect { set; get; }

        bool UseADF { set; get; }

        bool UseDuplex { set; get; }

        bool ShowTwainSettings { set; get; }

        System.Windows.Forms.IWin32Window WndApp { set; get; }

        bool UseImprinter { set; get; }

        int ImprinterStartingCounter { set; get; }

        string ImprinterFormat { set; get; }

        bool UseIndicator { set; get; }

        SpectrumMode ShootMode { set; get; }

        int UvBrightness { set; get; }
    }
}
