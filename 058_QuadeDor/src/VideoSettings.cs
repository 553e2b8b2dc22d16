
namespace QuadeDor
{
	/// <summary>
	/// No key field is given, unlike keyed record types such as VideoFile.
	/// </summary>
	[XmlObjects("TVideoSettingsXML", "VideoSettings", null)]
	public class VideoSettings
	{
		//'aid_ro' record from 'itvsys' DB
		public string			VideoFileDir;			// file full name
		public int				VideoFileLifeTime;	// integer lifetime
	}
}
