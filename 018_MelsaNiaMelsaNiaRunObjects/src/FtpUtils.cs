/*
 * Copies a local file to a remote "/files/" directory and deletes files there, over either plain
 * FTP or SFTP, behind one abstract type picked by Create. Both transports follow the same order
 * for a copy. They drop a leading '1' or '2' from the name, delete the target and a "temp_" copy,
 * upload to the temp name, compare its remote size with the local length, and then rename it over
 * the target, so the final name only ever points at a complete file. Failures come back as false
 * after logging. The FTP variant retries the whole sequence, while the SFTP variant retries each
 * remote call separately.
 */
using System;
using System.DirectoryServices;
using System.IO;
using System.Net;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace MelsaNia.MelsaNiaRun.Objects
{
    internal abstract class BaseFtpUtils
    {
        /// <summary>
        /// useSSH selects the SFTP implementation, which needs the login and key text. Otherwise
        /// only the address is kept and login and rsaPrivateKey are ignored.
        /// </summary>
        internal static BaseFtpUtils Create(string ip, bool useSSH, string login, string rsaPrivateKey)
        {
            if (useSSH)
            {
                return new FtpUtilsSSH(ip, login, rsaPrivateKey);
            }
            return new FtpUtils(ip);
        }

        internal abstract bool CopyFileToFtp(string sourceFileName, string sourceDirectory);
        internal abstract bool DeleteFileOnFtpServer(string fileName);
    }

    internal class FtpUtils : BaseFtpUtils
    {
        private readonly string _ip;

        internal FtpUtils(string ip)
        {
            _ip = ip;
        }

        /// <summary>
        /// Returns false without contacting the server when the local file is missing. An empty
        /// sourceFileName also ends here, because the combined path is the directory itself and
        /// File.Exists is false for directories, so the sourceFileName[0] check below never sees an
        /// empty string.
        /// </summary>
        internal override bool CopyFileToFtp(string sourceFileName, string sourceDirectory)
        {
            var sourcefilePath = Path.Combine(sourceDirectory, sourceFileName);
            if (!File.Exists(sourcefilePath))
            {
                return false;
            }
            var host = string.Format("ftp://{0}/files/", _ip);
            var destFile = sourceFileName;
            if (sourceFileName[0] == '1' || sourceFileName[0] == '2')
            {
                destFile = sourceFileName.Substring(1);
            }
            var destFileNameTemp = "temp_" + destFile;
            const int attemptsLimit = 5;

            // Any step returning false uses continue, which restarts the whole sequence from the
            // deletes, for up to 5 rounds. An exception escaping a step ends the copy at once with
            // false instead of retrying. The private helpers catch their own WebExceptions, so
            // this mostly happens for other exception types.
            for (int i = 0; i < attemptsLimit; i++)
            {
                try
                {
                    // Clearing the old target and any leftover temp file first lets the upload and
                    // the rename start from an empty slot. A file that does not exist counts as
                    // deleted.
                    if (!deleteFileOnFtpServer(Path.Combine(host, destFile)))
                    {
                        Program.Log.InfoFormat("Failed to delete file. Try again ({0}/{1}).", i + 1, attemptsLimit);
                        continue;
                    }
                    if (!deleteFileOnFtpServer(Path.Combine(host, destFileNameTemp)))
                    {
                        Program.Log.InfoFormat("Failed to delete file. Try again ({0}/{1}).", i + 1, attemptsLimit);
                        continue;
                    }
                    if (!uploadFile(sourceFileName, sourceDirectory, host, destFileNameTemp))
                    {
                        Program.Log.InfoFormat("Failed to upload file. Try again ({0}/{1}).", i + 1, attemptsLimit);
                        continue;
                    }
                    // getFileSize returns -1 or -2 on errors, and those never equal a real length,
                    // so a failed SIZE query is handled like a size mismatch and triggers another
                    // round.
                    if (getFileSize(Path.Combine(host, destFileNameTemp)) != new FileInfo(sourcefilePath).Length)
                    {
                        Program.Log.InfoFormat("Uploaded file have different size than source file. Try again ({0}/{1}).", i + 1, attemptsLimit);
                        continue;
                    }
                    // RenameTo takes a server path rather than a full URI, which is why the target
                    // is built from "/files/" and not from host.
                    if (!renameFileOnFtpServer(Path.Combine(host, destFileNameTemp), Path.Combine("/files/", destFile)))
                    {
                        Program.Log.InfoFormat("Failed to rename file. Try again ({0}/{1}).", i + 1, attemptsLimit);
                        continue;
                    }
                    return true;
                }
                catch (System.Exception ex)
                {
                    Program.Log.ErrorFormat("Failed to copy file '{0}' to ftp server. Exception: {1}", sourceFileName, ex.ToString());
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Up to 3 tries. The helper already reports a missing file as success, so only real
        /// failures are retried.
        /// </summary>
        internal override bool DeleteFileOnFtpServer(string fileName)
        {
            var host = string.Format("ftp://{0}/files/", _ip);
            const int attemptsLimit = 3;

            for (int i = 0; i < attemptsLimit; i++)
            {
                try
                {
                    if (!deleteFileOnFtpServer(Path.Combine(host, fileName)))
                    {
                        Program.Log.InfoFormat("Failed to delete file. Try again ({0}/{1}).", i + 1, attemptsLimit);
                        continue;
                    }
                    return true;
                }
                catch (System.Exception ex)
                {
                    Program.Log.ErrorFormat("Failed to delete file '{0}' from ftp server. Exception: {1}", fileName, ex.ToString());
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Sends RENAME with passive, binary mode. Any WebException, such as a rejected rename, is
        /// logged and becomes false so the copy loop can start another round.
        /// </summary>
        private static bool renameFileOnFtpServer(string serverUri, string newFileUri)
        {
#pragma warning disable 6031
            try
            {
                FtpWebRequest rn = (FtpWebRequest)WebRequest.Create(serverUri);
                rn.Proxy = null;
                rn.Credentials = new NetworkCredential("upload", "<ftp-password>");
                rn.UseBinary = true;
                rn.UsePassive = true;
                rn.KeepAlive = true;
                rn.Method = "RENAME";
                rn.RenameTo = newFileUri;
                FtpWebResponse responseFileRename = (FtpWebResponse)rn.GetResponse();
                Program.Log.InfoFormat("Rename status of file '{0}' to '{1}': {2}", serverUri, newFileUri, responseFileRename.StatusDescription.Trim());
                responseFileRename.Close();
                return true;
            }
            catch (WebException ex)
            {
                Program.Log.ErrorFormat("Failed to rename file '{0}' to '{1}'. Exception: {2}", serverUri, newFileUri, ex.ToString());
                return false;
            }
#pragma warning restore 6031
        }

        /// <summary>
        /// Sends DELE and treats a server reply of ActionNotTakenFileUnavailable as success, so
        /// deleting a file that is already gone does not block a copy.
        /// </summary>
        private static bool deleteFileOnFtpServer(string serverUri)
        {
#pragma warning disable 6031
            try
            {
                FtpWebRequest rt = (FtpWebRequest)WebRequest.Create(serverUri);
                rt.Proxy = null;
                rt.Credentials = new NetworkCredential("upload", "<ftp-password>");
                rt.Method = "DELE";
                FtpWebResponse ftpResponseDelete = (FtpWebResponse)rt.GetResponse();
                Program.Log.InfoFormat("Delete status of file '{0}': {1}", serverUri, ftpResponseDelete.StatusDescription.Trim());
                ftpResponseDelete.Close();
            }
            catch (WebException walert)
            {
                try
                {
                    // When the WebException carries no response, the cast or the StatusCode access
                    // throws. The inner catch turns that into false, as its log message notes.
                    if (((FtpWebResponse)walert.Response).StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
                    {
                        Program.Log.InfoFormat("Delete status of file '{0}': {1}", serverUri, "File not exist");
                        return true;
                    }
                    Program.Log.ErrorFormat("Failed to remove file '{0}' from ftp server. Exception: {1}", serverUri, walert.ToString());
                    return false;
                }
                catch (System.Exception ex)
                {
                    Program.Log.ErrorFormat("Failed to remove file '{0}' from ftp server. WebException doesn't exist. Exception: {1}", serverUri, ex.ToString());
                    return false;
                }
            }
            return true;
#pragma warning restore 6031
        }

        private static bool uploadFile(string sourceFileName, string sourceDirectory, string ftpUri, string destFileName)
        {
            // Some fields need to make upload file
            NetworkCredential credentials = new NetworkCredential("upload", "<ftp-password>");

#pragma warning disable 6031
            System.Net.WebClient client = new System.Net.WebClient();
            client.Credentials = credentials;
            client.Proxy = null;
            try
            {
                client.UploadFile(
                  Path.Combine(ftpUri, destFileName),
                  Path.Combine(sourceDirectory, sourceFileName));
                Program.Log.InfoFormat("Upload status of file '{0}': {1}", destFileName, "success");
                return true;
            }
            catch (System.Exception ex)
            {
                Program.Log.ErrorFormat("Failed to upload file '{0}' to ftp server. Exception: {1}", destFileName, ex.ToString());
                return false;
            }
#pragma warning restore 6031
        }

        /// <summary>
        /// Returns the remote length from a SIZE request. On failure it returns -2 when the server
        /// says the file is unavailable and -1 for any other WebException, so callers can tell a
        /// missing file from other errors by a negative result.
        /// </summary>
        private static long getFileSize(string serverUri)
        {
#pragma warning disable 6031
            try
            {
                FtpWebRequest zd = (FtpWebRequest)WebRequest.Create(serverUri);
                zd.Proxy = null;
                zd.Credentials = new NetworkCredential("upload", "<ftp-password>");
                zd.Method = "SIZE";
                FtpWebResponse ftpResponeFileSize = (FtpWebResponse)zd.GetResponse();
                Program.Log.InfoFormat("Size of file '{0}' on FTP server:  {1}", serverUri, ftpResponeFileSize.ContentLength);
                var res = ftpResponeFileSize.ContentLength;
                ftpResponeFileSize.Close();
                return res;
            }
            catch (WebException ex)
            {
                Program.Log.ErrorFormat("Failed to Check file '{0}' from ftp server. Exception: {1}", serverUri, ex.ToString());
                var response = ex.Response as FtpWebResponse;
                if (response != null && response.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
                {
                    return -2;
                }
                return -1;
            }
#pragma warning restore 6031
        }
    }

    /// <summary>
    /// SFTP on port 22 with key authentication. Every remote call parses the key and opens its own
    /// connection, and each call retries up to ATTEMPTS_LIMIT times.
    /// </summary>
    internal class FtpUtilsSSH : BaseFtpUtils
    {
        private const int ATTEMPTS_LIMIT = 3;
        private readonly string _ip;
        private readonly string _login;
        private readonly string _rsaPrivateKey;

        internal FtpUtilsSSH(string ip, string login, string rsaPrivateKey)
        {
            _ip = ip;
            _login = login;
            _rsaPrivateKey = rsaPrivateKey;
        }

        /// <summary>
        /// Unlike the FTP version, the sequence itself runs once. Retries happen inside each
        /// helper, and the first helper that gives up makes the whole copy return false. The remote
        /// size check uses the same temp-then-rename order.
        /// </summary>
        internal override bool CopyFileToFtp(string sourceFileName, string sourceDirectory)
        {
            var sourcefilePath = Path.Combine(sourceDirectory, sourceFileName);
            if (!File.Exists(sourcefilePath))
            {
                return false;
            }
            // As in the FTP version, a leading '1' or '2' is dropped from the remote name.
            var destFile = (sourceFileName[0] == '1' || sourceFileName[0] == '2') ? sourceFileName.Substring(1) : sourceFileName;
            var destFileNameTemp = "temp_" + destFile;

            if (!DeleteFileOnFtpServer(destFile))
            {
                return false;
            }
            if (!DeleteFileOnFtpServer(destFileNameTemp))
            {
                return false;
            }
            if (!uploadFile(sourceFileName, sourceDirectory, destFileNameTemp))
            {
                return false;
            }
            long sizeFile;
            if (!getFileSize(destFileNameTemp, out sizeFile))
            {
                return false;
            }
            if (sizeFile != new FileInfo(sourcefilePath).Length)
            {
                return false;
            }
            if (!renameFile(destFileNameTemp, destFile))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A permission error stops retrying at once with false, and a missing path counts as
        /// already deleted and returns true. Every other exception, including a failure to parse
        /// the key or to connect, uses up one of the 3 attempts.
        /// </summary>
        internal override bool DeleteFileOnFtpServer(string fileName)
        {
            for (int i = 1; i <= ATTEMPTS_LIMIT; i++)
            {
                try
                {
                    PrivateKeyFile key;
                    // The key text is read as ASCII bytes into a stream so PrivateKeyFile can
                    // parse it without a key file on disk. It is parsed again on each attempt.
                    using (MemoryStream ms = new MemoryStream(System.Text.Encoding.ASCII.GetBytes(_rsaPrivateKey)))
                    {
                        key = new PrivateKeyFile(ms);
                    }

                    var keyFile = new[] { key };
                    var authMethod = new AuthenticationMethod[] { new PrivateKeyAuthenticationMethod(_login, keyFile) };

                    var connectionInfo = new ConnectionInfo(_ip, 22, _login, authMethod);
                    using (var sftp = new SftpClient(connectionInfo))
                    {
                        sftp.Connect();
                        sftp.DeleteFile("/files/" + fileName);
                    }
                    return true;
                }
                catch (System.Exception ex)
                {
                    Program.Log.InfoFormat("Failed to delete file '{0}' from sftp server. Attempt: {1} Exception: {2}", fileName, i, ex.ToString());
                    if (ex is SftpPermissionDeniedException)
                    {
                        return false;
                    }
                    if (ex is SftpPathNotFoundException)
                    {
                        return true;
                    }
                    continue;
                }
            }
            Program.Log.Info("Exceeded number of attempts");
            return false;
        }

        private bool uploadFile(string sourceFileName, string sourceDirectory, string destFileName)
        {
            var path = Path.Combine(sourceDirectory, sourceFileName);
            for (int i = 1; i <= ATTEMPTS_LIMIT; i++)
            {
                try
                {
                    PrivateKeyFile key;
                    using (MemoryStream ms = new MemoryStream(System.Text.Encoding.ASCII.GetBytes(_rsaPrivateKey)))
                    {
                        key = new PrivateKeyFile(ms);
                    }

                    var keyFile = new[] { key };
                    var authMethod = new AuthenticationMethod[] { new PrivateKeyAuthenticationMethod(_login, keyFile) };

                    var connectionInfo = new ConnectionInfo(_ip, 22, _login, authMethod);
                    using (var sftp = new SftpClient(connectionInfo))
                    {
                        sftp.Connect();
                        // FileMode.Open throws when the local file is missing. That
                        // FileNotFoundException stops retrying below, since another attempt cannot
                        // succeed.
                        using (var fileStream = new FileStream(path, FileMode.Open))
                        {
                            // Transfers in 4 KiB chunks. The null callback means no upload
                            // progress is reported.
                            sftp.BufferSize = 4 * 1024;
                            sftp.UploadFile(fileStream, "/files/" + destFileName, null);
                        }                        
                    }
                    return true;
                }
                catch (System.Exception ex)
                {
                    Program.Log.InfoFormat("Failed to upload file '{0}' from sftp server. Attempt: {1} Exception: {2}", path, i, ex.ToString());
                    if (ex is SftpPermissionDeniedException || ex is FileNotFoundException)
                    {
                        return false;
                    }
                    continue;
                }
            }
            Program.Log.Info("Exceeded number of attempts");
            return false;
        }

        /// <summary>
        /// Renames within the remote "/files/" directory. Only a permission error stops early, and
        /// all other exceptions are retried up to 3 times.
        /// </summary>
        private bool renameFile(string destFileNameTemp, string destFileName)
        {
            for (int i = 1; i <= ATTEMPTS_LIMIT; i++)
            {
                try
                {
                    PrivateKeyFile key;
                    using (MemoryStream ms = new MemoryStream(System.Text.Encoding.ASCII.GetBytes(_rsaPrivateKey)))
                    {
                        key = new PrivateKeyFile(ms);
                    }

                    var keyFile = new[] { key };
                    var authMethod = new AuthenticationMethod[] { new PrivateKeyAuthenticationMethod(_login, keyFile) };

                    var connectionInfo = new ConnectionInfo(_ip, 22, _login, authMethod);
                    using (var sftp = new SftpClient(connectionInfo))
                    {
                        sftp.Connect();
                        sftp.RenameFile("/files/" + destFileNameTemp, "/files/" + destFileName);
                    }                    
                    return true;
                }
                catch (System.Exception ex)
                {
                    Program.Log.InfoFormat("Failed to rename file '{0}' to {1} from sftp server. Ex: {2}", destFileNameTemp, destFileName, ex.ToString());
                    if (ex is SftpPermissionDeniedException)
                    {
                        return false;
                    }
                    continue;
                }
            }
            Program.Log.Info("Exceeded number of attempts");
            return false;
        }

        /// <summary>
        /// result stays -1 unless GetAttributes succeeds, so callers comparing it to a local length
        /// see a mismatch even if they ignore the return value. A non-permission exception simply
        /// moves on to the next attempt.
        /// </summary>
        private bool getFileSize(string destFileName, out long result)
        {
            result = -1;
            for (int i = 1; i <= ATTEMPTS_LIMIT; i++)
            {
                try
                {
                    PrivateKeyFile key;
                    using (MemoryStream ms = new MemoryStream(System.Text.Encoding.ASCII.GetBytes(_rsaPrivateKey)))
                    {
                        key = new PrivateKeyFile(ms);
                    }

                    var keyFile = new[] { key };
                    var authMethod = new AuthenticationMethod[] { new PrivateKeyAuthenticationMethod(_login, keyFile) };

                    var connectionInfo = new ConnectionInfo(_ip, 22, _login, authMethod);
                    using (var sftp = new SftpClient(connectionInfo))
                    {
                        sftp.Connect();
                        result = sftp.GetAttributes("/files/" + destFileName).Size;
                        return true;
                    }                    
                }
                catch (System.Exception ex)
                {
                    Program.Log.InfoFormat("Failed to get file size '{0}' from sftp server. Attempt: {1} Ex: {2}", destFileName, i, ex.ToString());
                    if (ex is SftpPermissionDeniedException)
                    {
                        return false;
                    }
                }
            }
            Program.Log.Info("Exceeded number of attempts");
            return false;
        }
    }
}
