/*
 * Writes timestamped log lines to one append-mode file under the user's roaming AppData folder.
 * InitLog opens the file once, and the first call fixes its name. WriteEntry falls back to
 * "default.log" if InitLog was never called. When the file is opened and is over the size limit,
 * it is first trimmed to its newest text. Log calls are filtered by level and handed to the thread
 * pool, and a shared lock serializes the writes to the one StreamWriter. Close releases that
 * writer.
 */
using System;

namespace Common
{
    public static class Logger
    {
        /// <summary>
        /// When InitLog finds the file over 52428800 bytes, it keeps only the last 39321600
        /// characters.
        /// </summary>
        static long _fiftyMegabytes = 52428800; // 50MB
        static int _loggerSizeAfterReset = 39321600;
        /// <summary>
        /// A smaller number means more severe. Entries whose level number is above this value are
        /// dropped, so setting LEVEL_LOW keeps only errors. The default, LEVEL_HIGH, keeps
        /// everything.
        /// </summary>
        private static int _loggerLevel = LEVEL_HIGH;
        private static string _fullLogFilePath;

        public const int LEVEL_LOW = 0, LEVEL_MED = 1, LEVEL_HIGH = 2;

        private static readonly string appDataPath =
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\zaltatro Virtual Office\";

        private static string _logFileName = null;

        public static int LoggerLevel
        {
            get
            {
                return _loggerLevel;
            }

            set
            {
                _loggerLevel = value;
            }
        }

        public static string AppDataPath
        {
            get
            {
                return appDataPath;
            }
        }

        public static string LogFilePathAndName
        {
            get
            {
                // Returns an empty string until InitLog has set a file name.
                if (_logFileName == null)
                    return string.Empty;
                return _fullLogFilePath;
            }
        }

        private static System.IO.StreamWriter writer;
        private static readonly object loggerLock = new object();
        private static readonly Void_String writeLineDelegate = new Void_String(writeLine);

        /// <summary>
        /// Runs on thread-pool threads through BeginInvoke, and the lock keeps the lines from
        /// interleaving. If the writer is null because opening failed, or has been closed, the
        /// exception is swallowed and the line is lost.
        /// </summary>
        private static void writeLine(string line)
        {
            try
            {
                lock(loggerLock)
                {
                    writer.WriteLine(line);
                }
            }
            catch { }
        }

        private static void WriteEntry(object message, int type)
        {
            // The first log call made before InitLog opens "default.log". Any later InitLog call
            // is then ignored.
            if (_logFileName == null)
                InitLog("default.log");

            try
            {
                // The level check happens after the lazy init, so even filtered-out calls open the
                // file.
                if (type > _loggerLevel) return;
                string typeString;
                if (type == LEVEL_LOW) typeString = "ERROR";
                else if (type == LEVEL_MED) typeString = "WARNING";
                else typeString = "INFO";
                string logLine = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " " + typeString + " - " + message;
                // Queues the write instead of waiting for the disk. Nothing awaits the result, so
                // the caller returns at once.
                writeLineDelegate.BeginInvoke(logLine, null, null);
            }
            catch { }
        }

        private static void Error(object message)
        {
            WriteEntry(message, LEVEL_LOW);
        }

        public static void InitLog(string logFileName)
        {
            // Only the first successful name sticks. If opening fails, _logFileName is already
            // set, and later calls still return early.
            if (!string.IsNullOrEmpty(_logFileName)) return;
            try
            {
                _logFileName = logFileName;

                _fullLogFilePath = System.IO.Path.Combine(appDataPath, _logFileName);

                if (!System.IO.Directory.Exists(appDataPath))
                    System.IO.Directory.CreateDirectory(appDataPath);

                // Trimming reads the whole file into memory and keeps its tail, counted in
                // characters rather than bytes.
                if (System.IO.File.Exists(_fullLogFilePath) && new System.IO.FileInfo(_fullLogFilePath).Length > _fiftyMegabytes)
                {
                    string oldLogsString = System.IO.File.ReadAllText(_fullLogFilePath);
                    System.IO.File.WriteAllText(_fullLogFilePath, oldLogsString.Substring(oldLogsString.Length - _loggerSizeAfterReset));
                }

                // Opens in append mode, with AutoFlush on so each line reaches the file as it is
                // written.
                writer = new System.IO.StreamWriter(_fullLogFilePath, true);
                writer.AutoFlush = true;
            }
            catch { }
        }

        public static void Close()
        {
            try
            {
                lock (loggerLock)
                {
                    writer.Close();
                    writer.Dispose();
                }
            }
            catch { }
        }

        public static void LogInfo(object message)
        {
            WriteEntry(message, LEVEL_HIGH);
        }

        public static void LogWarning(object message)
        {
            WriteEntry(message, LEVEL_MED);
        }

        public static void LogError(Exception exc)
        {
            Error(exc);
        }

        public static void LogErrorWithGATracking(Exception exc, Enums.EventAction action, Models.VODUserInfo vodUserInfo, Guid? requestID = null, string meetingID = "")
        {
            // The full exception text goes to the tracker as the event label on a background
            // thread, and then it is written to the log.
            GA.GoogleAnalytics.TrackEventAsync(Enums.EventCategory.Error, action, vodUserInfo, requestID, meetingID, exc.ToString());
            Error(exc);
        }

        public static void View()
        {
            try
            {
                System.Diagnostics.Process.Start(_fullLogFilePath);
            }
            catch { }
        }

        private delegate void Void_String(string param);
    }
}
