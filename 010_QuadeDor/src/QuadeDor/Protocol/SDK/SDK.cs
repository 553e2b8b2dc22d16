#if !MonoDevelop
using System.Runtime.InteropServices;

namespace QuadeDor.Protocol.SDK
{
    #region Enics
    public enum EM_RECOGNITIONALGORITHM_TYPE
    {
        /// <summary>未知</summary>
        EM_RECOGNITIONALGORITHM_UNKNOWN             = 0,
        /// <summary>大华</summary>
        EM_RECOGNITIONALGORITHM_MELNONEX               = 1,
        /// <summary>商汤</summary>
        EM_RECOGNITIONALGORITHM_SHANGTANG           = 2,
        /// <summary>依图</summary>
        EM_RECOGNITIONALGORITHM_YITU                = 3,
        EM_RECOGNITIONALGORITHM_HANWANG             = 4,
        EM_RECOGNITIONALGORITHM_FIREEYE             = 5,
    };
	#endregion Enics

	#region Structures
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NET_IN_GET_FACEINFO_CAPS
    {
        internal uint dwSize;
    }

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct NET_OUT_GET_FACEINFO_CAPS
    {
		/// <summary>该结构体大小，调用者需要初始化</summary>
		public uint dwSize;
		/// <summary>设备支持的人脸识别图像类型  --see NET_FACERECOGNITION_TYPE</summary>
		public int nRecognitionType;
		/// <summary>识别算法供应商 -- see EM_RECOGNITIONALGORITHM_TYPE</summary>
		public EM_RECOGNITIONALGORITHM_TYPE emRecognitionAlgorithm;
		/// <summary>识别算法版本</summary>
		public uint nRecognitionVersion;
		/// <summary>最大支持的人脸图片数量</summary>
		public uint nMaxFaces;
		/// <summary>最大单张人脸图片大小比特单位：KB,(兼容旧设备如果是0就取256kb的大小)</summary>
		public int nMaxPhotoSize;
		/// <summary>入库速率 人/s</summary>
		public uint nMaxInsertRate;
		/// <summary>是否支持获取头像功能 YES：支持，NO：不支持</summary>
		public bool bIsSupportGetPhoto;
		/// <summary>是否支持特征下载上传功能 YES：支持，NO：不支持</summary>
		public bool bIsSupportFaceEigen;
		/// <summary>是否支持多人脸信息</summary>
		public bool bIsSupportMultiFace;
	}
	#endregion Structures
}
#endif
