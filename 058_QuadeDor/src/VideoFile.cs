
/*
 * Record of a video file's ID, type, name and path, mapped through XmlObjects.
 */
namespace QuadeDor
{
	[XmlObjects("TVideoFileXML", "File", "FileID")]
	public class VideoFile
	{
		public int FileID;		// VideoInfoXML.id
		public string FileType;	// file_type
		public string FileName;	// file_name
		public string FilePath;	// file_path
	}
}
