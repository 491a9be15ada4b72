/*
 * Appends one line per call to SupportToolWrapperService.log in the application's base directory.
 * logDebug passes the caller's level through. logError fixes the level to "Error" and puts the
 * exception's type name and message ahead of extra.
 */
using System;
using System.IO;

namespace Logging
{
    public static class FileLogger
    {
        static readonly string logFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SupportToolWrapperService.log");

        public static void logDebug(string message, string level, string extra)
        {
            Write(level, message, extra);
        }

        public static void logError(string message, Exception ex, string extra)
        {
            Write("Error", message, ex.GetType().Name + ": " + ex.Message + " " + extra);
        }

        static void Write(string level, string message, string extra)
        {
            // The path string is one static readonly instance shared by every caller, so locking
            // on it serializes appends within this process.
            lock (logFile)
                File.AppendAllText(logFile, DateTime.Now.ToString("u") + " " + level + " " + message + " " + extra + Environment.NewLine);
        }
    }
}
