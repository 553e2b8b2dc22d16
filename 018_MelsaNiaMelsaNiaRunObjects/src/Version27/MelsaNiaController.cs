/*
 * Keeps the controller's access-level table in step with the live levels from SprParser, and
 * pushes firmware to the device over FTP. dbSyncLevelIds compares stored hash codes with
 * HashCodesCache values, then deletes, updates or inserts levels, calling checkEvents before each
 * database step. updateFirmware takes one of two paths. If the version-prefixed update_4reboot
 * pack exists, it uploads the pack and requests a full restart. Otherwise it drops connections,
 * opens a new MySQL connection, and installs kdApp and then the PIC hex: for each file it writes a
 * command code to kdUpdateConf.extOpt and polls that field until a reply code arrives. The nested
 * classes hold per-request state and SQL text.
 */
using DRAREREX.Misc;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using MelsaNia.MelsaNiaRun.Objects;
using MelsaNia.MelsaNiaRun.Objects.Version27.Packets;
using MelsaNia.MelsaNiaRun.Packets;
using MelsaNia.MelsaNiaRun.Properties;
using MelsaNia.MelsaNiaRun.UsersStorage;
using JaldeRen;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace MelsaNia.MelsaNiaRun.Objects.Version27
{
    public partial class MelsaNiaController : IVersionSpecific
    {
        /// <summary>
        /// Works with three sets: ids stored in the database but no longer live are deleted, ids
        /// present in both are updated when their hashes differ, and live ids missing from the
        /// database are inserted.
        /// </summary>
        private void dbSyncLevelIds()
        {
            // Setting the _disable_level_sync parameter skips the whole synchronization.
            if (this._dataHolder.Params.Value.GetParamAsBool("_disable_level_sync"))
            {
                return;
            }

            // The same timestamp is passed by reference to every checkEvents call, so any change
            // checkEvents makes to it carries into the next call.
            DateTime dateTime = DateTime.Now;
            // Maps each level id stored in the database to its stored hash code; those values are
            // compared with HashCodesCache results below.
            Dictionary<int, int> dictionary = this.dbReadIds("axxAccessLevel");
            // Ids 65534 and 65535 are taken out of the comparison so they are never deleted as
            // stale, and each is inserted when the database lacks it.
            if (dictionary.ContainsKey(65534))
            {
                dictionary.Remove(65534);
            }
            else
            {
                this.insertEverywhereLevel();
            }
            if (dictionary.ContainsKey(65535))
            {
                dictionary.Remove(65535);
            }
            else
            {
                this.insertNowhereLevel();
            }
            // A snapshot of the live levels, so the set arithmetic works on a fixed copy; later
            // lookups go back to IntellectLevels because a level may disappear in the meantime.
            Dictionary<int, Level> dictionary2 = SprParser.Get().IntellectLevels.ToDictionary((KeyValuePair<int, Level> entry) => entry.Key,
                (KeyValuePair<int, Level> entry) => entry.Value);
            HashSet<int> hashSet = new HashSet<int>(dictionary2.Select((KeyValuePair<int, Level> tz) => tz.Key));
            HashSet<int> hashSet2 = new HashSet<int>(dictionary.Keys);
            // hashSet2 becomes the stored ids that are no longer live: database {1,2,3} and live
            // {2,3,4} give {1}, which is deleted.
            hashSet2.ExceptWith(hashSet);
            foreach (int num in hashSet2)
            {
                this.checkEvents(ref dateTime);
                this.dbDeleteLevel(num);
            }
            // Ids in both sets, {2,3} in that example, are rewritten only when the cached hash
            // differs from the stored one.
            foreach (int num2 in hashSet.Intersect(dictionary.Keys))
            {
                this.checkEvents(ref dateTime);
                int num3 = dictionary[num2];
                int num4;
                // When no hash can be produced for the snapshot level, the level is logged as
                // removed and its database row is left untouched.
                if (!HashCodesCache.Get().GetHashCodeForLevel(dictionary2[num2], out num4))
                {
                    Program.Log.WarnFormat("Operator removed access level during synchronization. Level: {0}", num2);
                }
                else if (num3 != num4)
                {
                    Level liveLevel;
                    // Re-reads the live level so the update writes current data rather than the
                    // snapshot.
                    if (SprParser.Get().IntellectLevels.TryGetValue(num2, out liveLevel))
                    {
                        this.dbUpdateLevel(liveLevel);
                        Program.Log.DebugFormat("Level {0} was updated", num2);
                    }
                    else
                    {
                        Program.Log.WarnFormat("Operator removed access level during synchronization. Level: {0}", num2);
                    }
                }
                else
                {
                    Program.Log.DebugFormat("Level {0} is correct", num2);
                }
            }
            // This mutates hashSet, leaving only live ids absent from the database, {4} in the
            // example.
            hashSet.ExceptWith(dictionary.Keys);
            foreach (int num5 in hashSet)
            {
                this.checkEvents(ref dateTime);
                Level level;
                // A level removed since the snapshot is skipped without a log entry.
                if (SprParser.Get().IntellectLevels.TryGetValue(num5, out level))
                {
                    this.dbInsertLevel(level);
                }
            }
        }

        /// <summary>
        /// Returns the first character of _devFwVersion when it is '1' or '2', and otherwise an
        /// empty string. The result prefixes firmware file names: "2" + "PICfw.hex" gives
        /// "2PICfw.hex", and an empty prefix selects the unprefixed file.
        /// </summary>
        internal string GetPicVersion()
        {
            if (this._dataHolder.Params.Value == null)
            {
                Program.Log.Warn("Missing controller parameters!");
                return "";
            }

            string param = this._dataHolder.Params.Value.GetParam("_devFwVersion");
            if (param.Length == 0)
            {
                Program.Log.Warn("Missing version of PIC in controller parameters!");
                return "";
            }

            char c = param[0];
            if (c == '1' || c == '2')
            {
                return c.ToString();
            }

            return "";
        }

        /// <summary>
        /// Sends the start event first, then picks the install path by whether the version-prefixed
        /// update_4reboot.tar.cpt exists in the request's path directory; every outcome is reported
        /// through sendCommandResult.
        /// </summary>
        private void updateFirmware(Msg react)
        {
            this._dataHolder.SendCmdStartEvent(react, null);

            if (File.Exists(Path.Combine(react.GetParam("path"), GetPicVersion() + "update_4reboot.tar.cpt")))
            {
                string addInfo;
                bool flag = this.updateFirmwareInternalByOnePack(react, out addInfo);

                // Only after a successful upload and restart request are connections closed and
                // link lost raised, followed by a 10-second wait before the result is reported.
                if (flag)
                {
                    _dataHolder.SendInfoMessage(Resources.FirmwareUpdateMsg);
                    safeCloseAllConnectionsAndGenerateLinkLost();
                    Thread.Sleep(10000);
                }

                this.sendCommandResult(react, flag, addInfo);
            }
            else
            {
                // Opens a new connection into _dbConnection before any install step; if connecting
                // fails, the command is reported as failed and no file is copied.
                safeCloseAllConnectionsAndGenerateLinkLost();
                string addInfo;

                try
                {
                    this._dbConnection = new MySqlConnection(buildConnectionString());
                    this._dbConnection.Open();
                    this._dataHolder.SendInfoMessage(Resources.DBConnectedUpdating);
                }
                catch (Exception ex)
                {
                    Program.Log.FatalFormat("Failed to connect to DB. {0}", ex.ToString());
                    this.sendCommandResult(react, false, Resources.ConnectionFaild);
                    return;
                }

                bool flag = this.updateFirmwareInternal(react, out addInfo);
                this.sendCommandResult(react, flag, addInfo);
            }
        }

        /// <summary>
        /// Installs kdApp with command code 1, then the version-prefixed PIC hex with code 5. A
        /// missing file (null) is skipped, and a failure (false) returns false at once. addInfo
        /// collects the installed names, so both files on PIC version 2 give ", kdApp, 2PICfw.hex".
        /// </summary>
        private bool updateFirmwareInternal(Msg react, out string addInfo)
        {
            addInfo = string.Empty;
            string param = react.GetParam("path");
            bool? flag = this.copyFileAndWaitUntilInstalled(param, "kdApp", 1);
            if (flag != null)
            {
                if (flag == true)
                {
                    addInfo = addInfo + ", kdApp";
                }
                else
                {
                    return false;
                }
            }

            string text = this.GetPicVersion() + "PICfw.hex";
            flag = this.copyFileAndWaitUntilInstalled(param, text, 5);
            if (flag != null)
            {
                if (flag == true)
                {
                    addInfo = addInfo + ", " + text;
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The PIC hex upload result is not checked; only a failed pack upload returns false here,
        /// and otherwise the outcome is the RESTART_FULL request addressed with the original
        /// sender's type and id.
        /// </summary>
        private bool updateFirmwareInternalByOnePack(Msg react, out string addInfo)
        {
            addInfo = string.Empty;
            string param = react.GetParam("path");
            copyFileToFtp("PICfw.hex", param);
            if (!copyFileToFtp("update_4reboot.tar.cpt", param))
            {
                return false;
            }

            addInfo += "update_4reboot.tar.cpt";
            return handleRestartReact(new Msg(react.SourceType, react.SourceId, "RESTART_FULL"));
        }

        /// <summary>
        /// Returns null when the file is absent so the caller can skip it, false when the upload or
        /// the field write fails, and otherwise the result of waiting on the device.
        /// </summary>
        private bool? copyFileAndWaitUntilInstalled(string sourceDirectory, string fileName, int commandValue)
        {
            string fullPath = Path.Combine(sourceDirectory, fileName);
            if (!File.Exists(fullPath))
            {
                return null;
            }

            bool flag = copyFileToFtp(fileName, sourceDirectory);
            if (!flag)
            {
                return false;
            }

            // Writes the command code into kdUpdateConf.extOpt; waitUntilFwBeInstalled then
            // watches that same field for the reply codes.
            flag = this.updateField("kdUpdateConf", "extOpt", commandValue);
            if (!flag)
            {
                return false;
            }

            return this.waitUntilFwBeInstalled(commandValue);
        }

        /// <summary>
        /// Polls extOpt once a second for up to 15 minutes. The code itself or code+100 means keep
        /// waiting, and code+200 returns true. Any other value, a null or non-numeric field, or the
        /// timeout returns false. For command 5, the values 5 and 105 keep waiting and 205
        /// succeeds.
        /// </summary>
        private bool waitUntilFwBeInstalled(int commandValue)
        {
            int num = commandValue + 100;
            int num2 = commandValue + 200;
            DateTime now = DateTime.Now;
            while (true)
            {
                if ((DateTime.Now - now).TotalMinutes > 15.0)
                {
                    return false;
                }

                Thread.Sleep(1000);
                string text = this.readField("kdUpdateConf", "extOpt");
                if (text == null)
                {
                    return false;
                }

                int num3;
                if (!int.TryParse(text, out num3))
                {
                    return false;
                }

                if (num3 != num && num3 != commandValue)
                {
                    if (num3 == num2)
                    {
                        break;
                    }

                    Program.Log.ErrorFormat("Wrong extOpt value was received: {0}", num3);
                    return false;
                }
                else
                {
                    Program.Log.InfoFormat("Still {0}...", num3);
                }
            }

            return true;
        }

        /// <summary>
        /// Uploads to the files directory of the FTP server at the controller's _ip. Up to 5
        /// attempts each delete the old remote file, upload, and compare remote and local sizes;
        /// only a size match returns true. A failed delete moves on to the next attempt, and an
        /// exception ends all attempts with false.
        /// </summary>
        private bool copyFileToFtp(string sourceFileName, string sourceDirectory)
        {
            if (!File.Exists(Path.Combine(sourceDirectory, sourceFileName)))
            {
                return false;
            }
            string ftpUri = string.Format("ftp://{0}/files/", _dataHolder.Params.Value.GetParam("_ip"));
            // Every '1' and '2' is stripped from the remote name, so "2PICfw.hex" is stored as
            // "PICfw.hex" while the local file keeps its prefix.
            string destFileName = sourceFileName.Replace("1", "").Replace("2", "");
            for (int updateCount = 0; updateCount < 5; updateCount++)
            {
                try
                {
                    if (!deleteFileOnFtpServer(Path.Combine(ftpUri, destFileName)))
                    {
                        continue;
                    }
                    if (uploadFile(sourceFileName, sourceDirectory, ftpUri, destFileName))
                    {
                        long ftpFileSize = getFileSize(Path.Combine(ftpUri, destFileName));
                        long sourceSize = new FileInfo(Path.Combine(sourceDirectory, sourceFileName)).Length;
                        if (ftpFileSize == sourceSize)
                        {
                            return true;
                        }
                    }

                    // Reached when the upload failed or the sizes differ; the -1 and -2 error
                    // results of getFileSize can never match a local file length.
                    Program.Log.InfoFormat("Uploaded file have different size than source file. Try to update again ({0}/{1}).", 
                        updateCount + 1, 5);
                }
                catch (Exception ex)
                {
                    Program.Log.ErrorFormat("Failed to copy file '{0}' to ftp server. Exception: {1}", sourceFileName, ex.ToString());
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Uploads with the given credentials and reports failure by logging and returning false
        /// instead of throwing.
        /// </summary>
        private bool uploadFile(string sourceFileName, string sourceDirectory, string ftpUri, string destFileName)
        {
            try
            {
                using (WebClient webClient = new WebClient())
                {
                    webClient.Credentials = new NetworkCredential("upload", "<FTP_PASSWORD>");
                    webClient.UploadFile(Path.Combine(ftpUri, destFileName), Path.Combine(sourceDirectory, sourceFileName));
                }

                Program.Log.InfoFormat("Upload status of file '{0}': {1}", destFileName, "success");
                return true;
            }
            catch (Exception ex)
            {
                Program.Log.ErrorFormat("Failed to upload file '{0}' to ftp server. Exception: {1}", destFileName, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns true when the delete succeeds or the server reports the file unavailable, so a
        /// missing file counts as already gone; any other FTP status returns false.
        /// </summary>
        private bool deleteFileOnFtpServer(string serverUri)
        {
            try
            {
                FtpWebRequest ftp = (FtpWebRequest)WebRequest.Create(serverUri);
                ftp.Credentials = new NetworkCredential("upload", "<FTP_PASSWORD>");
                ftp.Method = WebRequestMethods.Ftp.DeleteFile;
                FtpWebResponse response = (FtpWebResponse)ftp.GetResponse();
                Program.Log.InfoFormat("Delete status of file '{0}': {1}", serverUri, response.StatusDescription.Trim());
                response.Close();
            }
            catch (WebException ex)
            {
                // The inner catch covers a WebException with no FTP response, where the cast or
                // the StatusCode read throws.
                try
                {
                    if (((FtpWebResponse)ex.Response).StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
                    {
                        Program.Log.InfoFormat("Delete status of file '{0}': {1}", serverUri, "File not exist");
                    }
                    else
                    {
                        Program.Log.ErrorFormat("Failed to remove file '{0}' from ftp server. Exception: {1}", serverUri, ex.ToString());
                        return false;
                    }
                }
                catch (Exception ex2)
                {
                    Program.Log.ErrorFormat("Failed to remove file '{0}' from ftp server. WebException doesn't exist. Exception: {1}", serverUri, ex2.ToString());
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the remote size taken from ContentLength, -2 when the server reports the file
        /// unavailable, and -1 for other FTP errors; Proxy is cleared so no proxy is used.
        /// </summary>
        private long getFileSize(string serverUri)
        {
            try
            {
                FtpWebRequest ftp = (FtpWebRequest)WebRequest.Create(serverUri);
                ftp.Proxy = null;
                ftp.Credentials = new NetworkCredential("upload", "<FTP_PASSWORD>");
                ftp.Method = WebRequestMethods.Ftp.GetFileSize;
                FtpWebResponse response = (FtpWebResponse)ftp.GetResponse();
                Program.Log.InfoFormat("Size of file '{0}' on FTP server:  {1}", serverUri, response.ContentLength);
                long size = response.ContentLength;
                response.Close();
                return size;
            }
            catch (WebException wex)
            {
                Program.Log.ErrorFormat("Failed to Check file '{0}' from ftp server. Exception: {1}", serverUri, wex.ToString());
                if (((FtpWebResponse)wex.Response).StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
                {
                    return -2;
                }
                return -1;
            }
        }

        /// <summary>
        /// Holds one access request in progress: event id, reader, user, card, facility code, PIN
        /// reader number and a suspicious-behaviour flag; only Trial is set here, to zero.
        /// </summary>
        private class AccessRequestStruct
        {
            internal AccessRequestStruct()
            {
                this.Trial = 0;
            }

            internal byte[] EventId;
            internal BaseReader Reader;
            internal User User;
            internal int Trial;
            internal ulong Card;
            internal ulong FacilityCode;
            internal int PinReaderNumber;
            internal bool SuspeciousBehavior;
        }

        /// <summary>
        /// Collects SQL text for one user; the card and level-link insert lists start empty and can
        /// be added to but not replaced.
        /// </summary>
        private class UserSql
        {
            internal UserSql()
            {
                this.InsertKdCards = new List<string>();
                this.InsertAxxPersonToAccessLevel = new List<string>();
            }

            internal string DeleteId { get; set; }

            internal string InsertAxxPerson { get; set; }

            internal List<string> InsertKdCards { get; private set; }

            internal List<string> InsertAxxPersonToAccessLevel { get; private set; }
        }

        /// <summary>
        /// InsertIntervals is not initialised, so it stays null until a caller assigns it.
        /// </summary>
        private class TimezoneSql
        {
            internal TimezoneSql() { }

            internal int Number { get; set; }

            internal List<string> InsertIntervals { get; set; }

            internal string UpdateHashCode { get; set; }
        }

        /// <summary>
        /// InsertAccessLevelItems is not initialised, so it stays null until a caller assigns it.
        /// </summary>
        private class LevelSql
        {
            internal LevelSql() { }

            internal int Number { get; set; }

            internal List<string> InsertAccessLevelItems { get; set; }

            internal string UpdateHashCode { get; set; }
        }

        private enum UpdateAndWaitResult
        {
            Timeout,
            Success,
            Failure
        }
    }
}
