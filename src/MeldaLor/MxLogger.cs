/*
 * Logs tagged messages to the console, can append them to rotating text files in a log folder on
 * external storage, and can bundle those files into an email share intent. printLine filters each
 * message by FILTER and CR_TAG, stamps it with its tag and time, and writes it to the console in a
 * tag colour. When saving is on, printLine also hands the line to an MxLogQueue, whose
 * onDequeueMessage callback runs saveToFile and writeToFile. A hidden info file in the log folder
 * holds the current log file name and device details; the static constructor reads it once, and it
 * is rewritten whenever a file rotates. All state is static and shared, and saveToFile writes
 * nothing until shouldSaveLog(true) has set both the folder path and the save flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.Content;
using Environment = Android.OS.Environment;
using File = System.IO.File;
using URI = Android.Net.Uri;

namespace MeldaLor
{
    public static class MxLogger
    {
        /// <summary>
        /// Tags both label each line and decide what is shown and saved. When CR_TAG is ALL every
        /// tag passes; otherwise only lines whose tag equals CR_TAG pass. ALL used as a message tag
        /// is printed only when CR_TAG is also ALL.
        /// </summary>
        public enum LOG_TAG : int
        {
            ALL = 0,
            DEBUG = 1,
            RELEASE = 2,
            INFO = 3,
            WARNING = 4,
            ERROR = 5,
            EXCEPTION = 6,
            FR = 7,
            BLE_CB = 8,
            DEBUG_INTERNAL = 9,
            PUSH_NOTIFICATION = 10
        }


        /// <summary>
        /// Result of showEmail. The sending code returns None once the chooser has been started and
        /// Default when any step throws.
        /// </summary>
        public enum Send_Mail_Error : byte
        {
            Default,
            None,
            Mail_Client_Not_Configured,
            No_Files
        }

        #region Member Variables
        /// <summary>
        /// Substring a message must contain to be logged; the empty default turns this check off.
        /// </summary>
        private static string FILTER = "";
        /// <summary>
        /// Current tag filter, applied both to console output in printLine and to file writes in
        /// saveToFile.
        /// </summary>
        private static LOG_TAG CR_TAG = LOG_TAG.ALL;
        /// <summary>
        /// Save switch set by shouldSaveLog. It is volatile because it is read when a line is
        /// queued and read again in saveToFile, which runs from the queue callback.
        /// </summary>
        private static volatile bool mShouldSave = false;
        /// <summary>
        /// When false, printLine returns at once, so nothing reaches the console, the listener or
        /// the queue.
        /// </summary>
        private static bool mShouldLog = true;
        /// <summary>
        /// Byte buffer that the parameterless writeToFile writes out and then sets to null;
        /// deleteAllFile also discards it.
        /// </summary>
        private static List<byte> mMessageList;
        #endregion

        #region Constants
        private static ConsoleColor DEBUG_COLOR = ConsoleColor.DarkBlue;
        private static ConsoleColor RELEASE_COLOR = ConsoleColor.Black;
        private static ConsoleColor INFO_COLOR = ConsoleColor.Gray;
        private static ConsoleColor WARNING_COLOR = ConsoleColor.Yellow;
        private static ConsoleColor ERROR_COLOR = ConsoleColor.DarkRed;
        private static ConsoleColor EXCEPTION_COLOR = ConsoleColor.DarkRed;
        private static ConsoleColor FR_COLOR = ConsoleColor.DarkGreen;
        /// <summary>
        /// Rotation threshold, multiplied by 1024 in the writers: 1024 * 1024 = 1,048,576 bytes, so
        /// a file of that size or more is closed and a new one is begun.
        /// </summary>
        private static int MAX_FILE_SIZE_IN_Kb = 1024;
        /// <summary>
        /// Age limit used by deleteOldFile: 7200 minutes is 120 hours, which is five days.
        /// </summary>
        private static double MAX_TIME_TO_DELETE_FILE_IN_MINUTES = 7200;
        /// <summary>
        /// deleteOldFile compares this value with the count of files in the log folder, so pruning
        /// is considered only when there are more than 20 files.
        /// </summary>
        private static int MAX_SIZE_TO_DELETE_FILE_IN_MB = 20;
        /// <summary>
        /// Counter behind the numbered names used by the parameterless writeToFile; for example, 0
        /// gives LOGFile0.txt. deleteAllFile resets it to 0.
        /// </summary>
        private static long mLogFileCount = 0;
        /// <summary>
        /// Name of the file that lines are appended to. It is restored from the info file at
        /// startup, and when it is null or empty the next write creates a new timestamped name.
        /// </summary>
        private static string mCurrLogFileName = "";
        /// <summary>
        /// Folder that the byte-array writeToFile writes into; shouldSaveLog fills it lazily.
        /// </summary>
        private static string mCurrLogFolderPath = "";
        private static string LOG_FILE_NAME = "LOGFile";
        /// <summary>
        /// Info file kept beside the logs; sendMail skips any file whose name contains this text.
        /// </summary>
        private static string INFO_FILE_NAME = ".AppInfo";
        /// <summary>
        /// Second-resolution stamp, so timestamped names sort by creation time and two rotations
        /// within the same second produce the same name.
        /// </summary>
        private static string FILE_NAME_DT_FORMAT = "yyyyMMddHHmmss";
        #endregion

        /// <summary>
        /// Runs once before the class is first used. It restores the last file name from the info
        /// file and rewrites that file, then creates the queue and subscribes onDequeueMessage
        /// before any printLine call can enqueue a line.
        /// </summary>
        static MxLogger()
        {
            prepareAndSaveInfoFile();
            mLogQueue = new MxLogQueue();
            mLogQueue.onDequeueMessage += onDequeueMessage;
        }

        #region Public Methods

        /// <summary>
        /// Gates run in this order: logging switch, null message, then FILTER. For example, with
        /// FILTER "err", "disk error" passes and "ok" is dropped before anything else happens.
        /// </summary>
        public static void printLine(LOG_TAG tag, string message)
        {
            try
            {

                if (!mShouldLog)
                {
                    return;
                }
                if (message == null)
                {
                    return;
                }
                if (!string.IsNullOrEmpty(FILTER) && !message.Contains(FILTER))
                {
                    return;
                }
                // The listener receives the raw message for BLE_CB before formatting and
                // regardless of CR_TAG.
                if (tag == LOG_TAG.BLE_CB && mListener != null)
                {
                    mListener.onPrintLine(message);
                }
                // The prefix is the tag's enum name plus a millisecond timestamp, e.g. "INFO:
                // dd/MM/yyyy HH:mm:ss fff : ready" followed by a newline. This formatted text is
                // what gets saved later.
                message = $"{tag}: {DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss fff")} : {message}" + "\n";
                // Each case prints only when the tag equals CR_TAG or CR_TAG is ALL;
                // PUSH_NOTIFICATION is routed through printDebug.
                switch (tag)
                {
                    case LOG_TAG.DEBUG:
                    case LOG_TAG.DEBUG_INTERNAL:
                        if (tag == CR_TAG || CR_TAG == LOG_TAG.ALL)
                        {
                            printDebug(message);
                        }
                        break;
                    case LOG_TAG.RELEASE:
                        if (tag == CR_TAG || CR_TAG == LOG_TAG.ALL)
                        {
                            printRelease(message);
                        }
                        break;
                    case LOG_TAG.INFO:
                        if (tag == CR_TAG || CR_TAG == LOG_TAG.ALL)
                        {
                            printInfo(message);
                        }
                        break;
                    case LOG_TAG.WARNING:
                        if (tag == CR_TAG || CR_TAG == LOG_TAG.ALL)
                        {
                            printWarning(message);
                        }
                        break;
                    case LOG_TAG.ERROR:
                        if (tag == CR_TAG || CR_TAG == LOG_TAG.ALL)
                        {
                            printError(message);
                        }
                        break;
                    case LOG_TAG.EXCEPTION:
                        if (tag == CR_TAG || CR_TAG == LOG_TAG.ALL)
                        {
                            printException(message);
                        }
                        break;
                    case LOG_TAG.FR:
                        if (CR_TAG == LOG_TAG.FR || CR_TAG == LOG_TAG.ALL)
                        {
                            printFR(message);
                        }
                        break;
                    case LOG_TAG.BLE_CB:
                        if (CR_TAG == LOG_TAG.BLE_CB || CR_TAG == LOG_TAG.ALL)
                        {
                            Console.WriteLine(message);
                        }
                        break;

                    case LOG_TAG.ALL:
                        if (CR_TAG == LOG_TAG.ALL)
                        {
                            Console.WriteLine(message);
                        }
                        break;
                    case LOG_TAG.PUSH_NOTIFICATION:
                        if (tag == CR_TAG || CR_TAG == LOG_TAG.ALL)
                        {
                            printPushNotification(message);
                        }
                        break;
                    // Reached only for integer values cast to LOG_TAG that lie outside the
                    // declared members; these print with no CR_TAG check.
                    default:
                        Console.WriteLine(message);
                        break;
                }
                // The line is queued whatever the console branch did. saveToFile repeats the same
                // CR_TAG test, so lines filtered out here by CR_TAG are not written either.
                enqueueMessageToSave(message, tag);
            }
            catch (Exception e1)
            {
                // The error goes straight to the console with the class and method name, bypassing
                // printLine's filters and the save queue.
                printException(string.Format("{0} - {1}, {2}",
                       MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e1.Message));
            }
        }

        private static void printPushNotification(string message)
        {
            printDebug(message);
        }

        /// <summary>
        /// Formatting overload. A format string whose placeholders do not match args throws
        /// FormatException, which is caught here and reported instead of logged.
        /// </summary>
        public static void printLine(LOG_TAG tag, string format, params object[] args)
        {
            try
            {
                printLine(tag, string.Format(format, args));
            }
            catch (Exception e1)
            {
                printException(string.Format("{0} - {1}, {2}",
                       MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e1.Message));
            }
        }

        /// <summary>
        /// Empties the in-memory buffer, deletes every top-level file in the log folder including
        /// the info file, and resets the numbered-name counter. mCurrLogFileName is left as it is,
        /// so the next byte-array write recreates that name with a fresh header.
        /// </summary>
        public static void deleteAllFile()
        {
            try
            {
                if (mMessageList != null)
                {
                    mMessageList.Clear();
                    mMessageList = null;
                }
                // EnumerateFiles lists only files directly in the folder; the TempLog subfolder
                // and any other subfolders are not entered.
                var files = Directory.EnumerateFiles(getFilePathToWrite());
                if (files != null)
                {
                    foreach (var file in files)
                    {
                        File.Delete(file);
                    }
                }
                mLogFileCount = 0;
            }
            catch (Exception e)
            {
                printException(string.Format("{0} - {1}, {2}",
                                          MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e.Message));
            }
        }

        /// <summary>
        /// Sets the folder path on the first call, because the byte-array writeToFile reads
        /// mCurrLogFolderPath but never sets it. Enabling only sets the flag, while disabling
        /// deletes every saved log at once.
        /// </summary>
        public static void shouldSaveLog(bool enable)
        {
            if (string.IsNullOrEmpty(mCurrLogFolderPath))
            {
                mCurrLogFolderPath = getFilePathToWrite();
            }
            mShouldSave = enable;
            if (!enable)
            {
                deleteAllFile();
            }
        }

        public static bool isLogSaved()
        {
            return mShouldSave;
        }

        #endregion
        #region Console Write

        private static void printDebug(string message)
        {
            Console.ForegroundColor = DEBUG_COLOR;
            Console.ResetColor();
        }

        /// <summary>
        /// Each print helper sets the console colour, writes the line, then resets the colour so
        /// that later output is uncoloured.
        /// </summary>
        private static void printRelease(string message)
        {
            Console.ForegroundColor = RELEASE_COLOR;
            Console.WriteLine(message);
            Console.ResetColor();
        }

        private static void printInfo(string message)
        {
            Console.ForegroundColor = INFO_COLOR;
            Console.WriteLine(message);
            Console.ResetColor();
        }

        private static void printWarning(string message)
        {
            Console.ForegroundColor = WARNING_COLOR;
            Console.WriteLine(message);
            Console.ResetColor();
        }

        private static void printError(string message)
        {
            Console.ForegroundColor = ERROR_COLOR;
            Console.WriteLine(message);
            Console.ResetColor();
        }

        private static void printException(string message)
        {
            Console.ForegroundColor = EXCEPTION_COLOR;
            Console.WriteLine(message);
            Console.ResetColor();
        }

        private static void printFR(string message)
        {
            Console.ForegroundColor = FR_COLOR;
            Console.WriteLine(message);
            Console.ResetColor();
        }
        #endregion
        #region Log File Write
        /// <summary>
        /// Called from the queue callback. It writes only while saving is still on, so lines queued
        /// before shouldSaveLog(false) are dropped. The tag test matches printLine's console rule.
        /// </summary>
        private static void saveToFile(string msg, LOG_TAG tag)
        {
            try
            {
                if (mShouldSave)
                {
                    if (tag == CR_TAG || CR_TAG == LOG_TAG.ALL)
                    {
                        // These are the UTF-8 bytes of the already formatted line. Because of the
                        // prefix, lines coming from printLine never give an empty array.
                        var msgByteArray = System.Text.Encoding.UTF8.GetBytes(msg);
                        if (msgByteArray != null && msgByteArray.Length > 0)
                        {
                            writeToFile(msgByteArray);
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                printException(string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e1.Message));
            }
        }

        /// <summary>
        /// Appends one encoded line to the current file. With no current name, it makes a
        /// timestamped name. When the existing file has reached 1,048,576 bytes, it prunes old
        /// files, takes a new timestamped name and records that name in the info file. A newly
        /// created file first receives the device info header and a separator.
        /// </summary>
        private static void writeToFile(byte[] byteArray)
        {
            try
            {

                if (string.IsNullOrEmpty(mCurrLogFileName))
                {
                    printInfo(string.Format("{0} - {1}, {2}",
                                  MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, "Created New File.>>>>>>>>>>>>>>>>>>>>>>>>>>>>>"));
                    mCurrLogFileName = string.Format(LOG_FILE_NAME + "_{0}.txt", DateTime.Now.ToString(FILE_NAME_DT_FORMAT));
                }
                // mCurrLogFolderPath must already be set. saveToFile calls this only while
                // mShouldSave is true, and only shouldSaveLog sets that flag, after filling the
                // path.
                string filepath = Path.Combine(mCurrLogFolderPath, mCurrLogFileName);
                var isFileExists = File.Exists(filepath);
                if (isFileExists)
                {
                    // For example, a file of 1,048,600 bytes rotates while one of 1,048,575 bytes
                    // keeps growing. The size is checked before writing, so a file can end
                    // slightly above the limit.
                    if (new FileInfo(filepath).Length >= (1024 * MAX_FILE_SIZE_IN_Kb))
                    {
                        // Pruning runs before the new file exists, so the count it checks includes
                        // the full file that has just been closed.
                        deleteOldFile(mCurrLogFolderPath);
                        //update new file name
                        var newFileName = string.Format(LOG_FILE_NAME + "_{0}.txt", DateTime.Now.ToString(FILE_NAME_DT_FORMAT));
                        filepath = Path.Combine(mCurrLogFolderPath, newFileName);
                        mCurrLogFileName = newFileName;
                        // Keeps the info file in step with rotation, so a restart resumes
                        // appending to the new file.
                        updateInfoFile();
                        // Checked again because a rotation within the same second yields the same
                        // name as an existing file, which is then appended to.
                        isFileExists = File.Exists(filepath);
                    }
                }
                // Opens with Create for a new file and with Append otherwise; the header branch
                // below relies on the same flag.
                using (Stream stream = File.Open(filepath, isFileExists == false ? FileMode.Create : FileMode.Append))
                {
                    if (isFileExists == false)
                    {
                        var msg = $"{getInfoMessage()} \n ------------------------------------------------------ \n \n \n";
                        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(msg);
                        stream.Write(bytes, 0, bytes.Length);
                    }
                    stream.Write(byteArray, 0, byteArray.Length);
                }
            }
            catch (Exception e1)
            {
                printException(string.Format("{0} - {1}, {2}", MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e1.Message));
            }
        }

        /// <summary>
        /// This variant flushes the whole mMessageList buffer into numbered files such as
        /// LOGFile0.txt and LOGFile1.txt, using getFilePathToWrite rather than mCurrLogFolderPath.
        /// It expects mMessageList to hold data; a null list throws inside the try and is only
        /// reported. After a successful write the buffer is cleared and set to null.
        /// </summary>
        private static void writeToFile()
        {
            try
            {
                var directoryFilePath = getFilePathToWrite();
                if (string.IsNullOrEmpty(mCurrLogFileName))
                {
                    mCurrLogFileName = string.Format(LOG_FILE_NAME + "{0}.txt", mLogFileCount);
                }
                string filepath = Path.Combine(directoryFilePath, mCurrLogFileName);
                var isFileExists = File.Exists(filepath);
                if (isFileExists)
                {
                    if (new FileInfo(filepath).Length >= (1024 * MAX_FILE_SIZE_IN_Kb))
                    {
                        deleteOldFile(directoryFilePath);
                        mLogFileCount++;
                        updateInfoFile();
                        filepath = Path.Combine(directoryFilePath, string.Format(LOG_FILE_NAME + "{0}.txt", mLogFileCount));
                        // This stores the full path. Path.Combine returns its second argument when
                        // that argument is rooted, so later combines still yield the same file.
                        mCurrLogFileName = filepath;
                        isFileExists = File.Exists(filepath);
                    }
                }
                using (Stream stream = File.Open(filepath, isFileExists == false ? FileMode.Create : FileMode.Append))
                {
                    if (isFileExists == false)
                    {

                        var msg = $"{getInfoMessage()} \n ------------------------------------------------------ \n \n \n";
                        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(msg);
                        stream.Write(bytes, 0, bytes.Length);

                        Directory.GetFiles(getFilePathToWrite());
                    }
                    stream.Write(mMessageList.ToArray(), 0, mMessageList.Count);
                }
                mMessageList.Clear();
                mMessageList = null;
            }
            catch (Exception e1)
            {
                printException(string.Format("{0} - {1}, {2}",
                       MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e1.Message));
            }
        }

        /// <summary>
        /// Prunes the log folder oldest first, by last write time, but only when it holds more than
        /// 20 files and the oldest one is older than 7200 minutes. It then deletes files in age
        /// order until it meets one that is not older than the limit. Example: with 23 files whose
        /// three oldest are 8000, 7300 and 7250 minutes old and whose fourth is 60 minutes old,
        /// those three are deleted and twenty remain.
        /// </summary>
        private static void deleteOldFile(string path)
        {
            try
            {
                // GetFiles covers every top-level file, including the info file and the current
                // log.
                List<FileInfo> diDir1TopFiles = new DirectoryInfo(path)
                     .GetFiles()
                     .OrderBy(p => p.LastWriteTime)
                     .ToList();
                if (diDir1TopFiles != null)
                {
                    int FilesCount = diDir1TopFiles.Count;
                    if (FilesCount > 0)
                    {
                        var currentTime = DateTime.Now;
                        if (FilesCount > MAX_SIZE_TO_DELETE_FILE_IN_MB)
                        {
                            var oldestFileTime = diDir1TopFiles[0].LastWriteTime;
                            // Math.Abs makes a write time in the future count the same as one
                            // equally far in the past.
                            if (Math.Abs(currentTime.Subtract(oldestFileTime).TotalMinutes) < MAX_TIME_TO_DELETE_FILE_IN_MINUTES)
                            {
                                return;
                            }
                            foreach (FileInfo file in diDir1TopFiles)
                            {
                                var fileTime = file.LastWriteTime;
                                if (Math.Abs(currentTime.Subtract(fileTime).TotalMinutes) > MAX_TIME_TO_DELETE_FILE_IN_MINUTES)
                                {
                                    File.Delete(file.FullName);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                printException(string.Format("{0} - {1}, {2}",
                       MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e1.Message));
            }
        }

        /// <summary>
        /// Returns the folder of raw data files in app-internal storage, creating it if absent;
        /// sendMail attaches its files but does not delete them. On failure the error goes through
        /// printLine, and whatever path was built before the exception is returned, or an empty
        /// string if none was.
        /// </summary>
        private static string getFilePathForClipRawFiles()
        {
            string path = string.Empty;
            try
            {
                path = Path.Combine(Application.Context.FilesDir.AbsolutePath, "RawData");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            catch (Exception e1)
            {
                printLine(LOG_TAG.EXCEPTION, string.Format("{0} - {1}, {2}",
                                      MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e1.Message));
            }
            return path;
        }

        /// <summary>
        /// Returns the log folder, which lies under the app-specific external files directory on
        /// API 29 and later and under the shared external storage root below that; the folder is
        /// created when missing. The info-file code, deleteAllFile, shouldSaveLog and sendMail all
        /// call it, so each call re-checks the directory. It returns the empty string if building
        /// the path throws.
        /// </summary>
        private static string getFilePathToWrite()
        {
            string path = string.Empty;
            try
            {
                if ((int)Build.VERSION.SdkInt >= 29)
                {
                    path = Path.Combine(Application.Context.GetExternalFilesDir("").AbsolutePath, "Contoso/SATATYA_SIGHT");
                }
                else
                {
                    path = Path.Combine(Environment.ExternalStorageDirectory.AbsolutePath, "Contoso/SATATYA_SIGHT");
                }
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                printDebug($"File Path : {path}");
            }
            catch (Exception e1)
            {
                printException(string.Format("{0} - {1}, {2}",
                                      MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e1.Message));
            }
            return path;
        }
        /// <summary>
        /// Only packs the formatted line and its tag; the actual write happens when the queue
        /// raises onDequeueMessage. Nothing is queued while saving is off.
        /// </summary>
        private static void enqueueMessageToSave(string message, LOG_TAG tag)
        {
            try
            {
                if (mShouldSave)
                {
                    MxLogQueueDetail logDetails = new MxLogQueueDetail();
                    logDetails.mMessage = message;
                    logDetails.mLogTag = tag;
                    mLogQueue.enque(logDetails);
                }
            }
            catch (Exception e1)
            {
                printException(string.Format("{0} - {1}, {2}",
                       MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e1.Message));
            }
        }

        /// <summary>
        /// Called from the static constructor. The info file's first line has the form
        /// "LAST_FILE_NAME :name", so splitting on ':' gives "LAST_FILE_NAME " and the bare name in
        /// arr[1]. That name becomes the current file, so logging continues in the same file after
        /// a restart. The info file is then rewritten with fresh device details.
        /// </summary>
        private static void prepareAndSaveInfoFile()
        {
            try
            {
                string filepath = Path.Combine(getFilePathToWrite(), INFO_FILE_NAME);
                printDebug($"Info File Path : {filepath}");
                if (File.Exists(filepath))
                {
                    using (StreamReader sr = new StreamReader(filepath))
                    {
                        var lastActiveFileLineFromFile = sr.ReadLine();
                        if (!String.IsNullOrEmpty(lastActiveFileLineFromFile))
                        {
                            var arr = lastActiveFileLineFromFile.Split(':');
                            if (arr != null && arr.Length > 0)
                            {
                                mCurrLogFileName = arr[1];
                            }
                        }
                    }
                }
                updateInfoFile();
            }
            catch (Exception e1)
            {
                printException(string.Format("{0} - {1}, {2}",
                 MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e1.Message));
            }
        }

        /// <summary>
        /// Truncates and rewrites the info file. The first line must keep the "LAST_FILE_NAME :"
        /// prefix that prepareAndSaveInfoFile splits on, and the device info block follows it. A
        /// null name writes only the prefix, which reads back as an empty name and so starts a new
        /// file.
        /// </summary>
        private static void updateInfoFile()
        {
            try
            {
                using (Stream stream = File.Open(Path.Combine(getFilePathToWrite(), INFO_FILE_NAME), FileMode.Create))
                {
                    using (StreamWriter sw = new StreamWriter(stream))
                    {
                        sw.WriteLine("LAST_FILE_NAME :" + mCurrLogFileName);
                        sw.WriteLine(getInfoMessage());
                    }
                }
            }
            catch (Exception e1)
            {
                printException(string.Format("{0} - {1}, {2}",
                       MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e1.Message));
            }
        }

        /// <summary>
        /// Builds the multi-line device header written at the top of every new log file and into
        /// the info file. If any lookup throws it returns an empty string, and the header then
        /// consists of the separator alone.
        /// </summary>
        private static string getInfoMessage()
        {
            string sb = string.Empty;
            try
            {
                string deviceUUID = string.Empty;
                // The device id stays empty when the shared instance or its settings model is
                // null.
                MxDBAppSettingsModel appSetting = MxApplication.mSharedInstance?.getAppSettingsInfoModel();
                if (appSetting != null)
                {
                    deviceUUID = appSetting.mDeviceUUID;
                }
                var context = DorriTor.SightApplication.ecmsApp;
                var PackageInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
                var app_name = PackageInfo.PackageName;
                var versionName = PackageInfo.VersionName;
                var versionCode = 0;

                // LongVersionCode exists from API 28; below that the int VersionCode is used.
                // Convert.ToInt32 throws OverflowException for a long above Int32.MaxValue, which
                // lands in the catch and empties the result.
                if ((int)Build.VERSION.SdkInt >= 28)
                {
                    versionCode = Convert.ToInt32(PackageInfo.LongVersionCode);
                }
                else
                {
                    versionCode = Convert.ToInt32(PackageInfo.VersionCode);
                }

                var manufacturer = Build.Manufacturer;
                // The BRAND line carries Build.Product.
                var brand = Build.Product;
                var os_version = $"{Android.OS.Build.VERSION.Codename} - {Android.OS.Build.VERSION.Release}";
                sb = $"APP NAME : {app_name} \nAPP VERSION : {versionName} \nAPP BUILD VERSION : {versionCode} \nOS  : Android \nOS_VERSION : {os_version} \nMANUFACTURER : {manufacturer} \nBRAND : {brand} \nDEVICEID : {deviceUUID}";
                // Every call also echoes the block to the console in the info colour.
                printInfo(sb);
            }
            catch (Exception e1)
            {
                printException(string.Format("{0} - {1}, {2}",
                       MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e1.Message));
            }
            return sb;
        }
        #endregion
        #region Sending mail

        /// <summary>
        /// These mail settings are public so callers can change them before showEmail; sendMail
        /// reads only the subject and the body.
        /// </summary>
        public static string[] mMailRecipents = new string[] { };
        public static string mMailTitle = "SATATYA SIGHT Logs";
        public static string mMailSubject = "SATATYA SIGHT Logs";
        public static string mMailBody = "Hi There, \nPFA attachment. \n\nThanks & Regards,";
        /// <summary>
        /// Temporary copy folder from the last sendMail, emptied at the start of the next one.
        /// </summary>
        private static string mTempDirPath = string.Empty;
        /// <summary>
        /// Receives raw BLE_CB messages from printLine; null means there is no listener.
        /// </summary>
        public static IMxLogger mListener;

        /// <summary>
        /// Deletes the top-level files in the last temp folder and then the folder itself.
        /// Directory.Delete without recursion throws if anything else remains, and that exception
        /// reaches sendMail's catch.
        /// </summary>
        private static void removeTempFilesFromExternal()
        {
            if (!String.IsNullOrEmpty(mTempDirPath))
            {
                var files = Directory.GetFiles(mTempDirPath);
                foreach (var file in files)
                {
                    File.Delete(file);
                }
                Directory.Delete(mTempDirPath);
            }
        }

        /// <summary>
        /// Public entry for sharing logs; the result values are described at sendMail.
        /// </summary>
        public static Send_Mail_Error showEmail()
        {
            return sendMail();
        }

        /// <summary>
        /// Copies every log file except the info file into a TempLog subfolder of the log folder
        /// and deletes the originals, and copies raw data files without deleting them. It attaches
        /// all the copies to a multi-send text/plain intent and opens a chooser from the current
        /// activity. Afterwards it clears mCurrLogFileName, so the next saved line starts a new
        /// timestamped file instead of recreating the deleted one.
        /// </summary>
        private static Send_Mail_Error sendMail()
        {
            //CR-EN: Main function for sending mail
            Send_Mail_Error error = Send_Mail_Error.Default;
            try
            {
                // Old copies are removed first, so the attachment list holds only this run's
                // files.
                removeTempFilesFromExternal();
                Intent emailIntent = new Intent(Intent.ActionSendMultiple);
                emailIntent.SetType("text/plain");
                emailIntent.PutExtra(Intent.ExtraSubject, mMailSubject);
                emailIntent.PutExtra(Intent.ExtraText, mMailBody);
                string filepathm = string.Empty;
                if ((int)Build.VERSION.SdkInt >= 29)
                {
                    filepathm = Path.Combine(Application.Context.GetExternalFilesDir("").AbsolutePath, "Contoso/SATATYA_SIGHT/TempLog");
                }
                else
                {
                    filepathm = Path.Combine(Environment.ExternalStorageDirectory.AbsolutePath, "Contoso/SATATYA_SIGHT/TempLog");
                }
                // TempLog sits inside the log folder, but GetFiles below lists only top-level
                // files, so the copies are not picked up as logs.
                Directory.CreateDirectory(filepathm);
                mTempDirPath = filepathm;
                DirectoryInfo d = new DirectoryInfo(getFilePathToWrite());
                IList<Android.OS.IParcelable> files = new List<Android.OS.IParcelable>();
                foreach (var file in d.GetFiles().Where(filed => !filed.Name.Contains(INFO_FILE_NAME)))
                {
                    var filepath1 = Path.Combine(filepathm, file.Name);
                    using (Stream stream = File.Open(filepath1, FileMode.Create))
                    {
                        stream.Write(File.ReadAllBytes(file.FullName), 0, File.ReadAllBytes(file.FullName).Length);
                    }
                    var newfile = new Java.IO.File(filepath1);
                    // On API 24 and later, sharing needs a content URI from FileProvider under the
                    // app's authority; older versions take a plain file URI.
                    if ((int)Build.VERSION.SdkInt >= 24) // 24 is SDK for Android Nougat
                    {
                        var context = DorriTor.SightApplication.ecmsApp;
                        files.Add(FileProvider.GetUriForFile(context, "com.matrix.satatyamv.provider", newfile));
                    }
                    else
                    {
                        files.Add(URI.FromFile(newfile));
                    }
                    // The original is removed after copying, so logs that have been sent are not
                    // kept in the log folder.
                    File.Delete(file.FullName);
                }
                DirectoryInfo rawFilesDirPath = new DirectoryInfo(getFilePathForClipRawFiles());
                foreach (var file in rawFilesDirPath.GetFiles().Where(filed => !filed.Name.Contains(INFO_FILE_NAME)))
                {
                    var filepath1 = Path.Combine(filepathm, file.Name);
                    using (Stream stream = File.Open(filepath1, FileMode.Create))
                    {
                        stream.Write(File.ReadAllBytes(file.FullName), 0, File.ReadAllBytes(file.FullName).Length);
                    }
                    var newfile = new Java.IO.File(filepath1);
                    if ((int)Build.VERSION.SdkInt >= 24) // 24 is SDK for Android Nougat
                    {
                        var context = DorriTor.SightApplication.ecmsApp;
                        files.Add(FileProvider.GetUriForFile(context, "com.matrix.satatyamv.provider", newfile));
                    }
                    else
                    {
                        files.Add(URI.FromFile(newfile));
                    }
                }
                // All URIs go into EXTRA_STREAM as a single list, the form that
                // ACTION_SEND_MULTIPLE expects.
                emailIntent.PutParcelableArrayListExtra(Intent.ExtraStream, files);
                Intent i = Intent.CreateChooser(emailIntent, "Send Email.");
                // Started for a result, so the current activity can receive the chooser's outcome.
                DorriTor.SightApplication.ecmsApp.getCurrentActivity().StartActivityForResult(i, 888);
                // None means only that the chooser was started, not that a mail was sent.
                error = Send_Mail_Error.None;
                mCurrLogFileName = null;
            }
            catch (Exception e1)
            {
                printException(string.Format("{0} - {1}, {2}",
                       MethodBase.GetCurrentMethod().DeclaringType, MethodBase.GetCurrentMethod().Name, e1.Message));
            }
            return error;
        }
        #endregion
        #region Queue
        /// <summary>
        /// Subscribed in the static constructor. Each dequeued entry goes to saveToFile, where the
        /// save flag and the tag filter are checked again; null entries are ignored.
        /// </summary>
        public static void onDequeueMessage(MxLogQueueDetail logDetails)
        {
            if (logDetails != null)
            {
                saveToFile(logDetails.mMessage, logDetails.mLogTag);
            }
        }
        /// <summary>
        /// Created in the static constructor; every saved line passes through it.
        /// </summary>
        private static MxLogQueue mLogQueue;
        #endregion
    }
}
