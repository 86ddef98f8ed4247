// Stand-in for the vendor's LogLib: LogManager appends timestamped lines to a daily log file.
using System;
using System.IO;

namespace LogLib
{
    public enum LOG_LEVEL { DEBUG_LOG, ERROR }

    public enum LOG_TYPE { L_ERROR, ERROR }

    public enum GENERAL_LOG_TYPE { LOG_ERROR }

    public enum ModuleLogType { CONFIGURATION_MANAGER }

    public enum SUB_LOG_TYPE
    {
        NONE, None = NONE, DETAIL, ERR, EXCEPTION, EXCEPTION_LOG, DIAGNOSIS, REQ_CONFIG, CONFIG_MANAGER,
        LOG_ON_CONFIGURATIONMANAGER, L_USER_EVENT, SUB_LOG_TYPE_ERROR, SubLog_CASE_THREAD_LOCK
    }

    public static class LogManager
    {
        public enum LOG_TYPE { LOG_TYPE_ERROR }

        private static readonly object m_objLock = new object();

        private static string LogFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ConfigurationManager", "Log"); }
        }

        public static void OutputDebugString(string message)
        {
            Write(string.Empty, message);
        }

        public static void OutputDebugString(object logLevel, object sender, string message)
        {
            Write(logLevel + " " + (sender == null ? string.Empty : sender.GetType().Name), message);
        }

        public static void OutputDebugString(object logLevel, object sender, string message, SUB_LOG_TYPE subType)
        {
            Write(logLevel + " " + (sender == null ? string.Empty : sender.GetType().Name) + " " + subType, message);
        }

        private static void Write(string strHead, string message)
        {
            string strLine = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2} {3}{4}", DateTime.Now, System.Threading.Thread.CurrentThread.ManagedThreadId, strHead, message, Environment.NewLine);
            try
            {
                lock (m_objLock)
                {
                    Directory.CreateDirectory(LogFolder);
                    File.AppendAllText(Path.Combine(LogFolder, DateTime.Now.ToString("yyyyMMdd") + ".log"), strLine);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
