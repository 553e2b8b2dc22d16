using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using MelsaNia.MelsaNiaRun.Common;
using MelsaNia.MelsaNiaRun.Dependency;
using MelsaNia.MelsaNiaRun.Dependency.SSH;
using log4net;

namespace MelsaNia.MelsaNiaRun.Tools {
	/// <summary>
	/// One interface over plain FTP and SSH transfers. Create picks the implementation.
	/// </summary>
	abstract class BaseFtpUtils {
		protected string login;
		protected string password;
		protected string ip;
		protected const int defaultPort = 21;

		/// <summary>
		/// The two overloads differ in parameter order. The second has no password, so FtpUtils
		/// falls back to its default. SSH ignores the password.
		/// </summary>
		public static BaseFtpUtils Create(string ip, string login, string password, bool useSsh, string sshPrivateKey) {
			return useSsh ? new SshFtpUtils(ip, login, sshPrivateKey) : new FtpUtils(ip, login, password) as BaseFtpUtils;
		}

		public static BaseFtpUtils Create(string ip, bool useSsh, string login, string sshPrivateKey) {
			return useSsh ? new SshFtpUtils(ip, login, sshPrivateKey) : new FtpUtils(ip, login) as BaseFtpUtils;
		}

		/// <summary>
		/// Copies file to FTP/SSH server root catalog.
		/// </summary>
		/// <param name="fileName">File name which should be copied to FTP/SSH server.</param>
		/// <param name="path">Path to dir.</param>
		/// <returns>True: success, False: otherwise.</returns>
		public abstract bool CopyFileToFtp(string fileName, string path);

		/// <summary>
		/// Copies file from FTP/SSH server to specified directory.
		/// </summary>
		/// <param name="fileName">File name which should be copied from FTP server.</param>
		/// <param name="path">Destination path where file should be saved.</param>
		/// <returns>True: success, False: otherwise.</returns>
		public abstract bool CopyFileFromFtp(string fileName, string path);

		/// <summary>
		/// Transfers file to the specified directory of FTP/SSH server.
		/// </summary>
		/// <param name="fileName">Full export file path.</param>
		/// <param name="remote_path">Path to dir, export file.</param>
		public abstract bool ExportFrom(string fileName, string remote_path);

		/// <summary>
		/// Transfers a file to the specified directory of FTP/SSH server and deletes original file.
		/// </summary>
		/// <param name="fileName">Full export file path.</param>
		/// <param name="remote_path">Path to dir, export file.</param>
		public abstract bool ExportFromAndDelete(string fileName, string remote_path);

		/// <summary>
		/// Deletes all files from FTP/SSH server.
		/// </summary>
		public abstract void DeleteAllFilesOnFtpServer(string path, string pattern = ".*");

		/// <summary>
		/// Deletes the named file from FTP/SSH server.
		/// </summary>
		/// <param name="fileName">Name of file.</param>
		public abstract void DeleteFileOnFtpServer(string fileName, string path = "");
	}

	class FtpUtils : BaseFtpUtils {
		#region internal ftp structures
			class FtpCredentials {
				#region fields

				internal FtpWebRequest WebRequest { get; private set; }

				#endregion

				#region constructor

				/// <summary>
				/// A new FtpWebRequest is built per operation because one request can only be sent
				/// once. KeepAlive false closes the control connection after each request.
				/// </summary>
				internal FtpCredentials(String login, String password, String fileName, Boolean useBinary = true) {
					WebRequest = (FtpWebRequest)System.Net.WebRequest.Create(@"ftp://" + fileName);
					WebRequest.Credentials = new NetworkCredential(login, password);
					WebRequest.UsePassive = true;
					WebRequest.UseBinary = useBinary;
					WebRequest.KeepAlive = false;
				}

				#endregion
			}
			abstract class FtpMethod {
				#region fields

				protected FtpCredentials credentials;

				internal FtpWebRequest WebRequest {
					get { return credentials.WebRequest; }
				}

				#endregion

				#region constructor

				internal FtpMethod(String login, String password, String fileName, Boolean useBinary = true) {
					credentials = new FtpCredentials(login, password, fileName, useBinary);
				}

				#endregion
			}
			/// <summary>
			/// Класс для передачи команды на FTP-сервера
			/// </summary>
			class FtpMethodCommand : FtpMethod {
				#region constructor

				internal FtpMethodCommand(String login, String password, String fileName, string method)
					: base(login, password, fileName) {
					WebRequest.Method = method;
				}

				#endregion
			}
			/// <summary>
			/// Класс для передачи файлов на FTP-сервер
			/// </summary>
			class FtpMethodUpload : FtpMethod {
				#region constructor

				internal FtpMethodUpload(String login, String password, String fileName, string method)
					: base(login, password, fileName) {
					WebRequest.Method = method;
				}

				#endregion

				#region public methods

				/// <summary>
				/// The local file is sourceFile\destinationFile, so the first argument is a
				/// directory. The whole file is loaded into memory before sending.
				/// </summary>
				internal void Upload(String sourceFile, String destinationFile) {
					using (FileStream fileStream = File.OpenRead(String.Format(@"{0}\{1}", sourceFile, destinationFile))) {
						byte[] buffer = new byte[fileStream.Length];
						fileStream.Read(buffer, 0, (int) fileStream.Length);
						fileStream.Close();
						Stream requestStream = WebRequest.GetRequestStream();
						requestStream.Write(buffer, 0, buffer.Length);
						requestStream.Flush();
						requestStream.Close();
					}
				}

				#endregion
			}
			/// <summary>
			/// Класс для скачки файлов с FTP-сервера
			/// </summary>
			class FtpMethodDownload : FtpMethod {
				#region constructor

				internal FtpMethodDownload(String login, String password, String fileName) : base(login, password, fileName) {
					WebRequest.Method = WebRequestMethods.Ftp.DownloadFile;
				}

				#endregion

				#region public methods

				/// <summary>
				/// Creates the destination directory if missing. File.Create overwrites any
				/// existing local file.
				/// </summary>
				internal void Download(String key, String destinationPath, String destinationFile) {
					if(!Directory.Exists(destinationPath)) {
						Directory.CreateDirectory(destinationPath);
					}
					FtpWebResponse response = (FtpWebResponse) WebRequest.GetResponse();
					using(Stream stream = response.GetResponseStream()) {
						using(FileStream fileStream = File.Create(Path.Combine(destinationPath, String.Format(@"{0}", destinationFile)))) {
							stream.CopyTo(fileStream);
							fileStream.Close();
						}
					}
				}

				#endregion
			}
		#endregion //internal ftp structures
		#region fields

		private readonly ILog _log = Program.Log;

		#endregion

		#region constructor

		/// <summary>
		/// Login defaults to "ctrluser".
		/// </summary>
		public FtpUtils(string ip, string login = "ctrluser", string password = "<FTP_PASSWORD>") {
			this.login = login;
			this.password = password;
			this.ip = ip;
		}

		#endregion

		#region public methods

		/// <summary>
		/// Copies file to FTP/SSH server root catalog.
		/// </summary>
		/// <param name="fileName">File name which should be copied to FTP/SSH server.</param>
		/// <param name="path">Path to dir</param>
		/// <returns>True: success, False: otherwise.</returns>
		public override bool CopyFileToFtp(string fileName, string path) {
			try {
				// The remote name equals the local file name, in the server root. path only
				// locates the local file.
				var upload = new FtpMethodUpload(this.login, this.password, String.Format(@"{0}:{1}/{2}", this.ip, defaultPort, fileName), WebRequestMethods.Ftp.UploadFile);
				upload.Upload(path, fileName);
				return true;
			} catch(Exception exception) {
				_log.Error(exception.Message, exception);
				return false;
			}
		}

		/// <summary>
		/// Copies file from FTP/SSH server to specified directory.
		/// </summary>
		/// <param name="fileName">File name which should be copied from FTP server.</param>
		/// <param name="path">Destination path where file should be saved.</param>
		/// <returns>True: success, False: otherwise.</returns>
		public override bool CopyFileFromFtp(string fileName, string path) {
			try {
				var download = new FtpMethodDownload(this.login, this.password, String.Format(@"{0}:{1}/{2}", this.ip, defaultPort, fileName));
				download.Download(fileName, path, fileName);
				return true;
			} catch(Exception exception) {
				_log.Error(exception.Message, exception);
				return false;
			}
		}

		/// <summary>
		/// Выгружает файл в указанную директорию ftp сервера
		/// </summary>
		/// <param name="fileName">Полное имя экспортируемого файла</param>
		/// <param name="remote_path">Путь к папке, экспортируемого файла</param>
		public override bool ExportFrom(string fileName, string remote_path) {
			try {
				// The file goes into the remote_path directory under its own name, as in the SSH
				// variant.
				var command = new FtpMethodUpload(this.login, this.password, String.Format(@"{0}:{1}/{2}", this.ip, defaultPort, ftpPath(remote_path, Path.GetFileName(fileName))), WebRequestMethods.Ftp.UploadFile);
				command.Upload(Path.GetDirectoryName(fileName), Path.GetFileName(fileName));
				return true;
			} catch(Exception exception) {
				_log.Error(exception.Message, exception);
				return false;
			}
		}

		/// <summary>
		/// Выгружает файл в указанную директорию ftp сервера с удалением оригинального файла
		/// </summary>
		/// <param name="fileName">Полное имя экспортируемого файла</param>
		/// <param name="remote_path">Путь к папке, экспортируемого файла</param>
		public override bool ExportFromAndDelete(string fileName, string remote_path) {
			try {
				var command = new FtpMethodUpload(this.login, this.password, String.Format(@"{0}:{1}/{2}", this.ip, defaultPort, ftpPath(remote_path, Path.GetFileName(fileName))), WebRequestMethods.Ftp.UploadFile);
				command.Upload(Path.GetDirectoryName(fileName), Path.GetFileName(fileName));
				// The local file is deleted only after the upload returns. A delete failure still
				// returns false even though the file was sent.
				File.Delete(fileName);
				return true;
			} catch(Exception exception) {
				_log.Error(exception.Message, exception);
				return false;
			}
		}
		
		/// <summary>
		/// Deletes all files from FTP/SSH server.
		/// </summary>
		public override void DeleteAllFilesOnFtpServer(string path, string pattern = @".*"){
			try{
				var tmp = new FtpMethodCommand(this.login, this.password, String.Format(@"{0}:{1}/{2}", this.ip, defaultPort, ftpPath(path, string.Empty)), WebRequestMethods.Ftp.ListDirectory);
				StringBuilder remoteFiles = new StringBuilder();
				try {
					using (Stream response = tmp.WebRequest.GetResponse().GetResponseStream()) {
						byte[] buffer = new byte[2048];
						int num;
						do{
							// num is set by the read itself, and the loop stops on a zero-byte
							// read. The listing is decoded as ASCII.
							remoteFiles.Append(Encoding.ASCII.GetString(buffer, 0, num = response.Read(buffer, 0, buffer.Length)));
						} while(num > 0);
					}
				} catch(WebException e) {
					// Controller may be not have files on FTP. It is not an error.
					string status = ((FtpWebResponse) e.Response).StatusDescription;
					// Any other status is rethrown and logged by the outer catch, so no files are
					// deleted.
					if(!status.Contains(@"550 No files found")) {
						throw;
					}
					return;
				}
				// The listing is split on whitespace, so a name containing a space becomes several
				// entries.
				foreach (var fileName in remoteFiles.ToString().Split(new[] { '\r', '\n', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)) {
					// pattern is an unanchored .NET regex. The default ".*" matches every name.
					if (Regex.IsMatch(fileName, pattern)) {
						var deleteRequest = (FtpWebRequest)WebRequest.Create(String.Format(@"ftp://{0}:{1}/{2}", this.ip, defaultPort, ftpPath(path, fileName)));
						deleteRequest.Method = WebRequestMethods.Ftp.DeleteFile;
						deleteRequest.Credentials = new NetworkCredential(this.login, this.password);
						// A failed delete throws to the outer catch and stops the remaining
						// deletions.
						deleteRequest.GetResponse();
					}
				}
			}
			catch (Exception exception){
				_log.Error(exception.Message, exception);
			}
		}

		/// <summary>
		/// Deletes the named file from FTP/SSH server.
		/// </summary>
		/// <param name="fileName">Name of file.</param>
		public override void DeleteFileOnFtpServer(string fileName, string path = "") {
			try {
				// An empty path deletes the file from the server root. Errors are
				// only logged and the caller is not told.
				var webRequest = (FtpWebRequest)WebRequest.Create(String.Format(@"ftp://{0}:{1}/{2}", this.ip, defaultPort, ftpPath(path, fileName)));
				webRequest.Method = WebRequestMethods.Ftp.DeleteFile;
				webRequest.Credentials = new NetworkCredential(this.login, this.password);
				webRequest.GetResponse();
			}
			catch(Exception exception) {
				_log.Error(exception.Message, exception);
			}
		}

		#endregion

		/// <summary>
		/// Joins a remote directory and a file name with '/'. An empty path means the server root.
		/// </summary>
		internal static string ftpPath(string path, string fileName) {
			return string.IsNullOrEmpty(path) ? fileName : path.TrimEnd('/') + "/" + fileName;
		}
	}
	/// <summary>
	/// Transfers go through PSCPUtils.Send, with first as the source and second as the destination.
	/// </summary>
	class SshFtpUtils : BaseFtpUtils {
		#region fields

		private readonly ILog _log = Program.Log;

		private string sshPrivateKey;
		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="ip"></param>
		/// <param name="login"></param>
		/// <param name="privateKey">SSH private key encoded in base64.</param>
		public SshFtpUtils(string ip, string login, string privateKey) {
			this.login = login;
			// No password is kept, so the login relies on the private key only.
			password = string.Empty;
			this.ip = ip;
			this.sshPrivateKey = privateKey;
		}

		#region public methods

		/// <summary>
		/// Copies file to FTP/SSH server root catalog.
		/// </summary>
		/// <param name="fileName">File name which should be copied to FTP/SSH server.</param>
		/// <param name="path">Path to dir</param>
		/// <returns>True: success, False: otherwise.</returns>
		public override bool CopyFileToFtp(string fileName, string path) {
			// Sends path\fileName to a remote file of the same name.
			return PSCPUtils.Send(ip, login, sshPrivateKey, first: Path.Combine(path, fileName), second: fileName);
		}

		/// <summary>
		/// Copies file from FTP/SSH server to specified directory.
		/// </summary>
		/// <param name="fileName">File name which should be copied from FTP server.</param>
		/// <param name="path">Destination path where file should be saved.</param>
		/// <returns>True: success, False: otherwise.</returns>
		public override bool CopyFileFromFtp(string fileName, string path) {
			// The reverse of CopyFileToFtp: remote fileName goes to path\fileName locally.
			return PSCPUtils.Send(ip, login, sshPrivateKey, first: fileName, second: Path.Combine(path, fileName));
		}

		/// <summary>
		/// Выгружает файл в указанную директорию ftp сервера
		/// </summary>
		/// <param name="fileName">Полное имя экспортируемого файла</param>
		/// <param name="remote_path">Путь к папке, экспортируемого файла</param>
		public override bool ExportFrom(string fileName, string remote_path) {
			return PSCPUtils.Send(ip, login, sshPrivateKey, first: fileName, second: FtpUtils.ftpPath(remote_path, Path.GetFileName(fileName)));
		}

		/// <summary>
		/// Выгружает файл в указанную директорию ftp сервера с удалением оригинального файла
		/// </summary>
		/// <param name="fileName">Полное имя экспортируемого файла</param>
		/// <param name="remote_path">Путь к папке, экспортируемого файла</param>
		public override bool ExportFromAndDelete(string fileName, string remote_path) {
			// The local file is kept when the transfer fails.
			if(false == PSCPUtils.Send(ip, login, sshPrivateKey, first: fileName, second: FtpUtils.ftpPath(remote_path, Path.GetFileName(fileName)))) {
				return false;
			}
			try {
				File.Delete(fileName);
				return true;
			}
			catch(Exception exception) {
				_log.Error(exception.Message, exception);
				return false;
			}
		}
		
		/// <summary>
		/// Deletes all files from FTP/SSH server.
		/// </summary>
		public override void DeleteAllFilesOnFtpServer(string path, string pattern = @".*"){
			using (var ssh = new SshClient(ip, login, sshPrivateKey))
			{
				ssh.Connect();
				// Execute a (SHELL) command - prepare upload directory
				// The default ".*" is the FTP version's regex for every name and goes to grep as it is;
				// other patterns are globs.
				string grepPattern = pattern == @".*" ? pattern : (pattern ?? string.Empty)
					.Replace(".", @"\.")
					.Replace("*", ".*")
					.Replace("?", ".");
				// An empty path leaves a bare "cd", which switches to the login's home directory.
				// "--" stops grep from reading a pattern that starts with "-" as an option.
				ssh.RunCommand(string.Format("cd {0}; ls | grep -- {1} | xargs rm", string.IsNullOrEmpty(path) ? string.Empty : shellQuote(path), shellQuote(grepPattern)));
				ssh.Disconnect();
			}
		}

		/// <summary>
		/// Deletes the named file from FTP/SSH server.
		/// </summary>
		/// <param name="fileName">Name of file.</param>
		public override void DeleteFileOnFtpServer(string fileName, string path = "") {
			using(var ssh = new SshClient(ip, login, sshPrivateKey)) {
				ssh.Connect();
				// Execute a (SHELL) command - prepare upload directory
				ssh.RunCommand(string.Format("cd {0}; rm -f {1}", string.IsNullOrEmpty(path) ? string.Empty : shellQuote(path), shellQuote(fileName)));
				ssh.Disconnect();
			}
		}

		#endregion

		/// <summary>
		/// Wraps the value in single quotes and turns each embedded ' into '\''. For example, it's
		/// becomes 'it'\''s', and null becomes ''.
		/// </summary>
		private static string shellQuote(string value) {
			return "'" + (value ?? string.Empty).Replace("'", @"'\''") + "'";
		}
	}
}
