// Stands in for the two passport-recognition SDKs the AccountManager can use (the older
// ABBYY.PassportReaderSdk and its successor PassportReader.SDK, one API under two names). The real
// engines are native and licensed; without them recognition reports "not installed".
namespace PassportReader.SDK
{
    public class InitParams
    {
        public string AppDataPath { get; set; }
        public string CustomerProjectId { get; set; }
    }

    public class License
    {
        public string SerialNumber { get; internal set; }
        public bool IsActivated { get; internal set; }
        public int RemainingUnits { get; internal set; }
    }

    public interface IRecognizedSymbol
    {
        bool Trusted { get; }
        int Left { get; }
        int Top { get; }
        int Width { get; }
        int Height { get; }
    }

    public interface IRecognizedField
    {
        string Id { get; }
        string Name { get; }
        string Value { get; }
        int Length { get; }
        IRecognizedSymbol Symbol(int index);
        bool IsImage { get; }
        System.Drawing.Image Image { get; }
        int Left { get; }
        int Top { get; }
        int Width { get; }
        int Height { get; }
    }

    public interface IFieldsCollection
    {
        int Count { get; }
        IRecognizedField Item(int index);
        System.Drawing.Image Image { get; }
    }

    /// <summary>The engine needs its data folder (InitParams.AppDataPath) and a licence; neither is
    /// installed here, so Init fails with the reason and IsInitialized stays false.</summary>
    public class RecognitionEngine
    {
        bool _initialized;
        public bool PreprocessedImageCoordinates { get; private set; }
        public License CurrentLicense { get; } = new License();
        public void EnablePreprocessedImageCoordinatesMode() { PreprocessedImageCoordinates = true; }
        public bool IsInitialized() { return _initialized; }
        public void Init(InitParams initParams)
        {
            if (initParams == null || !System.IO.Directory.Exists(initParams.AppDataPath))
                throw new System.InvalidOperationException("Recognition engine data not found: " + initParams?.AppDataPath);
            throw new System.InvalidOperationException("Recognition engine is not installed on this machine");
        }
        public void WarmUp() { if (!_initialized) throw new System.InvalidOperationException("Engine is not initialized"); }
        public IFieldsCollection Recognize(string imagePath, string template)
        {
            if (!_initialized) throw new System.InvalidOperationException("Engine is not initialized");
            return null;
        }
    }
}

namespace ABBYY.PassportReaderSdk
{
    public class InitParams
    {
        public string AppDataPath { get; set; }
        public string CustomerProjectId { get; set; }
    }

    public class License
    {
        public string SerialNumber { get; internal set; }
        public bool IsActivated { get; internal set; }
        public int RemainingUnits { get; internal set; }
    }

    public interface IRecognizedSymbol
    {
        bool Trusted { get; }
        int Left { get; }
        int Top { get; }
        int Width { get; }
        int Height { get; }
    }

    public interface IRecognizedField
    {
        string Id { get; }
        string Name { get; }
        string Value { get; }
        int Length { get; }
        IRecognizedSymbol Symbol(int index);
        bool IsImage { get; }
        System.Drawing.Image Image { get; }
        int Left { get; }
        int Top { get; }
        int Width { get; }
        int Height { get; }
    }

    public interface IFieldsCollection
    {
        int Count { get; }
        IRecognizedField Item(int index);
        System.Drawing.Image Image { get; }
    }

    /// <summary>The engine needs its data folder (InitParams.AppDataPath) and a licence; neither is
    /// installed here, so Init fails with the reason and IsInitialized stays false.</summary>
    public class RecognitionEngine
    {
        bool _initialized;
        public bool PreprocessedImageCoordinates { get; private set; }
        public License CurrentLicense { get; } = new License();
        public void EnablePreprocessedImageCoordinatesMode() { PreprocessedImageCoordinates = true; }
        public bool IsInitialized() { return _initialized; }
        public void Init(InitParams initParams)
        {
            if (initParams == null || !System.IO.Directory.Exists(initParams.AppDataPath))
                throw new System.InvalidOperationException("Recognition engine data not found: " + initParams?.AppDataPath);
            throw new System.InvalidOperationException("Recognition engine is not installed on this machine");
        }
        public void WarmUp() { if (!_initialized) throw new System.InvalidOperationException("Engine is not initialized"); }
        public IFieldsCollection Recognize(string imagePath, string template)
        {
            if (!_initialized) throw new System.InvalidOperationException("Engine is not initialized");
            return null;
        }
    }
}
