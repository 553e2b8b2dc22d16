
namespace QuadeDor
{
	/// <summary>
	/// Also unkeyed. IPDOXVersion is a double, so firmware versions compare as numbers.
	/// </summary>
	[XmlObjects("TVODSettingsXML", "Settings", null)]
	public class VODSettings
	{
		//'aid_ro' record from 'itvsys' DB
		public string IPAddress;				// vod_host
		public int	IPPort;					// vod_port
		public string ServerPassword;		// vod_password
		public string UserName;				// vod_login
		public string VideoFormat;			// vod_video_format
		public double IPDOXVersion;           // ver_model_1. IP-DOX firmware version, 0 if unknown
	}
}
