using ZXing;

namespace EditorWpf
{
    /// <summary>
    /// What a camera item shows: the live stream, or the archive at the event's date and time.
    /// </summary>
    public enum ShowTypes
    {
        Stream,
        Archive
    }

    /// <summary>
    /// How the selection is aligned to the item whose menu was used (FlexibleControl's align menu).
    /// </summary>
    public enum AlignmentDirection
    {
        Left,
        Right,
        Top,
        Bottom,
        Horizontal,
        Vertical,
        Width,
        Height,
        Size
    }

    /// <summary>
    /// The barcode formats the barcode item can write; each value is the ZXing BarcodeFormat it is
    /// cast to when the barcode is drawn.
    /// </summary>
    public enum CroppedBarcodeFormat
    {
        AZTEC = BarcodeFormat.AZTEC,
        CODABAR = BarcodeFormat.CODABAR,
        CODE_39 = BarcodeFormat.CODE_39,
        CODE_93 = BarcodeFormat.CODE_93,
        CODE_128 = BarcodeFormat.CODE_128,
        DATA_MATRIX = BarcodeFormat.DATA_MATRIX,
        EAN_8 = BarcodeFormat.EAN_8,
        EAN_13 = BarcodeFormat.EAN_13,
        ITF = BarcodeFormat.ITF,
        MSI = BarcodeFormat.MSI,
        PDF_417 = BarcodeFormat.PDF_417,
        PLESSEY = BarcodeFormat.PLESSEY,
        QR_CODE = BarcodeFormat.QR_CODE,
        UPC_A = BarcodeFormat.UPC_A,
        UPC_E = BarcodeFormat.UPC_E
    }
}
