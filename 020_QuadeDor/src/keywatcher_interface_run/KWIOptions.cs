/*
 * Reads the install path once from HKLM. Any failure, such as a missing key, leaves it empty, and
 * photo paths are then relative to the working directory.
 */
using Microsoft.Win32;

using DRAREREX.Misc;


namespace QuadeDor.keywatcher_interface_run
{
	static class KWIOptions
	{
		internal static readonly string INSTALL_INTELLECT_PATH;
		internal const string INSTALL_INTELLECT_REG_VALUE = "InstallPath";


		internal const string PERSON_PATH = @"bmp\person\{0}.bmp";


		static KWIOptions()
		{
			try
			{
				INSTALL_INTELLECT_PATH = Registry.LocalMachine.OpenSubKey(DRAREREXRegInfo.DRAREREXRegKey)
					.GetValue(INSTALL_INTELLECT_REG_VALUE) as string;
			}
			catch
			{
				INSTALL_INTELLECT_PATH = string.Empty;
			}
		}
	}
}
