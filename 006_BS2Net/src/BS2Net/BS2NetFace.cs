/*
 * Managed containers for face enrollment data in two shapes. BS2NetFace holds a 16384-byte image
 * buffer and 30 template buffers. BS2NetFaceEx holds a 40960-byte image, a 30720-byte IR image and
 * 20 BS2NetTemplateEx entries, each pairing a 552-byte data buffer with an IR marker byte and 3
 * reserved bytes. The length and count fields are plain scalars stored beside buffers sized at
 * construction, and no code here compares them.
 */
namespace BS2Net
{
    /////////////////////////////////////////////////////////////////////////
    public class BS2NetFace
    {
        byte m_faceIndex;
        byte m_numOfTemplate;
        byte m_flag;
        ushort m_imageLen;
        BS2NetValueArray<byte> m_imageData;
        BS2NetRefArray<BS2NetValueArray<byte>> m_templateData;

        public BS2NetFace()
        {
            m_faceIndex = 0;
            m_numOfTemplate = 0;
            m_flag = 0;
            m_imageLen = 0;
            // The 30 template slots are produced by BS2NetUtils.createFaceTemplate, so their size
            // is decided there rather than here.
            m_imageData = new BS2NetValueArray<byte>(16384);
            m_templateData = new BS2NetRefArray<BS2NetValueArray<byte>>(
                30,
                BS2NetUtils.createFaceTemplate
                );
        }

        public byte FaceIndex
        {
            get { return m_faceIndex; }
            set { m_faceIndex = value; }
        }

        public byte NumOfTemplate
        {
            get { return m_numOfTemplate; }
            set { m_numOfTemplate = value; }
        }

        public byte Flag
        {
            get { return m_flag; }
            set { m_flag = value; }
        }

        public ushort ImageLen
        {
            get { return m_imageLen; }
            set { m_imageLen = value; }
        }

        public BS2NetValueArray<byte> ImageData
        {
            get { return m_imageData; }
        }

        public BS2NetRefArray<BS2NetValueArray<byte>> TemplateData
        {
            get { return m_templateData; }
        }
    };

    /////////////////////////////////////////////////////////////////////////
    public class BS2NetTemplateEx
    {
        BS2NetValueArray<byte> m_data;
        byte m_isIr;
        BS2NetValueArray<byte> m_reserved;

        public BS2NetValueArray<byte> Data
        {
            get { return m_data; }
            // The Data and Reserved setters replace the buffers outright, so a caller can install
            // an array of any size in place of the 552-byte and 3-byte defaults.
            set { m_data = value; }
        }

        public byte IsIR
        {
            get { return m_isIr; }
            set { m_isIr = value; }
        }

        public BS2NetValueArray<byte> Reserved
        {
            get { return m_reserved; }
            set { m_reserved = value; }
        }
        /// <summary>
        /// Only the two buffers are allocated; IsIR starts at 0.
        /// </summary>
        public BS2NetTemplateEx()
        {
            m_data = new BS2NetValueArray<byte>(552);
            m_reserved = new BS2NetValueArray<byte>(3);
        }
    };

    /////////////////////////////////////////////////////////////////////////
    public class BS2NetFaceEx
    {
        byte m_faceIndex;
        byte m_numOfTemplate;
        byte m_flag;
        byte m_reserved;
        /// <summary>
        /// ImageLen is a uint and IrImageLen a ushort, so the two lengths range from 0 to
        /// 4294967295 and from 0 to 65535 respectively.
        /// </summary>
        uint m_imageLen;
        ushort m_irImageLen;
        BS2NetValueArray<byte> m_imageData;
        BS2NetValueArray<byte> m_irImageData;
        BS2NetRefArray<BS2NetTemplateEx> m_templateEx;

        /// <summary>
        /// Not allocated by the constructor: unlike every other buffer in this class, it stays null
        /// until a caller assigns RawImageData.
        /// </summary>
        BS2NetValueArray<byte> m_rawImageData; // for conversion of raw image to JPEG

        public BS2NetFaceEx()
        {
            m_imageData = new BS2NetValueArray<byte>(40960);
            m_irImageData = new BS2NetValueArray<byte>(30720);
            // The 20 template entries are built by BS2NetUtils.createFaceTemplateEx and are
            // reachable only through the TemplateEx getter.
            m_templateEx = new BS2NetRefArray<BS2NetTemplateEx>(
                20,
                BS2NetUtils.createFaceTemplateEx);
        }

        public byte FaceIndex
        {
            get { return m_faceIndex; }
            set { m_faceIndex = value; }
        }

        public byte NumOfTemplate
        {
            get { return m_numOfTemplate; }
            set { m_numOfTemplate = value; }
        }

        public byte Flag
        {
            get { return m_flag; }
            set { m_flag = value; }
        }

        public byte Reserved
        {
            // Getter only, and no member of this class writes the field, so it reads 0.
            get { return m_reserved; }
        }

        public uint ImageLen
        {
            get { return m_imageLen; }
            set { m_imageLen = value; }
        }

        public ushort IrImageLen
        {
            get { return m_irImageLen; }
            set { m_irImageLen = value; }
        }

        public BS2NetValueArray<byte> ImageData
        {
            get { return m_imageData; }
        }

        public BS2NetValueArray<byte> IrImageData
        {
            get { return m_irImageData; }
        }

        public BS2NetRefArray<BS2NetTemplateEx> TemplateEx
        {
            get { return m_templateEx; }
        }

        public BS2NetValueArray<byte> RawImageData
        {
            get { return m_rawImageData; }
            set { m_rawImageData = value; }
        }
    };
}
