/*
 * Appends timestamped lines to one text log file whose settings live in shared static fields. The
 * static constructor turns logging off and points the path at applogger.log in the executing
 * assembly's folder. SetConfiguration must then run with Enable true before any line is written.
 * LogInfo, LogError and LogException each open the file, write an entry tagged I-, E- or X- after
 * the time, and close it in finally. Errors raised while logging are caught and discarded, so a
 * failed write loses that entry without telling the caller.
 */
using System;
using System.IO;
using System.Reflection;
using System.Globalization;

namespace ApplicationLogger
{
    public static class AppLogger
    {
        // Private Constants
        private const string DATETIME_FORMAT = "yyyyMMdd HH:mm:ss";

        // Static Class Variables
        private static bool _logEnabled;
        private static string _logPath;
        private static bool _logStackTrace;

        static AppLogger()
        {
            _logEnabled = false;
            _logPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\applogger.log";
            _logStackTrace = false;
        }

        public static void SetConfiguration(bool Enable, string LogPath, bool LogStackTrace)
        {
            _logEnabled = Enable;
            // A null or empty LogPath keeps the current path, so callers can switch logging or
            // stack traces without knowing where the file is.
            if (!string.IsNullOrEmpty(LogPath))
            {
                _logPath = LogPath;
            }
            _logStackTrace = LogStackTrace;
        }

        public static void LogInfo(string Message)
        {
            if (_logEnabled == false)
            {
                return;
            }

            StreamWriter wrt = null;
            try
            {
                // FileMode.Append creates the file when it is absent and starts writing at its
                // end, so earlier entries are kept; the file is reopened on every call rather than
                // held open.
                wrt = new StreamWriter(File.Open(_logPath, FileMode.Append));
                wrt.WriteLine("{0} I- {1}", DateTime.Now.ToString(DATETIME_FORMAT),  Message);
            }
            catch
            {
            }
            finally
            {
                // wrt stays null when File.Open or the StreamWriter constructor throws, so Close
                // runs only when a writer was actually created.
                if (wrt != null)
                {
                    wrt.Close();
                }
            }
        }

        public static void LogError(string ErrorMessage)
        {
            if (_logEnabled == false)
            {
                return;
            }

            StreamWriter wrt = null;
            try
            {
                wrt = new StreamWriter(File.Open(_logPath, FileMode.Append));
                wrt.WriteLine("{0} E- {1}", DateTime.Now.ToString(DATETIME_FORMAT), ErrorMessage);
            }
            catch
            {
            }
            finally
            {
                if (wrt != null)
                {
                    wrt.Close();
                }
            }
        }

        public static void LogException(Exception ExceptionInfo)
        {
            if (_logEnabled == false)
            {
                return;
            }

            StreamWriter wrt = null;
            CultureInfo culture = new CultureInfo("en-us", true);
            try
            {
                wrt = new StreamWriter(File.Open(_logPath, FileMode.Append));
                wrt.WriteLine("{0} X- {1}", DateTime.Now.ToString(DATETIME_FORMAT), ExceptionInfo.Message.ToString(culture));
                if (_logStackTrace == true)
                {
                    wrt.WriteLine("\t\t{0}", ExceptionInfo.StackTrace.ToString(culture));
                }

                // Log all inner exceptions
                Exception innerException = ExceptionInfo.InnerException;
                // Each nested level adds one tab before its block is written, so the first inner
                // exception is indented three tabs, the next one four, and so on.
                string prefix = "\t\t";
                while (innerException != null)
                {
                    prefix += "\t";
                    wrt.WriteLine("{0}--------------------------------------------------", prefix);
                    wrt.WriteLine("{0}\tInner exception", prefix);
                    wrt.WriteLine("{0}--------------------------------------------------", prefix);
                    wrt.WriteLine("{0}{1}", prefix, innerException.Message.ToString(culture));
                    if (_logStackTrace == true)
                    {
                        wrt.WriteLine("{0}{1}", prefix, innerException.StackTrace.ToString(culture));
                    }
                    // Following InnerException until it is null logs the whole chain, outermost
                    // first.
                    innerException = innerException.InnerException;
                }
            }
            catch
            {
            }
            finally
            {
                if (wrt != null)
                {
                    wrt.Close();
                }
            }
        }
    }
}
