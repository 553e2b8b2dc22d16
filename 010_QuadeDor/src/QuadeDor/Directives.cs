/*
 * Holds resource names as string constants. Every value except CONFIGBACKUP, which is
 * Config.backup, is a file name ending in .cgi. For each .cgi name, the identifier is the part
 * before .cgi in upper case.
 */
namespace QuadeDor
{
	static class Directives
	{
		internal const string CONFIGBACKUP = "Config.backup";
		internal const string ACCESSCONTROL = "accessControl.cgi";
		internal const string ATTENDANCE = "Attendance.cgi";
		internal const string CONFIGMANAGER = "configManager.cgi";
		internal const string EVENTMANAGER = "eventManager.cgi";
		internal const string SNAPMANAGER = "snapManager.cgi";
		internal const string FILEMANAGER = "fileManager.cgi";
		internal const string FACERECOGNITIONSERVER = "faceRecognitionServer.cgi";
		internal const string RECORDFINDER = "recordFinder.cgi";
		internal const string RECORDUPDATER = "recordUpdater.cgi";
	}
}
