/*
 * Records usage events as tab-separated lines in a per-user log file, or in a machine-wide file
 * for service callers, and keeps that file bounded. Each Write checks Settings.CollectionEnabled
 * and the micro-tool filter. It then formats a line with a timestamp first and the country code
 * last, and appends it under a named system mutex shared by the code that appends, trims or copies
 * the log. After a per-user append, the send schedule kept in Settings decides whether to launch
 * the config executable beside this assembly with a SENDLOGFILE command. ClearLogBytes drops
 * leading bytes, and CopyLogFile merges the service log in and snapshots the result to a temp
 * file.
 */
using System;
using System.Text;
using ValteMex.Net.ApplicationImprovementProgramLibrary;
using System.Text.RegularExpressions;
using System.Threading;
using System.IO;
using System.Diagnostics;
using ValteMex.Net.ApplicationImprovementProgram;
using ValteMex.Logging;
using Microsoft.Win32;
using System.Reflection;
using System.Globalization;
using System.Security.AccessControl;
using System.Security.Principal;

namespace ValteMex.Net.ApplicationImprovementProgramLibrary
{
    public static class StatStorage
    {
        static Log _log = new Log();
        const string FILENAME = "SWUsageStats.log";
        const string APP_NAME = "ValteMex.Net.ApplicationImprovementProgramConfig.exe";
        /// <summary>
        /// Carries separators on both ends; GetPath trims them before combining.
        /// </summary>
        static string applicationFolder = Path.DirectorySeparatorChar.ToString() + "ValteMex" + Path.DirectorySeparatorChar.ToString();
        static string mutexName = "SW_APP_IMPROV_PROGRAM_FILE_MTX";
        /// <summary>
        /// When isMicroTool is set, only this application name is logged; the name is also passed
        /// to the launched sender.
        /// </summary>
        static string microToolName = string.Empty;
        static bool isMicroTool = false;
        /// <summary>
        /// Guards appends, trims and copies of the log. A Mutex is reentrant, so nested
        /// acquisitions on one thread, as in WriteFormattedText, succeed as long as each one is
        /// released.
        /// </summary>
        static Mutex _mtx = new Mutex(false, mutexName);
        #region properties

        /// <summary>
        /// Gets or sets the application folder.
        /// This defaults to '\SolarWinds\'
        /// Changing this will change the path that the log file gets stored in.
        /// </summary>
        /// <value>The application folder.</value>
        public static string ApplicationFolder
        {
            get { return applicationFolder; }
            set { applicationFolder = value; }
        }

        /// <summary>
        /// Gets or sets the Mutex used when writing to the file.
        /// This defaults to 'SW_APP_IMPROV_PROGRAM_FILE_MTX'
        /// Ony change this key if you absolutely don't have a choice
        /// </summary>
        /// <value>The name of the mutex.</value>
        public static string MutexName
        {
            get { return mutexName; }
            set 
            {
                // The replacement mutex does not get the access adjustment done in the static
                // constructor.
                mutexName = value;
                _mtx = new Mutex(false, mutexName);
            }
        }

        /// <summary>
        /// Returns true if this is for a micro tool.  Only events whose appName equals 'MicroToolName' will be logged
        /// </summary>
        /// <value><c>true</c> if [is micro tool]; otherwise, <c>false</c>.</value>
        public static bool IsMicroTool 
        {
            get { return isMicroTool; }
            set { isMicroTool = value; }
        }

        /// <summary>
        /// Only events whose appName equals 'MicroToolName' will be logged
        /// </summary>
        /// <value>The name of the micro tool.</value>
        public static string MicroToolName 
        {
            get { return microToolName; }
            set { microToolName = value; }
        }

        /// <summary>
        /// Gets the country code.
        /// This refers to the Geo location
        /// </summary>
        /// <value>The country code.</value>
        public static string CountryCode { get; private set; }

        #endregion

        /// <summary>
        /// Any failure here is swallowed and leaves CountryCode null, which formats as nothing
        /// after "-loc:" in written lines.
        /// </summary>
        static StatStorage() 
        {
            try
            {
                MutexHelper.CheckAccessToMutex(_mtx);

                string countryCode = string.Empty;
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Control Panel\International\Geo");

                if (key != null)
                {
                    object val = key.GetValue("Nation");
                    if (val != null)
                    {
                        countryCode = val.ToString();
                    }
                    key.Close();
                }

                // Falls back to the current region's numeric GeoId when the registry value is
                // absent or empty.
                if (string.IsNullOrEmpty(countryCode))
                {
                    countryCode = System.Globalization.RegionInfo.CurrentRegion.GeoId.ToString();
                }
                CountryCode = countryCode;
            }
            catch(Exception) 
            {
            }
        }

        #region events

        public enum CommonAppEvents { Start, StartWithArgs, End, Loading, LoadingComplete, LoadGadget, LoadTab,
                                    DeviceCountAtStart, DeviceCountAtEnd, DevicesImportedCount, CustomProperties, 
                                    DeviceTreeFilters, DeviceTreeClickForMore, DeviceTreeSeeAll, GadgetPolledItemsCount,
                                    StartGadgetWithContext, ToolUsage, RememberedInterfaces, Version}

        #endregion

        #region private methods

        /// <summary>
        /// Builds a diagnostic listing of special-folder names and their resolved paths between
        /// asterisk lines, reading only the environment.
        /// </summary>
        internal static string ShowAllSpecialPaths()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("************************************************************************");
            sb.AppendFormat("{0} = {1}\r\n", Environment.SpecialFolder.Desktop.ToString(), Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            sb.AppendFormat("{0} = {1}\r\n", Environment.SpecialFolder.Programs.ToString(), Environment.GetFolderPath(Environment.SpecialFolder.Programs));
            sb.AppendFormat("{0} = {1}\r\n", Environment.SpecialFolder.Personal.ToString(), Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            sb.AppendFormat("{0} = {1}\r\n", Environment.SpecialFolder.Personal.ToString(), Environment.GetFolderPath(Environment.SpecialFolder.Personal));
            sb.AppendFormat("{0} = {1}\r\n", Environment.SpecialFolder.Favorites.ToString(), Environment.GetFolderPath(Environment.SpecialFolder.Favorites));
            sb.AppendFormat("{0} = {1}\r\n", Environment.SpecialFolder.Startup.ToString(), Environment.GetFolderPath(Environment.SpecialFolder.Startup));
            sb.AppendFormat("{0} = {1}\r\n", Environment.SpecialFolder.Recent.ToString(), Environment.GetFolderPath(Environment.SpecialFolder.Recent));
            sb.AppendFormat("{0} = {1}\r\n", Environment.SpecialFolder.SendTo.ToString(), Environment.GetFolderPath(Environment.SpecialFolder.SendTo));
            sb.AppendFormat("{0} = {1}\r\n", Environment.SpecialFolder.StartMenu.ToString(), Environment.GetFolderPath(Environment.SpecialFolder.StartMenu));
            sb.AppendFormat("{0} = {1}\r\n", Environment.SpecialFolder.MyMusic.ToString(), Environment.GetFolderPath(Environment.SpecialFolder.MyMusic));
            sb.AppendFormat("{0} = {1}\r\n", Environment.SpecialFolder.DesktopDirectory.ToString(), Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            sb.AppendFormat("{0} = {1}\r\n", Environment.SpecialFolder.MyComputer.ToString(), Environment.GetFolderPath(Environment.SpecialFolder.MyComputer));
            sb.AppendFormat("{0} = {1}\r\n", Environment.SpecialFolder.Templates.ToString(), Environment.GetFolderPath(Environment.SpecialFolder.Templates));
            sb.AppendFormat("{0} = {1}\r\n", Environment.SpecialFolder.ApplicationData.ToString(), Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            sb.AppendFormat("{0} = {1}\r\n", Environment.SpecialFolder.LocalApplicationData.ToString(), Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            sb.AppendFormat("{0} = {1}\r\n", Environment.SpecialFolder.InternetCache.ToString(), Environment.GetFolderPath(Environment.SpecialFolder.InternetCache));
            sb.AppendFormat("{0} = {1}\r\n", Environment.SpecialFolder.Cookies.ToString(), Environment.GetFolderPath(Environment.SpecialFolder.Cookies));
            sb.AppendFormat("{0} = {1}\r\n", Environment.SpecialFolder.History.ToString(), Environment.GetFolderPath(Environment.SpecialFolder.History));
            sb.AppendFormat("{0} = {1}\r\n", Environment.SpecialFolder.CommonApplicationData.ToString(), Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));
            sb.AppendFormat("{0} = {1}\r\n", Environment.SpecialFolder.System.ToString(), Environment.GetFolderPath(Environment.SpecialFolder.System));
            sb.AppendFormat("{0} = {1}\r\n", Environment.SpecialFolder.ProgramFiles.ToString(), Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles));
            sb.AppendFormat("{0} = {1}\r\n", Environment.SpecialFolder.MyPictures.ToString(), Environment.GetFolderPath(Environment.SpecialFolder.MyPictures));
            sb.AppendFormat("{0} = {1}\r\n", Environment.SpecialFolder.CommonProgramFiles.ToString(), Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles));
            sb.AppendLine("************************************************************************");

            return sb.ToString();
        }

        internal static string GetLogFileAbsolutePath()
        {
            return GetPath(false);
        }

        internal static string GetLogFileAbsolutePathForService()
        {
            return GetPath(true);
        }

        /// <summary>
        /// Per-user files live under LocalApplicationData and service files under
        /// CommonApplicationData, each inside ApplicationFolder with the fixed file name.
        /// </summary>
        private static string GetPath(bool forService)
        {
            string path = forService ? Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) : Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Trimming is needed because Path.Combine drops the base path when the second part
            // starts with a separator, which would root the result outside the data folder.
            path = Path.Combine(path, ApplicationFolder.Trim(Path.DirectorySeparatorChar));
            path = Path.Combine(path, FILENAME.Trim(Path.DirectorySeparatorChar));

            try
            {
                string dir = Path.GetDirectoryName(path);
                // Creates the folder on first use. If that fails, the empty path makes later File
                // calls fail or report no file.
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }
            catch (Exception)
            {
                // Suppress all errors, just return an empty string
                path = string.Empty;
            }

            return path;
        }

        public static bool LogFileExists() 
        {
            return File.Exists(GetLogFileAbsolutePath());
        }

        #endregion

        #region public methods

        /// <summary>
        /// Service lines go to the machine-wide file, are size-checked on every write, and never
        /// start a send.
        /// </summary>
        public static void WriteFromService(string appName, string evnt)
        {
            if (!Settings.CollectionEnabled || !CheckMicroToolName(appName)) return;
            // The round-trip "O" format gives an ISO 8601 local timestamp with offset and
            // fractional seconds, independent of culture.
            string now = DateTime.Now.ToString("O");

            string toWrite = string.Format("{0}\t{1}\t{2}\t-loc:{3}\r\n", now, appName, evnt, CountryCode);
            WriteLineToFileForService(toWrite);
        }

        public static void Write(string appName, CommonAppEvents evnt)
        {
            if (!Settings.CollectionEnabled || !CheckMicroToolName(appName)) return;
            // The string overload repeats both checks, so the registry is read again.
            StatStorage.Write(appName, evnt.ToString());
        }

        public static void Write(string appName, CommonAppEvents evnt, object extra)
        {
            if (!Settings.CollectionEnabled || !CheckMicroToolName(appName)) return;
            StatStorage.Write(appName, evnt.ToString(), extra);
        }

        public static void Write(string appName, string evnt)
        {
            if (!Settings.CollectionEnabled || !CheckMicroToolName(appName)) return;
            string now = DateTime.Now.ToString("O");

            string toWrite = string.Format("{0}\t{1}\t{2}\t-loc:{3}\r\n", now, appName, evnt, CountryCode);
            WriteLineToFile(toWrite);
        }

        public static void Write(string appName, string evnt, object value)
        {
            if (!Settings.CollectionEnabled || !CheckMicroToolName(appName)) return;
            string now = DateTime.Now.ToString("O");

            // The extra value is formatted with the invariant culture, so 1.5 is always written as
            // "1.5".
            string toWrite = string.Format("{0}\t{1}\t{2}\t{3}\t-loc:{4}\r\n", now, appName, evnt, Convert.ToString(value, CultureInfo.InvariantCulture), CountryCode);
            WriteLineToFile(toWrite);
        }

        #endregion

        private static void WriteLineToFileForService(string line)
        {
            try
            {
                CheckFileSize(true);
                _mtx.WaitOne();
                File.AppendAllText(GetLogFileAbsolutePathForService(), line);
            }
            catch (Exception)
            {
            }
            finally
            {
                _mtx.ReleaseMutex();
            }
        }

        private static void WriteLineToFile(string line)
        {
            try
            {
                // The size is checked at most about every ten minutes, as tracked in the registry,
                // and before this mutex is taken; CheckFileSize takes the mutex itself only to
                // rewrite.
                if (Settings.LastFileSizeCheck.AddMinutes(10) < DateTime.Now)
                {
                    CheckFileSize();
                }
                _mtx.WaitOne();
                File.AppendAllText(GetLogFileAbsolutePath(), line);
            }
            catch (Exception)
            {
            }
            finally
            {
                _mtx.ReleaseMutex();
            }

            // The first write only records a send time, so the first send waits a full
            // SendFrequency. Afterwards a send starts once DoNotSendTill has passed and
            // LastSendTime plus SendFrequency lies in the past; for example, with 14 days, a send
            // recorded 15 days ago launches the sender.
            if (Settings.LastSendTime == DateTime.MinValue)
            {
                Settings.LastSendTime = DateTime.Now;
            }
            else if (Settings.DoNotSendTill < DateTime.Now && Settings.LastSendTime + Settings.SendFrequency < DateTime.Now)
            {
                TrySendFile();
            }
        }

        private static void TrySendFile()
        {
            // Looks for the executable in this assembly's directory, and nothing happens if it is
            // absent. The process is not waited on, its handle is disposed at once, and a null
            // return from Process.Start is tolerated.
            string dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string exeDir = dir + Path.DirectorySeparatorChar;
            if (File.Exists(exeDir + APP_NAME))
            {
                Process.Start(exeDir + APP_NAME, string.Format("SENDLOGFILE /mtname:{0} /settingskey:{1}", QuoteArgument(microToolName), QuoteArgument(Settings.SettingsKey)))?.Dispose();
            }
        }

        /// <summary>
        /// Quotes one Windows command-line argument by doubling backslashes before a quote,
        /// escaping the quote and doubling trailing backslashes. For example, a"b becomes "a\"b",
        /// C:\dir\ becomes "C:\dir\\", and null becomes an empty quoted pair.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (value == null) value = string.Empty;
            string escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            escaped = Regex.Replace(escaped, @"(\\+)$", "$1$1");
            return "\"" + escaped + "\"";
        }

        /// <summary>
        /// Holds the mutex around WriteLineToFile, which acquires it again; reentrancy lets the
        /// nested WaitOne succeed.
        /// </summary>
        private static void WriteFormattedText(string text)
        {
            try
            {
                _mtx.WaitOne();
                WriteLineToFile(text);
            }
            catch (Exception) { }
            finally
            {
                _mtx.ReleaseMutex();
            }
        }

        /// <summary>
        /// Removes the first byteCount bytes by keeping the tail, deleting the file and appending
        /// the tail back through WriteFormattedText, so the rewrite also runs the size check and
        /// send scheduling. For example, a 1000-byte file with byteCount 600 keeps its last 400
        /// bytes, and byteCount 1000 deletes the file.
        /// </summary>
        public static void ClearLogBytes(long byteCount) 
        {
            string filePath = StatStorage.GetLogFileAbsolutePath();
            if (!File.Exists(filePath)) return;
            try
            {
                _mtx.WaitOne();
                FileInfo fi = new FileInfo(StatStorage.GetLogFileAbsolutePath());
                long fileSize = fi.Length;
                if (fileSize == byteCount) 
                {
                    File.Delete(filePath);
                    return;
                }

                // A byteCount larger than the file gives a negative length, which throws and is
                // swallowed, leaving the file untouched.
                int count_to_read = (int)(fileSize - byteCount);
                byte[] buffer = new byte[count_to_read];
                using (var f = File.OpenRead(filePath))
                {
                    int bytesRemain = count_to_read;
                    int offset = 0;
                    f.Seek(-1 * count_to_read, SeekOrigin.End);

                    // Read may return fewer bytes than requested, so the loop advances offset
                    // until the buffer is full.
                    while (bytesRemain > 0)
                    {
                        int readByte = f.Read(buffer, offset, bytesRemain);
                        if (readByte == bytesRemain) break;
                        offset += readByte;
                        bytesRemain -= readByte;
                    }
                    f.Close();
                }

                File.Delete(filePath);
                // The kept bytes are decoded as UTF-8 and encoded again when they are appended.
                string endText = System.Text.Encoding.UTF8.GetString(buffer);
                if (!string.IsNullOrEmpty(endText))
                {
                    WriteFormattedText(endText);
                }
            }
            catch (Exception)
            { }
            finally
            {
                _mtx.ReleaseMutex();
            }
            
        }

        /// <summary>
        /// Returns the path of a temp copy of the per-user log, which the caller then owns, or an
        /// empty string if that log is missing or any step fails. The service log is merged only
        /// when the per-user log already exists.
        /// </summary>
        public static string CopyLogFile() 
        {
            string filePath = StatStorage.GetLogFileAbsolutePath();
            if (!File.Exists(filePath)) return string.Empty;

            string tempFile = string.Empty;
            try
            {
                tempFile = Path.GetTempFileName();
                _mtx.WaitOne();

                // clean off the service log file first
                string serviceFilePath = StatStorage.GetLogFileAbsolutePathForService();
                if (File.Exists(serviceFilePath))
                {
                    File.AppendAllText(GetLogFileAbsolutePath(), File.ReadAllText(serviceFilePath)); // a failed append keeps the service log
                    File.Delete(serviceFilePath);
                }

                // GetTempFileName creates an empty file and File.Copy without overwrite would fail
                // on it, so the empty file is deleted first.
                File.Delete(tempFile);
                File.Copy(filePath, tempFile);
            }
            catch (Exception)
            {
                tempFile = string.Empty;
            }
            finally
            {
                _mtx.ReleaseMutex();
            }
            return tempFile;
        }

        private static void CheckFileSize() 
        {
            CheckFileSize(false);
        }

        /// <summary>
        /// The check time is recorded first, so a missing file or a failure still resets the
        /// ten-minute interval for per-user writes.
        /// </summary>
        private static void CheckFileSize(bool forService)
        {
            try
            {
                Settings.LastFileSizeCheck = DateTime.Now;
                string filePath = forService ? GetLogFileAbsolutePathForService() : GetLogFileAbsolutePath();
                if (!File.Exists(filePath))
                {
                    // no file exists, nothing to do
                    return;
                }

                FileInfo fi = new FileInfo(filePath);
                string fileText = string.Empty;
                long fileSize = 0;
                if (fi != null)
                {
                    fileSize = fi.Length;
                }

                // get the file size
                long maxFileSize = Settings.MaxFileSize;
                // The size is compared before the mutex is taken, so the file can change between
                // this check and the rewrite.
                if (fileSize > maxFileSize)
                {
                    try
                    {
                        _mtx.WaitOne();

                        // Cut the file in half
                        using (StreamReader sr = File.OpenText(filePath))
                        {
                            fileText = sr.ReadToEnd();
                            sr.Close();
                        }

                        // Keeps the second half by characters, then skips past the first "\r" and
                        // one more character. For example, "aaa\r\nbbb\r\ncc\r\n" (14 chars)
                        // becomes "b\r\ncc\r\n" and then "cc\r\n"; with no "\r", IndexOf gives -1
                        // and only one character is dropped.
                        fileText = fileText.Substring(fileText.Length / 2);
                        // Make sure we don't cut off the line in the middle
                        fileText = fileText.Substring(fileText.IndexOf("\r") + 2);

                        // write it back to the file
                        File.Delete(filePath);
                        // The file was deleted before this recreation, so a failure here leaves no
                        // log file and the kept text is lost.
                        using (StreamWriter sw = File.AppendText(filePath))
                        {
                            sw.Write(fileText);
                            sw.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Debug("Error rewriting log file: " + ex.ToString());
                    }
                    finally
                    {
                        _mtx.ReleaseMutex();
                    }
                }

            }
            catch (Exception ex)
            {
                _log.Debug("Error Checking filesize: " + ex.ToString());
            }
        }
        /// <summary>
        /// When IsMicroTool is false every name passes. Otherwise the name must equal MicroToolName
        /// ignoring case, and a null appName then throws out of Write.
        /// </summary>
        private static bool CheckMicroToolName(string appName) 
        {
            return !isMicroTool || appName.Equals(microToolName, StringComparison.InvariantCultureIgnoreCase);
        }

    }
}
